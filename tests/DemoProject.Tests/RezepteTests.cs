/*
 * Opens the recipe list and checks which of four known recipes it shows under each filter, after a
 * broken list file, after bookmarking, and on the detail page. Shown reads the screen text, keeps
 * only the known titles present, and orders them by where they first appear, so each assertion
 * compares both membership and order.
 */
using System;
using System.IO;
using System.Linq;
using DemoProject.Controls;
using DemoProject.Pages.Views;
using Headless;
using Xamarin.Forms;
using Xunit;

namespace DemoProject.Tests
{
    public class RezepteTests
    {
        const string Hafer = "Haferbrei mit Apfel und Zimt", Linsen = "Linsensuppe mit Karotten", Pute = "Putenstreifen mit Gemüsereis", Topfen = "Topfencreme mit Beeren";

        // The recipes the list shows, in its order.
        static string[] Shown(TestApp oApp)
        {
            string sScreen = oApp.Screen;
            // IndexOf takes the first occurrence, so a title repeated further down does not change
            // the order.
            return new[] { Hafer, Linsen, Pute, Topfen }.Where(sScreen.Contains).OrderBy(sScreen.IndexOf).ToArray();
        }

        [Fact]
        public void FiltersNarrowTheList()
        {
            using var oApp = new TestApp();
            oApp.Menu("Rezepte");
            Assert.Equal(new[] { Hafer, Linsen, Pute, Topfen }, Shown(oApp));
            // The tapped icon opens an info popup, and tapping its text closes it again.
            oApp.Tap("\\uf05a");
            Assert.Contains("Suche: nur Rezepte", oApp.Screen);
            oApp.Tap("Suche: nur Rezepte");
            Assert.DoesNotContain("-- Popup --", oApp.Screen);

            oApp.Tap("image vegan");
            Assert.Equal(new[] { Linsen }, Shown(oApp));
            // This icon clears the active filter. Without it the meal filter would apply on top of
            // vegan and leave only one recipe instead of two.
            oApp.Tap("\\uf057");
            oApp.Tap("Mahlzeit");
            oApp.Tap("<Abendessen>");
            Assert.Equal(new[] { Linsen, Pute }, Shown(oApp));
            oApp.Tap("\\uf057");
            oApp.Tap("SP");
            oApp.Tap("<5>");
            // at most 5 points of programme B (no member logged in), the most points first
            Assert.Equal(new[] { Hafer, Linsen, Topfen }, Shown(oApp));
            oApp.Tap("\\uf057");
            oApp.Type("Rezept", "creme");
            Assert.Equal(new[] { Topfen }, Shown(oApp));
        }

        // A list that cannot be read leaves the page free: the next pull loads it.
        [Fact]
        public void UnreadableListLeavesTheRefreshFree()
        {
            using var oApp = new TestApp();
            string sFile = Path.Combine(oApp.Data, "rezepte.json");
            string sList = File.ReadAllText(sFile);
            // A string where the list expects a boolean makes the whole file unreadable, so the
            // page starts with no recipes.
            File.WriteAllText(sFile, sList.Replace("\"Vegan\": false", "\"Vegan\": \"nein\""));
            oApp.Menu("Rezepte");
            Assert.Empty(Shown(oApp));
            File.WriteAllText(sFile, sList);
            oApp.Do("refresh");
            Assert.Equal(new[] { Hafer, Linsen, Pute, Topfen }, Shown(oApp));
        }

        [Fact]
        public void BookmarkMarksAFavourite()
        {
            using var oApp = new TestApp();
            oApp.Menu("Rezepte");
            // Find returns the first outline bookmark, which is the first recipe's. The regex then
            // requires a solid bookmark between the first and second titles.
            oApp.Do("tap " + oApp.Find("image FontAwesome5Regular"));
            Assert.Matches("(?s)" + Hafer + ".*image FontAwesome5Solid.*" + Linsen, oApp.Screen);
            oApp.Menu("Start");
            // Leaving and reopening the page shows that the favourite was stored, and the tapped
            // icon then limits the list to favourites.
            oApp.Menu("Rezepte");
            oApp.Tap("\\uf02e");
            Assert.Equal(new[] { Hafer }, Shown(oApp));
            Assert.Contains("image FontAwesome5Solid", oApp.Screen);
        }

        [Fact]
        public void DetailShowsThePictureAndATapResetsItsZoom()
        {
            using var oApp = new TestApp();
            oApp.Menu("Rezepte");
            oApp.Do("tap " + oApp.Find("image http.*rezept"));
            Assert.Matches("(?s)image \\(stream\\).*" + Hafer, oApp.Screen);
            var oBild = ((RezepteDetailPage)oApp.App.Navigation.Active()).FindByName<ZoomImage>("xBild");
            // Scale is set on the main thread, where the control's properties are changed. The tap
            // on the picture must bring it back to 1.
            HeadlessPlatform.OnMain(() => oBild.Scale = 2);
            oApp.Tap("image (stream)");
            Assert.Equal(1, oBild.Scale);
        }
    }
}
