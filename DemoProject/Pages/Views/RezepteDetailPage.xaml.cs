/*
 * Shows one recipe in a detail view. The constructor binds the passed recipe and the current
 * profile, sets the title and logs an event. It then starts a background loop that copies the
 * cached image control's picture into the visible image and hides the cached control. Tapping the
 * favorite button toggles and saves the flag, and tapping the image resets it.
 */
using System;
using System.Threading.Tasks;
using DemoProject.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DemoProject.Pages.Views
{
	public partial class RezepteDetailPage : ContentView
	{
		public RezeptClass Rezept
		{
			get => (RezeptClass) GetValue(RezeptProperty);
			set => SetValue(RezeptProperty , value);
		}
		public ProfilClass Profil
		{
			get => (ProfilClass) GetValue(ProfilProperty);
			set => SetValue(ProfilProperty , value);
		}

		public RezepteDetailPage(RezeptClass oRezept)
		{
			InitializeComponent();
			Profil = ThisApp.CurrentApp.Profil;

			ThisApp.CurrentApp.Navigation.SetTitle("Rezepte");
			BindingContext = oRezept;
			Rezept = oRezept;
			ThisApp.CurrentApp.Utils.TrackEvent("REZEPT" , "Nummer" , oRezept.Nummer);
			// Any exception from reading the PNG is printed, and the loop retries every 100 ms. It
			// stops only after a successful copy.
			Task.Run(async () =>
			{
				while (true)
				{
					try
					{
						byte[] aImage = await xBildCached.GetImageAsPngAsync(0 , 0);
						var oStream = new System.IO.MemoryStream(aImage);
						Device.BeginInvokeOnMainThread(() =>
						{
							xBild.Source = ImageSource.FromStream(() => oStream);
						});
						await Task.Delay(1000);
						Device.BeginInvokeOnMainThread(() =>
						{
							xBildCached.IsVisible = false;
						});
						break;
					}
					catch (Exception e)
					{
						ThisApp.CurrentApp.Utils.PrintDebug(e.Message);
					}
					await Task.Delay(100);
				}
			});
		}

		private void OnFavoritClicked(object sender , EventArgs args)
		{
			Rezept.Favorit = !Rezept.Favorit;
			ThisApp.CurrentApp.Database.Update(Rezept);
			// Raised after saving so that bindings on FavoritEx re-read the toggled value.
			Rezept.RaisePropertyChanged(nameof(Rezept.FavoritEx));
		}

		private async void OnImageClicked(object sender , EventArgs args)
		{
			await xBild.Reset();
		}
		}
}
