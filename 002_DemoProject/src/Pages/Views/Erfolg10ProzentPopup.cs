using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace DemoProject.Pages.Views
{
    /// <summary>
    /// Congratulates on losing 10 % of the start weight (ErfolgePage.CheckEntries). A tap on the text closes it.
    /// </summary>
    public class Erfolg10ProzentPopup : PopupPage
    {
        public Erfolg10ProzentPopup()
        {
            Label oText = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                Style = (Style)Application.Current.Resources["LabelMediumStyle"],
                Text = "Gratulation!\n\nDu hast 10 Prozent deines Startgewichts abgenommen. Der Eintrag ist mit 10% markiert."
            };
            TapGestureRecognizer oTap = new TapGestureRecognizer();
            oTap.Tapped += async (sender, args) => await ThisApp.CurrentApp.Navigation.PopPopup();
            oText.GestureRecognizers.Add(oTap);
            Content = new Frame { BackgroundColor = Color.White, Content = oText, Margin = new Thickness(30), VerticalOptions = LayoutOptions.Center };
        }
    }
}
