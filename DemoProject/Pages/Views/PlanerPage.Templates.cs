namespace DemoProject.Pages.Views
{
    public partial class PlanerPage : Xamarin.Forms.ContentView
    {
        private sealed partial class fs { internal object[] parentValues; internal PlanerPage root; }
        private sealed partial class fr { internal object[] parentValues; }
    }
}
