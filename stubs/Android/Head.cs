// Part of the Android stand-in (not the real thing): finds the Android head's own files (manifest, Resources/, Assets/).
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Android.Content
{
    internal static class Head
    {
        static readonly XNamespace A = "http://schemas.android.com/apk/res/android";

        // ANDROID_APP_DIR, or the folder DemoProject.Droid found upward from the program's folder.
        public static readonly string Dir = Environment.GetEnvironmentVariable("ANDROID_APP_DIR") ?? Up(new DirectoryInfo(AppContext.BaseDirectory));

        static string Up(DirectoryInfo d) => d == null ? null : Directory.Exists(Path.Combine(d.FullName, "DemoProject.Droid")) ? Path.Combine(d.FullName, "DemoProject.Droid") : Up(d.Parent);

        static readonly Lazy<XElement> Manifest = new Lazy<XElement>(() => XDocument.Load(Path.Combine(Dir, "Properties", "AndroidManifest.xml")).Root);

        public static string Package => (string)Manifest.Value.Attribute("package");
        public static string VersionName => (string)Manifest.Value.Attribute(A + "versionName");
        public static int VersionCode => (int)Manifest.Value.Attribute(A + "versionCode");

        // The roots (name, full path) of the paths resource of the manifest's provider for the authority: files-path in the
        // personal folder, cache-path in the cache folder.
        public static (string, string)[] FileProviderRoots(Context oContext, string sAuthority)
        {
            var oProvider = Manifest.Value.Descendants("provider").Single(p => (string)p.Attribute(A + "authorities") == sAuthority);
            string sPaths = ((string)oProvider.Element("meta-data").Attribute(A + "resource")).Replace("@xml/", "");
            return XDocument.Load(Path.Combine(Dir, "Resources", "xml", sPaths + ".xml")).Root.Elements().Select(e => ((string)e.Attribute("name"),
                Path.GetFullPath(Path.Combine(e.Name == "cache-path" ? oContext.CacheDir.AbsolutePath : Environment.GetFolderPath(Environment.SpecialFolder.Personal), (string)e.Attribute("path"))).TrimEnd('/'))).ToArray();
        }

        // The file behind a resource id: the field of the head's Resource.<kind> class holding it, then Resources/<kind>*/<name>.*
        public static string ResourceFile(object oContext, string sKind, int iId)
        {
            var oField = oContext.GetType().Assembly.GetTypes().Where(t => t.Name == sKind && t.DeclaringType?.Name == "Resource")
                .SelectMany(t => t.GetFields()).FirstOrDefault(f => f.GetValue(null) as int? == iId);
            return oField == null ? null : Directory.GetDirectories(Path.Combine(Dir, "Resources"), sKind.ToLower() + "*")
                .SelectMany(d => Directory.GetFiles(d, oField.Name + ".*")).FirstOrDefault();
        }
    }
}
