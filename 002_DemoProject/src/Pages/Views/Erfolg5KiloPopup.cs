using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace DemoProject.Pages.Views
{
    /// <summary>
    /// Congratulates on a new 5 kg step, which earns a star (ErfolgePage.CheckEntries). A tap on the text closes it.
    /// </summary>
    public class Erfolg5KiloPopup : PopupPage
    {
        public Erfolg5KiloPopup()
        {
            Label oText = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                Style = (Style)Application.Current.Resources["LabelMediumStyle"],
                Text = "Gratulation!\n\nDu hast wieder 5 Kilo abgenommen und dafür einen Stern bekommen."
            };
            TapGestureRecognizer oTap = new TapGestureRecognizer();
            oTap.Tapped += async (sender, args) => await ThisApp.CurrentApp.Navigation.PopPopup();
            oText.GestureRecognizers.Add(oTap);
            Content = new Frame { BackgroundColor = Color.White, Content = oText, Margin = new Thickness(30), VerticalOptions = LayoutOptions.Center };
        }
    }
}
