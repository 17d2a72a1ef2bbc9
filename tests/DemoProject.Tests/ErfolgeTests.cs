/*
 * Enters weights on the Erfolge page and checks the stars, the 10 % mark, their popups and the
 * listed rows. The helper Gewicht types a date some days back and a weight, then taps the "<>"
 * button to save the entry.
 */
using System;
using Xunit;

namespace DemoProject.Tests
{
    public class ErfolgeTests
    {
        static void Gewicht(TestApp oApp, int iTageZurueck, string sGewicht)
        {
            // Dates are typed as yyyy-MM-dd, while the list shows them as dd.MM.yyyy.
            oApp.Type("xDatum", DateTime.Today.AddDays(-iTageZurueck).ToString("yyyy-MM-dd"));
            oApp.Type("KG", sGewicht);
            oApp.Tap("<>");
        }

        // Start weight 100: 98 earns nothing, 94.5 the first star (5.5 kg), 90 a second star and the 10 % mark;
        // the popups come on top of each other, the header shows the star total.
        [Fact]
        public void StarsAndTenPercentFromWeights()
        {
            using var oApp = new TestApp();
            // The start weight is saved in the profile and confirmed before any weight is entered,
            // since stars and percent are measured against it.
            oApp.Menu("Profil");
            oApp.Type("NumericEntry", "100");
            oApp.Tap("<Speichern>");
            oApp.Do("OK");
            oApp.Menu("Erfolge");

            Gewicht(oApp, 20, "98");
            Assert.DoesNotContain("-- Popup --", oApp.Screen);
            Gewicht(oApp, 10, "94,5");
            Assert.Contains("Du hast wieder 5 Kilo abgenommen", oApp.Screen);
            oApp.Tap("Gratulation");
            Gewicht(oApp, 5, "90");
            Assert.Contains("Du hast 10 Prozent deines Startgewichts abgenommen", oApp.Screen);
            // The 10 % popup lies on top of the star popup from the same entry, so two taps are
            // needed to close both.
            oApp.Tap("Gratulation");
            Assert.Contains("Du hast wieder 5 Kilo abgenommen", oApp.Screen);
            oApp.Tap("Gratulation");

            string sScreen = oApp.Screen.Replace("\r", "");
            Assert.DoesNotContain("-- Popup --", sScreen);
            Assert.Contains("image Stern\n2\n", sScreen);
            // Each row reads date, stars, the percent mark when earned, loss from the start
            // weight, and weight: 100 − 90 = 10,0, 100 − 94,5 = 5,5 and 100 − 98 = 2,0.
            Assert.Contains("] " + DateTime.Today.AddDays(-5).ToString("dd.MM.yyyy") + " | 1 | 10% | 10,0 | 90,0\n", sScreen);
            Assert.Contains("] " + DateTime.Today.AddDays(-10).ToString("dd.MM.yyyy") + " | 1 | 5,5 | 94,5\n", sScreen);
            Assert.Contains("] " + DateTime.Today.AddDays(-20).ToString("dd.MM.yyyy") + " | 0 | 2,0 | 98,0\n", sScreen);
        }

        [Fact]
        public void SecondWeightOnSameDateIsRefused()
        {
            using var oApp = new TestApp();
            oApp.Menu("Erfolge");
            // Both weights use today's date, so the second clashes with the first, and the first
            // is kept.
            Gewicht(oApp, 0, "80");
            Gewicht(oApp, 0, "79");
            Assert.Contains("-- Eintrag bereits vorhanden --", oApp.Screen);
            oApp.Do("OK");
            Assert.Contains(" | 80,0", oApp.Screen);
            Assert.DoesNotContain("79,0", oApp.Screen);
        }
    }
}
