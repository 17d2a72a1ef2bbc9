using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.DeviceInfo;
using Plugin.Geolocator;
using Plugin.Permissions;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using DemoProject.Helpers;
using DemoProject.Pages;
using DemoProject.Pages.Views;
using Rg.Plugins.Popup.Extensions;

namespace DemoProject {
    public partial class ThisApp : Application {
        public static new ThisApp CurrentApp { get { return (ThisApp)Current; } }
        public IPlatformUtilsClass Utils { get { return DependencyService.Get<IPlatformUtilsClass>(); } }
        public ProfilClass Profil { get { return mProfil; } set { mProfil = value; } }
        public Database Database { get { return mDatabase; } }
        public Navigation Navigation { get { return mNavigation; } }
        private ProfilClass mProfil;
        private Database mDatabase;
        private Navigation mNavigation;
        public const string VERSION = "6.4.1";
        private const string SQLITE_FILE_OLD = ".mdb";
        private const string SQLITE_FILE = "app.db";
        private int mMainThread;
        private bool mDebugRoot = false;
        private Plugin.Geolocator.Abstractions.Position mPosition;

        public bool IsResult(string sResult, params string[] aTokens) {
            try {
                JArray oResult = JsonConvert.DeserializeObject<JArray>(sResult);
                if (oResult != null) {
                    foreach (string sToken in aTokens) {
                        if (oResult[0].ToString() == sToken) {
                            return true;
                        }
                    }
                }
            } catch (Exception oException) {
                CurrentApp.Utils.PrintDebug(oException.Message);
            }
            return false;
        }

        public string GetResult(string sResult, int iPart) {
            JArray oResult = JsonConvert.DeserializeObject<JArray>(sResult);
            return oResult[iPart].ToString();
        }

        public bool IsMainThread() { return mMainThread == Environment.CurrentManagedThreadId; }

        public void TrackJourney(string sInfo) {
            if (mDatabase != null) {
                try {
                    mDatabase.CreateTable<ProfilClass>();
                    mProfil = Database.SelectRowCheck<ProfilClass>();
                    mProfil.CrashJourney += sInfo + " ";
                    mProfil.CrashJourney = mProfil.CrashJourney.Right(1024);
                    mDatabase.Update(mProfil);
                } catch (Exception oException) {
                    CurrentApp.Utils.TrackEvent("EXCEPTION", "Message", oException.Message);
                }
            }
        }

        public string[] BuildPost(params string[] aArgs) {
            List<string> vArgs = aArgs.ToList();
            string sSystem = CrossDeviceInfo.Current.Platform + " " + CrossDeviceInfo.Current.Version;
            string sDevice = CrossDeviceInfo.Current.Manufacturer + " " + CrossDeviceInfo.Current.Model;

            vArgs.Add("schnittstelle"); vArgs.Add(ThisApp.CurrentApp.Schnittstelle);
            vArgs.Add("betriebssystem"); vArgs.Add(sSystem);
            vArgs.Add("geraet"); vArgs.Add(sDevice);
            vArgs.Add("version"); vArgs.Add(CurrentApp.Utils.VersionEx());
            vArgs.Add("platform"); vArgs.Add(IsAndroid() ? "A" : "I");

            if (!aArgs.Any() || aArgs[0] != "email") {
                if (CurrentApp.IsLoggedIn()) {
                    vArgs.Add("email"); vArgs.Add(CurrentApp.Profil.Email);
                    vArgs.Add("nummer"); vArgs.Add(CurrentApp.Profil.Nummer);
                    vArgs.Add("geheimnis"); vArgs.Add(CurrentApp.Profil.Geheimnis);
                } else {
                    vArgs.Add("email"); vArgs.Add(null);
                    vArgs.Add("nummer"); vArgs.Add(null);
                    vArgs.Add("geheimnis"); vArgs.Add(null);
                }
            }
            return vArgs.ToArray();
        }

