using Xamarin.Forms;

namespace DemoProject.Pages
{
    /// <summary>
    /// The app's frame: the menu as Master and one AppDetailPage inside a NavigationPage as Detail.
    /// Both are built here, before the splash is pushed, and no other page is ever pushed onto the
    /// NavigationPage: Navigation swaps the content of DetailPage instead.
    /// </summary>
    public class AppMasterDetailPage : MasterDetailPage
    {
        public AppDetailPage DetailPage { get; }

        public AppMasterDetailPage()
        {
            DetailPage = new AppDetailPage();
            Master = new AppMasterPage();
            Detail = new NavigationPage(DetailPage);
            // The menu's marks are brought up to date each time the menu opens.
            IsPresentedChanged += (sender, args) =>
            {
                if (IsPresented)
                    ((AppMasterPage)Master).UpdateBadges();
            };
        }

        /// <summary>
        /// The Android back key does what the header's back button does; on the last page (or with
        /// the menu open) the system handles it.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (IsPresented || ThisApp.CurrentApp.Navigation.GetPageCount() < 2)
                return base.OnBackButtonPressed();
            ThisApp.CurrentApp.Navigation.Pop();
            return true;
        }
    }
}
