// Stand-in for Mono.Android's Android.Content, .PM and .Res (only what the Android head calls); not the real thing.
// Package name and version come from the head's Properties/AndroidManifest.xml, assets from its Assets/ folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string ActivityService = "activity";
        public const string InputMethodService = "input_method";
        public const string NotificationService = "notification";

        public PM.PackageManager PackageManager => new PM.PackageManager();
        public string PackageName => Head.Package;
        public Res.Resources Resources => new Res.Resources(this);
        public Res.AssetManager Assets => new Res.AssetManager();
        /// <summary>
        /// Maps to a temp folder named after the package and creates it on each read; Android gives
        /// the app's own cache directory.
        /// </summary>
        public Java.IO.File CacheDir => new Java.IO.File(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), PackageName, "cache")).FullName);

        /// <summary>
        /// Only three services exist in this stub; every other name gives null, including names
        /// Android serves.
        /// </summary>
        public Java.Lang.Object GetSystemService(string sName)
        {
            switch (sName)
            {
                case ActivityService: return new App.ActivityManager();
                case InputMethodService: return new Views.InputMethods.InputMethodManager();
                case NotificationService: return new App.NotificationManager();
                default: return null;
            }
        }

        public virtual void StartActivity(Intent oIntent)
        {
            // As on Android since target SDK 24, a file URI handed to another app is refused.
            string sFileUri = oIntent.Uris().FirstOrDefault(u => u.StartsWith("file://"));
            if (sFileUri != null)
                throw new OS.FileUriExposedException(sFileUri + " exposed beyond app through Intent");
            // Otherwise this stub only prints the intent; Android starts a matching activity or
            // throws ActivityNotFoundException when none matches.
            Console.WriteLine("StartActivity: " + oIntent);
        }
    }

    [Flags]
    public enum ActivityFlags { GrantReadUriPermission = 0x1, PreviousIsTop = 0x1000000, ClearTop = 0x4000000, NewTask = 0x10000000, NoHistory = 0x40000000, ExcludeFromRecents = 0x800000 }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";

        string mAction, mType, mPackage;
        readonly List<string> mCategories = new List<string>();
        ActivityFlags mFlags;

        public Intent() { }
        public Intent(string sAction) { mAction = sAction; }
        public Intent(string sAction, Net.Uri oUri) { mAction = sAction; Data = oUri; }
        /// <summary>
        /// Stores the type's full name as the package; Android sets the component class from the
        /// context and type instead.
        /// </summary>
        public Intent(Context oContext, Type oType) { mPackage = oType.FullName; }

        public Net.Uri Data { get; private set; }
        public OS.Bundle Extras { get; private set; }

        public bool HasExtra(string sName) => Extras?.Values.ContainsKey(sName) == true;
        public string GetStringExtra(string sName) => HasExtra(sName) ? Extras.Values[sName] as string : null;
        public Intent PutExtra(string sName, long lValue) => Put(sName, lValue);
        public Intent PutExtra(string sName, OS.IParcelable oValue) => Put(sName, oValue);
        public Intent PutExtra(string sName, string sValue) => Put(sName, sValue);
        Intent Put(string sName, object oValue) { (Extras = Extras ?? new OS.Bundle()).Values[sName] = oValue; return this; }

        public Intent SetFlags(ActivityFlags eFlags) { mFlags = eFlags; return this; }
        public Intent AddFlags(ActivityFlags eFlags) { mFlags |= eFlags; return this; }
        public Intent SetPackage(string sPackage) { mPackage = sPackage; return this; }
        public Intent SetType(string sType) { mType = sType; return this; }
        public Intent SetAction(string sAction) { mAction = sAction; return this; }
        public Intent AddCategory(string sCategory) { mCategories.Add(sCategory); return this; }
        public Intent SetData(Net.Uri oUri) { Data = oUri; return this; }

        // The URIs that the intent hands on: its data and its extras, those of an intent within too.
        internal IEnumerable<string> Uris()
        {
            var oValues = new List<object> { Data };
            if (Extras != null)
                oValues.AddRange(Extras.Values.Values);
            return oValues.OfType<Net.Uri>().Select(u => u.ToString()).Concat(oValues.OfType<Intent>().SelectMany(i => i.Uris()));
        }

        public static Intent CreateChooser(Intent oTarget, string sTitle) => new Intent("android.intent.action.CHOOSER").Put("android.intent.extra.INTENT", oTarget).Put("android.intent.extra.TITLE", sTitle);

        public override string ToString()
        {
            var oParts = new List<string> { mAction, Data?.ToString(), mType, mPackage, mCategories.Count > 0 ? string.Join(",", mCategories) : null, mFlags != 0 ? mFlags.ToString() : null };
            if (Extras != null)
                foreach (var oExtra in Extras.Values)
                    oParts.Add(oExtra.Key + "=" + oExtra.Value);
            return "Intent { " + string.Join(" ", oParts.FindAll(s => !string.IsNullOrEmpty(s))) + " }";
        }
    }
}

namespace Android.Content.PM
{
    public enum Permission { Denied = -1, Granted = 0 }
    public enum LaunchMode { Multiple, SingleTop, SingleTask, SingleInstance }
    [Flags]
    public enum ConfigChanges { Orientation = 0x80, ScreenSize = 0x400 }
    [Flags]
    public enum PackageInfoFlags { }

    public class PackageManager : Java.Lang.Object
    {
        public class NameNotFoundException : Exception
        {
            public NameNotFoundException(string sName) : base(sName) { }
        }

        // Only the app itself is installed on the stand-in device.
        public PackageInfo GetPackageInfo(string sPackage, [Runtime.GeneratedEnum] PackageInfoFlags eFlags)
        {
            GetApplicationInfo(sPackage, eFlags);
            return new PackageInfo(Head.VersionName, Head.VersionCode);
        }

        public ApplicationInfo GetApplicationInfo(string sPackage, [Runtime.GeneratedEnum] PackageInfoFlags eFlags)
        {
            if (sPackage != Head.Package)
                throw new NameNotFoundException(sPackage);
            // The ApplicationInfo returned here carries no data, unlike Android's, which describes
            // the app.
            return new ApplicationInfo();
        }
    }

    public class PackageInfo : Java.Lang.Object
    {
        readonly int mVersionCode;
        internal PackageInfo(string sName, int iCode) { VersionName = sName; mVersionCode = iCode; }
        public string VersionName { get; }
        [Obsolete("deprecated")]
        public int VersionCode => mVersionCode;
    }

    public class ApplicationInfo : Java.Lang.Object { }
}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        internal readonly Context Context;
        internal Resources(Context oContext) { Context = oContext; }

        // A phone screen of 1080 x 1920 px at density 2.625 (411 x 731 units).
        public Util.DisplayMetrics DisplayMetrics => new Util.DisplayMetrics();
    }

    public class AssetManager : Java.Lang.Object
    {
        public Stream Open(string sName) => File.OpenRead(Path.Combine(Head.Dir, "Assets", sName));
    }
}
