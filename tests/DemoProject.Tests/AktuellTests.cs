/*
 * Drives the Aktuell page of a running test app through its screen text. Each test opens the page
 * from the menu, acts by tapping items or named actions, and asserts on the rendered lines, where
 * a list entry joins its fields with " | ". Each test builds and disposes its own TestApp, so the
 * tests share no state.
 */
using System;
using System.IO;
using Headless;
using Xunit;

namespace DemoProject.Tests
{
    public class AktuellTests
    {
        // Points by the member's programme: Anna follows G.
        [Fact]
        public void ListShowsTheFetchedOffersAndTheirPictures()
        {
            using var oApp = new TestApp();
            oApp.Login();
            oApp.Menu("Aktuell");
            Assert.Contains("-20 % | Adventaktion im Gruppentreffen | Im Dezember bekommst du", oApp.Screen);
            Assert.Contains("2 für 1 | Vollkorn-Knäckebrot | Knuspriges Knäckebrot aus Roggenvollkorn, ideal für das Frühstück. In allen teilnehmenden Filialen. | pro Scheibe | 2,0 Punkte", oApp.Screen);
            Assert.Contains("Neu im Sortiment | Griechisches Joghurt 0,2 % | Cremiges Joghurt mit wenig Fett, passt zu Obst und Müsli. | pro 150 g | 3,0 Punkte", oApp.Screen);

            // Tapping a picture opens a page that holds only the menu button and that image, which
            // the pattern checks from the page heading to the end of the screen; a second tap on
            // the image returns to the list.
            oApp.Tap("image http");
            Assert.Matches(@"^== Aktuell ==\r?\n\[1\] <☰>\r?\n\[2\] image http\S+/media/aktuell.png$", oApp.Screen);
            oApp.Tap("image http");
            Assert.Contains("Vollkorn-Knäckebrot", oApp.Screen);
        }

        [Fact]
        public void RefreshFetchesAgainAndEnds()
        {
            using var oApp = new TestApp();
            oApp.Menu("Aktuell");
            // The app fetches aktuelles.json from the test data folder, so renaming an offer there
            // shows whether the list was really fetched again; the next step backdates the cached
            // Refresh time on the main thread so that the refresh action fetches instead of
            // keeping the cached offers.
            string sFile = Path.Combine(oApp.Data, "aktuelles.json");
            File.WriteAllText(sFile, File.ReadAllText(sFile).Replace("Vollkorn-Knäckebrot", "Dinkel-Knäckebrot"));
            // The server's refresh period has passed.
            HeadlessPlatform.OnMain(() => oApp.App.Database.Update<ApiCacheClass>("Refresh = ?", "", DateTime.Now.AddSeconds(-1)));
            oApp.Do("refresh");
            Assert.Contains("2 für 1 | Dinkel-Knäckebrot", oApp.Screen);
            Assert.DoesNotContain("(refreshing)", oApp.Screen);
        }

        // A tap on an offer opens its detail; previous and next step through the stored offers and stop at the ends.
        [Fact]
        public void DetailPagesForwardAndBack()
        {
            using var oApp = new TestApp();
            oApp.Menu("Aktuell");
            oApp.Tap("-20 %");
            Assert.Contains("-20 %", oApp.Screen);
            // Find returns the number of the screen item that matches the pattern, so these taps
            // hit the lone "<" and ">" arrows; "<" on the first offer leaves that offer shown.
            oApp.Do("tap " + oApp.Find("^<$"));
            Assert.Contains("-20 %", oApp.Screen);
            oApp.Do("tap " + oApp.Find("^>$"));
            Assert.Contains("2 für 1", oApp.Screen);
            // With three offers, one step forward from the second reaches the third and the extra
            // step stays there; one step back then shows the second offer again.
            oApp.Do("tap " + oApp.Find("^>$"));
            oApp.Do("tap " + oApp.Find("^>$"));
            Assert.Contains("Griechisches Joghurt", oApp.Screen);
            oApp.Do("tap " + oApp.Find("^<$"));
            Assert.Contains("Vollkorn-Knäckebrot", oApp.Screen);
            oApp.Tap("image http");
            Assert.Matches(@"^== Aktuell ==\r?\n\[1\] <☰>\r?\n\[2\] image http\S+/media/aktuell.png$", oApp.Screen);
            // The first back leaves the picture for the detail, and the second leaves the detail
            // for the list.
            oApp.Do("back");
            oApp.Do("back");
            Assert.Contains("Mehr Aktuelles für", oApp.Screen);
        }

        // The start page's promotion and the menu's mark announce news until they were loaded.
        [Fact]
        public void NoticeAndMarkGoneOnceTheNewsWereLoaded()
        {
            using var oApp = new TestApp();
            Assert.Contains("image StartAktion", oApp.Screen);
            oApp.Do("menu");
            // A marked menu entry is followed directly by an item showing "!".
            Assert.Matches(@"<Aktuell>\r?\n\[\d+\] !", oApp.Screen);
            oApp.Tap("<Aktuell>");
            oApp.Do("menu");
            Assert.DoesNotMatch(@"<Aktuell>\r?\n\[\d+\] !", oApp.Screen);
            Assert.Matches(@"<Videos>\r?\n\[\d+\] !", oApp.Screen);
            oApp.Tap("<Start>");
            Assert.DoesNotContain("image StartAktion", oApp.Screen);
        }
    }
}
