/*
 * Implements the shared IPlatformUtilsClass interface for Android, and the assembly attribute
 * registers the class with the Xamarin.Forms DependencyService so shared code can resolve it. Most
 * methods reach Android through the private MainActivity property, which casts the current Forms
 * context to the app's MainActivity, so they only work while that activity is the context. The
 * methods cover screen and image sizes, file, folder and zip helpers, embedded resources, intents
 * for dialing, sharing, navigation and settings, permission checks passed on to MainActivity,
 * analytics, notifications, and a reflection-driven image download. The class holds no fields;
 * shared state lives in the activity, in ThisApp.CurrentApp with its database, and on disk.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Reflection;
using System.Diagnostics;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Globalization;
using System.Collections.Generic;


using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using AndroidX.Core.App;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Views.InputMethods;
using System.Runtime.CompilerServices;
using Android.Content.PM;
using Android.OS;
using Android.Net;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Widget;

using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;
using Plugin.Toasts;
using Microsoft.AppCenter.Analytics;
using Android.Gms.Common;
using Debug = Android.OS.Debug;
using Path = System.IO.Path;

[assembly: Xamarin.Forms.Dependency(typeof(DemoProject.Droid.PlatformUtilsClass))]
namespace DemoProject.Droid
{
	// ===========================================================================================================================

	public class PlatformUtilsClass : IPlatformUtilsClass
	{
		/// <summary>
		/// Turns on the decor view's drawing cache and compresses the cached bitmap as PNG; PNG is
		/// lossless, so the quality argument 0 has no effect. The drawing cache is left enabled
		/// after the call.
		/// </summary>
		public byte[] TakeScreenshotOld()
		{
			Android.Views.View oView = MainActivity.Window.DecorView;
			oView.DrawingCacheEnabled = true;
			Android.Graphics.Bitmap oBitmap = oView.GetDrawingCache(true);
			using (MemoryStream oStream = new MemoryStream())
			{
				oBitmap.Compress(Android.Graphics.Bitmap.CompressFormat.Png, 0, oStream);
				return oStream.ToArray();
			}

		}

		/// <summary>
		/// Draws the root view into a new ARGB_8888 bitmap of the view's pixel size and returns it
		/// as PNG bytes. At 4 bytes per pixel, a 1080 x 2340 view needs about 10 MB before
		/// compression. The view must already be laid out, because a width or height of 0 makes
		/// CreateBitmap throw.
		/// </summary>
		public byte[] TakeScreenshot()
		{
			// Für echte Screenshots (TakeScreenshot) bzw. Android < API 28: Bei Geräten mit Notch ist der Notch-Bereich immer Schwarz!

			Android.Views.View view = MainActivity.Window.DecorView.RootView;

			using (Android.Graphics.Bitmap bitmap = Android.Graphics.Bitmap.CreateBitmap(view.Width, view.Height, Android.Graphics.Bitmap.Config.Argb8888))
			{
				Android.Graphics.Canvas canvas = new Android.Graphics.Canvas(bitmap);

				view.Draw(canvas);
				using (MemoryStream oStream = new MemoryStream())
				{
					bitmap.Compress(Android.Graphics.Bitmap.CompressFormat.Png, 90, oStream);
					return oStream.ToArray();
				}
			}
		}

		/// <summary>
		/// Compares the runtime types of both objects. The result is true only when oObject's type
		/// derives from oBase's type; two objects of the same type give false.
		/// </summary>
		public bool IsSubclassOf(object oObject, object oBase)
		{
			return oObject.GetType().IsSubclassOf(oBase.GetType());
		}

		public int GetFFImageLoadingWidth(EventArgs args)
		{
			// Only a successful load carries the picture's size; other events give 0.
			return (args as FFImageLoading.Args.SuccessEventArgs)?.ImageInformation?.OriginalWidth ?? 0;
		}

		/// <summary>
		/// Works like the width method: any event other than a successful load gives 0.
		/// </summary>
		public int GetFFImageLoadingHeight(EventArgs args)
		{
			return (args as FFImageLoading.Args.SuccessEventArgs)?.ImageInformation?.OriginalHeight ?? 0;
		}

		/// <summary>
		/// Cuts the name from its first dot onward ("logo.png" becomes "logo", "a.b.png" becomes
		/// "a"), reads that field of Resource.Drawable by reflection to get the resource id, then
		/// decodes the whole bitmap just to read its width. A name with no matching field makes
		/// GetField return null, and reading its value then throws.
		/// </summary>
		public int GetRessourceImageWidth(string sName)
		{
			Type oType = typeof(Resource.Drawable);
			FieldInfo oFieldInfo = oType.GetField(Regex.Replace(sName, @"\..+", ""));

			int iResourceId = (int)oFieldInfo.GetValue(null);
			Bitmap oBitmap = BitmapFactory.DecodeResource(Xamarin.Forms.Forms.Context.Resources, iResourceId);

			return oBitmap.Width;
		}

		/// <summary>
		/// Same lookup as GetRessourceImageWidth, returning the decoded bitmap's height.
		/// </summary>
		public int GetRessourceImageHeight(string sName)
		{
			Type oType = typeof(Resource.Drawable);
			FieldInfo oFieldInfo = oType.GetField(Regex.Replace(sName, @"\..+", ""));

			int iResourceId = (int)oFieldInfo.GetValue(null);
			Bitmap oBitmap = BitmapFactory.DecodeResource(Xamarin.Forms.Forms.Context.Resources, iResourceId);

			return oBitmap.Height;
		}

		/// <summary>
		/// Divides the pixel width by the display density to get density-independent units,
		/// truncated. For example, 1080 px at density 2.625 gives 411.
		/// </summary>
		public int GetScreenWidth()
		{
			return (int)(MainActivity.Resources.DisplayMetrics.WidthPixels / MainActivity.Resources.DisplayMetrics.Density);
		}

		public int GetScreenHeight()
		{
			return (int)(MainActivity.Resources.DisplayMetrics.HeightPixels / MainActivity.Resources.DisplayMetrics.Density);
		}

		/// <summary>
		/// The density is truncated to an integer, so 2.625 gives 2 and 0.75 gives 0.
		/// </summary>
		public int GetScreenScaleFactor()
		{
			return (int)MainActivity.Resources.DisplayMetrics.Density;
		}

		/// <summary>
		/// Sends one ICMP echo with a 1000 ms timeout and returns true only on Success. Exceptions
		/// raised by the Ping class are not caught here and reach the awaiting caller.
		/// </summary>
		public async Task<bool> CheckPing(string sHostname = "www.orf.at")
		{
			Ping oPing = new Ping();

			PingReply oReply = await oPing.SendPingAsync(sHostname, 1000);
			return (oReply.Status == IPStatus.Success);
		}

		/// <summary>
		/// For each public property of the source, reads it through its getter and writes the value
		/// through the same-named setter on the target. The surrounding Equals call only wraps the
		/// invoke and its result is discarded. A target with no such property, or one without a
		/// public setter, leads to a null dereference.
		/// </summary>
		private static void CopyObject(object oSource, object oTarget)
		{
			// Kopiert Properties von einem Objekt in ein anderes

			// http://stackoverflow.com/questions/7530538/how-to-clone-an-object-of-custom-type-using-reflection
			foreach (System.Reflection.PropertyInfo oProperty in oSource.GetType().GetProperties())
			{
                System.Reflection.PropertyInfo.Equals(oTarget.GetType().GetProperty(oProperty.Name).GetSetMethod().Invoke(oTarget, new object[] { oProperty.GetGetMethod().Invoke(oSource, null) }), null); //-V3010
			}
		}

		/// <summary>
		/// The body is the same as CopyObject.
		/// </summary>
		private static void CopyObjectEx(object oSource, object oTarget)
		{
			// Kopiert Properties von einem Objekt in ein anderes

			// http://stackoverflow.com/questions/7530538/how-to-clone-an-object-of-custom-type-using-reflection
			foreach (System.Reflection.PropertyInfo oProperty in oSource.GetType().GetProperties())
			{
                System.Reflection.PropertyInfo.Equals(oTarget.GetType().GetProperty(oProperty.Name).GetSetMethod().Invoke(oTarget, new object[] { oProperty.GetGetMethod().Invoke(oSource, null) }), null); //-V3010
			}
		}

		/// <summary>
		/// Builds one text line: native heap total, allocated and free; system memory total,
		/// available, the low-memory threshold and flag; then the Java runtime's maximum and free
		/// memory. "N0" inserts the current culture's group separators.
		/// </summary>
		public string GetMemoryInfo() // http://stackoverflow.com/questions/15136790/increase-memory-in-android-help-heap-growth-limit
		{
			ActivityManager.RunningAppProcessInfo oRunningAppProcessInfo = new ActivityManager.RunningAppProcessInfo();
			ActivityManager.GetMyMemoryState(oRunningAppProcessInfo);

			ActivityManager oActivityManager = Xamarin.Forms.Forms.Context.GetSystemService(Android.Content.Context.ActivityService) as ActivityManager;
			ActivityManager.MemoryInfo oMemoryInfo = new ActivityManager.MemoryInfo();
			oActivityManager.GetMemoryInfo(oMemoryInfo);

			string sInfo = "Heap: T " + Debug.NativeHeapSize.ToString("N0") + " A " + Debug.NativeHeapAllocatedSize.ToString("N0") + " F " + Debug.NativeHeapFreeSize.ToString("N0");
			sInfo += " Mem: T " + oMemoryInfo.TotalMem.ToString("N0") + " A " + oMemoryInfo.AvailMem.ToString("N0") + " ! " + oMemoryInfo.Threshold.ToString("N0") + " " + oMemoryInfo.LowMemory.ToString();
			sInfo += " Runtime: M " + Java.Lang.Runtime.GetRuntime().MaxMemory().ToString("N0") + " F " + Java.Lang.Runtime.GetRuntime().FreeMemory().ToString("N0");

			return sInfo;
		}

		/// <summary>
		/// Frame 0 is this method itself and frame 1 is its caller. NoInlining keeps this method as
		/// its own frame so that index stays correct.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetMethodName()
		{
			var st = new StackTrace();
			var sf = st.GetFrame(1);

			return sf.GetMethod().Name;
		}

		/// <summary>
		/// Frame 2 is the caller's caller: if A calls B and B calls this method, the result is "A".
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetCallerMethodName()
		{
			var st = new StackTrace();
			var sf = st.GetFrame(2);

			return sf.GetMethod().Name;
		}

		/// <summary>
		/// IsAcceptingText reports whether the input method currently has a text field connected to
		/// it.
		/// </summary>
		public bool IsKeyboardOpen()
		{
			InputMethodManager oInputMethodManager = (InputMethodManager)MainActivity.GetSystemService(Activity.InputMethodService);

			return oInputMethodManager.IsAcceptingText;

		}

		/// <summary>
		/// FileInfo.Exists returns false instead of throwing for a missing file, and it is also
		/// false when the path is a directory.
		/// </summary>
		public bool FileExists(string sFile)
		{
			return new FileInfo(sFile).Exists;
		}

		/// <summary>
		/// Length throws FileNotFoundException when the file does not exist.
		/// </summary>
		public long GetFileSize(string sFile)
		{
			return new FileInfo(sFile).Length;
		}

		/// <summary>
		/// Returns the creation time, not the last write time, in local time.
		/// </summary>
		public DateTime GetFileDateTime(string sFile)
		{
			return File.GetCreationTime(sFile);
		}

		public byte[] GetFileContent(string sFile)
		{

			return File.ReadAllBytes(sFile);
		}

		/// <summary>
		/// Encoding.UTF8.GetBytes writes no byte-order mark. The byte overload below replaces any
		/// existing file.
		/// </summary>
		public void SetFileContent(string sFile, string sContent)
		{
			byte[] aContent = Encoding.UTF8.GetBytes(sContent);
			SetFileContent(sFile, aContent);
		}

		public void SetFileContent(string sFile, byte[] aContent)
		{
			File.WriteAllBytes(sFile, aContent);
		}

		/// <summary>
		/// The third argument allows an existing destination to be overwritten.
		/// </summary>
		public void CopyFile(string sSource, string sDestination)
		{
			File.Copy(sSource, sDestination, true);
		}

		/// <summary>
		/// The existing destination is deleted first, because File.Move throws when the target
		/// already exists.
		/// </summary>
		public void MoveFile(string sSource, string sDestination)
		{
			if (File.Exists(sDestination))
			{
				File.Delete(sDestination);
			}
			File.Move(sSource, sDestination);
		}

		/// <summary>
		/// Creates or overwrites the archive at sDestination with a single entry named after the
		/// text following the last "/" of sSource ("/data/x/log.txt" becomes "log.txt"). It copies
		/// the data in 4096-byte blocks, optionally deletes the source, and returns the finished
		/// archive read back from disk.
		/// </summary>
		public byte[] ZipFile(string sSource, string sDestination, bool bDelete = false)
		{
			using (ZipOutputStream oZipStream = new ZipOutputStream(File.Create(sDestination)))
			{
				ZipEntry entry = new ZipEntry(sSource.Substring(sSource.LastIndexOf("/") + 1));
				entry.Size = new FileInfo(sSource).Length;
				oZipStream.PutNextEntry(entry);

				byte[] buffer = new byte[4096];
				using (FileStream streamReader = File.OpenRead(sSource))
				{
					StreamUtils.Copy(streamReader, oZipStream, buffer);
				}

				oZipStream.CloseEntry();
				// Close also closes the underlying file stream. It must run before the destination is
				// read back below; on an error the using closes it.
				oZipStream.Close();
			}

			if (bDelete)
			{
				DeleteFile(sSource);
			}

			return GetFileContent(sDestination);
		}

		/// <summary>
		/// Each entry is written to the same sDestination with File.Create, so the file ends up
		/// holding the last entry. A one-entry archive made by ZipFile gives back its original
		/// file. The optional delete and the read-back then work as in ZipFile.
		/// </summary>
		public byte[] UnzipFile(string sSource, string sDestination, bool bDelete = false)
		{
			// Disposing the zip closes the source file too.
			using (ZipFile zip = new ZipFile(File.OpenRead(sSource)))
			foreach (ZipEntry entryZip in zip)
			{
				Stream oEntryStream = zip.GetInputStream(entryZip);

				byte[] buffer = new byte[4096];

				using (oEntryStream)
				using (FileStream streamWriter = File.Create(sDestination))
				{
					StreamUtils.Copy(oEntryStream, streamWriter, buffer);
				}
			}

			if (bDelete)
			{
				DeleteFile(sSource);
			}

			return GetFileContent(sDestination);
		}

		/// <summary>
		/// Returns the SDK level as text, for example "28".
		/// </summary>
		public string APILevel()
		{
			return Android.OS.Build.VERSION.Sdk;
		}

		/// <summary>
		/// Only forwards to Version.
		/// </summary>
		public string VersionEx()
		{
			// Hier die VersionEx (wg Imagen-Interface)

			return Version();
		}

		/// <summary>
		/// Reads VersionName from the app's own package info; flag 0 asks for no extra details.
		/// </summary>
		public string Version()
		{
			// Hier die eigentliche Version
			string sVersion = Xamarin.Forms.Forms.Context.PackageManager.GetPackageInfo(Xamarin.Forms.Forms.Context.PackageName, 0).VersionName;

			return sVersion;
		}

		/// <summary>
		/// Returns the numeric VersionCode as decimal text.
		/// </summary>
		public string Build()
		{
			// Hier die eigentliche Build
			string sBuild = Forms.Context.PackageManager.GetPackageInfo(Xamarin.Forms.Forms.Context.PackageName, 0).VersionCode.ToString();

			return sBuild;
		}

		public void SetIconBadgeNumber(int iNumber)
		{
			// Geht anscheinend nur in iOS
		}

		public bool IsValidEmail(string sEmail)
		{
			Regex rValidation = new Regex(@"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,})+)$");
			return rValidation.Match(sEmail).Success;
		}

		/// <summary>
		/// Walks aFolders in order: ".." moves to the parent, and any other name is appended; each
		/// step's directory is created if missing. For example, ("/data/files", "a", "..", "b")
		/// creates /data/files/a and /data/files/b and returns the latter. With no folders, sPath
		/// comes back unchanged and nothing is created.
		/// </summary>
		public string GetFolder(string sPath, params string[] aFolders)
		{
			foreach (string sFolder in aFolders)
			{
				if (sFolder == "..")
				{
					sPath = Directory.GetParent(sPath).ToString();
				}
				else
				{
					sPath = Path.Combine(sPath, sFolder);
				}
				Directory.CreateDirectory(sPath);
			}
			return sPath;
		}

		/// <summary>
		/// Starts from the app's cache directory, whose contents Android may remove when storage
		/// runs low.
		/// </summary>
		public string GetCacheFolder(params string[] aFolders)
		{
			string sPath = MainActivity.CacheDir.AbsolutePath;

			return GetFolder(sPath, aFolders);
		}

		/// <summary>
		/// Only the folders are created; the returned file path itself may not exist yet.
		/// </summary>
		public string GetCacheFile(string sFile, params string[] aFolders)
		{
			string sPath = GetCacheFolder(aFolders);

			return Path.Combine(sPath, sFile);
		}

		/// <summary>
		/// Starts from the folder .NET reports as Personal, which DownloadFile also uses to store
		/// files.
		/// </summary>
		public string GetPersonalFolder(params string[] aFolders)
		{
			var sPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);

			return GetFolder(sPath, aFolders);
		}

		public string GetPersonalFile(string sFile, params string[] aFolders)
		{
			string sPath = GetPersonalFolder(aFolders);

			return Path.Combine(sPath, sFile);
		}

		/// <summary>
		/// Starts from the shared external storage root. Because GetFolder creates folders there,
		/// write access is needed, and CheckStoragePermission asks for it.
		/// </summary>
		public string GetExternalFolder(params string[] aFolders)
		{
			string sPath = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath;

			return GetFolder(sPath, aFolders);
		}

		public string GetExternalFile(string sFile, params string[] aFolders)
		{
			string sPath = GetExternalFolder(aFolders);

			return Path.Combine(sPath, sFile);
		}

		/// <summary>
		/// This is the URL prefix Android's WebView uses for files in the APK's assets folder.
		/// </summary>
		public string GetRessourcePath()
		{
			return "file:///android_asset/";
		}

		/// <summary>
		/// Reads the embedded resource as text and returns null when GetRessourceStream finds none.
		/// Disposing the reader also closes the resource stream.
		/// </summary>
		public string GetRessourceContent(string sName)
		{
			Stream oStream = GetRessourceStream(sName);

			string sResult;

			if (oStream != null)
			{
				using (StreamReader oStreamReader = new StreamReader(oStream))
				{
					sResult = oStreamReader.ReadToEnd();
				}
			}
			else
			{
				return null;
			}

			return sResult;
		}

		/// <summary>
		/// The full name is the fixed prefix plus sName, so "Data.json" is looked up as
		/// "DemoProject.Droid.Resources.Data.json". An unknown name returns null, and the caller
		/// owns any stream returned.
		/// </summary>
		public Stream GetRessourceStream(string sName)
		{
			// Achtung - mit BuildAction -> EmbeddedResource + OpenPersonalhtml wieder interner Cache

			var assembly = GetType().GetTypeInfo().Assembly;

			// Zeiger auf Ressource holen
			var ressource = "DemoProject.Droid.Resources." + sName;

			Stream oStream = assembly.GetManifestResourceStream(ressource);

			return oStream;
		}

		/// <summary>
		/// ActionDial opens the dialer with the number filled in but does not place the call.
		/// </summary>
		public void StartTelephone(string sNumber)
		{
			Android.Net.Uri number = Android.Net.Uri.Parse("tel:" + sNumber);
			Intent oIntent = new Intent(Intent.ActionDial, number);

			MainActivity.StartActivity(oIntent);
		}

		public void PrintDebug(string sText)
		{
			Console.WriteLine(sText);
		}

		/// <summary>
		/// Any failure, including an HTTP error status that GetResponseAsync raises as a
		/// WebException, leaves the result null.
		/// </summary>
		public async Task<string> GetURLContent(string sURL)
		{
			string sResult = null;

			try
			{
				WebRequest oWebRequest = WebRequest.Create(sURL);

				WebResponse oWebResponse = await oWebRequest.GetResponseAsync();

				using (var sr = new StreamReader(oWebResponse.GetResponseStream()))
				{
					sResult = sr.ReadToEnd();
				}
			}
			catch (Exception)
			{
				//-V022
			}

			return sResult;
		}

		/// <summary>
		/// GetApplicationInfo throws when the package is not installed, and that exception is
		/// turned into false.
		/// </summary>
		public bool IsGoogleMapsInstalled()
		{
			try
			{
				Xamarin.Forms.Forms.Context.PackageManager.GetApplicationInfo("com.google.android.apps.maps", 0);
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Same check as IsGoogleMapsInstalled, using a different fixed package name.
		/// </summary>
		public bool IsFacebookInstalled()
		{
			try
			{
				Xamarin.Forms.Forms.Context.PackageManager.GetApplicationInfo("com.facebook.katana", 0);
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Same check, using another fixed package name.
		/// </summary>
		public bool IsTwitterInstalled()
		{
			try
			{
				Xamarin.Forms.Forms.Context.PackageManager.GetApplicationInfo("com.twitter.android", 0);
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Same check, using another fixed package name.
		/// </summary>
		public bool IsInstagramInstalled()
		{
			try
			{
				Xamarin.Forms.Forms.Context.PackageManager.GetApplicationInfo("com.instagram.android", 0);
				return true;
			}
			catch
			{
				return false;
			}
		}

		public void StartAppLink(string sURl)
		{
			try
			{
				//-V003
				// Versuchen, die App zu öffnen
				Intent oBrowserIntent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(sURl)); //-V3008
			}
			catch (Exception) //-V022
			{
				Intent oBrowserIntent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(sURl));
			}
		}

		public void TrackActivateAppEvent()
		{
			if (ThisApp.IsProduction())
			{
				// derzeit nicht in Verwendung!
			}
		}

		/// <summary>
		/// oObjects is read as key/value pairs: even positions hold string keys, and the following
		/// position holds the value. Ints become decimal text, strings pass through, null becomes
		/// "(NULL)", and anything else becomes "(TYPE)". For example, ("User", "x", "Count", 3,
		/// "When", DateTime.Now) gives User=x, Count=3, When=(TYPE). An odd count or a repeated key
		/// throws inside the try, so the whole event is dropped. Events are sent only in
		/// production.
		/// </summary>
		public void TrackEvent(string sName, params object[] oObjects)
		{

			try
			{
				if (ThisApp.IsProduction())
				{
					var dictionaryParameters = new Dictionary<string, string>();

					for (int i = 0; i < oObjects.Length; i += 2)
					{
						if (oObjects[i + 1] == null)
						{
							dictionaryParameters.Add((string)oObjects[i], "(NULL)");
						}
						else
						{
							if (oObjects[i + 1] is int)
							{
								dictionaryParameters.Add((string)oObjects[i], ((int)oObjects[i + 1]).ToString());
							}
							else
							{
								if (oObjects[i + 1] is string)
								{
									dictionaryParameters.Add((string)oObjects[i], (string)oObjects[i + 1]);
								}
								else
								{
									dictionaryParameters.Add((string)oObjects[i], "(TYPE)");
								}
							}
						}
					}

					Analytics.TrackEvent(sName, dictionaryParameters);
				}
			}
			catch (Exception) //-V022
			{
			}
		}

		/// <summary>
		/// The google.navigation URI opens turn-by-turn navigation in driving mode. The en-GB
		/// culture forces a dot decimal separator, so the pair reads "48.2,16.37" rather than a
		/// comma that would split it. SetPackage restricts the intent to the Maps app; if it is
		/// missing, StartActivity throws and the alert is shown.
		/// </summary>
		public void StartGoogleMaps(double dLatitude, double dLongitude)
		{
			try
			{
				//-V003
				Android.Net.Uri gmmIntentUri = Android.Net.Uri.Parse("google.navigation:q=" + dLatitude.ToString(CultureInfo.GetCultureInfo("en-GB")) + "," + dLongitude.ToString(CultureInfo.GetCultureInfo("en-GB")) + "&mode=d");
				Intent mapIntent = new Intent(Intent.ActionView, gmmIntentUri); //-V3008
				mapIntent.SetPackage("com.google.android.apps.maps");
				MainActivity.StartActivity(mapIntent);
			}
			catch (Exception) //-V022
			{
				ThisApp.DisplayAlert("Google Maps Problem", "Aktion abgebrochen", "OK");
			}
		}

		/// <summary>
		/// A request is made only when permission is missing and bRequest is set. The returned
		/// value is the state before that request, so a caller who asked must check again later.
		/// </summary>
		public bool CheckLocationPermission(bool bRequest = false)
		{
			bool bResult = MainActivity.CheckLocationPermission();

			if ((bResult == false) && (bRequest))
			{
				RequestLocationPermission();
			}

			return bResult;
		}

		public bool CheckLocalNotificationPermission(bool bRequest = false)
		{
			// Auf Android gibt es gar keine speziellen Berechtigungen für lokale Benachrichtigungen.
			// Hier wird einfach immer true zurückgeliefert.
			bool bResult = true;

			return bResult;
		}

		/// <summary>
		/// Same pattern as CheckLocationPermission, for push notifications.
		/// </summary>
		public bool CheckPushNotificationPermission(bool bRequest = false)
		{
			bool bResult = MainActivity.CheckPushNotificationPermission();

			if ((bResult == false) && (bRequest))
			{
				RequestPushNotificationPermission();
			}

			return bResult;
		}

		/// <summary>
		/// Same pattern as CheckLocationPermission, for storage.
		/// </summary>
		public bool CheckStoragePermission(bool bRequest = false)
		{
			bool bResult = MainActivity.CheckStoragePermission();

			if ((bResult == false) && (bRequest))
			{
				RequestStoragePermission();
			}

			return bResult;
		}

		/// <summary>
		/// Returns true as soon as the request is issued, whatever the user answers.
		/// </summary>
		public bool RequestLocationPermission()
		{
			MainActivity.RequestLocationPermission();

			return true;
		}

		public bool RequestPushNotificationPermission()
		{
			MainActivity.RequestPushNotificationPermission();

			return true;
		}

		public bool RequestStoragePermission()
		{
			MainActivity.RequestStoragePermission();

			return true;
		}

		public void LogInWithFacebook(SocialLoginCallback oCallback)
		{
			MainActivity.LogInWithFacebook(oCallback);
		}

		public void LogInWithGoogle(SocialLoginCallback oCallback)
		{
			MainActivity.LogInWithGoogle(oCallback);
		}

		/// <summary>
		/// Task.Run returns at once without waiting, so the caller does not see whether starting
		/// succeeded or any exception it raised.
		/// </summary>
		public void StartLocationUpdates()
		{
			Task.Run(async () =>
			{
				await ThisApp.CurrentApp.StartLocationUpdates();
			});
		}

		/// <summary>
		/// Also runs without waiting, like StartLocationUpdates.
		/// </summary>
		public void StopLocationUpdates()
		{
			Task.Run(async () =>
			{
				await ThisApp.CurrentApp.StopLocationUpdates();
			});
		}

		public async Task<bool> IsCurrentLocationAvailable()
		{
			return await ThisApp.CurrentApp.CurrentLocationAvailable();
		}

		/// <summary>
		/// Builds the position from the latitude and longitude last stored in ThisApp.CurrentApp;
		/// nothing here checks how recent they are.
		/// </summary>
		public Xamarin.Forms.GoogleMaps.Position GetPosition()
		{
			return new Xamarin.Forms.GoogleMaps.Position(ThisApp.CurrentApp.Latitude, ThisApp.CurrentApp.Longitude);
		}

		/// <summary>
		/// Uses the fixed ID 123, so each call replaces the previous notification instead of adding
		/// another. UpdateCurrent keeps a single pending intent carrying the latest extras. A tap
		/// opens MainActivity with the "ID" extra, and AutoCancel then removes the notification.
		/// </summary>
		public void ShowLocalNotification(string sTitle, string sBody, string sAction)
		{
			//-V3008
			long lID = 123;

			Intent oIntent = new Intent(MainActivity, typeof(MainActivity));

			oIntent.SetFlags(ActivityFlags.PreviousIsTop);
			oIntent.PutExtra("ID", lID);

			PendingIntent oPendingIntent = PendingIntent.GetActivity(MainActivity, 0, oIntent, PendingIntentFlags.UpdateCurrent);

			AndroidX.Core.App.NotificationCompat.Builder oNotificationCompatBuilder = new AndroidX.Core.App.NotificationCompat.Builder(MainActivity)
				.SetAutoCancel(true)
				.SetContentIntent(oPendingIntent)
				.SetSmallIcon(Resource.Drawable.Ava_NotificationIconWhite)
				.SetLargeIcon(BitmapFactory.DecodeResource(MainActivity.Resources, Resource.Drawable.NotificationIcon))
				.SetContentTitle(sTitle)
				.SetContentText(sBody)
				.SetSubText(sAction);


			string sRingtone = "";
			if (sRingtone == "N")
			{
				oNotificationCompatBuilder.SetSound(Android.Media.RingtoneManager.GetDefaultUri(Android.Media.RingtoneType.Notification));
			}
			else if (sRingtone == "A")
			{
				oNotificationCompatBuilder.SetSound(Android.Media.RingtoneManager.GetDefaultUri(Android.Media.RingtoneType.Alarm));
			}
			else
			{
				oNotificationCompatBuilder.SetSound(null);
			}

			oNotificationCompatBuilder.SetVibrate(null);

			((NotificationManager)MainActivity.GetSystemService((Android.Content.Context.NotificationService))).Notify((int)lID, oNotificationCompatBuilder.Build());
		}

		/// <summary>
		/// Shows a long-duration toast using the current Forms context.
		/// </summary>
		public void ShowToast(string sText)
		{
			Android.Widget.Toast.MakeText(Forms.Context, sText, Android.Widget.ToastLength.Long).Show();
		}

		public async Task<bool> ShowNotification(string sTitle, string sDescription)
		{
			bool bResult = false;

			return bResult;
		}

		/// <summary>
		/// Removes all delivered notifications through the notificator registered with the
		/// DependencyService.
		/// </summary>
		public void HideNotifications()
		{
			IToastNotificator notificator = DependencyService.Get<IToastNotificator>();

			notificator.CancelAllDelivered();
		}

		/// <summary>
		/// Works by reflection on oObject, which needs the properties sSource (a URL), sTarget (the
		/// stored file path), sTarget + "Downloading" (a bool) and "Nummer". The bytes are saved as
		/// Personal/&lt;type&gt;/&lt;Nummer&gt;.&lt;extension&gt;, the record is updated, and true
		/// is returned only when a non-empty download was written.
		/// </summary>
		public async Task<bool> DownloadFile(object oObject, string sSource = "Bild", string sTarget = "Datei", string sExtenstion = "png", EventHandler oCallback = null)
		{
			bool bResult = false;

			bool bDownloading = (bool)oObject.GetType().GetProperty(sTarget + "Downloading").GetValue(oObject);

			// Captures the text between the first dot and "Class" in the full type name, so
			// "DemoProject.ItemClass" gives "Item", which becomes the subfolder name.
			string sType = Regex.Match(oObject.GetType().ToString(), @"\.(.+)Class").Groups[1].ToString();
			string sNummer = oObject.GetType().GetProperty("Nummer").GetValue(oObject).ToString();

			// Released when the download has ended, so the result below is known.
			SemaphoreSlim oMutex = new SemaphoreSlim(0);

			// Download des Bildes für Länder, Versicherer und Leistungserbringer
			WebClient oWebClient = new WebClient();
			// BypassCache makes every call fetch from the server.
			oWebClient.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.BypassCache);

			// The flag is set and stored before the download starts, so the database marks the
			// record as in progress.
			oObject.GetType().GetProperty(sTarget + "Downloading").SetValue(oObject, true);
			ThisApp.CurrentApp.Database.Update(oObject);

			// Each branch releases the semaphore once, which resumes the awaiting call at the end.
			// On an error, the Downloading flag saved earlier stays true in the database.
			oWebClient.DownloadDataCompleted += async (object sender, DownloadDataCompletedEventArgs args) =>
			{
				if (args.Error != null)
				{
					oMutex.Release();

					if (ThisApp.IsDebug())
					{
						await ThisApp.DisplayAlert(args.Error.Message, args.Error.Source, "OK");
					}
				}
				else
				{
					byte[] aDownload = args.Result;

					// A null or empty result writes no file and leaves the stored Downloading flag
					// set; the result is false.
					if ((aDownload != null) && (aDownload.Length != 0))
					{
						try
						{
							// For Nummer 42, type "Item" and the default extension, this is
							// Personal/Item/42.png, with the folder created if missing.
							string sFile = GetPersonalFile(sNummer + "." + sExtenstion, sType);

							File.WriteAllBytes(sFile, aDownload);

							oObject.GetType().GetProperty(sTarget).SetValue(oObject, sFile);
							oObject.GetType().GetProperty(sTarget + "Downloading").SetValue(oObject, false);
							ThisApp.CurrentApp.Database.Update(oObject);

							// bResult is captured by the method and set before Release, so the
							// awaiting code returns true.
							bResult = true;
							
							// The callback runs after Release, so it may run after DownloadFile
							// has already returned.
							oMutex.Release();

							// Callback ausführen?
						    if (oCallback != null)
							{
							    oCallback(this, null); //-V3061
							}
						}
						catch (Exception eException)
						{
							// Hier nichts tun, das Ergebnis ist false
							oMutex.Release();

							if (ThisApp.IsDebug())
							{
								await ThisApp.DisplayAlert(eException.Message, "Exception", "OK");
							}
						}
					}
					else
					{
						oMutex.Release();
					}
				}
			};

			// The handler is attached first, so that no completion is missed.
			oWebClient.DownloadDataAsync(new System.Uri(oObject.GetType().GetProperty(sSource).GetValue(oObject).ToString()));

			// Waits without blocking a thread until the completion handler releases the semaphore.
			await oMutex.WaitAsync();

			return bResult;
		}

		/// <summary>
		/// The MIME type comes from the lowercased text after the last dot: "Report.PDF" gives
		/// application/pdf. A name without a dot, or an extension not listed (such as "jpg"), falls
		/// to application/octet-stream.
		/// </summary>
		public async Task<bool> Share(string sTitle, string sSubject, string sMessage, string sFile)
		{
			Intent intent = new Intent(Intent.ActionSend);
			if (!string.IsNullOrEmpty(sFile))
			{
				string sFileType = sFile.Substring(sFile.LastIndexOf(".") + 1).ToLower();
				string sFileMimeType = string.Empty;

				switch (sFileType)
				{
					case "pdf":
						sFileMimeType = "application/pdf";
						break;
					case "png":
						sFileMimeType = "image/png";
						break;
					case "jpeg":
						sFileMimeType = "image/jpeg";
						break;
					case "txt":
						sFileMimeType = "text/txt";
						break;
					default:
						sFileMimeType = "application/octet-stream";
						break;
				}

				intent.SetType(sFileMimeType);
				// The file is passed as a content URI of the app's FileProvider (AndroidManifest.xml,
				// Resources/xml/file_paths.xml), which the receiving app may read; Android refuses a
				// plain file URI.
				intent.PutExtra(Intent.ExtraStream, AndroidX.Core.Content.FileProvider.GetUriForFile(MainActivity, MainActivity.PackageName + ".fileprovider", new Java.IO.File(sFile)));
				// Lets the app picked from the chooser read the shared content URI.
				intent.AddFlags(ActivityFlags.GrantReadUriPermission);
			}
			else
			{
				intent.SetType("text/plain");
			}
			// The message text is attached in both cases, and a null subject or title becomes an
			// empty string.
			intent.PutExtra(Intent.ExtraText, sMessage);
			intent.PutExtra(Intent.ExtraSubject, sSubject ?? string.Empty);

			Intent chooserIntent = Intent.CreateChooser(intent, sTitle ?? string.Empty);
			chooserIntent.SetFlags(ActivityFlags.ClearTop);
			chooserIntent.AddFlags(ActivityFlags.NewTask);

			MainActivity.StartActivity(chooserIntent);

			// Returns true once the chooser is started; which target the user picks is not
			// reported.
			return await Task.FromResult(true);
		}

		/// <summary>
		/// File.Delete does not throw when the file does not exist.
		/// </summary>
		public void DeleteFile(string sFile)
		{
			File.Delete(sFile);
		}

		/// <summary>
		/// Looks up a public property by name; an unknown name gives null, and setting through it
		/// then throws.
		/// </summary>
		public void SetAttributeValue(object oObject, string sAttribute, object oValue)
		{
			oObject.GetType().GetProperty(sAttribute).SetValue(oObject, oValue);
		}

		/// <summary>
		/// Same lookup as SetAttributeValue, reading the value instead.
		/// </summary>
		public object GetAttributeValue(object oObject, string sAttribute)
		{
			return oObject.GetType().GetProperty(sAttribute).GetValue(oObject);
		}

		/// <summary>
		/// GetMethod throws when the name is overloaded and gives null when it is not found.
		/// </summary>
		public object InvokeMethod(object oObject, string sMethod, object[] parameters)
		{
			//-V3008
			MethodInfo oMethodInfo = oObject.GetType().GetMethod(sMethod);

			return oMethodInfo.Invoke(oObject, parameters);
		}

		/// <summary>
		/// Passes platform setup on to the activity.
		/// </summary>
		public void InitPlatform()
		{
			MainActivity.InitPlatform();
		}

		/// <summary>
		/// Opens this app's page in the system settings, where its permissions can be changed.
		/// NoHistory and ExcludeFromRecents keep that screen out of the back stack and the
		/// recent-apps list.
		/// </summary>
		public void ShowSettingsUI()
		{
			// https://stackoverflow.com/questions/32822101/how-can-i-programmatically-open-the-permissions-screen-for-a-specific-app-on-an

			Intent oIntent = new Intent();
			oIntent.SetAction("android.settings.APPLICATION_DETAILS_SETTINGS");
			oIntent.AddCategory("android.intent.category.DEFAULT");
			oIntent.SetData(Android.Net.Uri.Parse("package:" + Xamarin.Forms.Forms.Context.PackageName));
			oIntent.AddFlags(ActivityFlags.NewTask);
			oIntent.AddFlags(ActivityFlags.NoHistory);
			oIntent.AddFlags(ActivityFlags.ExcludeFromRecents);

			MainActivity.StartActivity(oIntent);
		}

        // ---------------------------------------------------------------------------------

        private MainActivity MainActivity //-V3008
        {
            // Re-reads Forms.Context on every access and casts it to MainActivity; the cast throws
            // if the context is any other type.
            get
            {
                // http://stackoverflow.com/questions/42942061/xamarin-equivalent-of-forms-context-for-getsystemservice
                return (MainActivity)Xamarin.Forms.Forms.Context;
            }
        }

        // ---------------------------------------------------------------------------------
    }

    // ===========================================================================================================================
}
