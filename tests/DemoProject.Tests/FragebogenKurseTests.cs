/*
 * Tests the questionnaire, which sets the member's programme from the answers both locally and on
 * the test backend, and the course list, which orders courses by distance once location is
 * granted. oApp.User reads or writes the member's record on the test backend, so the tests can
 * check what the app sent.
 */
using System;
using System.Linq;
using DemoProject.Pages.Views;
using Xamarin.Forms;
using Xunit;

namespace DemoProject.Tests
{
    public class FragebogenKurseTests
    {
        // A paying member without a questionnaire is led to it after login; the answers' programme (two of three name L) is kept
        // and shown on the start page beneath.
        [Fact]
        public void QuestionnaireSetsTheProgramme()
        {
            using var oApp = new TestApp();
            // Before login, the member's Zahlung field on the backend is set to the first day of
            // the current month.
            oApp.User("Zahlung", DateTime.Today.ToString("yyyy-MM-01 00:00:00"));
            oApp.Login(true);
            Assert.StartsWith("== Fragebogen ==", oApp.Screen);
            // Each pick names a picker's item number and an option index; the three pickers are
            // the consecutive items starting at the first "Bitte wählen".
            oApp.Do("pick " + oApp.Find("Bitte wählen") + " 2");
            oApp.Do("pick " + (oApp.Find("Bitte wählen") + 1) + " 2");
            oApp.Do("pick " + (oApp.Find("Bitte wählen") + 2) + " 0");
            oApp.Tap("<Absenden>");
            Assert.StartsWith("== Profil ==", oApp.Screen);
            // The profile page takes its colour from the app resource LilaColor, and the backend
            // record already holds L before the profile is refreshed.
            Assert.Equal((Color)oApp.App.Resources["LilaColor"], ((ProfilPage)oApp.App.Navigation.Active()).FarbeEx);
            Assert.Equal("L", (string)oApp.User()["Farbe"]);

            // Aktualisieren brings the programme into the local profile row as well.
            oApp.Tap("<Aktualisieren>");
            Assert.Equal("L", oApp.App.Database.SelectRows<ProfilClass>().Single().Farbe);
            oApp.Do("back");
            Assert.Contains("Mein Programm", oApp.Screen);
            Assert.Equal("L", ((StartPage)oApp.App.Navigation.Active()).Farbe);
        }

        [Fact]
        public void UnansweredQuestionSendsNothing()
        {
            using var oApp = new TestApp();
            oApp.Login();
            oApp.Tap("Einstellungen");
            oApp.Tap(@"\uf129");
            // Only the first and third questions are answered, so the second leaves the form
            // incomplete.
            oApp.Do("pick " + oApp.Find("Bitte wählen") + " 2");
            oApp.Do("pick " + (oApp.Find("Bitte wählen") + 2) + " 2");
            oApp.Tap("<Absenden>");
            Assert.Contains("-- Fragebogen --\nBitte beantworte alle Fragen", oApp.Screen.Replace("\r", ""));
            oApp.Do("OK");
            Assert.StartsWith("== Fragebogen ==", oApp.Screen);
            Assert.Null((string)oApp.User()["Antworten"]);
            Assert.Equal("G", oApp.App.Profil.Farbe);
        }

        // A new phone asks for location when Kurse opens: denied, the list keeps the backend's order; granted, it shows distances, nearest first,
        // and the next start asks no more. The map has a pin per course.
        [Fact]
        public void CoursesOrderByDistance()
        {
            using var oApp = new TestApp();
            // DEVICE_POSITION gives the position the device reports, and it is set before Kurse
            // opens so that the granted case has a point to measure from.
            Environment.SetEnvironmentVariable("DEVICE_POSITION", "48.3,14.29");
            oApp.Menu("Kurse");
            Assert.Contains("(1) Zulassen  (2) Ablehnen", oApp.Screen);
            oApp.Do("Ablehnen");
            Assert.Matches(@"\] Abendgruppe Wien-Mariahilf \| Mariahilfer Straße 88, 1070 Wien\r?\n\[\d+\] Morgengruppe Graz-Zentrum \| [^\n]*Graz\r?\n", oApp.Screen);
            Assert.DoesNotContain(" km", oApp.Screen);

            oApp.Menu("Kurse");
            oApp.Do("Zulassen");
            Assert.Matches(@"\] Bewegungsgruppe Linz-Urfahr \| Hauptstraße 5, 4040 Linz \| 1,5 km\r?\n\[\d+\] Abendgruppe Wien-Mariahilf \| [^\n]* \| 152,6 km\r?\n\[\d+\] Morgengruppe Graz-Zentrum \| [^\n]* \| 161,5 km", oApp.Screen);

            // Start restarts the app, so the stored permission is used and no prompt appears.
            oApp.Start();
            oApp.Menu("Kurse");
            Assert.DoesNotContain("Zulassen", oApp.Screen);
            Assert.Contains("1,5 km", oApp.Screen);
            oApp.Tap("<Karte>");
            Assert.StartsWith("== Kursorte ==", oApp.Screen);
            // Each course adds one line starting with "pin " to the map screen.
            Assert.Equal(3, oApp.Screen.Split('\n').Count(s => s.StartsWith("pin ")));
            Assert.Contains("pin Morgengruppe Graz-Zentrum | Herrengasse 12, 8010 Graz", oApp.Screen);
        }
    }
}
