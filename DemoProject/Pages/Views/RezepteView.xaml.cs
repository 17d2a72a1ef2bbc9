/*
 * A list cell that shows one recipe set through Rezept, along with the app's current profile.
 * Tapping the picture opens a detail page for that recipe. Tapping the favorite button flips the
 * recipe's flag, saves it and tells bound views that FavoritEx has changed.
 */
using DemoProject.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DemoProject.Pages.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RezepteView : ViewCell
	{

		/// <summary>
		/// Bindable so a list template can set the recipe for each row; the change handler is
		/// empty, so bindings alone update the display.
		/// </summary>
		public static readonly BindableProperty RezeptProperty =BindableProperty.Create(nameof(Rezept), 
			typeof(RezeptClass), 
			typeof(RezepteView), 
			propertyChanged: ((bindable, oldvalue, newvalue) =>
			{

			}));


		public RezeptClass Rezept
		{
			get => (RezeptClass)GetValue(RezeptProperty);
			set => SetValue(RezeptProperty, value);
		}

		public static readonly BindableProperty ProfilProperty =BindableProperty.Create(nameof(Profil), 
            typeof(ProfilClass), 
            typeof(RezepteView), 
            propertyChanged: ((bindable, oldValue, newValue) => {}));


		public ProfilClass Profil
        {
            get => (ProfilClass)GetValue(ProfilProperty);
            set => SetValue(ProfilProperty, value);
        }

		public RezepteView ()
		{
            InitializeComponent ();

            // Copied once when the cell is built; a later profile change on the app does not reach
            // this cell.
            Profil = ThisApp.CurrentApp.Profil;
         }


        async void OnBildClicked(object sender, System.EventArgs args)
        {
            try
            {
                // With no recipe bound, the tap is only tracked as an event and nothing opens.
                if (Rezept!= null)
                    ThisApp.CurrentApp.Navigation.Push(new RezepteDetailPage(Rezept));
                else
                    ThisApp.CurrentApp.Utils.TrackEvent("REZEPT_ERROR");
            }
            catch (System.Exception e)
            {
                ThisApp.CurrentApp.Utils.PrintDebug(e.Message);
            }

        }

        void OnFavoritClicked(object sender, System.EventArgs args)
        {
            // The flag is flipped and saved before FavoritEx is announced, so bindings read the
            // updated state.
            Rezept.Favorit = !Rezept.Favorit;
            ThisApp.CurrentApp.Database.Update(Rezept);
            Rezept.RaisePropertyChanged(nameof(Rezept.FavoritEx));
        }
    }
}
