// The tests' one helper: starts the backend replacement on a free loopback port with a data folder of the test's own,
// and the app as stubs/Device does, in a phone folder of the test's own; then drives it with the device's commands.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using DemoServer;
using Headless;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DemoProject.Tests
{
    public sealed class TestApp : IDisposable
    {
        public static readonly string Repo = FindRepo();
        public readonly string Home = Path.Combine(Path.GetTempPath(), "demoproject-" + Guid.NewGuid().ToString("N"));
        public readonly string Data;
        public readonly Phone Phone = new Phone();
        readonly Backend mServer;

        public TestApp(bool bStart = true)
        {
            Data = Path.Combine(Home, "server");
            Copy(Path.Combine(Repo, "stubs", "Server", "data"), Data);
            Directory.CreateDirectory(Path.Combine(Home, "Documents"));
            var oListener = new TcpListener(IPAddress.Loopback, 0);
            oListener.Start();
            int iPort = ((IPEndPoint)oListener.LocalEndpoint).Port;
            oListener.Stop();
            mServer = Backend.Start(iPort, Data);
            Environment.SetEnvironmentVariable("HOME", Home);
            Environment.SetEnvironmentVariable("ROOT_URL", "http://127.0.0.1:" + iPort + "/");
            Environment.SetEnvironmentVariable("DEVICE_POSITION", null);
            Environment.SetEnvironmentVariable("ANDROID_APP_DIR", Path.Combine(Repo, "DemoProject.Droid"));
            if (bStart)
                Start();
        }

        /// <summary>Starts the app and closes the infos that pop up over the start page.</summary>
        public void Start()
        {
            Phone.Start();
            if (Screen.Contains("<Schließen>"))
                Tap("Schließen");
        }

        public string Screen => Phone.Screen();

        public ThisApp App => ThisApp.CurrentApp;

        public void Do(string sCommand) => Phone.Do(sCommand);

        /// <summary>Waits (at most 5 s) until the app has done what a timer of its own checks for (a download).</summary>
        public void Until(Func<bool> bDone)
        {
            for (var oWatch = Stopwatch.StartNew(); !bDone() && oWatch.ElapsedMilliseconds < 5000;)
                Do("");
            Assert.True(bDone(), "still waiting; the screen:\n" + Screen);
        }

        /// <summary>The number of the first numbered element whose line matches the pattern.</summary>
        public int Find(string sPattern)
        {
            Match oMatch = Regex.Matches(Screen, @"^\[(\d+)\] (.*)$", RegexOptions.Multiline).Cast<Match>()
                .FirstOrDefault(m => Regex.IsMatch(m.Groups[2].Value, sPattern));
            Assert.True(oMatch != null, "no element '" + sPattern + "' on the screen:\n" + Screen);
            return int.Parse(oMatch.Groups[1].Value);
        }

        public void Tap(string sPattern) => Do("tap " + Find(Regex.Escape(sPattern)));

        public void Type(string sName, string sText) => Do("type " + Find(Regex.Escape(sName) + ":") + " " + sText);

        public void Menu(string sEntry)
        {
            Do("menu");
            Tap("<" + sEntry + ">");
        }

        /// <summary>Logs the first seeded user in on the profile's membership tab, opened from the menu or by the start page's figure.</summary>
        public void Login(bool bFromStartPage = false)
        {
            if (bFromStartPage)
                Tap("image StartZalneRia");
            else
            {
                Menu("Profil");
                Tap("Mitgliedschaft");
            }
            Type("Email", "anna.berger@example.at");
            Type("Passwort", "Apfel2024");
            Tap("<Anmelden>");
        }

        /// <summary>The seeded user's record in the backend's data; with a field and a value, changed there first (as the backend's staff would).</summary>
        public JObject User(string sField = null, string sValue = null)
        {
            string sFile = Path.Combine(Data, "users.json");
            JArray aUsers = JsonConvert.DeserializeObject<JArray>(File.ReadAllText(sFile), new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
            JObject oUser = aUsers.Cast<JObject>().Single(o => (string)o["Email"] == "anna.berger@example.at");
            if (sField != null)
            {
                oUser[sField] = sValue;
                File.WriteAllText(sFile, aUsers.ToString());
            }
            return oUser;
        }

        public void Dispose()
        {
            Phone.RunUntilIdle();
            mServer.Stop();
            try { Directory.Delete(Home, true); } catch (IOException) { }
        }

        static void Copy(string sFrom, string sTo)
        {
            Directory.CreateDirectory(sTo);
            foreach (string sFile in Directory.GetFiles(sFrom))
                File.Copy(sFile, Path.Combine(sTo, Path.GetFileName(sFile)));
            foreach (string sDir in Directory.GetDirectories(sFrom))
                Copy(sDir, Path.Combine(sTo, Path.GetFileName(sDir)));
        }

        static string FindRepo([CallerFilePath] string sFile = "")
        {
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(sFile), "..", ".."));
        }
    }
}
