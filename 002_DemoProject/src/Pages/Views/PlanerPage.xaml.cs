using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DemoProject.Pages.Views
{
    public partial class PlanerPage : ContentView
    {
        #region BindableProperty Planer

        public static readonly BindableProperty PlanerProperty = BindableProperty.Create(nameof(Planer), typeof(PlanerClass), typeof(PlanerPage), null, Xamarin.Forms.BindingMode.TwoWay, null, (bindable, oldValue, newValue) =>
        {
        });



        #endregion

        #region BindableProperty Woche

        public static readonly BindableProperty WocheProperty = BindableProperty.Create(nameof(Woche), typeof(WocheClass), typeof(PlanerPage), null, Xamarin.Forms.BindingMode.TwoWay, null, (bindable, oldValue, newValue) =>
        {
        });

       
        #endregion

        #region BindableProperty Farbe

        public static readonly BindableProperty FarbeProperty = BindableProperty.Create(nameof(Farbe), typeof(string), typeof(PlanerPage), null, Xamarin.Forms.BindingMode.TwoWay, null, (bindable, oldValue, newValue) =>
        {
        });


        #endregion

        /// <summary>
        /// Debounced food search: runs for each typed text, but only the call whose text still
        /// matches the entry after the wait updates the list, so fast typing produces one refresh.
        /// </summary>
        private async Task SucheLebensmittelAsync(string sText)
        {
            await Task.Delay(500);

            // A newer keystroke has changed the entry text, so this stale search is dropped.
            if (sText != xEssenName.Text)
                return;

            // The list and frame are UI elements, so they are filled on the main thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                List<LebensmittelClass> oLebensmittelliste = new List<LebensmittelClass>();

                foreach (LebensmittelClass o in mLebensmittelliste)
                {
                    if (o.Name.StartsWith(sText, StringComparison.OrdinalIgnoreCase))
                    {
                        // Matches are copied with a "+ " prefix so the stored foods keep their
                        // names.
                        oLebensmittelliste.Add(new LebensmittelClass
                        {
                            Name = "+ " + o.Name,
                            PunkteG = o.PunkteG,
                            PunkteB = o.PunkteB,
                            PunkteL = o.PunkteL,
                            Backend = o.Backend,
                            Nuller = o.Nuller,
                            SmartPoints = o.SmartPoints
                        });
                    }
                }

                // Sorted by Favorit, then name; the Name sort includes the shared "+ " prefix, so
                // order is unchanged by it.
                oLebensmittelliste = oLebensmittelliste.OrderBy(o => o.Favorit).ThenBy(o => o.Name).ToList();

                double zeilenHoehe = (double)ThisApp.CurrentApp.Resources["ViewCellHeight"];
                Frame rahmen = (Frame)xEssenLebensmittelliste.Parent;

                xEssenLebensmittelliste.ItemsSource = oLebensmittelliste;
                // Height grows with the match count, e.g. 4 matches at a row height of 40 give
                // 160.
                xEssenLebensmittelliste.HeightRequest = oLebensmittelliste.Count * zeilenHoehe;
                rahmen.HeightRequest = oLebensmittelliste.Count * zeilenHoehe;
                // With no matches the dropdown frame is hidden rather than shown empty.
                rahmen.IsVisible = oLebensmittelliste.Any();
            });
        }

        private static DataTemplate ErzeugeInhaltTemplate()
        {
            // Each item is shown by binding the view's content to the item itself.
            return new DataTemplate(() =>
            {
                ContentView view = new ContentView();
                view.SetBinding(ContentView.ContentProperty, ".");
                return view;
            });
        }
    }
}
