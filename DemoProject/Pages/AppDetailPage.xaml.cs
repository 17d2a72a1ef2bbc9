using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DemoProject.Pages
{
    /// <summary>
    /// Header bar (menu or back button and the title label) above the host of the shown view.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppDetailPage : ContentPage
    {
        public AppDetailPage()
        {
            InitializeComponent();
            // The header label replaces the native navigation bar.
            NavigationPage.SetHasNavigationBar(this, false);
        }

        public Label GetHeader()
        {
            return xHeader;
        }

        public ContentView GetContent()
        {
            return xContent;
        }

        public void HideMenu()
        {
            xMenu.IsVisible = false;
            xBack.IsVisible = false;
        }

        public void SetMenuToNormalMode()
        {
            xMenu.IsVisible = true;
            xBack.IsVisible = false;
        }

        public void SetMenuToBackMode()
        {
            xMenu.IsVisible = false;
            xBack.IsVisible = true;
        }

        void OnMenuClicked(object sender, EventArgs args)
        {
            ((MasterDetailPage)ThisApp.CurrentApp.MainPage).IsPresented = true;
        }

        void OnBackClicked(object sender, EventArgs args)
        {
            ThisApp.CurrentApp.Navigation.Pop();
        }
    }
}
