/*
 * Cached video that tracks a downloaded local copy: VideoDateiCached checks that the file really
 * exists, VideoDateiEx falls back to a placeholder, and ClearCache deletes the copy before the
 * base class clears the rest.
 */
using System.IO;

namespace DemoProject
{
    public class VideoClass : CacheClass
    {
        public string Video { get; set; }

        public string VideoDatei { get; set; }

        public bool VideoDateiDownloading { get; set; }

        /// <summary>
        /// Both must hold, so a stored path whose file has been removed counts as not cached.
        /// </summary>
        public bool VideoDateiCached => !string.IsNullOrEmpty(VideoDatei) && File.Exists(VideoDatei);

        /// <summary>
        /// The downloaded video, or the bundled placeholder video while it is missing.
        /// </summary>
        public string VideoDateiEx => VideoDateiCached ? VideoDatei : ThisApp.CurrentApp.Utils.GetPersonalFile("VideoVideo.mp4");

        public override ICacheClass ClearCache()
        {
            if (VideoDateiCached)
            {
                File.Delete(VideoDatei);
            }
            VideoDatei = null;
            VideoDateiDownloading = false;
            return base.ClearCache();
        }
    }
}