        public ThisApp() {
            TaskScheduler.UnobservedTaskException += (sender, args) => {
                if (IsDebug()) {
                    Device.BeginInvokeOnMainThread(async () => {
                        await DisplayAlert("UnobservedTaskException", args.Exception.Message, "OK");
                    });
                }
            };

            InitializeComponent();
            mMainThread = Environment.CurrentManagedThreadId;
            MainPage = new AppMasterDetailPage();
            mNavigation = new Navigation();

            Device.BeginInvokeOnMainThread(async () => {
                if (IsDebug() && IsIOS()) {
                    mDebugRoot = await DisplayAlertEx("Server", "Please choose", "Local", "Remote");
                }
                Device.BeginInvokeOnMainThread(() => {
                    Navigation.Push(new SplashPage(), true);
                });
            });

            if (IsIOS()) {
                ((AppMasterDetailPage)MainPage).IsGestureEnabled = false;
            }
        }

        public async void InitMobileCenter() {
            if (IsProduction()) {
                AppCenter.Start("android=<ANDROID_APP_SECRET>;" +
                                "ios=<IOS_APP_SECRET>",
                    typeof(Analytics), typeof(Crashes));
            }

            Crashes.GetErrorAttachments = report => {
                if (CurrentApp.Profil != null) {
                    try {
                        string sReport = CurrentApp.Profil.Email + "\r\n\r\n" + CurrentApp.Profil.CrashJourney;
                        return new[] { ErrorAttachmentLog.AttachmentWithText(sReport, "journey.txt") };
                    } catch (Exception oException) {
                        CurrentApp.Utils.TrackEvent("EXCEPTION", "Message", oException.Message);
                    }
                }
                return new ErrorAttachmentLog[0];
            };
            Crashes.SendingErrorReport += (sender, e) => {
            };
            Crashes.SentErrorReport += (sender, e) => {
                Task.Run(async () => {
                    try {
                        await CurrentApp.GetURLResponse(CurrentApp.AbsturzURL, null, CurrentApp.BuildPost("counter", CurrentApp.Profil.CrashCounter.ToString(),
                            "exception", CurrentApp.Profil.CrashException, "journey", CurrentApp.Profil.CrashJourney,
                            "creation", CurrentApp.Profil.CrashCreation.MySQL()));
                        CurrentApp.Profil.CrashJourney = "";
                        CurrentApp.Database.Update(CurrentApp.Profil);
                    } catch (Exception oException) {
                        CurrentApp.Utils.TrackEvent("EXCEPTION", "Message", oException.Message);
                    }
                });
            };

            if (await Crashes.HasCrashedInLastSessionAsync()) {
                await Task.Run(async () => {
                    try {
                        ErrorReport oReport = await Crashes.GetLastSessionCrashReportAsync();
                        CurrentApp.Profil.CrashCounter += 1;
                        CurrentApp.Profil.CrashCreation = oReport.AppErrorTime.DateTime;
                        CurrentApp.Profil.CrashException = oReport.Exception.Message;
                        CurrentApp.Database.Update(CurrentApp.Profil);
                    } catch (Exception oException) {
                        CurrentApp.Utils.TrackEvent("EXCEPTION", "Message", oException.Message);
                    }
                });
            }
        }

        public bool InitDatabase() {
            try {
                mDatabase = new Database(SQLITE_FILE, SQLITE_FILE_OLD);
            } catch (Exception oException) {
                mDatabase = null;
            }
            if (mDatabase == null || mDatabase.IsCorrupt()) {
                MainPage = new NavigationPage(new CorruptPage());
                Utils.TrackEvent("DATABASE_CORRUPT");
                return false;
            }
            return true;
        }

        public static bool IsIOS() { return Device.RuntimePlatform == "iOS"; }
        public static bool IsAndroid() { return !IsIOS(); }

        public static bool IsDebug() {
#if DEBUG
            return(true);
#else
            return (false);
#endif
        }
        public static bool IsProduction() { return !IsDebug(); }

        protected override void OnAppLinkRequestReceived(Uri uri) {
            DisplayAlert(uri.ToString(), "OnAppLinkRequestReceived", "OK");

            string sUrl = uri.ToString().ToLowerInvariant();
            if (!sUrl.Contains("/videos/")) {
                return;
            }
            base.OnAppLinkRequestReceived(uri);
        }

