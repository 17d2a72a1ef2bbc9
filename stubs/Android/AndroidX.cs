// Stand-in for AndroidX (Core, Fragment, AppCompat; only what the Android head calls); not the real thing.
// The stand-in device keeps the permissions granted to the app in permissions.txt in the personal folder (a new phone has none).
// A request for permissions not yet granted shows the system's question as an alert for the device to answer ("Zulassen" or
// "Ablehnen"); the answer, or at once the grant already kept, reaches the activity later on the main thread, as on Android.
using System.IO;
using System.Linq;
using Android.Content;

namespace AndroidX.Core.App
{
    public class ActivityCompat : Java.Lang.Object
    {
        public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode)
        {
            Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
            {
                var vAsked = permissions.Where(p => Content.ContextCompat.CheckSelfPermission(activity, p) != Android.Content.PM.Permission.Granted).ToList();
                if (vAsked.Count > 0)
                {
                    var oQuestion = new Xamarin.Forms.Internals.AlertArguments("Berechtigung", "Der App Zugriff erlauben: " + string.Join(", ", vAsked) + "?", "Zulassen", "Ablehnen");
                    Headless.HeadlessPlatform.Dialogs.Add(oQuestion);
                    if (await oQuestion.Result.Task)
                        File.AppendAllLines(Content.ContextCompat.Granted, vAsked);
                }
                activity.OnRequestPermissionsResult(requestCode, permissions, permissions.Select(p => Content.ContextCompat.CheckSelfPermission(activity, p)).ToArray());
            });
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
        internal static string Granted => Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal, System.Environment.SpecialFolderOption.Create), "permissions.txt");

        public static Android.Content.PM.Permission CheckSelfPermission(Context context, string permission)
            => File.Exists(Granted) && File.ReadAllLines(Granted).Contains(permission) ? Android.Content.PM.Permission.Granted : Android.Content.PM.Permission.Denied;
    }

    // A file under a root of the provider that the head's manifest declares for the authority (its paths resource) becomes a
    // content URI "content://authority/rootname/relative path"; a file under no root is refused, as on Android.
    public class FileProvider : Java.Lang.Object
    {
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            string sFile = Path.GetFullPath(file.AbsolutePath);
            foreach (var (sName, sRoot) in Head.FileProviderRoots(context, authority))
                if (sFile.StartsWith(sRoot + Path.DirectorySeparatorChar))
                    return Android.Net.Uri.Parse("content://" + authority + "/" + sName + "/" + sFile.Substring(sRoot.Length + 1));
            throw new System.ArgumentException("Failed to find configured root that contains " + sFile);
        }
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
