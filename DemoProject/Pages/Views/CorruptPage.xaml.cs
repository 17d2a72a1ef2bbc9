/*
 * Shows a full-screen page with no navigation bar, then starts restoring the app database from
 * backup on the main thread.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace DemoProject.Pages.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CorruptPage : ContentPage
        {
        public CorruptPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            // Queued rather than awaited, so the constructor returns before the restore finishes,
            // and restore errors never reach whoever creates the page.
            Device.BeginInvokeOnMainThread(async () => {
                await ThisApp.CurrentApp.Database.RestoreBackup();
            });
        }
    }
}
