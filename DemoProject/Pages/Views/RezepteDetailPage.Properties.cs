/*
 * Registers two bindable properties on this content view, Rezept for a RezeptClass and Profil for
 * a ProfilClass, so XAML can bind them; both default to null, bind two-way by default and do
 * nothing in their change callbacks, and the XAML is loaded at runtime rather than compiled at
 * build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DemoProject.Pages.Views
{
    [XamlCompilation(XamlCompilationOptions.Skip)]
    public partial class RezepteDetailPage : ContentView
    {
                //***********************************************************************************
        // indirekter Aufruf der allgemeinen Seite aus XAML

        public static readonly BindableProperty RezeptProperty = BindableProperty.Create("Rezept", typeof(RezeptClass), typeof(RezepteDetailPage), null, BindingMode.TwoWay, null, (bindable, oldvalue, newvalue) =>
        {
        });
        /// <summary>
        /// As with Rezept, the empty change callback means a new Profil value is only stored and
        /// reported to bindings, and two-way mode sends changes made in the view back to the
        /// source.
        /// </summary>
        public static readonly BindableProperty ProfilProperty = BindableProperty.Create("Profil", typeof(ProfilClass), typeof(RezepteDetailPage), null, BindingMode.TwoWay, null, (BindableObject bindable, object oldValue, object newValue) =>
        {
        });

                //***********************************************************************************

    }
}
