using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace DemoProject.Pages
{
    /// <summary>
    /// Asks for one text. OK hands back the text, cancel hands back "", never
    /// null, since ThisApp.DisplayInputBox waits until its result is not null; then it closes.
    /// </summary>
    public class InputBoxPopup : PopupPage
    {
        MyFunction mCallback;

        public InputBoxPopup(MyFunction oCallback, string sTitle, string sDefault, string sOK, string sCancel, Keyboard oKeyboard)
        {
            mCallback = oCallback;
            CloseWhenBackgroundIsClicked = false;
            Entry oEntry = new Entry() { Text = sDefault, Keyboard = oKeyboard ?? Keyboard.Default };
            Button oOK = new Button() { Text = sOK };
            Button oCancel = new Button() { Text = sCancel };
            oOK.Clicked += (sender, args) => Close(oEntry.Text ?? "");
            oCancel.Clicked += (sender, args) => Close("");
            Content = new StackLayout()
            {
                BackgroundColor = Color.White, Padding = 20, Margin = 20, VerticalOptions = LayoutOptions.Center,
                Children = { new Label() { Text = sTitle }, oEntry, new StackLayout() { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.End, Children = { oCancel, oOK } } }
            };
        }

        async void Close(string sResult)
        {
            mCallback(sResult);
            await ThisApp.CurrentApp.Navigation.PopPopup();
        }
    }
}
