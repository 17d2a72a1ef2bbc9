/*
 * Popup page built in code: a centred white frame holds a label styled from the application
 * resources, and the label's tap recognizer pops the popup through the app's navigation.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace DemoProject.Pages
{
    /// <summary>
    /// A popup that shows one text; a tap on the text closes it.
    /// </summary>
    public class TextPopup : PopupPage
    {
        public TextPopup(string sText)
        {
            Label oText = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                Style = (Style)Application.Current.Resources["LabelMediumStyle"],
                Text = sText
            };
            TapGestureRecognizer oTap = new TapGestureRecognizer();
            // Only the label carries the recognizer, so a tap on the frame around it does not
            // reach this handler.
            oTap.Tapped += async (sender, args) => await ThisApp.CurrentApp.Navigation.PopPopup();
            oText.GestureRecognizers.Add(oTap);
            Content = new Frame { BackgroundColor = Color.White, Content = oText, Margin = new Thickness(30), VerticalOptions = LayoutOptions.Center };
        }
    }
}
