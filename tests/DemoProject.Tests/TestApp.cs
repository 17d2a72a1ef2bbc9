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

        /// <summary>prepare may change the backend's data folder (e.g. make a user a paying member) before anything starts.</summary>
        public TestApp(Action<string> prepare = null, bool bStart = true)
        {
            Data = Path.Combine(Home, "server");
            Copy(Path.Combine(Repo, "stubs", "Server", "data"), Data);
            Directory.CreateDirectory(Path.Combine(Home, "Documents"));
            prepare?.Invoke(Data);
            var oListener = new TcpListener(IPAddress.Loopback, 0);
            oListener.Start();
            int iPort = ((IPEndPoint)oListener.LocalEndpoint).Port;
            oListener.Stop();
            mServer = Backend.Start(iPort, Data);
            Environment.SetEnvironmentVariable("HOME", Home);
            Environment.SetEnvironmentVariable("ROOT_URL", "http://127.0.0.1:" + iPort + "/");
            Environment.SetEnvironmentVariable("DEVICE_POSITION", null);
            Environment.SetEnvironmentVariable("ANDROID_APP_DIR", Path.Combine(Repo, "001_DemoProject"));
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

        /// <summary>Waits (at most 5 s) until the app has done what it does after a delay of its own (the page's tabs, a search pause).</summary>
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

        /// <summary>Logs a seeded user in on the profile's membership tab.</summary>
        public void Login(string sEmail = "anna.berger@example.at", string sPasswort = "Apfel2024")
        {
            Menu("Profil");
            Tap("Mitgliedschaft");
            Type("Email", sEmail);
            Type("Passwort", sPasswort);
            Tap("<Anmelden>");
        }

        /// <summary>Makes the first seeded user of this test's data a paying member (their payment month is this one).</summary>
        public static void Paying(string sData)
        {
            const string sEmail = "anna.berger@example.at";
            string sFile = Path.Combine(sData, "users.json");
            string sMonth = DateTime.Today.ToString("yyyy-MM-01 00:00:00");
            string sUsers = File.ReadAllText(sFile);
            int iUser = sUsers.IndexOf(sEmail, StringComparison.Ordinal);
            int iZahlung = sUsers.IndexOf("\"Zahlung\"", iUser, StringComparison.Ordinal);
            int iValue = sUsers.IndexOf('"', sUsers.IndexOf(':', iZahlung)) + 1;
            File.WriteAllText(sFile, sUsers.Substring(0, iValue) + sMonth + sUsers.Substring(sUsers.IndexOf('"', iValue)));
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
