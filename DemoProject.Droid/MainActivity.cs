/*
 * Hosts the Android side of a cross-platform Forms app. OnCreate starts the plugins and Forms,
 * loads the shared app and then runs InitPlatform, which needs that app to exist. Google sign-in
 * goes out through LogInWithGoogle and comes back in OnActivityResult. Both share the stored
 * callback with the connection-failure and cancel handlers. Permission requests are answered in
 * OnRequestPermissionsResult, which passes each answer to the plugins and to the active page. Once
 * a map is ready, the activity draws its marker info windows.
 */
using Android.App;
using Android.OS;
using Xamarin.Forms.Platform.Android;
using Android.Content.PM;
using DemoProject.Pages.Views;
using DemoProject.Helpers;
using System;
using FFImageLoading.Forms.Platform;
using Xamarin.Forms;
using System.Globalization;
using Android.Content;
using Xamarin.Forms.Platform.Android.AppLinks;
using Android.Gms.Auth.Api.SignIn;
using Android.Runtime;
using Android.Gms.Auth.Api;
using Android.Gms.Common;
using Android.Gms.Common.Apis;
using Android;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Xamarin.Forms.GoogleMaps.Android;
using Android.Widget;
using System.IO;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Xamarin.Essentials;

namespace DemoProject.Droid
{
    /// <summary>
    /// Rotation and screen size changes are handled without recreating the activity, so OnCreate
    /// and InitPlatform do not run again on a turn. SingleTop sends a new intent to the running
    /// instance through OnNewIntent, and the filter opens https links under the given path prefix
    /// here, with link verification requested.
    /// </summary>
    [Activity(
         Label = "EasyPass",
         Icon = "@drawable/icon",
         MainLauncher = true,
         LaunchMode = LaunchMode.SingleTop,
         ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    [IntentFilter(
         new[] { Intent.ActionView }, 
         DataScheme = "https", 
         DataPathPrefix = "/rezepte/", 
         DataHost = "easypass.example", 
         Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable }, 
         AutoVerify = true)]
    public class MainActivity : FormsAppCompatActivity, GoogleApiClient.IOnConnectionFailedListener, IOnMapReadyCallback, GoogleMap.IInfoWindowAdapter, GoogleMap.IOnInfoWindowClickListener
    {
        // Set by LogInWithGoogle or LogInWithFacebook. It receives a SocialLoginModel from
        // OnActivityResult, handleSignInResult, OnConnectionFailed and OnCancel.
        SocialLoginCallback mSocialLoginCallback;
        GoogleSignInOptions mOptions;
        GoogleApiClient mGoogleApiClient;

        // Pairs the StartActivityForResult call in LogInWithGoogle with the check in
        // OnActivityResult, so results of other activities are ignored there.
        const int SIGN_IN_REQUEST_CODE = 101;
        GoogleMap mMap;

        // Registers this activity as info window adapter and click listener, so GetInfoWindow and
        // OnInfoWindowClick apply to every marker of this map.
        public void OnMapReady(GoogleMap googleMap)
        {
            mMap = googleMap;
            mMap.SetInfoWindowAdapter(this);
            mMap.SetOnInfoWindowClickListener(this);
        }

        // The map uses this only when GetInfoWindow returns null; GetInfoWindow here always
        // returns a view.
        public Android.Views.View GetInfoContents(Marker marker)
        {
            return null;
        }

        // Inflates a fresh layout for each marker shown and fills both text views with fixed text,
        // whatever the marker's position.
        public Android.Views.View GetInfoWindow(Marker marker)
        {
            var infoWindow = LayoutInflater.Inflate(Resource.Layout.layout_map_info, null, false);

            var tvLatitude = infoWindow.FindViewById<TextView>(Resource.Id.tv_latitude);
            tvLatitude.Text = "Latitude neu";

            var tvLongitude = infoWindow.FindViewById<TextView>(Resource.Id.tv_longitude);
            tvLongitude.Text = "Longitude neu";
            return infoWindow;
        }

        public void OnInfoWindowClick(Marker marker)
        {
            System.Console.WriteLine("OnInfoWindowClick");
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The plugin inits come before Forms.Init, and SetFlags must run before Forms.Init for
            // the flags to take effect.
            base.OnCreate(savedInstanceState);

            try
            {
                Xamarin.Essentials.Platform.Init(this, savedInstanceState);
                Rg.Plugins.Popup.Popup.Init(this);
                Xamarin.FormsGoogleMaps.Init(this, savedInstanceState);
                Xamarin.Forms.Forms.SetFlags(new[] { "MediaElement_Experimental", "Shapes_Experimental" });
                Xamarin.Forms.Forms.Init(this, savedInstanceState);

                // LoadApplication comes first because InitPlatform reads ThisApp.CurrentApp.
                LoadApplication(new ThisApp());
                InitPlatform();
            }
            catch (Exception e)
            {
                // Without the app (it is created by LoadApplication) there is nothing to track with;
                // the failure is passed on, so the activity does not go on half-initialized.
                ThisApp.CurrentApp?.Utils.TrackEvent("EXCEPTION",
                                                    "Message", e.Message);
                throw;
            }
        }

        public void InitPlatform()
        {
            // Set de-AT as language by force
            CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("de-AT");

            ImageCircle.Forms.Plugin.Droid.ImageCircleRenderer.Init();
            CachedImageRenderer.Init(true);
            AndroidAppLinks.Init(this);
            DependencyService.Register<Plugin.Toasts.ToastNotification>();
            Plugin.Toasts.ToastNotification.Init(this, null);

            mOptions = new GoogleSignInOptions.Builder(GoogleSignInOptions.DefaultSignIn).RequestEmail().Build();
            // EnableAutoManage ties the client's connection to this activity's lifecycle and sends
            // failures it cannot resolve to OnConnectionFailed.
            mGoogleApiClient = new GoogleApiClient.Builder(this).EnableAutoManage(this, this).AddApi(Auth.GOOGLE_SIGN_IN_API, mOptions).Build();

            // On each start any earlier copy is deleted and the bundled asset is copied again into
            // the personal folder, so the file always matches the asset of the installed build.
            string destinationPath = ThisApp.CurrentApp.Utils.GetPersonalFile("VideoVideo.mp4");

            if (ThisApp.CurrentApp.Utils.FileExists(destinationPath))
            {
                ThisApp.CurrentApp.Utils.DeleteFile(destinationPath);
            }

            using (var myVideo = this.Assets.Open("VideoVideo.mp4"))
            using (var oDestination = File.Create(destinationPath))
            {
                myVideo.CopyTo(oDestination);
            }
        }

        protected override void OnStart()
        {
            base.OnStart();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Reads the extras of the latest intent, because OnNewIntent replaces Intent.
            var oExtras = Intent.Extras;
        }

        protected override void OnPause()
        {
            base.OnPause();
            System.Console.WriteLine("OnPause");
        }
        protected override void OnStop()
        {
            base.OnStop();
            System.Console.WriteLine("OnStop called");
        }
        protected override void OnDestroy()
        {
            // Logged before base.OnDestroy, while the activity is still fully alive.
            System.Console.WriteLine("OnDestroy: Location app is becoming inactive");

            base.OnDestroy();
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);

            // Without this assignment Intent would keep the intent that first created the
            // activity, because SingleTop delivers later ones here.
            Intent = intent;
        }

        public void LogInWithFacebook(SocialLoginCallback oCallback)
        {
            // Only stores the callback; results reach it through OnConnectionFailed or OnCancel.
            mSocialLoginCallback = oCallback;
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (requestCode == SIGN_IN_REQUEST_CODE)
            {
                // A failed or cancelled sign-in still reaches the callback, with a model whose
                // fields are left unset. On success Channel is "G" and Id, Email and DisplayName
                // come from the account.
                GoogleSignInResult oGoogleSignInResult = Auth.GoogleSignInApi.GetSignInResultFromIntent(data);
                SocialLoginModel oSocialLoginModel = new SocialLoginModel();
                if (oGoogleSignInResult.IsSuccess == true)
                {
                    GoogleSignInAccount oAccount = oGoogleSignInResult.SignInAccount;
                    oSocialLoginModel.Channel = "G";
                    oSocialLoginModel.Id = oAccount.Id;
                    oSocialLoginModel.Email = oAccount.Email;
                    oSocialLoginModel.DisplayName = oAccount.DisplayName;
                }

                mSocialLoginCallback(oSocialLoginModel);
            }
        }

        public void OnSuccess(Java.Lang.Object p0)
        {

        }
        // Reports the failure as an empty model. The null check skips the callback when no login
        // was started.
        public void OnConnectionFailed(Android.Gms.Common.ConnectionResult result)
        {
            SocialLoginModel oSocialLoginModel = new SocialLoginModel();
            if (mSocialLoginCallback != null)
                mSocialLoginCallback(oSocialLoginModel);
        }
        public void OnCancel()
        {
            SocialLoginModel oSocialLoginModel = new SocialLoginModel();
            if (mSocialLoginCallback != null)
                mSocialLoginCallback(oSocialLoginModel);
        }

        // The result arrives later in OnActivityResult under SIGN_IN_REQUEST_CODE, where the
        // callback stored here is called.
        public void LogInWithGoogle(SocialLoginCallback oCallback)
        {
            mSocialLoginCallback = oCallback;
            Intent signInIntent = Auth.GoogleSignInApi.GetSignInIntent(mGoogleApiClient);
            StartActivityForResult(signInIntent, SIGN_IN_REQUEST_CODE);
        }
        // Maps a sign-in result the same way OnActivityResult does: success fills a "G" model,
        // failure leaves it empty.
        void handleSignInResult(GoogleSignInResult result)
        {
            SocialLoginModel oSocialLoginModel = new SocialLoginModel();
            if (result.IsSuccess == true)
            {
                GoogleSignInAccount acct = result.SignInAccount;
                oSocialLoginModel.Channel = "G";
                oSocialLoginModel.Id = acct.Id;
                oSocialLoginModel.Email = acct.Email;
                oSocialLoginModel.DisplayName = acct.DisplayName;
            }
            mSocialLoginCallback(oSocialLoginModel);
        }

        #region permissions

        bool CheckPermission(string sPermission)
        {
            return ContextCompat.CheckSelfPermission(this, sPermission) == Android.Content.PM.Permission.Granted;
        }

        public bool CheckLocationPermission()
        {
            // Both fine and coarse location must be granted, so a coarse-only grant returns false.
            return CheckPermission(Manifest.Permission.AccessFineLocation) && CheckPermission(Manifest.Permission.AccessCoarseLocation);
        }

        public bool CheckStoragePermission()
        {
            return CheckPermission(Manifest.Permission.WriteExternalStorage) && CheckPermission(Manifest.Permission.ReadExternalStorage);
        }
        public bool CheckPushNotificationPermission()
        {
            return true; // Android requires no extra permissions for push notifications (for now)
        }
        public bool RequestLocationPermission()
        {
            // The request is asynchronous: the return value shows the state before the user
            // answers, and the answer arrives in OnRequestPermissionsResult with code 1.
            ActivityCompat.RequestPermissions(this, new[] { Manifest.Permission.AccessCoarseLocation, Manifest.Permission.AccessFineLocation }, 1);
            return CheckLocationPermission();
        }
        public bool RequestPushNotificationPermission()
        {
            // Code 2; the return is always true, because CheckPushNotificationPermission returns
            // true.
            ActivityCompat.RequestPermissions(this, new[] { Manifest.Permission.PostNotifications }, 2);
            return CheckPushNotificationPermission();
        }
        public bool RequestStoragePermission()
        {
            // Code 3; the returned value is the state before the dialog is answered.
            ActivityCompat.RequestPermissions(this, new[] { Manifest.Permission.WriteExternalStorage, Manifest.Permission.ReadExternalStorage }, 3);
            return CheckStoragePermission();
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
            // check, if all permission where granted; an empty grantResults array, as delivered
            // when the dialog is cancelled, grants nothing
            bool bGranted = grantResults.Length > 0;
            // Any denied entry clears the flag. For example [Granted, Denied] gives false and
            // [Granted, Granted] gives true.
            for (int i = 0; i < grantResults.Length; i++)
            {
                if (grantResults[i] != Permission.Granted)
                {
                    bGranted = false;
                }
            }

            // Xamarin.Essentials, Plugin.Permissions and the base class get every answer, granted
            // or not, so that requests awaited there complete.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            // Codes 2 and 3 need nothing beyond the shared forwarding. Code 25 takes the same path
            // as location code 1.
            switch (requestCode)
            {
                case 2:
                    {
                        break;
                    }
                case 3:
                    break;
                case 1:
                case 25:
                    {
                        // Plugin.Permissions must be notified directly!
                        Plugin.Permissions.PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);

                    // Only when location was granted and the active page is a KursePage is it told.
                    // The match is on the type name, so other pages ignore the grant.
                    View oActiveView = ThisApp.CurrentApp.Navigation.Active();
                    if (bGranted && oActiveView.GetType().ToString().Contains("KursePage") == true)
                    {
                        (oActiveView as KursePage).OnLocationPermissionGranted();
                    }
                    break;
                }
            }
            // Runs last for every request code, after the plugins and the page have been told.
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
        #endregion



    }
}
