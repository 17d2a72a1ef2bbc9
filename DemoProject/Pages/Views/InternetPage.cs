using Xamarin.Forms;

namespace DemoProject.Pages.Views
{
    /// <summary>
    /// Shows a web page inside the app (ProfilPage's "Registrieren").
    /// </summary>
    public class InternetPage : ContentView
    {
        public InternetPage(string sURL)
        {
            Content = new WebView { Source = sURL, VerticalOptions = LayoutOptions.FillAndExpand };
        }
    }
}
