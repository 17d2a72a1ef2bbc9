/*
 * Content view that shows every stored KursClass row as a pin on a Google map, built once in the
 * constructor, which also sets the navigation title.
 */
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;

namespace DemoProject.Pages.Views
{
    /// <summary>
    /// A map with a pin for each stored course.
    /// </summary>
    public class KurseOrtePage : ContentView
    {
        public KurseOrtePage()
        {
            ThisApp.CurrentApp.Navigation.SetTitle("Kursorte");
            Map oMap = new Map() { VerticalOptions = LayoutOptions.FillAndExpand };
            // Pins are read only at construction; courses stored later appear only in a newly
            // created view.
            foreach (KursClass oKurs in ThisApp.CurrentApp.Database.SelectRows<KursClass>())
                oMap.Pins.Add(new Pin() { Label = oKurs.Name, Address = oKurs.Adresse, Position = new Position(oKurs.Latitude, oKurs.Longitude) });
            Content = oMap;
        }

        public void StopGoogleMaps()
        {
            // Only asks the app's Utils to stop location updates; the map itself is left as it is.
            ThisApp.CurrentApp.Utils.StopLocationUpdates();
        }
    }
}
