using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace DemoProject.Pages
{
    /// <summary>
    /// Shown during a server call. Only Navigation.PopPopup removes it, so neither a tap beside it
    /// nor the back key may close it (PopPopup would then remove the wrong popup).
    /// </summary>
    public class SpinnerPopup : PopupPage
    {
        public SpinnerPopup()
        {
            CloseWhenBackgroundIsClicked = false;
            Content = new ActivityIndicator() { IsRunning = true, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
        }

        protected override bool OnBackButtonPressed()
        {
            return true;
        }
    }
}
