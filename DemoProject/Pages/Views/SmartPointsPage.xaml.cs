/*
 * Code-behind for a view that keeps a list of SmartPointClass records in the app database and a
 * form that produces a point value for one record, either computed from nutrient entries or typed
 * in directly. The list is reloaded from the database with a name filter after every insert, copy,
 * delete or save. The form flow runs Berechnen or Manuell to draw the value as up to two digit
 * images, then Speichern inserts a new record or updates the one chosen via Bearbeiten. The drawn
 * images act as shared state: Berechnen runs only while they are empty, Speichern saves only when
 * they are set, and clearing them forces a new calculation.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DemoProject.Controls;
using System.Threading.Tasks;

namespace DemoProject.Pages.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SmartPointsPage : ContentView
	{
		/// <summary>
		/// Record loaded through Bearbeiten; null means the next save inserts a new row, otherwise
		/// the save updates this object.
		/// </summary>
		SmartPointClass mSmartPoint;
		/// <summary>
		/// mErrechnet holds a computed value and mDirekt a typed-in one; every assignment in this
		/// class leaves at least one of them at 0.
		/// </summary>
		int mErrechnet = 0;
		int mDirekt = 0;

		/// <summary>
		/// Upper bound for both computed and typed values, since DrawSmartPoints can show at most
		/// two digits.
		/// </summary>
		const int CALCULATION_LIMIT = 99;


		public SmartPointsPage()
		{
			// Rows without a name are removed from the table before the list is first loaded.
			ThisApp.CurrentApp.Database.Table<SmartPointClass>().Delete(x => x.Name == null);

			InitializeComponent();

			ThisApp.CurrentApp.Navigation.SetTitle("SmartPoints");

			// The tab bar is set up about 100 ms later on the main thread rather than inside the
			// constructor.
			Task.Run(async () =>
			{
				await Task.Delay(100);

				Device.BeginInvokeOnMainThread(() =>
				{
					xTabsBar.Init2Ex(xCarousel, xListe, xEingabe, "Liste", "Eingabe", xStackLayout);
				});
			});

			// Fills the list right away; with an empty filter the pattern becomes "%%".
			OnFilterTextChanged(null, null);
		}


		//----------------------------
		void OnFilterTextChanged(object sender, EventArgs args)
		{
			// The search text is wrapped in % so it matches anywhere in the name; string
			// concatenation treats a null Text as empty.
			xListView.ItemsSource = ThisApp.CurrentApp.Database.SelectRows<SmartPointClass>("Name LIKE ?", "%" + xSuche.Text + "%").OrderBy(x => x.Name);
		}


		//----------------------------
		void OnClearFilterClicked(object sender, EventArgs args)
		{
			xSuche.Text = "";
		}


		//----------------------------
		void OnClearNameClicked(object sender, EventArgs args)
		{
			xName.Text = "";
		}


		//----------------------------
		async void OnMenuPlanerClicked(object sender, EventArgs args)
		{
			// With a null sender the call comes from OnItemSelected and uses the selected row;
			// from a context menu the row comes from the MenuItem's CommandParameter.
			var oSmartPointClass = xListView.SelectedItem as SmartPointClass;

			if (sender != null) oSmartPointClass = (SmartPointClass)((MenuItem)sender).CommandParameter;

			var oEssenClass = new EssenClass();
			oEssenClass.Datum = DateTime.Today;
			oEssenClass.Name = oSmartPointClass.Name;
			oEssenClass.Punkte = oSmartPointClass.Number;

			// The entry is written before the dialog, so it is kept whichever answer is chosen.
			ThisApp.CurrentApp.Database.Insert(oEssenClass);
			ThisApp.CurrentApp.Utils.TrackEvent("SMARTPOINTS_PLANER");


			//----------------------------
			if (await ThisApp.DisplayAlertEx("Zum Tagebuch wechseln", "Liste anzeigen", "Ja", "Nein") == true)
			{
				ThisApp.CurrentApp.Navigation.Push(new PlanerPage(), false);
			}
		}


		//----------------------------
		void OnMenuDeleteClicked(object sender, EventArgs args)
		{
			var oSmartPointClass = xListView.SelectedItem as SmartPointClass;

			if (sender != null) oSmartPointClass = (SmartPointClass)((MenuItem)sender).CommandParameter;

			ThisApp.CurrentApp.Database.Delete(oSmartPointClass);
			ThisApp.CurrentApp.Utils.TrackEvent("SMARTPOINTS_ENTFERNEN");

			xListView.ItemsSource = ThisApp.CurrentApp.Database.SelectRows<SmartPointClass>("Name LIKE ?", "%" + xSuche.Text + "%").OrderBy(x => x.Name);
		}


		//----------------------------
		async void OnItemSelected(object sender, EventArgs args)
		{
			if (xListView.SelectedItem != null)
			{
				var oSmartPoint = (SmartPointClass)xListView.SelectedItem;
				xSuche.Unfocus();

				// The returned index follows the order of this array: 0 Tagebuch, 1 Bearbeiten, 2
				// Kopieren, 3 Löschen.
				var iAction = await ThisApp.DisplayActionSheet("Aktion wählen", "Abbrechen", null,
																  new string[] { "Zum Tagebuch", "Bearbeiten", "Kopieren", "Löschen" });

				// ZUM TAGEBUCH
				if (iAction == 0) OnMenuPlanerClicked(null, args);


				// BEARBEITEN
				else if (iAction == 1)
				{
					mSmartPoint = oSmartPoint;

					// Direkt records have no nutrient values worth showing, so the fields are
					// emptied and the stored number is treated as typed in.
					if (oSmartPoint.Direkt == true)
					{
						// Alles zurücksetzen
						xKalorien.Text = "";
						xZucker.Text = "";
						xFett.Text = "";
						xEiweiss.Text = "";
						xPortion.Text = "";

						// Werte löschen
						mErrechnet = 0;
						mDirekt = mSmartPoint.Number;
					}
					else
					{
						xKalorien.Text = mSmartPoint.Kalorien.ToString();
						xZucker.Text = mSmartPoint.Zucker.ToString();
						xFett.Text = mSmartPoint.Fett.ToString();
						xEiweiss.Text = mSmartPoint.Eiweiss.ToString();
						xPortion.Text = mSmartPoint.Portion.ToString();

						// Werte setzen
						mErrechnet = mSmartPoint.Number;
						mDirekt = 0;
					}

					xPortion.Text = mSmartPoint.Portion.ToString();
					xName.Text = mSmartPoint.Name;

					// One of the two fields is 0 here, so the sum is just the stored number.
					DrawSmartPoints(mErrechnet + mDirekt);
					// Switches to the input tab so the loaded record can be edited.
					xTabsBar.ActivateTab2(false);
				}


				//KOPIEREN
				else if (iAction == 2)
				{
					// The clone goes in through Insert, so the list then shows the row twice.
					oSmartPoint = oSmartPoint.JsonClone();
					ThisApp.CurrentApp.Database.Insert(oSmartPoint);
					OnFilterTextChanged(null, null);
				}


				// LÖSCHEN
				else if (iAction == 3) OnMenuDeleteClicked(null, args);


				xListView.SelectedItem = null;
			}
		}


		//----------------------------
		async void OnDeleteClicked(object sender, EventArgs args)
		{
			await ThisApp.DisplayAlertEx("Löschen", "Wirklich", "Ja", "Nein");
		}

		//----------------------------
		void OnRefreshing(object sender, EventArgs args)
		{
			// Only stops the pull-to-refresh indicator; the list is not reloaded.
			xListView.EndRefresh();
		}

		//----------------------------
		async void OnManuellClicked(object sender, EventArgs args)
		{
			// A portion is required even for a manual value, because Speichern stores it on the
			// record.
			if (xPortion.IsEmpty() == true)
			{
				await ThisApp.DisplayAlert("Der Wert für Portion fehlt", "Bitte Textfeld ausfüllen", "OK");
				xPortion.Focus();
			}
			else
			{
				// A cancelled or empty input and text that is not an integer leave the form
				// unchanged apart from the error alert.
				string sValue = await ThisApp.DisplayInputBox("Manueller Wert", "", "OK", "ABBRECHEN", Keyboard.Numeric);

				if (string.IsNullOrEmpty(sValue) == false)
				{
					int iValue = 0;

					if (int.TryParse(sValue, out iValue))
					{
						if (iValue >= 0 && iValue <= CALCULATION_LIMIT)
						{
							// Nutrient fields are emptied so that Speichern later takes its manual
							// branch.
							xKalorien.Text = "";
							xZucker.Text = "";
							xFett.Text = "";
							xEiweiss.Text = "";

							DrawSmartPoints(iValue);
							mErrechnet = 0;
							mDirekt = iValue;

							ThisApp.CurrentApp.Utils.TrackEvent("SMARTPOINTS_DIREKT");
						}
						else await ThisApp.DisplayAlert("Maximaler Wert ist " + CALCULATION_LIMIT, "Bitte korrigiere die Eingaben", "OK");
					}
					else await ThisApp.DisplayAlert("Bitte gib eine Zahl ein", "Bitte korrigiere die Eingaben", "OK");
				}
			}
		}


		// Berechnen
		//----------------------------
		async void OnBerechnenClicked(object sender, EventArgs args)
		{
			if (sender != null) ThisApp.CurrentApp.Utils.TrackEvent("SMARTPOINTS_BERECHNEN");

			// Runs only while no value is drawn; once a value is shown the call does nothing until
			// the images are cleared.
			if (xSmartPoints1.IsEmptySourceFile() == true)
			{
				// Fields are checked in order and only the first empty one is reported and
				// focused.
				if (xKalorien.IsEmpty() == true)
				{
					await ThisApp.DisplayAlert("Der Wert für Kalorien fehlt", "Bitte Textfeld ausfüllen", "OK");
					xKalorien.Focus();
				}
				else if (xZucker.IsEmpty() == true)
				{
					await ThisApp.DisplayAlert("Der Wert für Zucker fehlt", "Bitte Textfeld ausfüllen", "OK");
					xZucker.Focus();
				}
				else if (xFett.IsEmpty() == true)
				{
					await ThisApp.DisplayAlert("Der Wert für Fett fehlt", "Bitte Textfeld ausfüllen", "OK");
					xFett.Focus();
				}
				else if (xEiweiss.IsEmpty() == true)
				{
					await ThisApp.DisplayAlert("Der Wert für Eiweiß fehlt", "Bitte Textfeld ausfüllen", "OK");
					xEiweiss.Focus();
				}
				else if (xPortion.IsEmpty() == true)
				{
					await ThisApp.DisplayAlert("Der Wert für Portion fehlt", "Bitte Textfeld ausfüllen", "OK");
					xPortion.Focus();
				}
				else if (ThisApp.CurrentApp.Profil.CheckLimitSmartPoints() == true)
				{
					if (await ThisApp.CheckDoubleEntries(xBasis, xKalorien, xZucker, xFett, xEiweiss, xPortion) == true)
					{
						double dBasis = ThisApp.GetDoubleFromEntry(xBasis);
						double dKalorien = ThisApp.GetDoubleFromEntry(xKalorien);
						double dZucker = ThisApp.GetDoubleFromEntry(xZucker);
						double dFett = ThisApp.GetDoubleFromEntry(xFett);
						double dEiweiss = ThisApp.GetDoubleFromEntry(xEiweiss);
						double dPortion = ThisApp.GetDoubleFromEntry(xPortion);


						//		Kcal + KH * 4 + Fett * 9 - Eiweiß * 4 * 0,8) / 33
						double dErrechnet = (dKalorien + dZucker * 4 + dFett * 9 - dEiweiss * 4 * 0.8) / 33;

						// Scales to the portion: with Basis 100 and Portion 200, 9.33 * 200 / 100
						// = 18.67, which becomes 19.
						mErrechnet = Convert.ToInt32(ThisApp.Round(dErrechnet * dPortion / dBasis));
						mDirekt = 0;

						xKalorien.Text = dKalorien.ToString();


						// Above the limit nothing is drawn, so a later Speichern will not save.
						if (mErrechnet <= CALCULATION_LIMIT) DrawSmartPoints(mErrechnet);
						else await ThisApp.DisplayAlert("Maximaler Wert ist " + CALCULATION_LIMIT, "Bitte korrigiere die Eingaben", "OK");
					}
				}
				else await ThisApp.DisplayAlert("Pro Tag maximal " + ProfilClass.SMART_POINTS_LIMIT + " Berechnungen", "Du bist kein RenroLix Mitglied", "OK");
			}
		}


		/// <summary>
		/// Splits the value into tens and ones images: 47 shows SmartPoint4.png and
		/// SmartPoint7.png, while 5 shows SmartPoint5.png and clears the second image.
		/// </summary>
		void DrawSmartPoints(int iValue)
		{
			if (iValue > 9)
			{
				xSmartPoints1.Source = "SmartPoint" + (iValue / 10) + ".png";
				xSmartPoints2.Source = "SmartPoint" + (iValue % 10) + ".png";
			}
			else
			{
				xSmartPoints1.Source = "SmartPoint" + iValue + ".png";
				xSmartPoints2.Source = "";
			}
		}


		/// <summary>
		/// Clearing the images makes the shown value invalid, so Berechnen runs again and Speichern
		/// needs a new value.
		/// </summary>
		void OnTextChanged(object sender, EventArgs args)
		{
			xSmartPoints1.Source = "";
			xSmartPoints2.Source = "";
		}


		//----------------------------
		async void OnSpeichernClicked(object sender, EventArgs args)
		{
			// With a null sender no tracking event is sent; the call is not awaited, so the check
			// below sees only what was drawn before OnBerechnenClicked reached an await that did
			// not finish at once.
			OnBerechnenClicked(null, null);

			if (xSmartPoints1.IsEmptySourceFile() == false)
			{
				if (xPortion.IsEmpty() == true)
				{
					await ThisApp.DisplayAlert("Der Wert für Portion fehlt", "Bitte Textfeld ausfüllen", "OK");
					xPortion.Focus();
				}
				else if (xName.IsEmpty() == true)
				{
					await ThisApp.DisplayAlert("Der Name fehlt", "Bitte Textfeld ausfüllen", "OK");
					xName.Focus();
				}
				else
				{
					// Daten aufbauen
					var oSmartPointClass = new SmartPointClass();

					// When editing, the loaded object itself is filled, so Update writes to the
					// same row and its Creation stays as it was.
					if (mSmartPoint == null) oSmartPointClass.Creation = DateTime.Now;
					else oSmartPointClass = mSmartPoint;


					// A manual entry empties the nutrient fields, which a computed value needs; so a
					// manual value of 0 goes down the manual branch too.
					if (mDirekt == 0 && xKalorien.IsEmpty() == false)
					{
						if (await ThisApp.CheckDoubleEntries(xBasis, xKalorien, xZucker, xFett, xEiweiss, xPortion) == true)
						{
							oSmartPointClass.Basis = ThisApp.GetDoubleFromEntry(xBasis);
							oSmartPointClass.Kalorien = ThisApp.GetDoubleFromEntry(xKalorien);
							oSmartPointClass.Zucker = ThisApp.GetDoubleFromEntry(xZucker);
							oSmartPointClass.Fett = ThisApp.GetDoubleFromEntry(xFett);
							oSmartPointClass.Eiweiss = ThisApp.GetDoubleFromEntry(xEiweiss);
							oSmartPointClass.Portion = ThisApp.GetDoubleFromEntry(xPortion);

							oSmartPointClass.Name = xName.Text;
							oSmartPointClass.Number = mErrechnet;
							oSmartPointClass.Direkt = false;
						}
						else return;
					}
					else
					{
						// In the manual branch only portion, name and number are set; nutrient
						// values already on an edited record stay as stored.
						oSmartPointClass.Portion = ThisApp.GetDoubleFromEntry(xPortion);

						oSmartPointClass.Name = xName.Text;
						oSmartPointClass.Number = mDirekt;
						oSmartPointClass.Direkt = true;
					}


					if (mSmartPoint == null) ThisApp.CurrentApp.Database.Insert(oSmartPointClass);
					else ThisApp.CurrentApp.Database.Update(oSmartPointClass);

					xKalorien.Text = "";
					xZucker.Text = "";
					xFett.Text = "";
					xEiweiss.Text = "";
					xPortion.Text = "";
					xName.Text = "";

					// Clears the digit images so the next save must produce a new value.
					OnTextChanged(null, null);

					if (mSmartPoint == null) ThisApp.CurrentApp.Utils.TrackEvent("SMARTPOINTS_ANLEGEN");
					else ThisApp.CurrentApp.Utils.TrackEvent("SMARTPOINTS_AKTUALISIEREN");

					// Reset after saving, so the next save inserts a new row again.
					mSmartPoint = null;

					xListView.ItemsSource = ThisApp.CurrentApp.Database.SelectRows<SmartPointClass>("Name LIKE ?", "%" + xSuche.Text + "%").OrderBy(x => x.Name);
				}
			}
		}


		//----------------------------
		async void OnExportierenClicked(object sender, EventArgs args)
		{
			try
			{
				// An empty condition is passed so that all rows are read, regardless of the search
				// filter.
				var oList = ThisApp.CurrentApp.Database.SelectRows<SmartPointClass>("");

				if (oList.Count > 0)
				{
					// Aggregate has no seed, so it needs at least one row; the Count check above
					// guards this case.
					string sResult = oList.OrderByDescending(x => x.Name).Select(x => x.Export).Aggregate((s1, s2) => s1 + "\r\n" + s2);
					sResult = "Name;SmartPoints;Kalorien;Zucker;Fett;Eiweiss;Portion\r\n" + sResult;


					// iOS shares only the text; other platforms also pass a title and subject.
					if (ThisApp.IsIOS()) await ThisApp.CurrentApp.Utils.Share(sResult);
					else await ThisApp.CurrentApp.Utils.Share("Deine SmartPoints", "Deine Liste mit allen SmartPoints", sResult);
				}
				else await ThisApp.DisplayAlert("Keine SmartPoints vorhanden", "Bitte gib zuerst Daten ein", "OK");
			}
			catch (Exception oException)
			{
				await ThisApp.DisplayAlert(oException.Message, "Daten konnten nicht exportiert werden", "OK");
			}
		}


		/// <summary>
		/// Clears the form, the drawn value and the edit target, so the next save inserts; xBasis
		/// keeps its value.
		/// </summary>
		void OnResetClicked(object sender, EventArgs args)
		{
			xKalorien.Text = "";
			xZucker.Text = "";
			xFett.Text = "";
			xEiweiss.Text = "";
			xPortion.Text = "";
			xName.Text = "";

			xSmartPoints1.Source = "";
			xSmartPoints2.Source = "";

			mErrechnet = 0;
			mDirekt = 0;

			mSmartPoint = null;

			xKalorien.Focus();
			ThisApp.CurrentApp.Utils.TrackEvent("SMARTPOINTS_NEUSTART");
		}
	}
}