        protected override void OnStart() {
            Utils.TrackActivateAppEvent();
        }

        protected override void OnSleep() {
        }

        protected override void OnResume() {
            Utils.TrackActivateAppEvent();
        }

        private string RootURL {
            get {
                string sTest = Environment.GetEnvironmentVariable("ROOT_URL") ?? "https://api.example/";
                string sAndroidLocal = "http://devhost.example/easypass/";
                string sAppleLocal = "http://devhost.example/easypass/";
                if (mDebugRoot) {
                    sTest = IsAndroid() ? sAndroidLocal : sAppleLocal;
                }
                return sTest + "app/schnittstellen/v15-<ENDPOINT_ID>.php";
            }
        }
        public string Schnittstelle { get { return "<API_KEY>"; } }
        public string StatusURL { get { return RootURL + "?action=status"; } }
        public string PasswortURL { get { return RootURL + "?action=passwort"; } }
        public string AnmeldenURL { get { return RootURL + "?action=anmelden"; } }
        public string AbmeldenURL { get { return RootURL + "?action=abmelden"; } }
        public string KontaktURL { get { return RootURL + "?action=kontakt"; } }
        public string AktuellesURL { get { return RootURL + "?action=aktuelles"; } }
        public string VideosURL { get { return RootURL + "?action=videos"; } }
        public string RezepteURL { get { return RootURL + "?action=rezepte"; } }
        public string KurseURL { get { return RootURL + "?action=kurse"; } }
        public string SicherungURL { get { return RootURL + "?action=sicherung"; } }
        public string WiederherstellenURL { get { return RootURL + "?action=wiederherstellen"; } }
        public string AgbURL { get { return RootURL + "?action=agb"; } }
        public string AbsturzURL { get { return RootURL + "?action=absturz"; } }
        public string AuffrischungURL { get { return RootURL + "?action=auffrischung"; } }
        public string FragebogenURL { get { return RootURL + "?action=fragebogen"; } }
        public string LebensmittelURL { get { return RootURL + "?action=lebensmittel"; } }
        public string InfosURL { get { return RootURL + "?action=infos"; } }

        public async Task StartLocationUpdates() {
            var oLocator = CrossGeolocator.Current;

            var iStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Plugin.Permissions.Abstractions.Permission.Location);
            if (iStatus != Plugin.Permissions.Abstractions.PermissionStatus.Granted) {
                var oResults = await CrossPermissions.Current.RequestPermissionsAsync(Plugin.Permissions.Abstractions.Permission.Location);
                if (oResults.ContainsKey(Plugin.Permissions.Abstractions.Permission.Location)) {
                    iStatus = oResults[Plugin.Permissions.Abstractions.Permission.Location];
                }
            }

            if (iStatus == Plugin.Permissions.Abstractions.PermissionStatus.Granted) {
                await oLocator.StartListeningAsync(TimeSpan.FromSeconds(20), 100);
                await oLocator.GetPositionAsync(TimeSpan.FromSeconds(20), null, true);
            }
        }

        public async Task StopLocationUpdates() {
            var oLocator = CrossGeolocator.Current;
            mPosition = null;
            await oLocator.StopListeningAsync();
        }

        public async Task<bool> CurrentLocationAvailable() {
            var oLocator = CrossGeolocator.Current;
            try {
                mPosition = await oLocator.GetLastKnownLocationAsync();
            } catch (Exception oException) {
                string sMessage = oException.Message;
            }
            return mPosition != null;
        }

        public double Latitude {
            get {
                if (mPosition == null) {
                    return 0;
                }
                return mPosition.Latitude;
            }
        }

        public double Longitude {
            get {
                if (mPosition == null) {
                    return 0;
                }
                return mPosition.Longitude;
            }
        }

        public bool IsFragebogenMissing() {
            return IsLoggedIn(true) && !CurrentApp.Database.Exists<FragebogenClass>();
        }

