using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO.MemoryMappedFiles;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.PlatformConfiguration;
using DemoProject;

namespace DemoProject
{
	//
	//  *** UI ***
	//
	public partial class ThisApp: Application
	{
		private void __InitComponentRuntime() { Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(ThisApp)); }

		/// <summary>
		/// Loops until the data is stored (returns true) or the user declines a retry (returns
		/// false). When oDraw is set, the retry prompt is never shown and a failure ends at once.
		/// </summary>
		private async Task<bool> UpdateData<T>(Command oDraw, Xamarin.Forms.ContentView oPage, string sAttribute, string sURL, Func<string, Task<bool>> oBuild, Func<Task> oOptimize) where T: class, ICacheClass, new()
		{
			while (true)
			{
				//
				// Datum der letzten Datenaktualisierung löschen
				//
				CurrentApp.Utils.SetAttributeValue(CurrentApp.Profil, sAttribute, DateTime.MinValue);
				// The last-update date is cleared before loading, so an update that fails or is
				// interrupted leaves no valid date in the profile.
				CurrentApp.Database.Update(CurrentApp.Profil);
				//
				// Daten vom Server laden
				//
				string sResponse = await CurrentApp.GetURLResponse(sURL, oPage, this.BuildPost());
				//
				// Datenübertragung fehlgeschlagen?
				//
				if (CurrentApp.IsResult(sResponse, "CONNECTION_ERROR"))
				{
					//
					// Wenn keine Internetverbindung vorhanden, Zeitüberschreitung -
					// mit anderem Ziel probieren
					//
					NetworkInterface.GetIsNetworkAvailable();
					
					// Probing a second, unrelated host tells a missing internet connection apart
					// from an unreachable server.
					sResponse = await CurrentApp.GetURLResponse("http://www.orf.at", null);
					if (CurrentApp.IsResult(sResponse, "CONNECTION_ERROR"))
					{
						await DisplayAlert("Daten empfangen fehlgeschlagen", "Verbindung zum Internet kann nicht hergestellt werden. Bitte überprüfe die Einstellungen.", "OK");
					}
					else
					{
						await DisplayAlert("Daten empfangen fehlgeschlagen", "Verbindung zum Server kann nicht hergestellt werden", "OK");
					}
				}
				else if (CurrentApp.IsResult(sResponse, "CONNECTION_SUCCESS"))
				{
					// Part 1 of the response is the update date and part 2 is the payload.
					string sDate = CurrentApp.GetResult(sResponse, 1);
					string sData = CurrentApp.GetResult(sResponse, 2);
					
					try
					{
						//
						// Wenn keine Funktion für das Erstellen der Datenbank-Models vorhanden,
						// wird Verarbeitung an die Zwischenschicht weitergeleitet
						if (oBuild == null)
						{
							//
							// Alle gespeicherten Daten laden
							//
							List<T> oCache = CurrentApp.Database.SelectRows<T>("");
							//
							// Empfangene Daten in Liste umwandeln
							//
							List<T> oData = JsonConvert.DeserializeObject<List<T>>(sData);
							//
							// Favoriten-Liste erstellen
							//
							CurrentApp.Database.SelectRows<T>("Favorit = 1");
							//
							// Daten updaten, Favoriten individuell übernehmen
							//
							for (int i = oCache.Count - 1; i >= 0; --i)
							{
								// Runs backwards because changed entries are removed from oCache
								// inside the loop.
								T oOld = oCache[i];
								T oNew = oData.Find(x => x.Nummer == oOld.Nummer);
								//
								// Wenn Eintrag in Empfang gefunden...
								if (oNew != null)
								{
									//
									// Wenn geändert - Eintrag in der Datenbank ändern
									if (oOld.Aktualisierung != oNew.Aktualisierung)
									{
										// Favoriten-Wert speichern
										oNew.Favorit = oOld.Favorit;
										// Zwischenspeicher löschen
										CurrentApp.Database.Delete(oOld.ClearCache());
										// Eintrag aus Empfangsabbild löschen
										oCache.Remove(oOld);
									}
								}
								//
								// Wenn nicht vorhanden - aus der Datenbank löschen
								else
								{
									// Zwischenspeicher löschen
									CurrentApp.Database.Delete(oOld.ClearCache());
								}
							}
							//
							// Neue Einträge ergänzen
							//
							foreach (T oNew in oData)
							{
								// Changed entries were removed from oCache above, so they are
								// re-inserted here with their Favorit value kept. Unchanged
								// entries are found and skipped.
								T oOld = oCache.Find(x => x.Nummer == oNew.Nummer);
								//
								// Wenn Eintrag nicht in Datenbank vorhanden ist...
								if (oOld == null)
								{
									//
									// Eintrag in der Datenbank generieren
									//
									CurrentApp.Database.Insert(oNew);
								}
							}
						}
						else
						{
							// A false result clears sDate. That skips saving the date and leads to
							// the retry prompt.
							if (! await oBuild(sData))
							{
								//
								// Verarbeitung abgebrochen
								//
								sDate = null;
							}
						}

						if (sDate != null)
						{
							//
							// Wenn nachbearbeitende Funktion vorhanden -
							// Datenbank in der Zwischenschicht optimieren
							//
							if (oOptimize != null)
							{
								await oOptimize();
							}
							//
							// Datum der letzten Datenaktualisierung speichern
							//
							CurrentApp.Utils.SetAttributeValue(CurrentApp.Profil, sAttribute, DateTime.Parse(sDate));
							CurrentApp.Database.Update(CurrentApp.Profil);
							//
							// Tabellendarstellung aktualisieren
							//
							Device.BeginInvokeOnMainThread(() =>
														   {
															   // Badges and table redraw run on the main thread.
															   CurrentApp.Navigation.UpdateBadges();
															   if (oDraw != null)
															   {
																   oDraw.Execute(null);
															   }
															   else
															   {
																   CurrentApp.Utils.InvokeMethod(oPage, "DrawData");
															   }
														   });
							return true;
						}
					}
					catch (Exception e)
					{
						await DisplayAlert("Daten konnten nicht verarbeitet werden", e.Message, "OK");
					}
				}
				//
				// W I D E R H O L U N G
				//
				if (oDraw == null)
				{
					if (await DisplayAlertEx("Daten konnten nicht geladen werden", "Noch einmal probieren", "Ja", "Nein"))
					{
						continue;
					}
					Device.BeginInvokeOnMainThread(() => 
												   {
													   CurrentApp.Utils.InvokeMethod(oPage, "DrawData");
												   });
				}
				// Also reached after a successful parse with a cancelled build.
				break;
			}
			//
			// Datum der letzten Datenaktualisierung löschen
			//
			CurrentApp.Utils.SetAttributeValue(CurrentApp.Profil, sAttribute, DateTime.MinValue);
			CurrentApp.Database.Update(CurrentApp.Profil);

			// Reached only on failure, after the date has been reset again.
			return false;
		}
	}
}
