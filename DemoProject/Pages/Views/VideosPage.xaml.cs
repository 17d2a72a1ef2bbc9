using Rg.Plugins.Popup.Pages;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DemoProject.Pages.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VideosPage : ContentView
    {
		private bool mRefreshing = false;
		private string mNummer = null;

		public VideosPage( string sNummer = null )
        {
			InitializeComponent();               

			ThisApp.CurrentApp.Navigation.SetTitle("Videos");

            // When CheckLimitVideos returns true, the members' footer is replaced by a 20-unit
            // spacer.
            if (ThisApp.CurrentApp.Profil.CheckLimitVideos())
				xListView.Footer = new BoxView() { HeightRequest = 20 };

			mNummer = sNummer;

			// With no stored video the list loads from the server without resetting stored
			// entries.
			if( MyExtensions.IsEmpty( ThisApp.CurrentApp.Profil.Video))
				GetData(false);
			else
				DrawData();
		}

		private void OnRefreshing(object sender, EventArgs args)
		{
			GetData( true );
		}

		private async Task GetData( bool bClear = true)
		{
			if (!mRefreshing)
			{
				// mRefreshing is cleared only in DrawData, so further refreshes are ignored until
				// DrawData runs after this load, or after its failure.
				mRefreshing = true;

				try
				{
					xListView.ItemsSource = null;

	                if( bClear )
	                    foreach (VideoClass oVideo in ThisApp.CurrentApp.Database.Videos("") )
	                    {
	                        oVideo.Aktualisierung = DateTime.MinValue;
	                        ThisApp.CurrentApp.Database.Update(oVideo);

	                        await oVideo.Bild.InvalidateCache();
	                    }               

	                await ThisApp.CurrentApp.GetData<VideoClass>(this, ThisApp.CurrentApp.VideosURL, "Video");
				}
				catch (Exception oException)
				{
					// A failed load ends as any other: DrawData frees the guard and shows what is stored.
					ThisApp.CurrentApp.Utils.TrackEvent("EXCEPTION", "Message", oException.Message);
					DrawData();
				}
			}
		}

		public void DrawData()
		{
			mRefreshing = false;

			xListView.ItemsSource = ThisApp.CurrentApp.Database.Videos("");
			xListView.IsRefreshing = false;

			// The video asked for opens once; mNummer is cleared, so a refresh does not open it again.
			if( mNummer != null )
			{
				VideoClass oVideo = ThisApp.CurrentApp.Database.Videos("").FirstOrDefault(o => o.Nummer == mNummer);

				if (oVideo != null)
				{
					ThisApp.CurrentApp.Navigation.Push(new VideosDetailPage(oVideo), false);
				}
				else
				{
					ThisApp.DisplayAlert("Video nicht gefunden", "Aktion abgebrochen", "OK");
				}
				mNummer = null;
			}
		}

		private void OnProfilClicked(object sender, EventArgs args)
		{
			ProfilPage oProfilPage = (ProfilPage)ThisApp.CurrentApp.Navigation.Push(new ProfilPage(), false);
			oProfilPage.GetTabsBar().ActivateTab2(true);		
		}		
    }
}
