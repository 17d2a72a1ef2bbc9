using System;
using DemoProject.Pages.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DemoProject.Pages
{
    /// <summary>
    /// The flyout menu: one entry per top-level page, each opened as the only entry of the stack.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppMasterPage : ContentPage
    {
        public AppMasterPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Marks the sections whose profile date is empty, i.e. that hold news not yet loaded.
        /// </summary>
        public void UpdateBadges()
        {
            ProfilClass oProfil = ThisApp.CurrentApp.Profil;
            // Before the splash has opened the database there is no profile to read.
            if (oProfil == null)
                return;
            xAktuell.IsVisible = oProfil.Aktuell.IsEmpty();
            xVideos.IsVisible = oProfil.Video.IsEmpty();
            xRezepte.IsVisible = oProfil.Rezept.IsEmpty();
        }

        void OnEntryClicked(object sender, EventArgs args)
        {
            ContentView oView;
            switch (((Button)sender).Text)
            {
                case "Aktuell": oView = new AktuellPage(); break;
                case "Videos": oView = new VideosPage(); break;
                case "Rezepte": oView = new RezeptePage(); break;
                case "SmartPoints": oView = new SmartPointsPage(); break;
                case "Erfolge": oView = new ErfolgePage(); break;
                case "Kurse": oView = new KursePage(); break;
                case "Profil": oView = new ProfilPage(); break;
                default: oView = new StartPage(); break;
            }
            ((MasterDetailPage)ThisApp.CurrentApp.MainPage).IsPresented = false;
            ThisApp.CurrentApp.Navigation.PushEx(oView);
        }
    }
}
