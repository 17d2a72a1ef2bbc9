namespace DemoProject.Pages.Views
{
    public partial class PlanerPage : Xamarin.Forms.ContentView
    {
        private sealed partial class LebensmittelTemplate { internal object[] parentValues; internal PlanerPage root; }
        private sealed partial class EssenTemplate { internal object[] parentValues; }
    }
}
