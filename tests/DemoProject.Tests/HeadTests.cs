/*
 * Covers the start sequence and the platform layer beneath the pages: the splash steps and first
 * database, a start without a backend, the platform utilities for files, zip, e-mail checks,
 * sharing and toasts, and the Android renderers and the long-press effect. The renderer tests
 * create renderers directly against the headless phone's activity and read back what those
 * renderers set or drew, while the device calls are read from console output.
 */
using System;
using System.IO;
using System.Linq;
using Android.Content;
using DemoProject.Controls;
using DemoProject.Droid;
using DemoProject.Droid.Renderers;
using Headless;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace DemoProject.Tests
{
    public class HeadTests
    {
        [Fact]
        public void StartShowsSplashStepsThenStartPage()
        {
            using var oApp = new TestApp();
            string[] aSteps = { "1 - Los gehts", "2 - Initialisierung", "3 - Datenbank öffnen", "4 - Daten überprüfen", "5 - Status überprüfen", "6 - Starten" };
            int iStep = 0;
            // Started holds the screens seen during start in order; each step must appear after
            // the previous one, and any screens in between are skipped.
            foreach (string sScreen in oApp.Phone.Started)
                if (iStep < aSteps.Length && sScreen.Contains(aSteps[iStep]))
                    iStep++;
            Assert.Equal(aSteps.Length, iStep);
            foreach (string sImage in new[] { "StartZalneRia", "StartAktion", "StartFusszeile" })
                Assert.Matches(@"\[\d+\] image " + sImage, oApp.Screen);
            // The first start makes a new database and stores the default programme.
            Assert.True(File.Exists(Path.Combine(oApp.Home, "Documents", "app.db")));
            Assert.Equal("B", oApp.App.Database.SelectRows<ProfilClass>().Single().Farbe);
            // The back key on the start page ends the app.
            oApp.Do("back");
            Assert.True(oApp.Phone.Stopped);
        }

        [Fact]
        public void StartWithoutBackendEndsOnStartPage()
        {
            using var oApp = new TestApp();
            oApp.Login();
            // The backend root is pointed at a local port where nothing answers before the
            // logged-in app restarts, so the status check fails.
            Environment.SetEnvironmentVariable("ROOT_URL", "http://127.0.0.1:1/");
            oApp.Phone.Start();
            Assert.Contains("5 - Status überprüfen", oApp.Screen);
            // Each failure dialog is confirmed until none is left, however many appear, and the
            // start still ends on the start page.
            while (HeadlessPlatform.Dialogs.Count > 0)
                oApp.Do("OK");
            Assert.Contains("image StartZalneRia", oApp.Screen);
        }

        [Fact]
        public void PlatformUtilsHandleFilesFoldersAndZip()
        {
            using var oApp = new TestApp();
            IPlatformUtilsClass oUtils = oApp.App.Utils;
            // The ".." cancels "Test", so the parts are joined and normalised and the folder stays
            // inside Documents.
            string sFolder = oUtils.GetPersonalFolder("Test", "..", "Daten");
            Assert.Equal(Path.Combine(oApp.Home, "Documents", "Daten"), sFolder);
            Assert.True(Directory.Exists(oUtils.GetCacheFolder("Bilder")));
            string sFile = oUtils.GetPersonalFile("a.txt", "Daten");
            oUtils.SetFileContent(sFile, "Grüß Gott");
            // "Grüß Gott" has 9 characters, and ü and ß take two bytes each in UTF-8, giving 11
            // bytes, so the text is stored as UTF-8 without a byte order mark.
            Assert.Equal(11, oUtils.GetFileSize(sFile));
            oUtils.CopyFile(sFile, sFile + ".kopie");
            oUtils.SetFileContent(sFile + ".alt", "alt");
            // The move replaces the existing .alt file, since the unzipped text later shows the
            // copied greeting rather than "alt".
            oUtils.MoveFile(sFile + ".kopie", sFile + ".alt");
            Assert.False(oUtils.FileExists(sFile + ".kopie"));
            // Passing true deletes the source once it is zipped; UnzipFile returns the bytes of
            // the unpacked entry.
            oUtils.ZipFile(sFile + ".alt", sFile + ".zip", true);
            Assert.False(oUtils.FileExists(sFile + ".alt"));
            Assert.Equal("Grüß Gott", System.Text.Encoding.UTF8.GetString(oUtils.UnzipFile(sFile + ".zip", sFile + ".neu")));
            // Neither the read zip nor, after a failure, the zip being written stays open.
            File.Open(sFile + ".zip", FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
            Assert.Throws<FileNotFoundException>(() => oUtils.ZipFile(sFile + ".fehlt", sFile + ".leer"));
            // The failed zip has still created .leer, which this open proves, and holds no handle
            // on it.
            File.Open(sFile + ".leer", FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
        }

        [Fact]
        public void PlatformUtilsReachTheDevice()
        {
            using var oApp = new TestApp();
            IPlatformUtilsClass oUtils = oApp.App.Utils;
            Assert.True(oUtils.IsValidEmail("anna.berger@example.at"));
            Assert.False(oUtils.IsValidEmail("anna.berger@example"));
            // Intents and toasts are read from console output, so Console.Out is redirected to a
            // StringWriter and restored in finally even if a call throws.
            var oOut = Console.Out;
            var oLines = new StringWriter();
            Console.SetOut(oLines);
            try
            {
                // Share returns a task that is waited on so its output is complete before the
                // console is restored.
                oUtils.Share("Deine Erfolge", "Betreff", "Text", oUtils.GetPersonalFile("erfolge.png", "Export")).Wait();
                oUtils.ShowToast("Hallo");
            }
            finally
            {
                Console.SetOut(oOut);
            }
            string sLines = oLines.ToString();
            // Android refuses a file URI: the file goes as the app's content URI, which the receiver may read.
            Assert.Matches(@"StartActivity: Intent \{ android.intent.action.CHOOSER .*android.intent.action.SEND image/png GrantReadUriPermission .*=content://com.demoproject.droid.fileprovider/files/Export/erfolge.png", sLines);
            Assert.Contains("Toast: Hallo", sLines);
        }

        [Fact]
        public void RenderersDrawTheControls()
        {
            using var oApp = new TestApp();
            var oActivity = (Context)oApp.Phone.Activity;
            // Every CardShadow value gets a renderer: Normal uses the shadow drawable, and any
            // other value uses the all-rounded one.
            foreach (CardShadow eShadow in Enum.GetValues(typeof(CardShadow)))
            {
                var oCard = Platform.CreateRendererWithContext(new CardContentView { ShadowType = eShadow }, oActivity);
                Assert.Equal(eShadow == CardShadow.Normal ? Resource.Drawable.shadow : Resource.Drawable.shadow_all_rounded, oCard.View.Background.ResourceId);
            }

            var oButton = new ButtonBase();
            int iClicked = 0;
            oButton.Clicked += (s, e) => iClicked++;
            ((ButtonRenderer)Platform.CreateRendererWithContext(oButton, oActivity)).Control.PerformClick();
            Assert.Equal(1, iClicked);

            var oBox = new RoundedBox { CornerRadius = 10, BackgroundColor = Color.Red };
            // Layout gives the box its size before drawing. The 40 units of height become 105
            // pixels, and the corner radius of 10 scales the same way; the expected radius is
            // interpolated, so it is formatted in the current culture just like the drawn text.
            oBox.Layout(new Rectangle(0, 0, 100, 40));
            var oCanvas = new Android.Graphics.Canvas();
            Platform.CreateRendererWithContext(oBox, oActivity).View.Draw(oCanvas);
            // 100 units are 262 pixels at density 2.625.
            Assert.Equal($"RoundRect RectF(0, 0, 262, 105) {26.2f} {26.2f} #FFFF0000", oCanvas.Drawn.Single());

            string sFile = Path.Combine(oApp.Data, "media", "video.mp4");
            var oVideo = new Video { Source = ImageSource.FromFile(sFile), LoopPlay = true };
            var oPlayer = ((VideoRenderer)Platform.CreateRendererWithContext(oVideo, oActivity)).Control;
            // The player has no media controller until ShowController is set.
            Assert.Null(oPlayer.MediaController);
            oVideo.Start();
            Assert.Equal(sFile, oPlayer.VideoPath);
            // With LoopPlay set, completion starts playback over, so the player is still playing.
            oPlayer.Complete();
            Assert.True(oPlayer.IsPlaying);
            oVideo.Stop();
            Assert.False(oPlayer.IsPlaying);
            oVideo.ShowController = true;
            Assert.NotNull(oPlayer.MediaController);
        }

        [Fact]
        public void LongPressedEffectRunsItsCommands()
        {
            using var oApp = new TestApp();
            var oBox = new RoundedBox();
            string sRan = "";
            // A long press runs Command with CommandParameter, and a plain click runs TapCommand
            // with TapCommandParameter; the string records which ran and in what order.
            oBox.SetValue(Effects.LongPressedEffect.CommandProperty, new Command<string>(s => sRan += "lang " + s + ";"));
            oBox.SetValue(Effects.LongPressedEffect.CommandParameterProperty, "A");
            oBox.SetValue(Effects.LongPressedEffect.TapCommandProperty, new Command<string>(s => sRan += "kurz " + s + ";"));
            oBox.SetValue(Effects.LongPressedEffect.TapCommandParameterProperty, "B");
            oBox.Effects.Add(new Effects.LongPressedEffect());
            // The effect is added before the renderer is created, and both presses go to the
            // renderer's native view.
            var oView = Platform.CreateRendererWithContext(oBox, (Context)oApp.Phone.Activity).View;
            oView.PerformLongClick();
            oView.PerformClick();
            Assert.Equal("lang A;kurz B;", sRan);
        }
    }
}