        public bool IsLoggedIn(bool bZahlung = false) {
            if (bZahlung) { return IsZahlungAktuell() || IsZahlungStart(); }
            return mProfil.Angemeldet;
        }

        public bool IsZahlungStart() {
            if (IsLoggedIn()) { return (mProfil.Zahlung.Date.Year == 2000); }
            return false;
        }

        public bool IsZahlungAktuell() {
            if (IsLoggedIn()) {
                DateTime oDateTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                if (mProfil.Zahlung >= oDateTime) { return true; }
                if (mProfil.Zahlung >= oDateTime.AddMonths(-1)) {
                    if (DateTime.Now.Day <= 15) {
                        return true;
                    }
                }
                return false;
            }
            return false;
        }

        public bool IsZahlungAlt() {
            if (IsLoggedIn()) {
                DateTime oDateTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                if (mProfil.Zahlung >= oDateTime) { return false; }
                if (mProfil.Zahlung >= oDateTime.AddMonths(-1)) {
                    if (DateTime.Now.Day <= 15) {
                        return false;
                    }
                }
                if (mProfil.Zahlung >= oDateTime.AddMonths(-1)){
                    return true;
                }
                return false;
            }
            return false;
        }
        public bool IsZahlungAbgelaufen() {
            if (IsLoggedIn()) {
                DateTime oDateTime = DateTime.Now.AddDays(DateTime.Now.Day * -1);
                if (mProfil.Zahlung >= oDateTime) { return false; }
                if (mProfil.Zahlung >= oDateTime.AddMonths(-1)) {
                    if (DateTime.Now.Day <= 15) {
                        return false;
                    }
                }
                if (mProfil.Zahlung >= oDateTime.AddMonths(-1)){
                    return false;
                }
                return true;
            }
            return true;
        }

        public string GetLoggedInEmail() {
            if (IsLoggedIn()) { return mProfil.Email; }
            return "";
        }

        public string GetLoggedInName() {
            if (IsLoggedIn()) { return mProfil.Vorname + " " + mProfil.Nachname; }
            return "";
        }

        public void LogIn(string sEmail, string sNummer, string sGeheimnis, bool bRetro) {
            mProfil.Angemeldet = true;
            mProfil.Email = sEmail;
            mProfil.Nummer = sNummer;
            mProfil.Geheimnis = sGeheimnis;
            mProfil.Retro = bRetro;
            mDatabase.Update(mProfil);
        }

        public void LogOut() {
            mProfil.Angemeldet = false;
            mProfil.Email = null;
            mProfil.Nummer = null;
            mProfil.Geheimnis = null;
            mProfil.Retro = false;
            mProfil.Farbe = "B";
            CurrentApp.Database.Update(mProfil);
        }

        public async Task<bool> SocialLoggedIn(string sAction, SocialLoginModel oModel) {
            if (string.IsNullOrEmpty(oModel.Email)) {
                await DisplayAlert("Social login", "SignUp error", "OK");
                return true;
            }
            return false;
        }

        public async Task<bool>
        GetData<T>(ContentView oPage, string sURL, string sAttribute,
                   Func<string, Task<bool>> oBuild = null, Func<Task> oOptimize = null,
                   Command oDraw = null) where T : class, ICacheClass, new() {
            bool bResult = await LoadData<T>(oPage, sURL, sAttribute, oBuild, oOptimize, oDraw);
            if (oDraw == null) {
                // Tabellendarstellung aktualisieren, wie UpdateData
                Device.BeginInvokeOnMainThread(() => {
                    Navigation.UpdateBadges();
                    Utils.InvokeMethod(oPage, "DrawData");
                });
            }
            return bResult;
        }

