/*
 * Shows one video bound to its VideoClass and logs a tracking event for it. If the file is not
 * cached yet, a download is started and the video loops without controls. A one-second timer then
 * polls CheckVideoDatei until the cache flag is set, and afterwards switches the player to
 * controls and full screen. The previous and next handlers find the current video's index in the
 * database list, stop playback and navigate to the neighbouring video's view.
 */
using DemoProject.Controls;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DemoProject.Pages.Views
{
    public partial class VideosDetailPage : ContentView
    {
        VideoClass mVideo;
        public VideosDetailPage(VideoClass oVideo)
        {
            InitializeComponent();

            ThisApp.CurrentApp.Navigation.SetTitle("Videos");

            mVideo = oVideo;
            BindingContext = mVideo;

            ThisApp.CurrentApp.Utils.TrackEvent("VIDEO", "Nummer", mVideo.Nummer);

            ThisApp.CurrentApp.Database.Videos();
            if (!mVideo.VideoDateiCached)
            {
                ThisApp.CurrentApp.Utils.DownloadFile(oVideo, "Video", "VideoDatei", "mp4");

                // The timer repeats while CheckVideoDatei returns true and stops once it returns
                // false.
                Device.StartTimer(new TimeSpan(0, 0, 1), CheckVideoDatei);
                xVideo.ShowController = false;
                xVideo.LoopPlay = true;

                // Playback is stopped and restarted after one second, off the main thread.
                Task.Run(async () =>
                {
                    await Task.Delay(1000);
                    await xVideo.Stop();
                    await xVideo.Start();
                });
            }
            else
            {
                xVideo.FullScreen = true;
            }
        }
        private bool CheckVideoDatei()
        {
            if (mVideo.VideoDateiCached)
            {
                // Abfrage, ob die Page nicht schon wieder verlassen wurde.
                if (Parent != null)
                {
                    xVideo.Stop();
                    // Clearing and resetting BindingContext makes every binding re-read mVideo,
                    // which now reports the file as cached.
                    BindingContext = null;
                    BindingContext = mVideo;
                    xVideo.LoopPlay = false;
                    xVideo.ShowController = true;
                    xVideo.FullScreen = true;
                }

                // Returning false ends the polling even when the view was already left.
                return false;
            }
            return true;
        }
        public void StopVideo()
        {
            xVideo.Stop();
        }

        void OnPreviousClicked(object sender, EventArgs args)
        {
            var aVideos = ThisApp.CurrentApp.Database.Videos();
            int pos = aVideos.FindIndex(x => x.Nummer == mVideo.Nummer);
            // Index 0 has no previous video and -1 means the current video was not found, so
            // nothing happens in either case.
            if (pos <= 0)
                return;
            xVideo.Stop();

            xVideo.ShowController = false;

            ThisApp.CurrentApp.Navigation.Pop();
            ThisApp.CurrentApp.Navigation.Push(new VideosDetailPage(aVideos[pos - 1]));
        }
        void OnNextClicked(object sender, EventArgs args)
        {
            var aVideos = ThisApp.CurrentApp.Database.Videos();
            int pos = aVideos.FindIndex(x => x.Nummer == mVideo.Nummer);
            // With 5 videos the last index is 4, so pos 4 returns; -1 means the current video was
            // not found.
            if (pos < 0 || pos >= aVideos.Count - 1)
                return;
            xVideo.Stop();

            xVideo.ShowController = false;

            ThisApp.CurrentApp.Navigation.Pop();
            ThisApp.CurrentApp.Navigation.Push(new VideosDetailPage(aVideos[pos + 1]));
        }

    }
}
