using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DemoProject.Pages.Views
{
    /// <summary>
    /// The legal notice: the app version and the terms as AgbURL serves them (HTML).
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImpressumPage : ContentView
    {
        public ImpressumPage()
        {
            InitializeComponent();
            ThisApp.CurrentApp.Navigation.SetTitle("Impressum");
            xVersion.Text = "App Version: " + ThisApp.CurrentApp.Utils.VersionEx();
            // Loaded after the constructor returns, so the page is shown while the terms come in.
            Device.BeginInvokeOnMainThread(async () =>
            {
                string sAgb = await ThisApp.CurrentApp.GetURLResponse(ThisApp.CurrentApp.AgbURL, this, ThisApp.CurrentApp.BuildPost());
                xAgb.Text = ThisApp.CurrentApp.IsResult(sAgb, "CONNECTION_ERROR", "ERROR") ? "Die Nutzungsbedingungen können derzeit nicht geladen werden" : sAgb;
            });
        }
    }
}
