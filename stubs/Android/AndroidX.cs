// Stand-in for AndroidX (Core, Fragment, AppCompat; only what the Android head calls); not the real thing.
// Every permission is granted on the stand-in device; a request is answered on the main thread, as Android answers it later.
using System.Linq;
using Android.Content;

namespace AndroidX.Core.App
{
    public class ActivityCompat : Java.Lang.Object
    {
        public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode)
        {
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() => activity.OnRequestPermissionsResult(requestCode, permissions, permissions.Select(p => Android.Content.PM.Permission.Granted).ToArray()));
        }
    }

    public class NotificationCompat : Java.Lang.Object
    {
        public class Builder : Java.Lang.Object
        {
            string mTitle, mText, mSubText;

            [System.Obsolete("deprecated")]
            public Builder(Context context) { }

            public Builder SetAutoCancel(bool autoCancel) => this;
            public Builder SetContentIntent(Android.App.PendingIntent intent) => this;
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetLargeIcon(Android.Graphics.Bitmap icon) => this;
            public Builder SetContentTitle(string title) { mTitle = title; return this; }
            public Builder SetContentText(string text) { mText = text; return this; }
            public Builder SetSubText(string text) { mSubText = text; return this; }
            public Builder SetSound(Android.Net.Uri sound) => this;
            public Builder SetVibrate(long[] pattern) => this;
            public Android.App.Notification Build() => new Android.App.Notification { Text = mTitle + " / " + mText + " / " + mSubText };
        }
    }
}

namespace AndroidX.Core.Content
{
    public class ContextCompat : Java.Lang.Object
    {
        public static Android.Content.PM.Permission CheckSelfPermission(Context context, string permission) => Android.Content.PM.Permission.Granted;
    }
}

namespace AndroidX.Fragment.App
{
    public class FragmentActivity : Android.App.Activity { }
}

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : Fragment.App.FragmentActivity { }
}
