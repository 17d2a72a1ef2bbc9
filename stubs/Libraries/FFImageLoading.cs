// Stand-in for FFImageLoading (Xamarin.FFImageLoading.Forms, not served here). Not the real library:
// only the members the app calls. CachedImage really fetches its Source (a URL through HttpClient,
// a file from disk), keeps it in a memory and disk cache, reads the picture's pixel size from its
// PNG or JPEG header and raises DownloadStarted / FileWriteFinished / Success / Finish, or Error.
// It decodes no pixels and draws nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using FFImageLoading.Cache;
using FFImageLoading.Work;
using Xamarin.Forms;

namespace FFImageLoading.Cache
{
    public enum CacheType { Memory, Disk, All, None }
}

namespace FFImageLoading.Work
{
    public class ImageInformation
    {
        public int OriginalWidth { get; set; }
        public int OriginalHeight { get; set; }
    }
}

namespace FFImageLoading
{
    public class FileWriteInfo { }

    public class ImageService
    {
        public static ImageService Instance { get; } = new ImageService();

        readonly Dictionary<string, byte[]> mMemory = new Dictionary<string, byte[]>();
        readonly string mFolder = Path.Combine(Path.GetTempPath(), "FFImageLoading");

        string DiskPath(string key)
        {
            using (var oMd5 = MD5.Create())
                return Path.Combine(mFolder, string.Concat(oMd5.ComputeHash(Encoding.UTF8.GetBytes(key)).Select(b => b.ToString("x2"))));
        }

        internal byte[] Get(string key)
        {
            lock (mMemory)
                if (mMemory.TryGetValue(key, out var aBytes))
                    return aBytes;
            string sPath = DiskPath(key);
            return File.Exists(sPath) ? File.ReadAllBytes(sPath) : null;
        }

        internal FileWriteInfo Put(string key, byte[] bytes)
        {
            lock (mMemory) mMemory[key] = bytes;
            Directory.CreateDirectory(mFolder);
            File.WriteAllBytes(DiskPath(key), bytes);
            return new FileWriteInfo();
        }

        public Task InvalidateCacheEntryAsync(string key, CacheType cacheType, bool removeSimilar = false)
        {
            if (cacheType == CacheType.Memory || cacheType == CacheType.All)
                lock (mMemory)
                    foreach (var sKey in mMemory.Keys.Where(k => k == key || (removeSimilar && k.StartsWith(key))).ToList())
                        mMemory.Remove(sKey);
            if (cacheType == CacheType.Disk || cacheType == CacheType.All)
                File.Delete(DiskPath(key));
            return Task.CompletedTask;
        }
    }
}

namespace FFImageLoading.Args
{
    public class SuccessEventArgs : EventArgs
    {
        public SuccessEventArgs(ImageInformation imageInformation) { ImageInformation = imageInformation; }
        public ImageInformation ImageInformation { get; }
    }

    public class FileWriteFinishedEventArgs : EventArgs
    {
        public FileWriteFinishedEventArgs(FileWriteInfo fileWriteInfo) { FileWriteInfo = fileWriteInfo; }
        public FileWriteInfo FileWriteInfo { get; }
    }
}

namespace FFImageLoading.Forms
{
    public static class CachedImageEvents
    {
        public class DownloadStartedEventArgs : EventArgs { }

        public class SuccessEventArgs : Args.SuccessEventArgs
        {
            public SuccessEventArgs(ImageInformation imageInformation) : base(imageInformation) { }
        }

        public class FileWriteFinishedEventArgs : Args.FileWriteFinishedEventArgs
        {
            public FileWriteFinishedEventArgs(FileWriteInfo fileWriteInfo) : base(fileWriteInfo) { }
        }

        public class FinishEventArgs : EventArgs { }

        public class ErrorEventArgs : EventArgs
        {
            public ErrorEventArgs(Exception exception) { Exception = exception; }
            public Exception Exception { get; }
        }
    }

    public class CachedImage : View
    {
        static readonly HttpClient mHttp = new HttpClient();

        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(CachedImage), null,
            propertyChanged: (bindable, oldvalue, newvalue) => ((CachedImage)bindable).Load());

        /// <summary>
        /// This stub never shows either placeholder. The real control shows LoadingPlaceholder
        /// while Source loads and ErrorPlaceholder when loading fails.
        /// </summary>
        public static readonly BindableProperty LoadingPlaceholderProperty = BindableProperty.Create(nameof(LoadingPlaceholder), typeof(ImageSource), typeof(CachedImage));

        public static readonly BindableProperty ErrorPlaceholderProperty = BindableProperty.Create(nameof(ErrorPlaceholder), typeof(ImageSource), typeof(CachedImage));

