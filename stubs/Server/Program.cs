// Stands in for the app's backend, which cannot be had; this is NOT the real server.
// A small working replacement on 127.0.0.1: users, secrets, backups, crash reports and content lists
// come from the data folder and every answer is made from the request and the stored state.
// Start: dotnet run --project stubs/Server -- <port> [dataDir] [refreshSeconds]
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DemoServer {
    public class User {
        public string Email, Passwort, Temporaer, Nummer, Geheimnis, Vorname, Nachname, Geburt, Farbe, Antworten;
        public DateTime Zahlung, Abgleich, Sicherung;
        public bool Retro;
        public int Fragebogen;
    }

    public class Backend {
        const string DATE = "yyyy-MM-dd HH:mm:ss";
        static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { DateFormatString = DATE, DateParseHandling = DateParseHandling.None };
        static readonly string[] Lists = { "aktuelles", "videos", "rezepte", "infos", "kurse", "fragebogen", "lebensmittel" };
        readonly HttpListener mListener = new HttpListener();
        readonly string mData;
        readonly int mRefresh;

        public static void Main(string[] args) {
            if (args.Length < 1) {
                Console.WriteLine("Aufruf: Server <port> [dataDir] [refreshSeconds]");
                return;
            }
            Backend oBackend = Start(int.Parse(args[0]), args.Length > 1 ? args[1] : FindData(), args.Length > 2 ? int.Parse(args[2]) : 3600);
            Console.WriteLine("Server läuft auf http://127.0.0.1:" + args[0] + "/ mit Daten in " + oBackend.mData);
            Thread.Sleep(Timeout.Infinite);
        }

        // Starts serving on 127.0.0.1:port from dataDir in the background; Stop() ends it.
        public static Backend Start(int iPort, string sData, int iRefresh = 3600) {
            Backend oBackend = new Backend(Path.GetFullPath(sData), iRefresh);
            oBackend.mListener.Prefixes.Add("http://127.0.0.1:" + iPort + "/");
            oBackend.mListener.Prefixes.Add("http://localhost:" + iPort + "/");
            oBackend.mListener.Start();
            new Thread(oBackend.Run) { IsBackground = true }.Start();
            return oBackend;
        }

        Backend(string sData, int iRefresh) {
            mData = sData;
            mRefresh = iRefresh;
        }

        public void Stop() {
            mListener.Close();
        }

        static string FindData() {
            foreach (string sStart in new[] { AppContext.BaseDirectory, Environment.CurrentDirectory }) {
                for (DirectoryInfo oDir = new DirectoryInfo(sStart); oDir != null; oDir = oDir.Parent) {
                    if (File.Exists(Path.Combine(oDir.FullName, "Server.csproj"))) return Path.Combine(oDir.FullName, "data");
                    if (Directory.Exists(Path.Combine(oDir.FullName, "stubs", "Server", "data"))) return Path.Combine(oDir.FullName, "stubs", "Server", "data");
                }
            }
            return "data";
        }

        // One request at a time, so the state files need no locking.
        void Run() {
            while (mListener.IsListening) {
                HttpListenerContext oContext;
                try {
                    oContext = mListener.GetContext();
                } catch (Exception) {
                    return;
                }
                try {
                    Handle(oContext);
                } catch (Exception oException) {
                    Console.WriteLine(oException);
                    try { Answer(oContext, new object[] { "ERROR", oException.Message }); } catch (Exception) { }
                }
            }
        }

        void Handle(HttpListenerContext oContext) {
            HttpListenerRequest oRequest = oContext.Request;
            string sPath = oRequest.Url.AbsolutePath;
            if (sPath.StartsWith("/media/")) {
                string sFile = Path.Combine(mData, "media", Path.GetFileName(Uri.UnescapeDataString(sPath.Substring(7))));
                Console.WriteLine("GET " + sPath);
                if (!File.Exists(sFile)) {
                    oContext.Response.StatusCode = 404;
                    oContext.Response.Close();
                    return;
                }
                oContext.Response.ContentType = sFile.EndsWith(".mp4") ? "video/mp4" : sFile.EndsWith(".png") ? "image/png" : "image/jpeg";
                oContext.Response.Close(File.ReadAllBytes(sFile), false);
                return;
            }
            NameValueCollection f = new NameValueCollection(oRequest.QueryString);
            byte[] aFile = null;
            byte[] aBody;
            using (MemoryStream oStream = new MemoryStream()) {
                oRequest.InputStream.CopyTo(oStream);
                aBody = oStream.ToArray();
            }
            string sType = oRequest.ContentType ?? "";
            if (sType.StartsWith("multipart/form-data")) {
                aFile = ParseMultipart(aBody, Regex.Match(sType, "boundary=\"?([^\";]+)").Groups[1].Value, f);
            } else if (aBody.Length > 0) {
                f.Add(HttpUtility.ParseQueryString(Encoding.UTF8.GetString(aBody)));
            }
            string sAction = f["action"] ?? "";
            Console.Write(oRequest.HttpMethod + " " + sAction + " " + f["email"] + " -> ");
            if (sAction == "agb") {
                Console.WriteLine("agb.html");
                oContext.Response.ContentType = "text/html; charset=utf-8";
                oContext.Response.Close(File.ReadAllBytes(Path.Combine(mData, "agb.html")), false);
                return;
            }
            Answer(oContext, Act(sAction, f, aFile, oRequest.Url.GetLeftPart(UriPartial.Authority) + "/media/"));
        }

        object[] Act(string sAction, NameValueCollection f, byte[] aFile, string sMedia) {
            List<User> vUsers = JsonConvert.DeserializeObject<List<User>>(File.ReadAllText(Path.Combine(mData, "users.json")), Settings);
            User oUser;
            string sFail;
            switch (sAction) {
                case "anmelden":
                    oUser = vUsers.Find(u => Same(u.Email, f["email"]));
                    string sHash = Hash(f["passwort"] ?? "");
                    if (oUser == null || (oUser.Passwort != sHash && oUser.Temporaer != sHash)) return new object[] { "LOGIN_CREDENTIALS" };
                    oUser.Passwort = sHash;
                    oUser.Temporaer = null;
                    oUser.Geheimnis = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
                    oUser.Abgleich = Now();
                    Save(vUsers);
                    return new object[] { "LOGIN_SUCCESS", oUser.Nummer, oUser.Geheimnis, oUser.Retro ? "1" : "0", Profil(oUser) };
                case "passwort":
                    oUser = vUsers.Find(u => Same(u.Email, f["email"]));
                    if (oUser == null) return new object[] { "PASSWORD_CREDENTIALS" };
                    string sTemp = Convert.ToHexString(RandomNumberGenerator.GetBytes(4)).ToLowerInvariant();
                    oUser.Temporaer = Hash(sTemp);
                    Save(vUsers);
                    File.AppendAllText(Path.Combine(mData, "mails.log"), Now().ToString(DATE) + " an " + oUser.Email + ": Dein vorläufiges Passwort lautet " + sTemp + "\n");
                    return new object[] { "PASSWORD_SUCCESS" };
                case "status":
                    if ((oUser = Check(vUsers, f, out sFail)) == null) return new object[] { "STATUS_" + sFail };
                    oUser.Abgleich = Now();
                    Save(vUsers);
                    return new object[] { "STATUS_SUCCESS", Profil(oUser) };
                case "abmelden":
                    if ((oUser = Check(vUsers, f, out sFail)) == null) return new object[] { "LOGOUT_" + sFail };
                    oUser.Geheimnis = "";
                    Save(vUsers);
                    return new object[] { "LOGOUT_SUCCESS" };
                case "sicherung":
                    if ((oUser = Check(vUsers, f, out sFail)) == null) return new object[] { "BACKUP_" + sFail };
                    if (aFile == null || aFile.Length == 0) return new object[] { "ERROR", "Keine Datei erhalten" };
                    Directory.CreateDirectory(Path.Combine(mData, "sicherung"));
                    File.WriteAllBytes(Path.Combine(mData, "sicherung", oUser.Nummer + ".zip"), aFile);
                    oUser.Sicherung = Now();
                    Save(vUsers);
                    return new object[] { "BACKUP_SUCCESS", oUser.Sicherung.ToString(DATE) };
                case "absturz":
                    File.AppendAllText(Path.Combine(mData, "absturz.log"), JsonConvert.SerializeObject(new {
                        Zeit = Now(), Email = f["email"], Nummer = f["nummer"], Counter = f["counter"], Exception = f["exception"],
                        Journey = f["journey"], Creation = f["creation"], Version = f["version"], Platform = f["platform"],
                        Geraet = f["geraet"], Betriebssystem = f["betriebssystem"] }, Settings) + "\n");
                    return new object[] { "SUCCESS" };
                case "fragebogen" when f["farbe"] != null:
                    // The questionnaire's send: the chosen programme becomes the user's Farbe.
                    if ((oUser = Check(vUsers, f, out sFail)) == null) return new object[] { "QUESTIONNAIRE_" + sFail };
                    if (f["farbe"] != "G" && f["farbe"] != "B" && f["farbe"] != "L") return new object[] { "ERROR", "Unbekanntes Programm" };
                    oUser.Farbe = f["farbe"];
                    oUser.Antworten = f["antworten"] ?? "";
                    oUser.Fragebogen = Load("fragebogen").Select(o => int.Parse((string)o["Abfrage"])).DefaultIfEmpty(oUser.Fragebogen).Max();
                    Save(vUsers);
                    return new object[] { "QUESTIONNAIRE_SUCCESS", Profil(oUser) };
            }
            if (!Lists.Contains(sAction) || !File.Exists(Path.Combine(mData, sAction + ".json"))) return new object[] { "ERROR", "Unbekannte Liste oder Aktion: " + sAction };
            JArray aItems = Load(sAction);
            foreach (JObject oItem in aItems) {
                oItem["ID"] = oItem["Nummer"];
                foreach (JProperty oProperty in oItem.Properties().ToList()) {
                    // A model row holds no nested value, so nested data goes as JSON text; media names become URLs.
                    if (oProperty.Value is JContainer) oProperty.Value = oProperty.Value.ToString(Formatting.None);
                    else if ((oProperty.Name == "Bild" || oProperty.Name == "Video") && !((string)oProperty.Value).Contains("://")) oProperty.Value = sMedia + (string)oProperty.Value;
                }
            }
            return new object[] { "SUCCESS", "", "1", aItems, mRefresh };
        }

        User Check(List<User> vUsers, NameValueCollection f, out string sFail) {
            User oUser = vUsers.Find(u => Same(u.Email, f["email"]) && u.Nummer == f["nummer"]);
            sFail = oUser == null ? "CREDENTIALS" : string.IsNullOrEmpty(f["geheimnis"]) || oUser.Geheimnis != f["geheimnis"] ? "DUPLICATE" : null;
            return sFail == null ? oUser : null;
        }

        object Profil(User u) {
            return new {
                u.Vorname, u.Nachname, Name = u.Vorname + " " + u.Nachname, u.Geburt, u.Zahlung, u.Farbe, u.Retro, u.Fragebogen, u.Abgleich, u.Sicherung,
                Aktuell = Newest("aktuelles"), Video = Newest("videos"), Rezept = Newest("rezepte"), Kurs = Newest("kurse")
            };
        }

        DateTime Newest(string sList) {
            return Load(sList).Select(o => DateTime.ParseExact((string)o["Aktualisierung"], DATE, null)).DefaultIfEmpty(DateTime.MinValue).Max();
        }

        JArray Load(string sList) {
            string sFile = Path.Combine(mData, sList + ".json");
            return File.Exists(sFile) ? JsonConvert.DeserializeObject<JArray>(File.ReadAllText(sFile), Settings) : new JArray();
        }

        void Save(List<User> vUsers) {
            File.WriteAllText(Path.Combine(mData, "users.json"), JsonConvert.SerializeObject(vUsers, Formatting.Indented, Settings));
        }

        static void Answer(HttpListenerContext oContext, object[] aAnswer) {
            Console.WriteLine(aAnswer[0]);
            oContext.Response.StatusCode = 200;
            oContext.Response.ContentType = "application/json; charset=utf-8";
            oContext.Response.Close(new UTF8Encoding(false).GetBytes(JsonConvert.SerializeObject(aAnswer, Settings)), false);
        }

        // The app writes multipart with bare LF line breaks (Environment.NewLine); CRLF is taken too.
        static byte[] ParseMultipart(byte[] aBody, string sBoundary, NameValueCollection f) {
            byte[] aFile = null;
            byte[] aDelimiter = Encoding.ASCII.GetBytes("--" + sBoundary);
            List<int> vStarts = new List<int>();
            for (int i = 0; (i = IndexOf(aBody, aDelimiter, i)) >= 0; i += aDelimiter.Length) {
                if (i == 0 || aBody[i - 1] == '\n') vStarts.Add(i);
            }
            for (int k = 0; k + 1 < vStarts.Count; k++) {
                int iLine = vStarts[k] + aDelimiter.Length;
                bool bCrlf = aBody[iLine] == '\r';
                byte[] aBlank = Encoding.ASCII.GetBytes(bCrlf ? "\r\n\r\n" : "\n\n");
                iLine += bCrlf ? 2 : 1;
                int iHead = IndexOf(aBody, aBlank, iLine);
                int iEnd = vStarts[k + 1] - (bCrlf ? 2 : 1);
                if (iHead < 0 || iHead + aBlank.Length > iEnd) continue;
                string sHead = Encoding.UTF8.GetString(aBody, iLine, iHead - iLine);
                string sName = Regex.Match(sHead, "[; ]name=\"([^\"]*)\"").Groups[1].Value;
                byte[] aData = aBody[(iHead + aBlank.Length)..iEnd];
                if (sHead.Contains("filename=")) {
                    if (sName == "sicherung") aFile = aData;
                } else {
                    f.Add(sName, Encoding.UTF8.GetString(aData));
                }
            }
            return aFile;
        }

        static int IndexOf(byte[] aData, byte[] aFind, int iFrom) {
            int i = aData.AsSpan(iFrom).IndexOf(aFind);
            return i < 0 ? -1 : iFrom + i;
        }

        static bool Same(string a, string b) {
            return !string.IsNullOrEmpty(b) && string.Equals(a, b.Trim(), StringComparison.OrdinalIgnoreCase);
        }

        static string Hash(string s) {
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(s))).ToLowerInvariant();
        }

        static DateTime Now() {
            DateTime d = DateTime.Now;
            return new DateTime(d.Year, d.Month, d.Day, d.Hour, d.Minute, d.Second);
        }
    }
}