        private async Task<bool>
        LoadData<T>(ContentView oPage, string sURL, string sAttribute,
                   Func<string, Task<bool>> oBuild = null, Func<Task> oOptimize = null,
                   Command oDraw = null) where T : class, ICacheClass, new() {

            ApiCacheClass oApiCache = Database.SelectRow<ApiCacheClass>(sURL);
            if (oApiCache != null) {
                if (oBuild != null) {
                    if (!await oBuild(oApiCache.Json)) {
                        return false;
                    }
                }
                if (oDraw != null) {
                    oDraw.Execute(null);
                }
                if (DateTime.Now < oApiCache.Refresh) {
                    return (true);
                }
            }

            bool bOptimized = false;
            if (oOptimize != null) {
                string sOptimize = await CurrentApp.GetURLResponse(sURL + "&optimize=1", oPage, CurrentApp.BuildPost());
                JArray oOptimizeJson;
                try {
                    oOptimizeJson = JsonConvert.DeserializeObject<JArray>(sOptimize);
                    if (oOptimizeJson[0].ToString() == "OPTIMIZE") {
                        bOptimized = (oOptimizeJson[3].ToString() == "JA") || (oOptimizeJson[5].ToString() == "NEU");
                    }
                } catch (Exception oException) {
                    Utils.TrackEvent("EXCEPTION", "Message", oException.Message, "Json", sOptimize);
                }

                if (bOptimized) {
                    await oOptimize();
                    if (oApiCache != null) {
                        Database.Delete(oApiCache);
                        oApiCache = null;
                    }
                }
            }

            if (bOptimized || oApiCache == null || oApiCache.Refresh < DateTime.Now) {
                string sJson = await CurrentApp.GetURLResponse(sURL, oPage, CurrentApp.BuildPost());
                JArray oJson;
                try {
                    oJson = JsonConvert.DeserializeObject<JArray>(sJson);
                } catch (Exception oException) {
                    Utils.TrackEvent("EXCEPTION", "Message", oException.Message, "Json", sJson);
                    await ThisApp.DisplayAlert("", "Daten können derzeit nicht geladen werden", "OK");
                    if (oApiCache != null) {
                        if (oBuild != null) {
                            return await oBuild(oApiCache.Json);
                        }
                    }
                    return(false);
                }
                if (oJson == null || oJson.Count == 0) { return false; }
                if (oDraw != null && string.IsNullOrEmpty(sJson)) {
                    oDraw.Execute(null);
                }
                if (oJson[0].ToString() != "CONNECTION_ERROR") {
                    switch (oJson[0].ToString()) {
                        case "ERROR":
                            await DisplayAlert("", oJson[1].ToString(), "OK");
                            ApiCacheClass oStoredCache = Database.SelectRow<ApiCacheClass>(sURL);
                            if (oStoredCache != null) {
                                if (oBuild != null) {
                                    return await oBuild(oStoredCache.Json);
                                }
                            }
                            return false;
                        case "SUCCESS":
                            if (oJson[2].ToString() == "1") {
                                List<T> oList = new List<T>();
                                bool
                                    bFound = false;

                                int iFragebogenOld = mProfil.Fragebogen, iFragebogenNew = mProfil.Fragebogen;

                                if (!string.IsNullOrEmpty(sJson)) {
                                    if (typeof(T) == typeof(FragebogenClass)) {
                                        iFragebogenOld = mProfil.Fragebogen;
                                    }
                                    oList = JsonConvert.DeserializeObject<List<T>>(oJson[3].ToString());
                                    Database.DeleteTable<T>();
                                    foreach (T oReceived in oList) {
                                        Database.Insert(oReceived);
                                        if (sAttribute == oReceived.ID) {
                                            if (typeof(T) == typeof(FragebogenClass)) {
                                                iFragebogenNew = int.Parse(((FragebogenClass)(ICacheClass)oReceived).Abfrage);
                                            }
                                            if (oBuild != null) {
                                                await oBuild(oReceived.Json);
                                            }
                                            bFound = true;
                                        }
                                    }

                                    if (CurrentApp.IsLoggedIn(false)) {
                                        if (iFragebogenOld != iFragebogenNew) {
                                            ProfilClass oProfil = CurrentApp.Database.SelectRow<ProfilClass>(CurrentApp.Profil.Email);
                                            oProfil.Fragebogen = iFragebogenNew;
                                            CurrentApp.Database.Update(oProfil);
                                            mProfil.Fragebogen = iFragebogenNew;
                                        }
                                    }
                                }

                                if (!bFound) {
                                    DateTime oDateTime = DateTime.Now;
                                    int iRefresh = Convert.ToInt32(oJson[4].ToString());
                                    if (iRefresh > 60 * 60 * 24) {
                                        iRefresh = 60 * 60 * 24;
                                    }
                                    oDateTime = oDateTime.AddSeconds(iRefresh);
                                    ApiCacheClass oNewApiCache = new ApiCacheClass() {
                                        Json = oDraw != null ? oJson[3].ToString() : "", URL = sURL, Method = "POST", Refresh = oDateTime
                                    };
                                    Database.InsertOrReplace(oNewApiCache);
                                    if (oBuild != null) {
                                        await oBuild("");
                                    }
                                }
                                if (oDraw != null && oApiCache == null) {
                                    oDraw.Execute(null);
                                }
                                // Datum der letzten Datenaktualisierung speichern
                                if (typeof(ProfilClass).GetProperty(sAttribute)?.PropertyType == typeof(DateTime)) {
                                    Utils.SetAttributeValue(mProfil, sAttribute, DateTime.Now);
                                    Database.Update(mProfil);
                                }
                                return true;
                            } else {
                                if (oApiCache != null) {
                                    if (oBuild != null) {
                                        return await oBuild(oApiCache.Json);
                                    }
                                }
                                return true;
                            }
                    }
                }
            } else {
                if (oDraw != null && oApiCache.Json != "") {
                    oDraw.Execute(null);
                }
                if (oApiCache != null) {
                    if (oBuild != null) {
                        return await oBuild(oApiCache.Json);
                    }
                }
            }
            if (oApiCache != null) {
                if (oBuild != null) {
                    return await oBuild(oApiCache.Json);
                }
            }
            return false;
        }

