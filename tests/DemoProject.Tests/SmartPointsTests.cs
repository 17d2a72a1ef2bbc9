/*
 * Fills the SmartPoints input form, stores and lists a food, enforces the daily calculation limit
 * for non-members, and passes a stored food into the planner. The SmartPoints helper opens the
 * page and, unless told otherwise, switches to the input tab. The tests then type into fields by
 * name and tap buttons by their caption.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

namespace DemoProject.Tests
{
    public class SmartPointsTests
    {
        static void SmartPoints(TestApp oApp, bool bEingabe = true)
        {
            oApp.Menu("SmartPoints");
            // Passing false leaves the page on its default tab, where stored foods are listed.
            if (bEingabe)
                oApp.Tap("Eingabe");
        }

        // (100 + 10 * 4 + 5 * 9 - 3 * 4 * 0.8) / 33 = 5.32 per 100 g, 7.97 for 150 g: 8 points, stored and listed.
        [Fact]
        public void PointsAreComputedStoredAndListed()
        {
            using var oApp = new TestApp();
            SmartPoints(oApp);
            oApp.Type("xKalorien", "100");
            oApp.Type("xFett", "5");
            oApp.Type("xZucker", "10");
            oApp.Type("xEiweiss", "3");
            // Calories 100 supply the first term of the formula, sugar 10 gives 10 * 4, fat 5
            // gives 5 * 9 and protein 3 gives 3 * 4 * 0.8. A portion of 150 g multiplies the
            // per-100 g value by 1.5.
            oApp.Type("xPortion", "150");
            oApp.Type("Name", "Apfelkuchen");
            oApp.Tap("<Speichern>");
            oApp.Tap("Liste");
            Assert.Contains("Apfelkuchen | 8,0", oApp.Screen);
        }

        [Fact]
        public void NonMemberCalculatesOnlyTheDailyLimit()
        {
            using var oApp = new TestApp();
            SmartPoints(oApp);
            oApp.Type("xFett", "5");
            oApp.Type("xZucker", "10");
            oApp.Type("xEiweiss", "3");
            oApp.Type("xPortion", "150");
            // The loop runs SMART_POINTS_LIMIT + 1 times. Before each round no popup may be on
            // screen, so every calculation up to the limit passes and only the last tap shows the
            // message. The calories change each round, so every calculation gets a different
            // input.
            for (int i = 0; i <= ProfilClass.SMART_POINTS_LIMIT; i++)
            {
                Assert.DoesNotContain("--", oApp.Screen);
                oApp.Type("xKalorien", (100 + i).ToString());
                oApp.Tap("<Berechnen>");
            }
            Assert.Contains("-- Pro Tag maximal " + ProfilClass.SMART_POINTS_LIMIT + " Berechnungen --", oApp.Screen);
        }

        // A stored food taken into the planner is today's entry there; the planner's search lists the backend's foods
        // with the points of the member's programme (Anna: G), and a tap adds one to today.
        [Fact]
        public void PlanerTakesFoodAndSearchAddsIt()
        {
            using var oApp = new TestApp();
            oApp.Login();
            oApp.App.Database.Insert(new SmartPointClass { Name = "Apfelkuchen", Number = 8 });
            SmartPoints(oApp, false);
            oApp.Tap("Apfelkuchen");
            // Taking the food into the diary asks for confirmation and then opens the planner with
            // the food as today's entry.
            oApp.Do("Zum Tagebuch");
            oApp.Do("Ja");
            Assert.StartsWith("== Planer ==", oApp.Screen);
            Assert.Matches(@"(?m)\] Apfelkuchen \|.* 8,0\r?$", oApp.Screen);

            oApp.Type("Lebensmittel", "voll");
            Assert.Matches(@"(?m)\] \+ Vollkornbrot \(1 Scheibe\) \|.* 3,0\r?$", oApp.Screen);
            oApp.Tap("+ Vollkornbrot");
            // Once added, the food loses its plus sign and appears as an ordinary entry with its
            // points.
            Assert.DoesNotContain("+ ", oApp.Screen);
            Assert.Matches(@"(?m)\] Vollkornbrot \(1 Scheibe\) \|.* 3,0\r?$", oApp.Screen);
        }
    }
}
