using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace DemoProject.Pages
{
    /// <summary>
    /// Shown during a server call. Only Navigation.PopPopup removes it, so a tap beside it may not
    /// close it (PopPopup would then remove the wrong popup).
    /// </summary>
    public class SpinnerPopup : PopupPage
    {
        public SpinnerPopup()
        {
            CloseWhenBackgroundIsClicked = false;
            Content = new ActivityIndicator() { IsRunning = true, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
        }
    }
}
