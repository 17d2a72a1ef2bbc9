using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DemoProject.Pages.Views
{
    /// <summary>
    /// The courses with name and address and, once the device reports a position, each one's
    /// distance, nearest first. Location updates run while a "Kurse" view is on the stack.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class KursePage : ContentView
    {
        public KursePage()
        {
            InitializeComponent();
            ThisApp.CurrentApp.Navigation.SetTitle("Kurse");
            // Without the permission it is requested; MainActivity then calls OnLocationPermissionGranted.
            if (ThisApp.CurrentApp.Utils.CheckLocationPermission(true))
                ThisApp.CurrentApp.Utils.StartLocationUpdates();
            ThisApp.CurrentApp.GetData<KursClass>(this, ThisApp.CurrentApp.KurseURL, "Kurs");
        }

        /// <summary>
        /// GetData calls it after the load.
        /// </summary>
        public async void DrawData()
        {
            List<KursClass> vKurse = ThisApp.CurrentApp.Database.SelectRows<KursClass>();
            bool bPosition = await ThisApp.CurrentApp.CurrentLocationAvailable();
            var vZeilen = vKurse.Select(o => new { o.Name, o.Adresse, Kilometer = bPosition ? GetKilometer(o) : 0 });
            if (bPosition)
                vZeilen = vZeilen.OrderBy(o => o.Kilometer);
            xListView.ItemsSource = vZeilen.Select(o => new { o.Name, o.Adresse, Entfernung = bPosition ? string.Format("{0:0.0} km", o.Kilometer) : "" }).ToList();
        }

        /// <summary>
        /// Great-circle distance from the device's position.
        /// </summary>
        static double GetKilometer(KursClass oKurs)
        {
            double dRad = Math.PI / 180, dLat = ThisApp.CurrentApp.Latitude * dRad, dKursLat = oKurs.Latitude * dRad;
            double dA = Math.Pow(Math.Sin((dKursLat - dLat) / 2), 2) + Math.Cos(dLat) * Math.Cos(dKursLat) * Math.Pow(Math.Sin((oKurs.Longitude - ThisApp.CurrentApp.Longitude) * dRad / 2), 2);
            return 6371 * 2 * Math.Asin(Math.Sqrt(dA));
        }

        public void OnLocationPermissionGranted()
        {
            ThisApp.CurrentApp.Utils.StartLocationUpdates();
            DrawData();
        }

        public void StopGoogleMaps()
        {
            ThisApp.CurrentApp.Utils.StopLocationUpdates();
        }

        void OnKarteClicked(object sender, EventArgs args)
        {
            ThisApp.CurrentApp.Navigation.Push(new KurseOrtePage(), false, "", false);
        }
    }
}
