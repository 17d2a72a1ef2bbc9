using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace DemoProject.Pages.Views
{
    /// <summary>
    /// Shown after a logout (ProfilPage.OnAbmeldenClicked). A tap on the text closes it.
    /// </summary>
    public class ProfilAbmeldenPopup : PopupPage
    {
        public ProfilAbmeldenPopup()
        {
            Label oText = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                Style = (Style)Application.Current.Resources["LabelMediumStyle"],
                Text = "Du bist abgemeldet\n\nDu kannst dich jederzeit wieder anmelden."
            };
            TapGestureRecognizer oTap = new TapGestureRecognizer();
            oTap.Tapped += async (sender, args) => await ThisApp.CurrentApp.Navigation.PopPopup();
            oText.GestureRecognizers.Add(oTap);
            Content = new Frame { BackgroundColor = Color.White, Content = oText, Margin = new Thickness(30), VerticalOptions = LayoutOptions.Center };
        }
    }
}
