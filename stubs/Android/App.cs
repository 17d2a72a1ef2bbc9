// Stand-in for Mono.Android's Android.App (only what the Android head calls); not the real thing.
using System;
using Android.Content;
using Android.OS;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public bool MainLauncher { get; set; }
        public Content.PM.LaunchMode LaunchMode { get; set; }
        public Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
        public string DataScheme { get; set; }
        public string DataPathPrefix { get; set; }
        public string DataHost { get; set; }
        public string[] Categories { get; set; }
        public bool AutoVerify { get; set; }
    }

    public enum Result { Canceled = 0, FirstUser = 1, Ok = -1 }

    public class Activity : Context
    {
        public virtual Intent Intent { get; set; } = new Intent();
        public Views.LayoutInflater LayoutInflater => new Views.LayoutInflater();
        public Views.Window Window { get; } = new Views.Window();

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [Runtime.GeneratedEnum] Content.PM.Permission[] grantResults) { }
        // Android's default for the back key: the activity finishes.
        public virtual void OnBackPressed() { Finish(); }
        public bool IsFinishing { get; private set; }
        /// <summary>
        /// In this stub Finish only sets the flag; on Android the activity is then paused, stopped
        /// and destroyed.
        /// </summary>
        public void Finish() { IsFinishing = true; }

        // No other activity runs on the stand-in device: the started one is cancelled at once, and its answer comes on the main thread.
        public void StartActivityForResult(Intent intent, int requestCode)
        {
            StartActivity(intent);
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() => OnActivityResult(requestCode, Result.Canceled, null));
        }
    }

    public class ActivityManager : Java.Lang.Object
    {
        public class RunningAppProcessInfo : Java.Lang.Object { }

        public class MemoryInfo : Java.Lang.Object
        {
            public long TotalMem { get; internal set; }
            public long AvailMem { get; internal set; }
            public long Threshold { get; internal set; }
            public bool LowMemory { get; internal set; }
        }

        /// <summary>
        /// Leaves outState untouched in this stub, unlike Android, which fills it with the
        /// process's state.
        /// </summary>
        public static void GetMyMemoryState(RunningAppProcessInfo outState) { }

        public void GetMemoryInfo(MemoryInfo outInfo)
        {
            // Reports this process's working set as total memory and leaves Threshold and
            // LowMemory unset; Android reports the device's memory.
            outInfo.TotalMem = System.Diagnostics.Process.GetCurrentProcess().WorkingSet64;
            outInfo.AvailMem = outInfo.TotalMem - GC.GetTotalMemory(false);
        }
    }

    [Flags]
    public enum PendingIntentFlags { UpdateCurrent = 0x8000000 }

    public class PendingIntent : Java.Lang.Object
    {
        /// <summary>
        /// Ignores every argument here; Android builds a pending intent from them.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, [Runtime.GeneratedEnum] PendingIntentFlags flags) => new PendingIntent();
    }

    public class Notification : Java.Lang.Object
    {
        internal string Text;
    }

    // Notifications print a line.
    public class NotificationManager : Java.Lang.Object
    {
        public void Notify(int id, Notification notification) => Console.WriteLine("Notification " + id + ": " + notification.Text);
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute { }
}

namespace Android
{
    public sealed class Manifest
    {
        public static class Permission
        {
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string PostNotifications = "android.permission.POST_NOTIFICATIONS";
        }
    }
}

namespace Android.OS
{
    public interface IParcelable { }

    public class FileUriExposedException : Exception
    {
        public FileUriExposedException(string sMessage) : base(sMessage) { }
    }

    public sealed class Bundle : Java.Lang.Object
    {
        internal readonly System.Collections.Generic.Dictionary<string, object> Values = new System.Collections.Generic.Dictionary<string, object>();
    }

    public enum BuildVersionCodes { JellyBean = 16, Lollipop = 21, P = 28 }

    public static class Build
    {
        public static class VERSION
        {
            public static string Sdk => "28";
            /// <summary>
            /// Always reports API level 28 in this stub; Android reports the device's level.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
        }
    }

    public static class Debug
    {
        public static long NativeHeapSize => System.Diagnostics.Process.GetCurrentProcess().WorkingSet64;
        public static long NativeHeapAllocatedSize => GC.GetTotalMemory(false);
        public static long NativeHeapFreeSize => NativeHeapSize - NativeHeapAllocatedSize;
    }

    public static class Environment
    {
        [Obsolete("deprecated")]
        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(System.IO.Directory.CreateDirectory(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "sdcard")).FullName);
    }
}

namespace Android.Util
{
    public class DisplayMetrics : Java.Lang.Object
    {
        public int WidthPixels => 1080;
        public int HeightPixels => 1920;
        public float Density => 2.625f;
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object, OS.IParcelable
    {
        readonly string mUri;
        Uri(string sUri) { mUri = sUri; }
        public static Uri Parse(string uriString) => new Uri(uriString);
        public string EncodedAuthority => System.Uri.TryCreate(mUri, UriKind.Absolute, out var oUri) && oUri.Authority != "" ? oUri.Authority : null;
        public override string ToString() => mUri;
    }
}

namespace Android.Media
{
    public enum RingtoneType { Ringtone = 1, Notification = 2, Alarm = 4 }

    public class RingtoneManager : Java.Lang.Object
    {
        public static Net.Uri GetDefaultUri([Runtime.GeneratedEnum] RingtoneType type) => Net.Uri.Parse("content://settings/system/" + type.ToString().ToLower() + "_sound");
    }
}
