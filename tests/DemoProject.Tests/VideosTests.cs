/*
 * Checks that the video list shows every entry in the backend's video file, and that opening a
 * video downloads it, records its path, plays it and stops on back. The renderer's native player
 * is reached through the platform renderer of the page's Video control.
 */
using System.IO;
using DemoProject.Controls;
using DemoProject.Droid.Renderers;
using DemoProject.Pages.Views;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace DemoProject.Tests
{
    public class VideosTests
    {
        [Fact]
        public void ListShowsTheFetchedVideos()
        {
            using var oApp = new TestApp();
            oApp.Menu("Videos");
            foreach (var oVideo in JArray.Parse(File.ReadAllText(Path.Combine(oApp.Data, "videos.json"))))
                Assert.Contains((string)oVideo["Name"], oApp.Screen);
        }

        [Fact]
        public void DetailDownloadsAndPlaysTheFile()
        {
            using var oApp = new TestApp();
            oApp.Menu("Videos");
            oApp.Tap("Rückenfit in 10 Minuten");
            string sFile = Path.Combine(oApp.Home, "Documents", "Video", "V201.mp4");
            var oVideo = ((VideosDetailPage)oApp.App.Navigation.Active()).FindByName<Video>("xVideo");
            // Until waits for the asynchronous download and start of playback before the file and
            // player are checked.
            oApp.Until(() => oApp.Screen.Contains("video V201.mp4 (plays)"));
            // The downloaded file must match the media file in the data folder byte for byte.
            Assert.Equal(File.ReadAllBytes(Path.Combine(oApp.Data, "media", "video.mp4")), File.ReadAllBytes(sFile));
            Assert.Equal(sFile, oApp.App.Database.Videos().Find(v => v.Nummer == "V201").VideoDatei);
            var oPlayer = ((VideoRenderer)Platform.GetRenderer(oVideo)).Control;
            Assert.Equal(sFile, oPlayer.VideoPath);
            oApp.Do("back");
            // Leaving the detail page must stop the native player.
            Assert.False(oPlayer.IsPlaying);
            // A download's result is known once it has ended.
            Assert.True(oApp.App.Utils.DownloadFile(oApp.App.Database.Videos().Find(v => v.Nummer != "V201"), "Video", "VideoDatei", "mp4").Result);
        }
    }
}