        public static double GetDoubleFromEntry(Entry oEntry, [CallerMemberName] string sMember = "", [CallerLineNumber] int iLine = 0) {
            string sText = oEntry.Text.Trim();
            try {
                MatchCollection oMatches = Regex.Matches(sText, @"^(\d*)[.,](\d+)$");
                if (oMatches.Count > 0) {
                    string sInteger = oMatches[0].Groups[1].ToString();
                    string sDecimal = oMatches[0].Groups[2].ToString();
                    return double.Parse("0" + sInteger + "." + sDecimal, CultureInfo.InvariantCulture);
                }

                return double.Parse(sText);
            } catch (Exception oException) {
                CurrentApp.Utils.TrackEvent("EXCEPTION", "Member", sMember, "Line", iLine, "oEntry", oEntry.Text);
                throw oException;
            }
        }

        public static async Task<bool> CheckIntEntries(params Entry[] aEntries) {
            try {
                foreach (Entry oEntry in aEntries) {
                    int.Parse(oEntry.Text);
                }
                return (true);
            } catch (Exception oException) {
                await ThisApp.DisplayAlert("Keine gültigen Zahlen", "Bitte überprüfe die Eingaben", "OK");
                return (false);
            }
        }

        public static async Task<bool> CheckDoubleEntries(params Entry[] aEntries) {
            try {
                foreach (Entry oEntry in aEntries) {
                    GetDoubleFromEntry(oEntry);
                }
                return (true);
            } catch (Exception oException) {
                await ThisApp.DisplayAlert("Keine gültigen Zahlen", "Bitte überprüfe die Eingaben", "OK");
                return (false);
            }
        }

        public static int Round(double dValue) {
            return Convert.ToInt32(Math.Round((int)(Math.Round(dValue, 2) * 10) / 10.0));
        }

        //This is a method to upload multiple files along with POST parameters using HttpWebRequest in C#:

