/*
 * Walks the side menu, the start page's popup and its tappable images. Each assertion checks the
 * screen header, which reads "== title ==". The start page has an empty title, so its header is
 * two pairs of equals signs with a space between.
 */
using DemoProject.Pages;
using Xunit;

namespace DemoProject.Tests
{
    public class ShellTests
    {
        [Fact]
        public void MenuOpensEachPage()
        {
            using var oApp = new TestApp();
            foreach (string sEntry in new[] { "Aktuell", "Videos", "Rezepte", "SmartPoints", "Erfolge", "Kurse", "Profil", "Start" })
            {
                oApp.Menu(sEntry);
                // For Start the expected prefix becomes "==  ==", the empty title, instead of the
                // entry name.
                Assert.StartsWith("== " + (sEntry == "Start" ? " ==" : sEntry), oApp.Screen);
                if (sEntry == "Kurse")
                    oApp.Do("Ablehnen");
            }
            // The back key closes the open menu, as the drawer does.
            oApp.Do("menu");
            oApp.Do("back");
            // Back only closes the menu here: the phone keeps running and the start page stays
            // shown.
            Assert.False(oApp.Phone.Stopped);
            Assert.Contains("image StartZalneRia", oApp.Screen);
        }

        [Fact]
        public void StartPageShowsTheBackendsInfos()
        {
            // The app is created unstarted so that the popup from the first launch is on screen
            // when Start runs.
            using var oApp = new TestApp(bStart: false);
            oApp.Phone.Start();
            Assert.Matches(@"-- Popup --\r?\n\[\d+\] image http", oApp.Screen);
            Assert.Contains("Wochenplaner mit Bewegungspunkten", oApp.Screen);
            Assert.Contains("Über die Feiertage finden keine Gruppentreffen statt.", oApp.Screen);
            oApp.Tap("<Schließen>");
            Assert.DoesNotContain("-- Popup --", oApp.Screen);
        }

        // Each tap opens its page in back mode; the back key and the header's back button return to the start page.
        [Fact]
        public void StartPageTapsOpenTheirPagesAndBackReturns()
        {
            using var oApp = new TestApp();
            oApp.Tap("image StartAktion");
            Assert.StartsWith("== Aktuell ==", oApp.Screen);
            Assert.Contains("Adventaktion im Gruppentreffen", oApp.Screen);
            oApp.Do("back");
            Assert.StartsWith("==  ==", oApp.Screen);

            int iSpinner = 0;
            // The handler counts every SpinnerPopup that appears from here on, and exactly one
            // must show while the Impressum page loads.
            oApp.App.PageAppearing += (sender, page) => iSpinner += page is SpinnerPopup ? 1 : 0;
            oApp.Tap("image StartFusszeile");
            Assert.StartsWith("== Impressum ==", oApp.Screen);
            Assert.Matches(@"App Version: \d", oApp.Screen);
            Assert.Contains("Allgemeine Geschäftsbedingungen", oApp.Screen);
            Assert.Equal(1, iSpinner);
            Assert.DoesNotContain("-- Popup --", oApp.Screen);
            oApp.Tap("<←>");
            Assert.Contains("image StartFusszeile", oApp.Screen);

            // The programme frame shows from the first start (the default programme); its tap opens the questionnaire.
            Assert.Contains("Mein Programm", oApp.Screen);
            // Login with true ends on the profile page. The start page then shows its popup again,
            // which Schließen closes before the programme frame can be tapped.
            oApp.Login(true);
            Assert.StartsWith("== Profil ==", oApp.Screen);
            oApp.Menu("Start");
            oApp.Tap("<Schließen>");
            oApp.Tap("Mein Programm");
            Assert.StartsWith("== Fragebogen ==", oApp.Screen);
            oApp.Do("back");
            Assert.Contains("Mein Programm", oApp.Screen);
        }
    }
}