        public ImageSource Source { get { return (ImageSource)GetValue(SourceProperty); } set { SetValue(SourceProperty, value); } }
        public ImageSource LoadingPlaceholder { get { return (ImageSource)GetValue(LoadingPlaceholderProperty); } set { SetValue(LoadingPlaceholderProperty, value); } }
        public ImageSource ErrorPlaceholder { get { return (ImageSource)GetValue(ErrorPlaceholderProperty); } set { SetValue(ErrorPlaceholderProperty, value); } }
        public int? LoadingDelay { get; set; }
        /// <summary>
        /// This stub stores the value but never reads it, so pictures are kept at full size. The
        /// real control decodes the picture scaled down to this width.
        /// </summary>
        public double DownsampleWidth { get; set; }

        public event EventHandler<CachedImageEvents.DownloadStartedEventArgs> DownloadStarted;
        public event EventHandler<CachedImageEvents.FileWriteFinishedEventArgs> FileWriteFinished;
        public event EventHandler<CachedImageEvents.SuccessEventArgs> Success;
        public event EventHandler<CachedImageEvents.ErrorEventArgs> Error;
        public event EventHandler<CachedImageEvents.FinishEventArgs> Finish;

        byte[] mBytes;
        int mLoad;

        // The loaded picture's bytes as fetched (no re-encoding); null until one has loaded.
        public Task<byte[]> GetImageAsPngAsync(int desiredWidth = 0, int desiredHeight = 0)
        {
            // desiredWidth and desiredHeight are ignored here. The real CachedImage scales the
            // returned picture to them when they are given.
            return Task.FromResult(mBytes);
        }

        void Raise<T>(EventHandler<T> handler, T args)
        {
            Device.BeginInvokeOnMainThread(() => handler?.Invoke(this, args));
        }

        async void Load()
        {
            var oSource = Source;
            int iLoad = ++mLoad;
            mBytes = null;
            if (oSource == null)
                return;
            try
            {
                if (LoadingDelay > 0)
                    await Task.Delay(LoadingDelay.Value);
                byte[] aBytes;
                if (oSource is UriImageSource oUri)
                {
                    string sKey = oUri.Uri.ToString();
                    aBytes = ImageService.Instance.Get(sKey);
                    if (aBytes == null)
                    {
                        Raise(DownloadStarted, new CachedImageEvents.DownloadStartedEventArgs());
                        aBytes = await mHttp.GetByteArrayAsync(oUri.Uri);
                        Raise(FileWriteFinished, new CachedImageEvents.FileWriteFinishedEventArgs(ImageService.Instance.Put(sKey, aBytes)));
                    }
                }
                else if (oSource is FileImageSource oFile)
                    aBytes = await Task.Run(() => File.ReadAllBytes(oFile.File));
                else
                    throw new NotSupportedException(oSource.GetType().Name);
                var oInfo = ReadSize(aBytes) ?? throw new InvalidDataException("Not a PNG or JPEG picture");
                if (iLoad != mLoad)
                    return;
                mBytes = aBytes;
                Raise(Success, new CachedImageEvents.SuccessEventArgs(oInfo));
            }
            catch (Exception e)
            {
                if (iLoad != mLoad)
                    return;
                Raise(Error, new CachedImageEvents.ErrorEventArgs(e));
            }
            Raise(Finish, new CachedImageEvents.FinishEventArgs());
        }

        // Pixel size from the PNG IHDR chunk or the JPEG start-of-frame segment.
        static ImageInformation ReadSize(byte[] b)
        {
            if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
                return new ImageInformation { OriginalWidth = b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], OriginalHeight = b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23] };
            if (b.Length < 4 || b[0] != 0xFF || b[1] != 0xD8)
                return null;
            for (int i = 2; i + 8 < b.Length && b[i] == 0xFF; i += 2 + (b[i + 2] << 8 | b[i + 3]))
            {
                int iMarker = b[i + 1];
                if (iMarker >= 0xC0 && iMarker <= 0xCF && iMarker != 0xC4 && iMarker != 0xC8 && iMarker != 0xCC)
                    return new ImageInformation { OriginalHeight = b[i + 5] << 8 | b[i + 6], OriginalWidth = b[i + 7] << 8 | b[i + 8] };
            }
            return null;
        }
    }
}

namespace FFImageLoading.Forms.Platform
{
    public static class CachedImageRenderer
    {
        /// <summary>
        /// An empty body here. The real Init sets up the platform renderer that lets CachedImage
        /// draw, and enableFastRenderer has no effect in this stub.
        /// </summary>
        public static void Init(bool? enableFastRenderer) { }
    }
}
