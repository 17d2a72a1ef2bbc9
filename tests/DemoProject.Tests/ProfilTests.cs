/*
 * Drives the profile page and its membership section through a scripted phone and checks the
 * screen, the local database and the backend's user record after each step. Most tests call Login
 * first and then act as a logged-in member. Entry fields are reached by the bracketed index that
 * the screen prints before each element. Offsets from the first numeric entry address the fields
 * that follow it on the page. The helpers Bild and Find walk the active page's logical tree to
 * reach the membership image.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using DemoProject.Controls;
using Xamarin.Forms;
using Xunit;

namespace DemoProject.Tests
{
    public class ProfilTests
    {
        [Fact]
        public void SettingsAreSavedAndShownAgain()
        {
            using var oApp = new TestApp();
            oApp.Menu("Profil");
            int iEntry = oApp.Find("NumericEntry:");
            // Offset 3 is the field that Tagespunkte is read from in the next test. A word there
            // blocks the save, so the rest of the test starts from an unsaved profile.
            oApp.Do("type " + (iEntry + 3) + " zwanzig");
            oApp.Tap("<Speichern>");
            Assert.Contains("-- Keine gültigen Zahlen --", oApp.Screen);
            oApp.Do("OK");

            oApp.Do("type " + iEntry + " 80,5");
            oApp.Do("type " + (iEntry + 1) + " 70");
            // Tapping offset 2 opens a picker, and the next command picks the weekday by its text.
            oApp.Do("tap " + (iEntry + 2));
            oApp.Do("Dienstag");
            oApp.Do("type " + (iEntry + 3) + " 20");
            oApp.Do("type " + (iEntry + 4) + " 35");
            oApp.Tap("<Speichern>");
            Assert.Contains("-- Einstellungen gespeichert --", oApp.Screen);
            oApp.Do("OK");

            // Going to Start and back rebuilds the page, so the assertion below reads stored
            // values and not leftover field text.
            oApp.Menu("Start");
            oApp.Menu("Profil");
            // The start weight keeps one decimal (70 shows as "70,0"), while the two point fields
            // show whole numbers. Carriage returns are removed so that one expected string matches
            // either line ending.
            Assert.Contains("[" + iEntry + "] NumericEntry: 80,5\n[" + (iEntry + 1) + "] NumericEntry: 70,0\n[" + (iEntry + 2) + "] Dienstag\n[" + (iEntry + 3) + "] NumericEntry: 20\n[" + (iEntry + 4) + "] NumericEntry: 35",
                oApp.Screen.Replace("\r", ""));
        }

        // With successes and week comments stored, "Nein" to either question leaves the profile as it was.
        [Fact]
        public void ChangedStartWeightOrWeekStartAsksAndNeinSavesNothing()
        {
            using var oApp = new TestApp();
            // One success and one week row dated today are what make the save ask before it
            // deletes them.
            oApp.App.Database.Insert(new ErfolgClass { Datum = DateTime.Today, Gewicht = 79 });
            oApp.App.Database.Insert(new WocheClass { Datum = DateTime.Today });
            oApp.Menu("Profil");
            int iEntry = oApp.Find("NumericEntry:");
            // The typed value 20 at offset 3 becomes Tagespunkte if saved. It stays 0 below, which
            // shows that Nein discards every field, not only the two that triggered the questions.
            oApp.Do("type " + iEntry + " 80");
            oApp.Do("tap " + (iEntry + 2));
            oApp.Do("Montag");
            oApp.Do("type " + (iEntry + 3) + " 20");

            oApp.Tap("<Speichern>");
            Assert.Contains("-- Alle Erfolge werden gelöscht --", oApp.Screen);
            oApp.Do("Nein");
            Assert.True(oApp.App.Database.Exists<ErfolgClass>());
            Assert.Equal(0, oApp.App.Database.SelectRows<ProfilClass>().Single().Startgewicht);

            oApp.Tap("<Speichern>");
            // Ja only gets past the first question. The changed week start then asks the second
            // one.
            oApp.Do("Ja");
            Assert.Contains("-- Alle Wochenkommentare werden gelöscht --", oApp.Screen);
            oApp.Do("Nein");
            Assert.True(oApp.App.Database.Exists<WocheClass>());
            Assert.True(oApp.App.Database.Exists<ErfolgClass>());
            ProfilClass oProfil = oApp.App.Database.SelectRows<ProfilClass>().Single();
            // The arrays are compared element by element through Equals on boxed values, so 0.0
            // must stay a double and 0 an int to match the property types.
            Assert.Equal(new object[] { 0.0, null, 0 }, new object[] { oProfil.Startgewicht, oProfil.Wochenstart, oProfil.Tagespunkte });
        }

        // On a phone set to English the decimal comma still reads as a comma.
        [Fact]
        public void DecimalCommaReadsTheSameInEnglish()
        {
            using var oApp = new TestApp();
            CultureInfo oCulture = CultureInfo.CurrentCulture;
            // CurrentCulture is swapped for the current thread only, and the finally block puts it
            // back even when an assertion throws.
            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            try
            {
                oApp.Menu("Profil");
                oApp.Do("type " + oApp.Find("NumericEntry:") + " 80,5");
                oApp.Tap("<Speichern>");
                Assert.Equal(80.5, oApp.App.Database.SelectRows<ProfilClass>().Single().Startgewicht);
            }
            finally
            {
                CultureInfo.CurrentCulture = oCulture;
            }
        }

        [Fact]
        public void LoginShowsTheMembership()
        {
            using var oApp = new TestApp();
            oApp.Login();
            string sScreen = oApp.Screen;
            Assert.Contains("<Abmelden>", sScreen);
            Assert.DoesNotContain("<Anmelden>", sScreen);
            // The last sync date is built from the test's own clock in day.month.year form, so it
            // must equal the day the login ran.
            Assert.Contains("Anna Berger | 14.05.1985 | Letzter Abgleich am: " + DateTime.Now.ToString("dd.MM.yyyy"), sScreen);
            Assert.Contains("Keine Sicherung vorhanden", sScreen);
            Assert.Equal("ProfilAbgelaufen.png", ((FileImageSource)Bild(oApp).Source).File);
            // The member number read here is the name the backup file gets on the server in the
            // backup tests.
            Assert.Equal("10001", oApp.App.Profil.Nummer);
        }

        [Fact]
        public void LoginRefusesEmptyFieldsAndWrongPassword()
        {
            using var oApp = new TestApp();
            oApp.Menu("Profil");
            oApp.Tap("Mitgliedschaft");
            // The checks run in a fixed order: empty email first, then empty password, then the
            // backend's refusal. Each OK closes the popup before the next step.
            oApp.Tap("<Anmelden>");
            Assert.Contains("-- Email ist leer --", oApp.Screen);
            oApp.Do("OK");
            oApp.Type("Email", "anna.berger@example.at");
            oApp.Tap("<Anmelden>");
            Assert.Contains("-- Passwort ist leer --", oApp.Screen);
            oApp.Do("OK");
            oApp.Type("Passwort", "Birne2024");
            oApp.Tap("<Anmelden>");
            Assert.Contains("-- Anmeldung fehlgeschlagen --\nEmail oder Passwort falsch", oApp.Screen.Replace("\r", ""));
            oApp.Do("OK");
            Assert.Contains("<Anmelden>", oApp.Screen);
            Assert.False(oApp.App.IsLoggedIn());
        }

        [Fact]
        public void PasswortVergessenSendsAnEmail()
        {
            using var oApp = new TestApp();
            oApp.Menu("Profil");
            oApp.Tap("Mitgliedschaft");
            oApp.Tap("<Passwort vergessen>");
            Assert.Contains("-- Email ist leer --", oApp.Screen);
            oApp.Do("OK");
            oApp.Type("Email", "lisa.gruber@example.at");
            oApp.Tap("<Passwort vergessen>");
            Assert.Contains("-- Wir haben dir eine Email zugesendet --", oApp.Screen);
            // Sent mails are written to a log in the data folder, and the assertion only checks
            // that the log names the recipient.
            Assert.Contains("an lisa.gruber@example.at", File.ReadAllText(Path.Combine(oApp.Data, "mails.log")));
        }

        // The programme and the payment image follow the backend's data (a paying member, led to the questionnaire first).
        [Fact]
        public void AktualisierenRefreshesFromTheBackend()
        {
            using var oApp = new TestApp();
            // A payment dated the first day of the current month makes the member current, so the
            // image switches to the current variant.
            oApp.User("Zahlung", DateTime.Today.ToString("yyyy-MM-01 00:00:00"));
            oApp.Login();
            // Back leaves the page that the login leads to and returns to the profile page.
            oApp.Do("back");
            Assert.Equal("ProfilAktuell.png", ((FileImageSource)Bild(oApp).Source).File);
            oApp.User("Farbe", "L");
            // The backend record is changed under the logged-in app, and only Aktualisieren pulls
            // the new payment and colour.
            oApp.User("Zahlung", "2019-01-01 00:00:00");
            oApp.Tap("<Aktualisieren>");
            Assert.Equal("ProfilAbgelaufen.png", ((FileImageSource)Bild(oApp).Source).File);
            Assert.Equal("L", oApp.App.Database.SelectRows<ProfilClass>().Single().Farbe);
            // The colour code L must come through as the LilaColor resource on the page itself.
            // The cast also requires that the profile page is still the active one.
            Assert.Equal((Color)oApp.App.Resources["LilaColor"], ((DemoProject.Pages.Views.ProfilPage)oApp.App.Navigation.Active()).FarbeEx);
        }

        // A login elsewhere gives the user a new secret: the old one fails (duplicate), and a logout asks before it goes on.
        [Fact]
        public void AfterALoginElsewhereTheOldSecretFails()
        {
            using var oApp = new TestApp();
            oApp.Login();
            // A login sent straight to the backend with the same credentials replaces the user's
            // secret there. Result blocks until the reply arrives, and EnsureSuccessStatusCode
            // makes the test fail if that login is refused.
            using (var oClient = new HttpClient())
                oClient.PostAsync(Environment.GetEnvironmentVariable("ROOT_URL") + "?action=anmelden",
                    new FormUrlEncodedContent(new Dictionary<string, string> { ["email"] = "anna.berger@example.at", ["passwort"] = "Apfel2024" })).Result.EnsureSuccessStatusCode();
            oApp.User("Farbe", "L");
            oApp.Tap("<Aktualisieren>");
            // The colour stays G although the backend now holds L, because the refresh sent with
            // the old secret is rejected.
            Assert.Equal("G", oApp.App.Profil.Farbe);

            oApp.Tap("<Am Server sichern>");
            Assert.Contains("-- Daten nicht am Server gesichert --\nVorgang fehlgeschlagen", oApp.Screen.Replace("\r", ""));
            oApp.Do("OK");

            oApp.Tap("<Abmelden>");
            // Logout first tries a backup. When that fails it asks before going on, and Nein keeps
            // the session and its buttons.
            Assert.Contains("-- Daten nicht am Server gesichert --\nTrotzdem abmelden", oApp.Screen.Replace("\r", ""));
            oApp.Do("Nein");
            Assert.True(oApp.App.IsLoggedIn());
            Assert.Contains("<Abmelden>", oApp.Screen);
            Assert.DoesNotContain("-- Popup --", oApp.Screen);
        }

        [Fact]
        public void SichernReachesTheBackend()
        {
            using var oApp = new TestApp();
            oApp.Login();
            oApp.Tap("<Am Server sichern>");
            Assert.Contains("-- Daten wurden am Server gesichert --", oApp.Screen);
            oApp.Do("OK");
            // The server stores the backup under the member number, and a non-empty file shows
            // that the upload carried data.
            Assert.True(new FileInfo(Path.Combine(oApp.Data, "sicherung", "10001.zip")).Length > 0);
            // The backend writes the backup time in a fixed invariant form. The screen shows the
            // same moment to the minute in day.month.year form.
            DateTime dSicherung = DateTime.ParseExact((string)oApp.User()["Sicherung"], "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            Assert.Contains("Letzte Sicherung am: " + dSicherung.ToString("dd.MM.yyyy HH:mm"), oApp.Screen);
        }

        [Fact]
        public void AbmeldenBacksUpLogsOutAndDeletesTheLocalBackup()
        {
            using var oApp = new TestApp();
            oApp.Login();
            oApp.Tap("<Abmelden>");
            Assert.Contains("-- Daten wurden am Server gesichert --", oApp.Screen);
            // The local zip exists while the success popup is still open and is gone once OK is
            // tapped.
            Assert.True(File.Exists(Path.Combine(oApp.Home, "Documents", "sicherung.zip")));
            oApp.Do("OK");
            Assert.True(File.Exists(Path.Combine(oApp.Data, "sicherung", "10001.zip")));
            // Logout empties the secret in the backend's record, so the old session cannot be used
            // again.
            Assert.Equal("", (string)oApp.User()["Geheimnis"]);
            Assert.False(File.Exists(Path.Combine(oApp.Home, "Documents", "sicherung.zip")));
            Assert.False(oApp.App.IsLoggedIn());
            Assert.Contains("<Anmelden>", oApp.Screen);
            Assert.DoesNotContain("<Abmelden>", oApp.Screen);
            // The logged-out hint opens no popup when tapped.
            oApp.Tap("Du bist abgemeldet");
            Assert.DoesNotContain("-- Popup --", oApp.Screen);
        }

        static Image Bild(TestApp oApp)
        {
            // Takes the first Carousel found in the active page's logical tree. Its items are
            // views, and the first one that holds an Image gives the membership picture. First
            // throws if none does.
            var oCarousel = Find<Carousel>((Element)oApp.App.Navigation.Active());
            return ((IEnumerable<View>)oCarousel.ItemsSource).Select(Find<Image>).First(o => o != null);
        }

        static T Find<T>(Element oElement) where T : Element
        {
            // Depth-first search that returns the element itself when it has type T. Otherwise it
            // returns the first match among the logical children in order, or null when the
            // subtree has none.
            return oElement as T ?? ((IElementController)oElement).LogicalChildren.Select(Find<T>).FirstOrDefault(e => e != null);
        }
    }
}