        public byte[] UploadFiles(string sURL, IEnumerable<UploadFile> oFiles, NameValueCollection oValues) {
            WebRequest wrRequest = WebRequest.Create(sURL);
            string boundary = "---------------------------" + DateTime.Now.Ticks.ToString("x", NumberFormatInfo.InvariantInfo);
            wrRequest.Method = "POST";
            wrRequest.ContentType = "multipart/form-data; boundary=" + boundary;
            boundary = "--" + boundary;
            using (var requestStream = wrRequest.GetRequestStream()) {
                // Write the values
                foreach (string name in oValues.Keys) {
                    var buffer = Encoding.ASCII.GetBytes(boundary + Environment.NewLine);
                    requestStream.Write(buffer, 0, buffer.Length);
                    buffer = Encoding.ASCII.GetBytes(string.Format("Content-Disposition: form-data; name=\"{0}\"{1}{1}", name, Environment.NewLine));
                    requestStream.Write(buffer, 0, buffer.Length);
                    buffer = Encoding.UTF8.GetBytes(oValues[name] + Environment.NewLine);
                    requestStream.Write(buffer, 0, buffer.Length);
                }
                // Write the files
                foreach (var file in oFiles) {
                    var buffer = Encoding.ASCII.GetBytes(boundary + Environment.NewLine);
                    requestStream.Write(buffer, 0, buffer.Length);
                    buffer = Encoding.UTF8.GetBytes(string.Format("Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"{2}", file.Name, file.Filename, Environment.NewLine));
                    requestStream.Write(buffer, 0, buffer.Length);
                    buffer = Encoding.ASCII.GetBytes(string.Format("Content-Type: {0}{1}{1}", file.ContentType, Environment.NewLine));
                    requestStream.Write(buffer, 0, buffer.Length);
                    file.Stream.CopyTo(requestStream);
                    buffer = Encoding.ASCII.GetBytes(Environment.NewLine);
                    requestStream.Write(buffer, 0, buffer.Length);
                }
                var boundaryBuffer = Encoding.ASCII.GetBytes(boundary + "--");
                requestStream.Write(boundaryBuffer, 0, boundaryBuffer.Length);
            }
            using (var response = wrRequest.GetResponse())
            using (var responseStream = response.GetResponseStream())
            using (var stream = new MemoryStream()) {
                responseStream.CopyTo(stream);
                return stream.ToArray();
            }
        }

        public async Task<string> GetURLResponse(
            string sURL, Element oElement = null,
            string[] aPost = null, byte[] aFile = null, string sFile = null,
            bool bTimeout = false) {
            byte[] aContent = await GetURLResponseRaw(sURL, oElement, aPost, aFile, sFile, bTimeout);
            return Encoding.UTF8.GetString(aContent, 0, aContent.Length);
        }
        public async Task<byte[]> GetURLResponseRaw(
            string sURL, Element oElement,
            string[] aPost = null, byte[] aFile = null, string sFile = null,
            bool bTimeout = false) {
            await StartAsync();
            IList<View> vChildren = new StackLayout() { Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.CenterAndExpand }.Children;
            vChildren.Add(new ActivityIndicator() { IsRunning = true, VerticalOptions = LayoutOptions.CenterAndExpand });
            byte[] aContent = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new string[] { "CONNECTION_ERROR" }));
            CurrentApp.Utils.PrintDebug((bTimeout ? "Timeout " : "Endless ") + sURL);

            if (oElement != null) {
                await CurrentApp.Navigation.PushPopup(new SpinnerPopup());
            }
            try {
                HttpClient oHttpClient = new HttpClient();
                FormUrlEncodedContent oContent = null;

                if (aPost != null) {
                    List<KeyValuePair<string, string>> vPost = new List<KeyValuePair<string, string>>();
                    for (int iIndex = 0; iIndex < aPost.Length; iIndex += 2) {
                        CurrentApp.Utils.PrintDebug("Post" + (iIndex / 2) + ": " + aPost[iIndex] + " -> " + (aPost[iIndex] == "geheimnis" ? "***" : aPost[iIndex + 1]));
                    }
                    for (int iIndex = 0; iIndex < aPost.Length; iIndex += 2) {
                        vPost.Add(new KeyValuePair<string, string>(aPost[iIndex], aPost[iIndex + 1]));
                    }
                    oContent = new FormUrlEncodedContent(vPost);
                }

                if (sFile != null) {
                    using (FileStream oFileStream = File.Open(sFile, FileMode.Open)) {
                        NameValueCollection oValues = new NameValueCollection();
                        UploadFile oFile = new UploadFile() { Name = "sicherung", Filename = Path.GetFileName(sFile), Stream = oFileStream, ContentType = "application/octet-stream" };
                        for (int iIndex = 0; iIndex < aPost.Length; iIndex += 2) {
                            oValues.Add(aPost[iIndex], aPost[iIndex + 1]);
                        }
                        aContent = UploadFiles(sURL, new List<UploadFile>() { oFile }, oValues);
                    }
                } else {
                    CancellationTokenSource oCancellationTokenSource = new CancellationTokenSource(5000);
                    HttpResponseMessage oResonse = null;
                    HttpRequestMessage oRequest = new HttpRequestMessage { RequestUri = new Uri(sURL), Method = ((aPost == null) && (aFile == null)) ? HttpMethod.Get : HttpMethod.Post, Content = aPost != null ? oContent : aFile != null ? new ByteArrayContent(aFile) : null };
                    if (bTimeout) {
                        oResonse = await oHttpClient.SendAsync(oRequest, oCancellationTokenSource.Token);
                    } else {
                        oResonse = await oHttpClient.SendAsync(oRequest);
                    }
                    aContent = await oResonse.Content.ReadAsByteArrayAsync();
                }
            } catch (Exception oException) {
                if (IsDebug()) {
                    CurrentApp.Utils.PrintDebug(oException.Message);
                }
                if (IsDebug()) {
                    await DisplayAlert(oException.Message, "Exception", "OK");
                }
            }
            if (oElement != null) {
                await CurrentApp.Navigation.PopPopup();
            }

            string sContent = Encoding.UTF8.GetString(aContent, 0, aContent.Length);
            if (IsDebug()) {
                CurrentApp.Utils.PrintDebug(sContent);
            }
            return aContent;
        }

