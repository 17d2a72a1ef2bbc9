/*
 * Declares the contracts that shared code programs against, with no behaviour of its own.
 * ICacheClass describes a cached item: a number, a file with cached and downloading flags, a
 * refresh time, a favourite flag, an ID and a JSON payload. IPlatformUtilsClass gathers
 * per-platform services behind one interface, including files, folders, permissions, location,
 * notifications, social login, sharing and reflection helpers. SocialLoginCallback carries a login
 * result back from the social login methods. SwipeTypes names four swipe directions.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DemoProject
{
    public interface ICacheClass
    {
        string Nummer { get; set; }

        string Datei { get; set; }

        /// <summary>
        /// There is no setter, so callers can only read this state and never assign it.
        /// </summary>
        bool DateiCached { get; }

        DateTime Aktualisierung { get; set; }

        bool DateiDownloading { get; set; }

        bool Favorit { get; set; }

        /// <summary>
        /// Returns an ICacheClass rather than void, so callers can chain on the result; the
        /// interface does not say whether it is the same instance.
        /// </summary>
        ICacheClass ClearCache();

        /// <summary>
        /// GetData hands Json to its build function for the item whose ID equals its attribute.
        /// </summary>
        string ID { get; }

        string Json { get; }
    }

    public interface IPlatformUtilsClass
   {
        Task<bool> CheckPing(string sHostname = "www.orf.at");

        byte[] TakeScreenshot();

        bool IsSubclassOf(object oObject, object oBase);

        int GetFFImageLoadingWidth(EventArgs args);

        int GetFFImageLoadingHeight(EventArgs args);

        int GetScreenWidth();

        int GetScreenHeight();

        int GetScreenScaleFactor();

        string GetMemoryInfo();

        string GetMethodName();

        string GetCallerMethodName();

        bool IsKeyboardOpen();

        bool FileExists(string sFile);

        long GetFileSize(string sFile);

        DateTime GetFileDateTime(string sFile);

        byte[] GetFileContent(string sFile);

        void SetFileContent(string sFile, byte[] aContent);

        void SetFileContent(string sFile, string sContent);

        void CopyFile(string sSource, string sDestination);

        void MoveFile(string sSource, string sDestination);

        byte[] ZipFile(string sSource, string sDestination, bool bDelete = false);

        byte[] UnzipFile(string sSource, string sDestination, bool bDelete = false);

        string APILevel();

        string VersionEx();

        string Version();

        string Build();

        void SetIconBadgeNumber(int iNumber);

        bool IsValidEmail(string sEmail);

        /// <summary>
        /// Subfolder names come as a params array, so callers may pass any number of them,
        /// including none; the file variants take the file name first.
        /// </summary>
        string GetCacheFolder(params string[] aFolders);

        string GetCacheFile(string sFile, params string[] aFolders);

        string GetPersonalFolder(params string[] aFolders);

        string GetPersonalFile(string sFile, params string[] aFolders);

        string GetExternalFolder(params string[] aFolders);

        string GetExternalFile(string sFile, params string[] aFolders);

        int GetRessourceImageWidth(string sName);

        int GetRessourceImageHeight(string sName);

        string GetRessourceContent(string sName);

        System.IO.Stream GetRessourceStream(string sName);

        string GetRessourcePath();

        void StartTelephone(string sNumber);

        void PrintDebug(string sText);

        Task<string> GetURLContent(string sURL);

        bool IsGoogleMapsInstalled();

        bool IsFacebookInstalled();

        bool IsTwitterInstalled();

        void TrackActivateAppEvent();

        void TrackEvent(string sName, params object [] oObjects);

        void StartGoogleMaps(double dLatitude, double dLongitude);

        bool CheckLocationPermission(bool bRequest = false);

        bool CheckLocalNotificationPermission(bool bRequest = false);

        bool CheckPushNotificationPermission(bool bRequest = false);

        bool CheckStoragePermission(bool bRequest = false);

        bool RequestLocationPermission();

        bool RequestPushNotificationPermission();

        bool RequestStoragePermission();

        /// <summary>
        /// Returns void; the login outcome reaches the caller later as a SocialLoginModel passed to
        /// the callback.
        /// </summary>
        void LogInWithFacebook(SocialLoginCallback oCallback);

        void LogInWithGoogle(SocialLoginCallback oCallback);

        void StartLocationUpdates();

        void StopLocationUpdates();

        Task<bool> IsCurrentLocationAvailable();

        Xamarin.Forms.GoogleMaps.Position GetPosition();

        void ShowLocalNotification(string sTitle, string sBody, string sAction);

        void ShowToast(string sText);

        Task<bool> ShowNotification(string sTitle, string sDescription);

        void HideNotifications();

        /// <summary>
        /// The object is typed as object, so any class can be passed, while source and target are
        /// string names with defaults and the completion callback is optional.
        /// </summary>
        Task<bool> DownloadFile(object oClass, string sSource = "Bild", string sTarget = "Datei", string sExtenstion = "png", EventHandler oCallback = null);

        Task<bool> Share(string sTitle, string sSubject = null, string sMessage = null, string sFile = null);

        void DeleteFile(string sFile);

        /// <summary>
        /// Members here are named by strings, so a misspelt name still compiles and only fails at
        /// run time.
        /// </summary>
        void SetAttributeValue(object oObject, string sAttribute, object oValue);

        object GetAttributeValue(object oObject, string sAttribute);

        object InvokeMethod(object oObject, string sMethod, object[] parameters = null);

        void InitPlatform();

        void ShowSettingsUI();
    }

    /// <summary>
    /// Type of the callback that LogInWithFacebook and LogInWithGoogle receive, taking the
    /// resulting SocialLoginModel and returning nothing.
    /// </summary>
    public delegate void SocialLoginCallback(Helpers.SocialLoginModel oModel);

    /// <summary>
    /// No values are given explicitly, so Right is 0, Left 1, Top 2 and Bottom 3.
    /// </summary>
    public enum SwipeTypes
    {
        Right, Left, Top, Bottom
    }
}
