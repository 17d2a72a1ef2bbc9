/*
 * Keeps the app's local SQLite data consistent. ClearCache asks every stored news, video, recipe
 * and course row to clear its own cache. CorrectDatabase runs a fixed sequence of repairs: it
 * optionally blanks file columns, resets download-in-progress flags, normalises star values,
 * prunes old rows, fills NULL columns, and forces a profile resync when course or recipe rows are
 * incomplete.
 */
using System;
using System.Linq;

using SQLite;
using Xamarin.Forms;

namespace DemoProject
{
    public partial class ThisApp : Application
    {
        #region public methods

        /// <summary>
        /// Only each row's own ClearCache is called; nothing is written back to the database here.
        /// </summary>
        public void ClearCache()
        {
            // The lambda always returns true, so All never stops early and visits every row.
            CurrentApp.Database.SelectRows<AktuellClass>().All(x =>
            {
                x.ClearCache();
                return true;
            });
            CurrentApp.Database.SelectRows<VideoClass>().All(x =>
            {
                x.ClearCache();
                return true;
            });
            CurrentApp.Database.SelectRows<RezeptClass>().All(x =>
            {
                x.ClearCache();
                return true;
            });
            CurrentApp.Database.SelectRows<KursClass>().All(x =>
            {
                x.ClearCache();
                return true;
            });
        }

        /// <summary>
        /// bDownload defaults to false, so the file-column resets run only when a caller asks for
        /// them.
        /// </summary>
        public void CorrectDatabase(bool bDownload = false)
        {
            try
            {
                if (bDownload)
                {
                    CurrentApp.Database.Update<AktuellClass>(@"Datei = """"", "");
                    CurrentApp.Database.Update<RezeptClass>(@"Datei = """"", "");
                    CurrentApp.Database.Update<VideoClass>(@"Datei = """"", "");
                    CurrentApp.Database.Update<VideoClass>(@"VideoDatei = """"", "");
                }

                // Each row is written back with its downloading flags cleared, so no row stays
                // marked as downloading.
                CurrentApp.Database.SelectRows<AktuellClass>().All(x =>
                {
                    x.DateiDownloading = false;
                    CurrentApp.Database.Update(x);
                    return true;
                });
                CurrentApp.Database.SelectRows<VideoClass>().All(x =>
                {
                    x.DateiDownloading = false;
                    x.VideoDateiDownloading = false;
                    CurrentApp.Database.Update(x);
                    return true;
                });
                CurrentApp.Database.SelectRows<RezeptClass>().All(x =>
                {
                    x.DateiDownloading = false;
                    CurrentApp.Database.Update(x);
                    return true;
                });
                CurrentApp.Database.SelectRows<KursClass>().All(x =>
                {
                    x.DateiDownloading = false;
                    CurrentApp.Database.Update(x);
                    return true;
                });

                // Order matters: NULL or negative Sterne become 0, and rows with Stern = 1 get
                // Sterne = 1, before the delete. A row with Stern = 1 therefore survives, while an
                // 18-month-old row with NULL Sterne and Prozent 0 is removed.
                CurrentApp.Database.Update<ErfolgClass>("Sterne = 0", "Sterne IS NULL OR Sterne < 0");
                CurrentApp.Database.Update<ErfolgClass>("Sterne = 1, Stern = 0", "Stern = 1");
                CurrentApp.Database.Delete<ErfolgClass>(@"Datum <= ? AND Sterne = 0 AND Prozent = 0", DateTime.Now.AddMonths(-18));

                CurrentApp.Database.Delete<EssenClass>(@"Datum <= ?", DateTime.Now.AddMonths(-6));

                CurrentApp.Database.Delete<BewegungClass>(@"Datum <= ?", DateTime.Now.AddMonths(-6));

                CurrentApp.Database.Update<FragebogenClass>("Zeitpunkt = Datum", "Zeitpunkt IS NULL");

                CurrentApp.Database.Update<EssenClass>("Backend = false", "Backend IS NULL");
                CurrentApp.Database.Update<EssenClass>("Nuller = false", "Nuller IS NULL");
                CurrentApp.Database.Update<EssenClass>("SmartPoints = false", "SmartPoints IS NULL");

                // Delete is called with no condition, so course rows go whether or not they lack
                // an address. Kurs is reset to DateTime.MinValue and saved with the profile first.
                if (CurrentApp.Database.Count<KursClass, int>("Adresse IS NULL") > 0)
                {
                    CurrentApp.Profil.Kurs = DateTime.MinValue;
                    CurrentApp.Database.Update(CurrentApp.Profil);
                    CurrentApp.Database.Delete<KursClass>();
                }

                // Recipes with no Erstellung value get Aktualisierung reset. Profil.Rezept is also
                // set to DateTime.MinValue.
                if (CurrentApp.Database.SelectRows<RezeptClass>().Exists(o => o.Erstellung == DateTime.MinValue))
                {
                    CurrentApp.Profil.Rezept = DateTime.MinValue;
                    CurrentApp.Database.Update(CurrentApp.Profil);

                    CurrentApp.Database.SelectRows<RezeptClass>().FindAll(o => o.Erstellung == DateTime.MinValue).All(x =>
                    {
                        x.Aktualisierung = DateTime.MinValue;
                        CurrentApp.Database.Update(x);
                        return true;
                    });
                }
            }
            catch (SQLiteException)
            {
                // Only SQLiteException is caught, and it disconnects the database. Steps after the
                // failing one are skipped, but earlier changes stay in place.
                this.Database.Disconnect();
            }
        }

        #endregion
    }
}