        public static async Task<bool> StartAsync() {
            await Task.Delay(1);
            return (true);
        }


        public static async Task DisplayAlert(string sTitle, string sMessage, string sCancel) {
            if (CurrentApp.MainPage == null) {
                CurrentApp.MainPage = new DisplayPage();
            }

            if (CurrentApp.IsMainThread()) {
                await CurrentApp.MainPage.DisplayAlert(sTitle, sMessage, sCancel);
            } else {
                bool bWait = true;
                Device.BeginInvokeOnMainThread(async () => {
                    await CurrentApp.MainPage.DisplayAlert(sTitle, sMessage, sCancel);
                    bWait = false;
                });
                while (bWait) {
                    await Task.Delay(100);
                }
            }
        }

        public static async Task<int> DisplayActionSheet(string sTitle, string sCancel, string sDestruction, params string[] buttons) {
            string sResult = await CurrentApp.MainPage.DisplayActionSheet(sTitle, sCancel, sDestruction, buttons);
            if (!string.IsNullOrEmpty(sResult)) {
                for (int i = 0; i < buttons.Length; i++) {
                    if (sResult.Equals(buttons[i])) {
                        return (i);
                    }
                }
            }
            return -1;
        }

        public static async Task<bool> DisplayAlertEx(string sTitle, string sMessage, string sAccept, string sCancel) {
            return await CurrentApp.MainPage.DisplayAlert(sTitle, sMessage, sAccept, sCancel);
        }

        public static async Task<string> DisplayInputBox(string sTitle, string sDefault = "", string sOK = "OK", string sCancel = "ABBRECHEN", Keyboard oKeyboard = null) {
            mInputBoxResult = null;
            await CurrentApp.MainPage.Navigation.PushPopupAsync(new InputBoxPopup(SetResult, sTitle, sDefault, sOK, sCancel, oKeyboard));
            while (mInputBoxResult == null) {
                await Task.Delay(100);
            }
            return mInputBoxResult;
        }
        private static string mInputBoxResult;
        private static void SetResult(string sResult) {
            mInputBoxResult = sResult;
        }

    }
}
