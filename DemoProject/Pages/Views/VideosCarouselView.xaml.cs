/*
 * Shows one video on a carousel page and picks its state: setting Video calls SetVideo, which
 * plays it at once if it is the carousel's current item, shows the player controller if its file
 * is cached, and otherwise shows a load button. OnLoadClicked starts a download when needed, and
 * OnVideoDownloaded switches the player to the cached file; both act on mVideo.
 */
using Xamarin.Forms;

namespace DemoProject.Pages.Views
{
	public partial class VideosCarouselView :
		ContentView
	{
		#region BindableProperty<Video>

		/// <summary>The backing <see cref="BindableProperty"/> for the <see cref="Video"/> property.</summary>
		public static readonly BindableProperty VideoProperty = BindableProperty.Create(
			propertyName: nameof(VideosCarouselView.Video),
			returnType: typeof(VideoClass),
			declaringType: typeof(VideosCarouselView),
			defaultValue: default(VideoClass),
			defaultBindingMode: BindingMode.OneWay,
			propertyChanged: (bindable, oldvalue, newvalue) => ((VideosCarouselView)bindable).SetVideo((VideoClass)newvalue));

		/// <summary>Gets or Sets the <see cref="VideosCarouselView"/>'s <see cref="VideoClass"/>.</summary>
		/// <value>The <see cref="VideoClass"/> of the <see cref="VideosCarouselView"/>.</value>
		public VideoClass Video
		{
			get { return (VideoClass)this.GetValue(VideosCarouselView.VideoProperty); }
			set
			{ 
				this.SetValue(VideosCarouselView.VideoProperty, value);
				mVideo = value;
			}
		}

		#endregion

		private VideoClass mVideo;


		public VideosCarouselView()
		{
			InitializeComponent();
		}

		public void SetVideo(VideoClass oVideo)
		{
			if (oVideo != null)
			{
				mVideo = oVideo;
				// The parent must be the Carousel: its Position indexes the database video list,
				// and a matching Nummer marks this view as the visible page.
				if (ThisApp.CurrentApp.Database.Videos()[((Controls.Carousel)(this.Parent)).Position].Nummer == mVideo.Nummer) // Current
				{
					OnLoadClicked(null, null);
				}
				else if (mVideo.VideoDateiCached)  // nicht Abspielen, aber Controller einblenden
				{
					xVideo.ShowController = true;
				}
				else                               // Laden notwendig
				{
					xButton.IsVisible = true;
					xVideo.IsVisible = false;
				}
			}
		}

		private void OnLoadClicked(object sender, System.EventArgs args)
		{
			xVideo.IsVisible = true;
			// While the download runs, the player loops without a controller; OnVideoDownloaded is
			// passed as the completion callback.
			if (mVideo.VideoDateiCached == false)
			{
				ThisApp.CurrentApp.Utils.DownloadFile(mVideo, "Video", "VideoDatei", "mp4", OnVideoDownloaded);
				xVideo.LoopPlay = true;
				xVideo.ShowController = false;
				xVideo.Start();
			}
			else
			{
				OnVideoDownloaded(null, null);
			}
		}

		private void OnVideoDownloaded(object sender, System.EventArgs args)
		{
			// The row is read again by Nummer so the cached flag comes from the database, not from
			// mVideo; playback switches only while the view still has a parent.
			var video = ThisApp.CurrentApp.Database.SelectRow<VideoClass>("Nummer = ?", mVideo.Nummer);
			if (video.VideoDateiCached && this.Parent != null)
			{
				xVideo.Stop();
				xVideo.Source = (FileImageSource)video.VideoDateiEx;
				xVideo.LoopPlay = false;
				xVideo.ShowController = true;
				xVideo.Start();
				ThisApp.CurrentApp.Utils.TrackEvent("VIDEO", "Nummer", mVideo.Nummer);
			}
		}

		public void StopVideo()
		{
			xVideo.Stop();
		}
	}
}
