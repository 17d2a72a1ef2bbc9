/*
 * Shows and edits the user's profile, and handles log-in, log-out, password reset and server
 * backup. The constructor fills the fields from ThisApp.CurrentApp.Profil. Shortly afterwards it
 * removes whichever of the two account panels does not match the login state. Save, login and
 * logout write back to that shared profile and then reload FarbeEx from it. Backup and logout
 * first refresh the account status through DoAktualisieren. UpdateImage then shows the
 * payment-state picture and the sync and backup timestamps.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

using Xamarin.Forms;
using DemoProject.Controls;
using Rg.Plugins.Popup.Extensions;
using DemoProject.Helpers;

namespace DemoProject.Pages.Views
{
	public partial class ProfilPage : ContentView
	{
		/// <summary>
		/// References to the login and logout panels, kept so the constructor can drop one and the
		/// login and logout handlers can later swap between them.
		/// </summary>
		private StackLayout mAnmelden;
		private StackLayout mAbmelden;
		/// <summary>
		/// Email of the logged-in profile, set at startup when already logged in and after a
		/// successful login.
		/// </summary>
		private String mEmail;

		/// <summary>
		/// Bindable colour defaulting to Color.Default; every code path that may change the profile
		/// reassigns it from Profil.FarbeEx.
		/// </summary>
		public static readonly BindableProperty FarbeExProperty = BindableProperty.Create(nameof(FarbeEx), typeof(Color), typeof(ProfilPage), Color.Default);

		public Color FarbeEx
		{
			set { SetValue(FarbeExProperty, value); }
			get { return (Color)GetValue(FarbeExProperty); }
		}

		public TabsBar GetTabsBar()
		{
			return xTabsBar;
		}

		public ProfilPage()
		{
			InitializeComponent();
			ThisApp.CurrentApp.Navigation.SetTitle("Profil");

			xTabsBar.Init2Ex(xCarousel, xEinstellungen, xStatus, "Einstellungen", "Mitgliedschaft", xStackLayout);

			FarbeEx = ThisApp.CurrentApp.Profil.FarbeEx;
			// Weights are shown with one decimal in the current culture, e.g. 82.46 becomes
			// "82.5".
			xStartgewicht.Text = ThisApp.CurrentApp.Profil.Startgewicht.ToString("F1");
			xWunschgewicht.Text = ThisApp.CurrentApp.Profil.Wunschgewicht.ToString("F1");
			xWochenstart.Text = ThisApp.CurrentApp.Profil.Wochenstart;
			xTagespunkte.Text = ThisApp.CurrentApp.Profil.Tagespunkte.ToString();
			xWochenpunkte.Text = ThisApp.CurrentApp.Profil.Wochenpunkte.ToString();
			xName.Text = ThisApp.CurrentApp.Profil.Name;
			xGeburt.Text = ThisApp.CurrentApp.Profil.Geburt;
			mAnmelden = xAnmelden;
			mAbmelden = xAbmelden;
			// Runs 100 ms after construction and is marshalled back to the main thread, because
			// the code removes panels and sets label text; the task is discarded, so nothing
			// awaits it.
			_ = Task.Run(async () =>
			{
				await Task.Delay(100);
				Device.BeginInvokeOnMainThread(() =>
				{
					if (ThisApp.CurrentApp.IsLoggedIn(false))
					{
						xEmailProfil.Text = ThisApp.CurrentApp.Profil.Email;
						mEmail = ThisApp.CurrentApp.Profil.Email;
						// Logged in: the login panel goes away and the payment image and
						// timestamps are filled.
						mAnmelden.GetRemoved();
						UpdateImage();
						// A missing questionnaire is pushed after a further 500 ms delay, again on
						// the main thread.
						if (ThisApp.CurrentApp.IsFragebogenMissing())
						{
#pragma warning disable
							_ = Task.Run(async () =>
							{
								await Task.Delay(500);
								Device.BeginInvokeOnMainThread(() =>
								{
									ThisApp.CurrentApp.Navigation.Push(new FragebogenPage(), false, "", false);
								});
							});
#pragma warning restore
						}
					}
					else
					{
						// Logged out: only the logout panel is removed, so the login panel stays
						// visible.
						mAbmelden.GetRemoved();
					}
				});
			});

			// The clock label is bound to a dynamic resource that a 1-second timer overwrites.
			// The timer runs while this view is in the navigation stack and ends once it is gone.
			Resources = new ResourceDictionary();
			Resources.Add("CurrentDateTime", "");
			xTimestamp.SetDynamicResource(Label.TextProperty, "CurrentDateTime");
			Device.StartTimer(TimeSpan.FromSeconds(1), () =>
			{
				Resources["CurrentDateTime"] = DateTime.Now.ToString();
				return ThisApp.CurrentApp.Navigation.GetPageByType(typeof(ProfilPage)) == this;
			});
		}

		async void OnWochenstartTapped(Object sender, EventArgs args)
		{
			// DisplayActionSheet yields this value when the user cancels; otherwise it yields the
			// option index, with Montag at 0.
			const int iAbgebrochen = -1;
			int iSelected = await ThisApp.DisplayActionSheet(
				"Wochenstart",
				"Abbrechen",
				null,
				"Montag",
				"Dienstag",
				"Mittwoch",
				"Donnerstag",
				"Freitag",
				"Samstag",
				"Sonntag"
			);

			if (iSelected != iAbgebrochen)
			{
				// Maps the index to DayOfWeek, whose numbering starts at Sunday: Montag 0 ->
				// (0+1)%7 = 1 = Monday, Sonntag 6 -> 7%7 = 0 = Sunday. The stored text is the day
				// name in the device culture, and the save handler compares it as plain text.
				xWochenstart.Text = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetDayName((DayOfWeek)(((iSelected + 1) % 7)));
			}
		}

		async void OnSpeichernClicked(Object sender, EventArgs args)
		{
			// Integer fields are checked before the weight fields; if either check fails, nothing
			// is saved.
			Boolean bOK = await ThisApp.CheckIntEntries(xTagespunkte, xWochenpunkte);
			if (bOK)
			{
				bOK = await ThisApp.CheckDoubleEntries(xStartgewicht, xWunschgewicht);
			}
			if (bOK)
			{
				bool bErfolgeLoeschen = false;
				// A changed start weight with existing ErfolgClass rows needs confirmation.
				// Declining returns before anything is written; accepting only sets a flag, so the
				// deletion waits until the week-start question is also answered.
				if (ThisApp.CurrentApp.Profil.Startgewicht != ThisApp.GetDoubleFromEntry(xStartgewicht, "OnSpeichernClicked", 118))
				{
					if (ThisApp.CurrentApp.Database.Exists<ErfolgClass>())
					{
						if (await ThisApp.DisplayAlertEx("Alle Erfolge werden gelöscht", "Startgewicht ändern?", "Ja", "Nein"))
						{
							bErfolgeLoeschen = true;
						}
						else
						{
							return;
						}
					}
				}
				// A new week start deletes all WocheClass rows after confirmation; declining
				// aborts the save, so the success entries are deleted only after both answers.
				if (ThisApp.CurrentApp.Profil.Wochenstart != xWochenstart.Text)
				{
					if (ThisApp.CurrentApp.Database.Exists<WocheClass>())
					{
						if (await ThisApp.DisplayAlertEx("Alle Wochenkommentare werden gelöscht", "Wochenstart ändern?", "Ja", "Nein"))
						{
							ThisApp.CurrentApp.Database.DeleteAll<WocheClass>();
						}
						else
						{
							return;
						}
					}
				}
				if (bErfolgeLoeschen)
				{
					ThisApp.CurrentApp.Database.DeleteAll<ErfolgClass>();
				}
				// Weights are stored rounded to one decimal, e.g. 82.46 -> 82.5, and the fields
				// are rewritten so they show exactly the stored value.
				ThisApp.CurrentApp.Profil.Startgewicht = Math.Round(ThisApp.GetDoubleFromEntry(xStartgewicht, "OnSpeichernClicked", 140), 1);
				ThisApp.CurrentApp.Profil.Wunschgewicht = Math.Round(ThisApp.GetDoubleFromEntry(xWunschgewicht, "OnSpeichernClicked", 141), 1);
				ThisApp.CurrentApp.Profil.Wochenstart = xWochenstart.Text;
				// int.Parse relies on CheckIntEntries having accepted both texts earlier in this
				// handler.
				ThisApp.CurrentApp.Profil.Tagespunkte = int.Parse(xTagespunkte.Text);
				ThisApp.CurrentApp.Profil.Wochenpunkte = int.Parse(xWochenpunkte.Text);
				ThisApp.CurrentApp.Profil.Email = xEmailProfil.Text;
				FarbeEx = ThisApp.CurrentApp.Profil.FarbeEx;
				xStartgewicht.Text = ThisApp.CurrentApp.Profil.Startgewicht.ToString("F1");
				xWunschgewicht.Text = ThisApp.CurrentApp.Profil.Wunschgewicht.ToString("F1");
				// The profile is persisted only after all fields are assigned; the carousel flag
				// then follows the profile's Retro setting.
				ThisApp.CurrentApp.Database.Update(ThisApp.CurrentApp.Profil);
				TabsBar.NoCarousel = ThisApp.CurrentApp.Profil.Retro;
				await ThisApp.DisplayAlert("Einstellungen gespeichert", "Aktion erfolgreich", "OK");
				ThisApp.CurrentApp.Utils.TrackEvent("PROFIL_EINSTELLUNGEN");
			}
		}

		/// <summary>
		/// Sends the entered email to the password endpoint; both PASSWORD_SUCCESS and
		/// PASSWORD_CREDENTIALS get the same "email sent" message.
		/// </summary>
		async void OnPasswortClicked(Object sender, EventArgs args)
		{
			if (xEmail.IsEmpty())
			{
				await ThisApp.DisplayAlert("Email ist leer", "Bitte Feld ausfüllen", "OK");
			}
			else
			{
				String sResult = await ThisApp.CurrentApp.GetURLResponse(
					ThisApp.CurrentApp.PasswortURL,
					this,
					ThisApp.CurrentApp.BuildPost(
						"email", xEmail.Text
					)
				);
				// On a connection error a fixed external site is fetched: if that also fails, the
				// device has no internet, otherwise only the server is unreachable.
				if (ThisApp.CurrentApp.IsResult(sResult, "CONNECTION_ERROR"))
				{
					sResult = await ThisApp.CurrentApp.GetURLResponse("http://www.orf.at");
					if (ThisApp.CurrentApp.IsResult(sResult, "CONNECTION_ERROR"))
					{
						await ThisApp.DisplayAlert("Anmeldung fehlgeschlagen", "Verbindung zum Internet kann nicht hergestellt werden. Bitte überprüfe die Einstellungen.", "OK");
					}
					else
					{
						await ThisApp.DisplayAlert("Anmeldung fehlgeschlagen", "Verbindung zum Server kann nicht hergestellt werden", "OK");
					}
					xPassword.Focus();
				}
				else if (ThisApp.CurrentApp.IsResult(sResult, "PASSWORD_SUCCESS", "PASSWORD_CREDENTIALS"))
				{
					await ThisApp.DisplayAlert("Wir haben dir eine Email zugesendet", "Aktion erfolgreich", "OK");
				}
				else
				{
					await ThisApp.DisplayAlert("Aktion fehlgeschlagen", "Unbekannter Fehler", "OK");
				}
			}
		}

		/// <summary>
		/// Checks email, then password, for emptiness, focusing the first empty field, before
		/// posting both to the login endpoint.
		/// </summary>
		async void OnAnmeldenClicked(Object sender, EventArgs args)
		{
			if (xEmail.IsEmpty())
			{
				await ThisApp.DisplayAlert("Email ist leer", "Bitte Feld ausfüllen", "OK");
				xEmail.Focus();
			}
			else if (xPassword.IsEmpty())
			{
				await ThisApp.DisplayAlert("Passwort ist leer", "Bitte Feld ausfüllen", "OK");
				xPassword.Focus();
			}
			else
			{
				String sResult = await ThisApp.CurrentApp.GetURLResponse(
					ThisApp.CurrentApp.AnmeldenURL,
					this,
					ThisApp.CurrentApp.BuildPost(
						"email", xEmail.Text,
						"passwort", xPassword.Text
					)
				);
				// Uses the same two-step connection check as the password handler.
				if (ThisApp.CurrentApp.IsResult(sResult, "CONNECTION_ERROR"))
				{
					sResult = await ThisApp.CurrentApp.GetURLResponse("http://www.orf.at");
					if (ThisApp.CurrentApp.IsResult(sResult, "CONNECTION_ERROR"))
					{
						await ThisApp.DisplayAlert("Anmeldung fehlgeschlagen", "Verbindung zum Internet kann nicht hergestellt werden. Bitte überprüfe die Einstellungen.", "OK");
					}
					else
					{
						await ThisApp.DisplayAlert("Anmeldung fehlgeschlagen", "Verbindung zum Server kann nicht hergestellt werden", "OK");
					}
					xPassword.Focus();
				}
				else if (ThisApp.CurrentApp.IsResult(sResult, "LOGIN_SUCCESS"))
				{
					// The answer is ["LOGIN_SUCCESS", nummer, geheimnis, retro, {profil}]; LogIn then
					// stores the profile with the credentials.
					ProfilClass oProfil = ThisApp.CurrentApp.Profil;
					oProfil.SetStatus(ThisApp.CurrentApp.GetResult(sResult, 4));
					ThisApp.CurrentApp.LogIn(xEmail.Text, ThisApp.CurrentApp.GetResult(sResult, 1), ThisApp.CurrentApp.GetResult(sResult, 2), ThisApp.CurrentApp.GetResult(sResult, 3) == "1");
					xName.Text = oProfil.Name;
					xGeburt.Text = oProfil.Geburt;
					xEmailProfil.Text = oProfil.Email;
					mEmail = oProfil.Email;
					// Replaces the login panel with the logout panel now that the user is logged
					// in.
					mAnmelden.GetSwapped(mAbmelden);
					UpdateImage();
					FarbeEx = oProfil.FarbeEx;
					TabsBar.NoCarousel = oProfil.Retro;
					ThisApp.CurrentApp.Utils.TrackEvent("PROFIL_ANMELDEN_OK");
					// Here the questionnaire is pushed at once, without the startup delay.
					if (ThisApp.CurrentApp.IsFragebogenMissing())
					{
						ThisApp.CurrentApp.Navigation.Push(new FragebogenPage(), false, "", false);
					}
				}
				else if (ThisApp.CurrentApp.IsResult(sResult, "LOGIN_CREDENTIALS"))
				{
					// Wrong credentials are the only failure that gets its own message.
					await ThisApp.DisplayAlert("Anmeldung fehlgeschlagen", "Email oder Passwort falsch", "OK");
					xPassword.Focus();
				}
				else
				{
					await ThisApp.DisplayAlert("Anmeldung fehlgeschlagen", "Unbekannter Fehler", "OK");
				}
			}
		}

		/// <summary>
		/// Log-out first refreshes the status and backs up the data. If either fails, the user is
		/// asked: DisplayAlertEx returns true for its first button, so "Nein" aborts and "Ja"
		/// continues without a backup.
		/// </summary>
		async void OnAbmeldenClicked(Object sender, EventArgs args)
		{
			if (await DoAktualisieren("abmeldung"))
			{
				if (await ThisApp.CurrentApp.Database.BackupDatabase(this))
				{
					UpdateImage();
					await ThisApp.DisplayAlert("Daten wurden am Server gesichert", "Vorgang erfolgreich", "OK");
				}
				else
				{
					if (await ThisApp.DisplayAlertEx("Daten nicht am Server gesichert", "Trotzdem abmelden", "Nein", "Ja"))
					{
						return;
					}
				}
			}
			else
			{
				if (await ThisApp.DisplayAlertEx("Daten nicht am Server gesichert", "Trotzdem abmelden", "Nein", "Ja"))
				{
					return;
				}
			}
			// The logout request is posted without explicit fields.
			String sResult = await ThisApp.CurrentApp.GetURLResponse(
					ThisApp.CurrentApp.AbmeldenURL,
					this,
					ThisApp.CurrentApp.BuildPost()
			);
			if (ThisApp.CurrentApp.IsResult(sResult, "CONNECTION_ERROR"))
			{
				sResult = await ThisApp.CurrentApp.GetURLResponse("http://www.orf.at");
				if (ThisApp.CurrentApp.IsResult(sResult, "CONNECTION_ERROR"))
				{
					await ThisApp.DisplayAlert("Abmeldung fehlgeschlagen", "Verbindung zum Internet kann nicht hergestellt werden. Bitte überprüfe die Einstellungen.", "OK");
				}
				else
				{
					await ThisApp.DisplayAlert("Abmeldung fehlgeschlagen", "Verbindung zum Server kann nicht hergestellt werden", "OK");
				}
			}
			else if (ThisApp.CurrentApp.IsResult(sResult, "LOGOUT_SUCCESS", "LOGOUT_DUPLICATE", "LOGOUT_CREDENTIALS"))
			{
				ThisApp.CurrentApp.LogOut();
				xBild.Source = "";
				// Brings the login panel back in place of the logout panel.
				mAbmelden.GetSwapped(mAnmelden);
				xEmailProfil.Text = "";
				FarbeEx = ThisApp.CurrentApp.Profil.FarbeEx;
				await ThisApp.CurrentApp.Navigation.PushPopup(new ProfilAbmeldenPopup());
				ThisApp.CurrentApp.Utils.TrackEvent("PROFIL_ABMELDEN_OK");
				// Returns the tab bar to a non-carousel default and deletes the local backup once
				// the local logout is complete.
				xTabsBar.ActivateTab2(false);
				TabsBar.NoCarousel = false;
				ThisApp.CurrentApp.Database.DeleteBackup();
			}
			else
			{
				await ThisApp.DisplayAlert("Abmeldung fehlgeschlagen", "Unbekannter Fehler", "OK");
			}
		}

		/// <summary>
		/// A backup is attempted only after the status refresh succeeds; both failure paths show
		/// the same message.
		/// </summary>
		async void OnSichernClicked(Object sender, EventArgs args)
		{
			if (!await DoAktualisieren("sicherung"))
			{
				await ThisApp.DisplayAlert("Daten nicht am Server gesichert", "Vorgang fehlgeschlagen", "OK");
			}
			else if (await ThisApp.CurrentApp.Database.BackupDatabase(this))
			{
				UpdateImage();
				await ThisApp.DisplayAlert("Daten wurden am Server gesichert", "Vorgang erfolgreich", "OK");
			}
			else
			{
				await ThisApp.DisplayAlert("Daten nicht am Server gesichert", "Vorgang fehlgeschlagen", "OK");
			}
		}

		/// <summary>
		/// Checks the payment states in a fixed order: start, current, old. The first match picks
		/// the image, and expired is the fallback.
		/// </summary>
		void UpdateImage()
		{
			if (ThisApp.CurrentApp.IsZahlungStart())
			{
				xBild.Source = "ProfilStart.png";
			}
			else if (ThisApp.CurrentApp.IsZahlungAktuell())
			{
				xBild.Source = "ProfilAktuell.png";
			}
			else if (ThisApp.CurrentApp.IsZahlungAlt())
			{
				xBild.Source = "ProfilAlt.png";
			}
			else
			{
				xBild.Source = "ProfilAbgelaufen.png";
			}
			xAktualisierung.Text = "Letzter Abgleich am: " + ThisApp.CurrentApp.Profil.AbgleichEx;
			// An empty backup field means no backup exists yet, so no date is shown.
			if (ThisApp.CurrentApp.Profil.Sicherung.IsEmpty())
			{
				xSicherung.Text = "Keine Sicherung vorhanden";
			}
			else
			{
				xSicherung.Text = "Letzte Sicherung am: " + ThisApp.CurrentApp.Profil.SicherungEx;
			}
		}

		/// <summary>
		/// Refreshes the account status from the server and tracks success or failure. On success
		/// it also redraws the image, the timestamps and the colour. The bool lets the backup and
		/// logout handlers stop when the refresh fails.
		/// </summary>
		async Task<Boolean> DoAktualisieren(String sAktion = "")
		{
			if (await ThisApp.CurrentApp.Profil.CheckStatus(this, sAktion))
			{
				UpdateImage();
				FarbeEx = ThisApp.CurrentApp.Profil.FarbeEx;
				ThisApp.CurrentApp.Utils.TrackEvent("PROFIL_AKTUALISIEREN_OK");
				return true;
			}
			ThisApp.CurrentApp.Utils.TrackEvent("PROFIL_AKTUALISIEREN_FEHLER");
			return false;
		}

		async void OnAktualisierenClicked(Object sender, EventArgs args)
		{
			// The refresh result is ignored here; DoAktualisieren has already updated the view on
			// success.
			await DoAktualisieren();
		}

		void OnInformationClicked(Object sender, EventArgs args)
		{
			ThisApp.CurrentApp.Navigation.Push(new InternetPage("https://info.example"), false, "", false);
		}

		void OnFacebookClicked(Object sender, EventArgs args)
		{
			// The login result arrives later through the callback, not as a return value.
			ThisApp.CurrentApp.Utils.LogInWithFacebook(new SocialLoginCallback(OnFacebookLoginResult));
		}

		void OnGoogleClicked(Object sender, EventArgs args)
		{
			ThisApp.CurrentApp.Utils.LogInWithGoogle(new SocialLoginCallback(OnGoogleLoginResult));
		}

		void OnBackClicked(Object sender, EventArgs args)
		{
			ThisApp.CurrentApp.Navigation.Pop();
		}

		/// <summary>
		/// The Facebook and Google callbacks forward their result to SocialLoggedIn with the same
		/// first argument.
		/// </summary>
		public void OnFacebookLoginResult(SocialLoginModel oModel)
		{
			ThisApp.CurrentApp.SocialLoggedIn("S", oModel);
		}

		public void OnGoogleLoginResult(SocialLoginModel oModel)
		{
			ThisApp.CurrentApp.SocialLoggedIn("S", oModel);
		}

		/// <summary>
		/// The colour button opens the questionnaire page.
		/// </summary>
		void OnFarbeClicked(Object sender, EventArgs args)
		{
			ThisApp.CurrentApp.Navigation.Push(new FragebogenPage(), false, "", false);
		}
	}
}
