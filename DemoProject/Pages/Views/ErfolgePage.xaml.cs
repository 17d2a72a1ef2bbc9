/*
 * Keeps a dated list of weight entries (ErfolgClass rows) measured against the profile's start
 * weight, and awards stars and a ten-percent flag for the loss. Adding or deleting an entry
 * changes the database first. CheckEntries then recalculates every entry from that date onward, in
 * date order, saves each one, refreshes the list and redraws the star total. Database and profile
 * are shared through ThisApp.CurrentApp, and the list is re-queried after each change rather than
 * edited in place. Export joins all rows into semicolon-separated text for the share helper.
 */
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DemoProject.Pages.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ErfolgePage : ContentView
    {
        public ErfolgePage()
        {
            InitializeComponent();

            ThisApp.CurrentApp.Navigation.SetTitle("Erfolge");

            // The view's bindings resolve against the shared profile object, so profile fields
            // shown here stay in step with it.
            BindingContext = ThisApp.CurrentApp.Profil;

            // Newest entries come first. Every later refresh repeats this query and ordering.
            xListView.ItemsSource = ThisApp.CurrentApp.Database.SelectRows<ErfolgClass>().OrderByDescending(x => x.Datum);

            xDatum.Date = DateTime.Today;

            if (ThisApp.IsAndroid())
            {
                Task.Run(async () =>
                {
                    // This correction runs only while the key is absent. Any stored value marks it
                    // as done on this device. CheckEntries draws and may push popups, so it runs on
                    // the main thread.
                    if (await SecureStorage.GetAsync("KorrekturErfolge") == null)
                    {
                        Device.BeginInvokeOnMainThread(() => CheckEntries(new DateTime(2020, 12, 1)));
                        // This write follows queuing CheckEntries, not its completion, so the key
                        // is stored even while the recalculation is still pending.
                        await SecureStorage.SetAsync("KorrekturErfolge", DateTime.Today.ToString());
                    }
                });
            }

            DrawSterne();
        }

        private void DrawSterne()
        {
            // Sums the Sterne column over every stored entry, not per day.
            xSterne.Text = ThisApp.CurrentApp.Database.Sum<ErfolgClass, int>("Sterne").ToString();
        }

        private void OnDateLeftClicked(object sender, EventArgs args)
        {
            xDatum.Date = xDatum.Date.AddDays(-1);
        }

        private void OnDateRightClicked(object sender, EventArgs args)
        {
            xDatum.Date = xDatum.Date.AddDays(1);
        }

        private async void OnDateSelected(object sender, EventArgs args)
        {
            // The picker date is at midnight, so today compares earlier than DateTime.Now and
            // passes. Tomorrow, at 00:00, is later and is reset to today.
            if (xDatum.Date.CompareTo(DateTime.Now) > 0)
            {
                await ThisApp.DisplayAlert("Das Datum liegt in der Zukunft", "Bitte korrigieren", "OK");
                xDatum.Date = DateTime.Today;
            }
        }

        private async void CheckEntries(DateTime dDate)
        {
            if (ThisApp.CurrentApp.Profil.Startgewicht != 0)
            {
                // Ascending date order matters: each entry is saved before the next one queries
                // its predecessors, so later entries see already recalculated stars and flags.
                List<ErfolgClass> oListe = ThisApp.CurrentApp.Database.SelectRows<ErfolgClass>("Datum >= ?", dDate).OrderBy(x => x.Datum).ToList();

                foreach (ErfolgClass oErfolg in oListe)
                {
                    double dDifference = ThisApp.CurrentApp.Profil.Startgewicht - oErfolg.Gewicht;
                    double dTestDifference = 5;

                    // Resetting first lets a recalculation after a deletion or a new earlier entry
                    // take stars and the flag away again.
                    oErfolg.Sterne = 0;
                    oErfolg.Stern = false;
                    oErfolg.Prozent = false;

                    if (dDifference >= dTestDifference)
                    {
                        // Earlier starred entries are sorted by weight ascending, so index 0 is
                        // the lowest weight that already earned stars.
                        List<ErfolgClass> oVorgaenger = ThisApp.CurrentApp.Database.SelectRows<ErfolgClass>("Sterne > 0 AND Datum < ?", oErfolg.Datum).OrderBy(x => x.Gewicht).ToList();
                        if (oVorgaenger.Count > 0)
                        {
                            double dVorgaenger = oVorgaenger[0].Gewicht;
                            double dVorDifference = ThisApp.CurrentApp.Profil.Startgewicht - dVorgaenger;
                            // This rounds the best earlier weight back to the last full 5-step
                            // mark. With start 100 and best earlier 93: difference 7, one step,
                            // remainder 2, mark 95.
                            double dAnzahlVor = Math.Floor(dVorDifference / dTestDifference);
                            double dRestVor = dVorDifference - (dTestDifference * dAnzahlVor);
                            double dNeuWert = dVorgaenger + dRestVor;
                            // Continuing the example, current weight 89 gives floor((95-89)/5) = 1
                            // star, and 91 gives 0. Max keeps weights above the mark at zero.
                            oErfolg.Sterne = Math.Max(0, (int)Math.Floor((dNeuWert - oErfolg.Gewicht) / dTestDifference));
                        }
                        else
                        {
                            // With no starred predecessor, stars count full 5-steps from the
                            // start: start 100, weight 88 gives floor(12/5) = 2.
                            oErfolg.Sterne = Math.Max(0, (int)Math.Floor(dDifference / dTestDifference));
                        }

                        if (oErfolg.Sterne > 0)
                        {
                            // The popup appears only when no entry is dated after dDate, so a
                            // recalculation that starts from an older date awards silently.
                            if (!ThisApp.CurrentApp.Database.Exists<ErfolgClass>("Datum > ?", dDate))
                            {
                                await ThisApp.CurrentApp.Navigation.PushPopup(new Erfolg5KiloPopup());
                            }
                        }
                    }

                    // The second test uses ten percent of the start weight: with start 90, any
                    // entry at 81 or below qualifies.
                    dTestDifference = ThisApp.CurrentApp.Profil.Startgewicht / 10;

                    if (dDifference >= dTestDifference)
                    {
                        List<ErfolgClass> oVorgaenger = ThisApp.CurrentApp.Database.SelectRows<ErfolgClass>("Prozent = 1 AND Datum < ?", oErfolg.Datum).OrderBy(x => x.Gewicht).ToList();
                        // Only the earliest entry reaching the threshold keeps the flag. Any later
                        // qualifying entry finds that one and stays false.
                        if (oVorgaenger.Count <= 0)
                        {
                            oErfolg.Prozent = true;
                        }

                        if (oErfolg.Prozent)
                        {
                            if (!ThisApp.CurrentApp.Database.Exists<ErfolgClass>("Datum > ?", dDate))
                            {
                                await ThisApp.CurrentApp.Navigation.PushPopup(new Erfolg10ProzentPopup());
                            }
                        }
                    }

                    // Each entry is written back whether or not it changed, because the next
                    // iteration reads these values from the database.
                    ThisApp.CurrentApp.Database.Update(oErfolg);
                }
            }

            xListView.ItemsSource = ThisApp.CurrentApp.Database.SelectRows<ErfolgClass>().OrderByDescending(x => x.Datum);

            DrawSterne();
        }

        private async void OnAddClicked(object sender, EventArgs args)
        {
            if (xGewicht.IsEmpty())
            {
                await ThisApp.DisplayAlert("Kein Gewicht eingegeben", "Bitte Feld ausfüllen", "OK");
                xGewicht.Focus();
            }
            else if (ThisApp.CurrentApp.Database.Exists<ErfolgClass>("Datum = ?", xDatum.Date))
            {
                await ThisApp.DisplayAlert("Eintrag bereits vorhanden", "Bitte Datum ändern", "OK");
                xGewicht.Focus();
            }
            else if (await ThisApp.CheckDoubleEntries(xGewicht))
            {
                // An entry dated before existing ones needs confirmation, and it causes all newer
                // entries to be recalculated.
                if (ThisApp.CurrentApp.Database.Exists<ErfolgClass>("Datum > ?", xDatum.Date))
                {
                    if (!await ThisApp.DisplayAlertEx("Es gibt jüngere Erfolge", "Trotzdem speichern", "OK", "Abbrechen"))
                    {
                        return;
                    }
                }

                ErfolgClass oErfolg = new ErfolgClass { Datum = xDatum.Date, Gewicht = ThisApp.GetDoubleFromEntry(xGewicht) };

                ThisApp.CurrentApp.Database.Insert(oErfolg);
                // CheckEntries is not awaited. It runs synchronously until it awaits a popup, so
                // the refresh below may come before remaining entries are updated. CheckEntries
                // refreshes the list again at its end.
                CheckEntries(xDatum.Date);
                ThisApp.CurrentApp.Utils.TrackEvent("ERFOLG_NEU");

                xGewicht.Text = "";
                xListView.ItemsSource = ThisApp.CurrentApp.Database.SelectRows<ErfolgClass>().OrderByDescending(x => x.Datum).ToList();
            }
        }

        private async void OnSterneClicked(object sender, EventArgs args)
        {
            if (ThisApp.CurrentApp.Profil.Startgewicht != 0)
            {
                await ThisApp.CurrentApp.Navigation.PushPopup(new ErfolgSternePopup());
            }
            else
            {
                await ThisApp.DisplayAlert("Startgewicht fehlt", "Profil unvollständig", "OK");
            }
        }

        private async void OnItemSelected(object sender, EventArgs args)
        {
            // The null check is needed because clearing the selection at the end raises this
            // handler again with no item.
            if (xListView.SelectedItem != null) {
                ErfolgClass oErfolg = (ErfolgClass)xListView.SelectedItem;

                if (await ThisApp.DisplayAlertEx(oErfolg.Datum.ToString("d"), "Eintrag löschen", "Ja", "Nein"))
                {
                    ThisApp.CurrentApp.Database.Delete(oErfolg);
                    // The row is already deleted, so the recalculation covers only the entries on
                    // or after its date and can take away stars that depended on it.
                    CheckEntries(oErfolg.Datum);
                    ThisApp.CurrentApp.Utils.TrackEvent("ERFOLG_ENTFERNEN");

                    xListView.ItemsSource = ThisApp.CurrentApp.Database.SelectRows<ErfolgClass>().OrderByDescending(x => x.Datum);
                }

                // Clearing the selection lets the same row be tapped again.
                xListView.SelectedItem = null;
            }
        }

        private async void OnExportierenClicked(object sender, EventArgs args)
        {
            try
            {
                List<ErfolgClass> oAlle = ThisApp.CurrentApp.Database.SelectRows<ErfolgClass>();
                // Aggregate without a seed throws on an empty sequence, and this count check keeps
                // it from running then.
                if (oAlle.Count > 0)
                {
                    // Header: Datum;Sterne;10 Prozent;Gewicht

                    string sExport = oAlle.OrderByDescending(x => x.Datum).Select(x => x.Export).Aggregate((s1, s2) => s1 + "\r\n" + s2);
                    sExport = "Datum;Sterne;10 Prozent;Gewicht\r\n" + sExport;

                    // iOS gets only the text. Other platforms also pass a title and subject.
                    if (ThisApp.IsIOS())
                    {
                        await ThisApp.CurrentApp.Utils.Share(sExport);
                    }
                    else
                    {
                        await ThisApp.CurrentApp.Utils.Share("Deine Erfolge", "Deine Liste mit allen Erfolgen", sExport, null);
                    }
                }
                else
                {
                    await ThisApp.DisplayAlert("Keine Erfolge vorhanden", "Bitte gib zuerst Daten ein", "OK");
                }
            }
            catch (Exception e)
            {
                // Any failure while building or sharing the export is reported with its message
                // instead of propagating out of the async void handler.
                await ThisApp.DisplayAlert(e.Message, "Daten konnten nicht exportiert werden", "OK");
            }
        }
    }
}
