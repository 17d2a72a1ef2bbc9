using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DemoProject.Pages.Views
{
    /// <summary>
    /// The offer's picture filling the page; a tap (or the back key) returns.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AktuellBildPage : ContentView
    {
        public AktuellBildPage(AktuellClass oAktuell)
        {
            InitializeComponent();
            ThisApp.CurrentApp.Navigation.SetTitle("Aktuell");
            BindingContext = oAktuell;
        }

        void OnBildClicked(object sender, EventArgs args)
        {
            ThisApp.CurrentApp.Navigation.Pop();
        }
    }
}
