/*
 * Shows one Aktuell item by binding the view to it, opens its picture page, and steps to
 * neighbouring items in the database's Aktuelles list. Each step looks up the current item's
 * position by Nummer, then pops and pushes a new detail page.
 */
using System;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DemoProject.Pages.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AktuellDetailPage : ContentView
    {
        private AktuellClass mAktuell;

        public AktuellDetailPage(AktuellClass oAktuell)
        {
            InitializeComponent();

            mAktuell = oAktuell;
            this.BindingContext = mAktuell;
        }

        void OnBildClicked(object sender, EventArgs args)
        {
            ThisApp.CurrentApp.Navigation.Push(new AktuellBildPage(mAktuell));
        }

        void OnPreviousClicked(object sender, EventArgs args)
        {
            var aktuelles = ThisApp.CurrentApp.Database.Aktuelles;
            // FindIndex gives -1 when no item matches, so this guard stops on both a missing item
            // and the first item.
            int i = aktuelles.FindIndex(x => x.Nummer == mAktuell.Nummer);
            if (i <= 0)
                return;
            // The pop comes before the push, so each step replaces this page instead of adding to
            // the stack.
            ThisApp.CurrentApp.Navigation.Pop();
            ThisApp.CurrentApp.Navigation.Push(new AktuellDetailPage(aktuelles[i-1]), false);

        }

        void OnNextClicked(object sender, EventArgs args)
        {
            var aktuelles = ThisApp.CurrentApp.Database.Aktuelles;
            int i = aktuelles.FindIndex(x => x.Nummer == mAktuell.Nummer);
            // This stops on a missing item (-1) or on the last item, where i+1 equals Count.
            if (i < 0 || i + 1 >= aktuelles.Count)
                return;
            ThisApp.CurrentApp.Navigation.Pop();
            ThisApp.CurrentApp.Navigation.Push(new AktuellDetailPage(aktuelles[i+1]), false);
        }

    }



}
