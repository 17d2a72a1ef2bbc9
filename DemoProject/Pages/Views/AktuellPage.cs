using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DemoProject.Pages.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AktuellPage : ContentView
    {
        /// <summary>
        /// Guards GetData against overlapping loads; cleared only by DrawData, which ThisApp.GetData
        /// runs after each load, GetData after a failed one.
        /// </summary>
        bool mRefreshing;

        public AktuellPage()
        {
            InitializeComponent();
            ThisApp.CurrentApp.Navigation.SetTitle("Aktuell");

            // BoxView am Ende einfügen um das ende besser sehen zu könne
            if (ThisApp.CurrentApp.Profil.CheckLimitAkuelles() == true)
                xListView.Footer = new BoxView() { HeightRequest = 20 };

            // Loads without clearing when there is no profile news or no stored items; items
            // lacking Einheit are treated as old data and reloaded with the cache cleared.
            if (ThisApp.CurrentApp.Profil.Aktuell.IsEmpty())
                GetData(false); 
            else if (ThisApp.CurrentApp.Database.Aktuelles.Count == 0)
                GetData(false); 
            else if (ThisApp.CurrentApp.Database.Aktuelles[0].Einheit == null) // mit alten Daten interferieren
                GetData(true);
            else
                // neue Version der Aktuell Seite mit Akuelles-Object
                DrawData();
        }

        void OnRefreshing(object sender, EventArgs args)
        {
            GetData(true);
        }

        void OnItemTapped(object sender, ItemTappedEventArgs args)
        {
            ThisApp.CurrentApp.Navigation.Push(new AktuellDetailPage((AktuellClass)args.Item), false);
        }



        /// <summary>
        /// Not awaited by its callers, so the constructor and pull-to-refresh return before loading
        /// finishes.
        /// </summary>
        async Task GetData(bool bClear = true)
        {
            if (mRefreshing == false)
            {
                mRefreshing = true;
                try
                {
                    // Detaches the list before the stored items are changed below.
                    xListView.ItemsSource = null;

                    if (bClear == true)
                    {
                        foreach (var oAktuell in ThisApp.CurrentApp.Database.Aktuelles)
                        {
                            // Cached images are dropped so that pictures reloaded from the server show
                            // up.
                            await oAktuell.Bild.InvalidateCache();
                            // Das Aktualisierungsdatum löschen da die Seite neu geladen wird
                            oAktuell.Aktualisierung = DateTime.MinValue;
                            ThisApp.CurrentApp.Database.Update(oAktuell);
                        }
                    }


                    await ThisApp.CurrentApp.GetData<AktuellClass>(this, ThisApp.CurrentApp.AktuellesURL, "Aktuell");
                }
                catch (Exception oException)
                {
                    // A failed load ends as any other: DrawData frees the guard and shows what is stored.
                    ThisApp.CurrentApp.Utils.TrackEvent("EXCEPTION", "Message", oException.Message);
                    DrawData();
                }
            }
        }

        // Die akutellen daten anzeigen
        public void DrawData()
        {
            mRefreshing = false;
            xListView.ItemsSource = ThisApp.CurrentApp.Database.Aktuelles;
            xListView.IsRefreshing = false;
        }

        void OnProfilClicked(object sender, EventArgs args)
        {
            // The profile page is pushed first so that its tab bar exists before tab 2 is
            // activated.
            var oPage = (ProfilPage)ThisApp.CurrentApp.Navigation.Push(new ProfilPage());

            MainTabs oTabs = oPage.GetTabsBar();
            oTabs.ActivateTab2(true); // damit man zurück navigieren kann
        }
    }



}
