/*
 * Start screen that decides at construction where the user goes first. If the questionnaire is
 * missing, it opens the questionnaire page after a short delay; otherwise it may show a news
 * banner and a toast. Farbe is filled from the profile in both branches. Each construction also
 * refetches info records, with a callback that opens the info popup.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DemoProject.Pages.Views
{
    public partial class StartPage : ContentView
    {
        /// <summary>
        /// One-way bindable string; the change callback is empty, so setting it only updates
        /// bindings.
        /// </summary>
        public static readonly BindableProperty FarbeProperty = BindableProperty.Create(nameof(Farbe), typeof(string), typeof(StartPage), null, BindingMode.OneWay, null, (bindable, oldValue, newValue) =>
        {
        });

        public string Farbe
        {
            get { return (string)GetValue(FarbeProperty); }
            set { SetValue(FarbeProperty, value); }
        }

        public StartPage()
        {
            InitializeComponent();

            ThisApp.CurrentApp.Navigation.SetTitle("");

            if (ThisApp.CurrentApp.IsFragebogenMissing())
            {
                Farbe = ThisApp.CurrentApp.Profil.Farbe;

                // The delay runs off the UI thread so the constructor can finish, and the push is
                // sent back to the main thread for navigation.
                Task.Run(async () =>
                {
                    await Task.Delay(500);

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        ThisApp.CurrentApp.Navigation.Push(new FragebogenPage(), false, "", false);
                    });
                });
            }
            else
            {
                // The banner and toast appear only when IsEmpty returns true for the profile's
                // Aktuell value.
                xAktuell.IsVisible = ThisApp.CurrentApp.Profil.Aktuell.IsEmpty();

                if (xAktuell.IsVisible)
                    ThisApp.CurrentApp.Utils.ShowToast("Es gibt eine neue Aktion");

                // Shows the programme frame, whose tap opens the questionnaire.
                Farbe = ThisApp.CurrentApp.Profil.Farbe;
            }

            CheckInfo();
        }

        private async void CheckInfo()
        {
            // Stored InfoClass rows are wiped first, so only what this fetch loads remains.
            ThisApp.CurrentApp.Database.DeleteAll<InfoClass>();

            await ThisApp.CurrentApp.GetData<InfoClass>(this, ThisApp.CurrentApp.InfosURL, "Info", null, null, new Command(async () =>
            {
                await Task.Delay(500); // wichtig wegen multithreading

                Device.BeginInvokeOnMainThread(async () =>
                {
                    await ThisApp.CurrentApp.Navigation.PushPopup(new InfoPopup());
                });
            }));
        }

        /// <summary>
        /// Push must return the pushed page; otherwise the as-cast gives null and the chained call
        /// throws.
        /// </summary>
        void OnProfilClicked(object sender, EventArgs args)
        {
            (ThisApp.CurrentApp.Navigation.Push(new ProfilPage(), false, "", false) as ProfilPage).GetTabsBar().ActivateTab2(true);
        }

        void OnAktuellClicked(object sender, EventArgs args)
        {
            ThisApp.CurrentApp.Navigation.Push(new AktuellPage(), false, "", false);
            // Hides the banner until the view is built again.
            xAktuell.IsVisible = false;
        }

        void OnImpressumClicked(object sender, EventArgs args)
        {
            ThisApp.CurrentApp.Navigation.Push(new ImpressumPage(), false, "", false);
        }

        void OnFarbeClicked(object sender, EventArgs args)
        {
            ThisApp.CurrentApp.Navigation.Push(new FragebogenPage(), false, "", false);
        }
    }
}
