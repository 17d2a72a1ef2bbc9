using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace DemoProject.Pages.Views
{
    /// <summary>
    /// Explains the stars (ErfolgePage.OnSterneClicked). A tap on the text closes it.
    /// </summary>
    public class ErfolgSternePopup : PopupPage
    {
        public ErfolgSternePopup()
        {
            Label oText = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                Style = (Style)Application.Current.Resources["LabelMediumStyle"],
                Text = "Deine Sterne\n\nFür alle 5 Kilo, die du unter dein Startgewicht kommst, bekommst du einen Stern. Wenn du 10 Prozent deines Startgewichts abgenommen hast, wird der Eintrag mit 10% markiert. Oben siehst du, wie viele Sterne du schon hast."
            };
            TapGestureRecognizer oTap = new TapGestureRecognizer();
            oTap.Tapped += async (sender, args) => await ThisApp.CurrentApp.Navigation.PopPopup();
            oText.GestureRecognizers.Add(oTap);
            Content = new Frame { BackgroundColor = Color.White, Content = oText, Margin = new Thickness(30), VerticalOptions = LayoutOptions.Center };
        }
    }
}
