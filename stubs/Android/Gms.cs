// Stand-in for Google Play services (Android.Gms: Common, Auth sign-in, Maps; only what the Android head calls); not the real thing.
// There is no Google account on the stand-in device: every sign-in answers "not signed in".
using Android.Content;

namespace Android.Gms.Common
{
    public class ConnectionResult : Java.Lang.Object { }
}

namespace Android.Gms.Common.Apis
{
    public class Api : Java.Lang.Object
    {
        public interface IApiOptionsHasOptions { }
    }

    public abstract class GoogleApiClient : Java.Lang.Object
    {
        public interface IOnConnectionFailedListener
        {
            void OnConnectionFailed(ConnectionResult result);
        }

        class Client : GoogleApiClient { }

        public sealed class Builder : Java.Lang.Object
        {
            public Builder(Context context) { }
            public Builder EnableAutoManage(AndroidX.Fragment.App.FragmentActivity activity, IOnConnectionFailedListener listener) => this;
            public Builder AddApi(Api api, Api.IApiOptionsHasOptions options) => this;
            /// <summary>
            /// The builder ignores everything it is given, so the client this stub builds never
            /// connects. With EnableAutoManage, Play services connects the client along the
            /// activity's lifecycle.
            /// </summary>
            public GoogleApiClient Build() => new Client();
        }
    }
}

namespace Android.Gms.Auth.Api
{
    public static class Auth
    {
        public static readonly global::Android.Gms.Common.Apis.Api GOOGLE_SIGN_IN_API = new global::Android.Gms.Common.Apis.Api();
        public static SignIn.IGoogleSignInApi GoogleSignInApi { get; } = new SignIn.GoogleSignInApi();
    }
}

namespace Android.Gms.Auth.Api.SignIn
{
    public interface IGoogleSignInApi
    {
        Intent GetSignInIntent(global::Android.Gms.Common.Apis.GoogleApiClient client);
        GoogleSignInResult GetSignInResultFromIntent(Intent data);
    }

    class GoogleSignInApi : IGoogleSignInApi
    {
        public Intent GetSignInIntent(global::Android.Gms.Common.Apis.GoogleApiClient client) => new Intent("com.google.android.gms.auth.GOOGLE_SIGN_IN");
        /// <summary>
        /// This stub ignores the intent's contents. Play services reads the sign-in result from the
        /// intent.
        /// </summary>
        public GoogleSignInResult GetSignInResultFromIntent(Intent data) => new GoogleSignInResult();
    }

    public class GoogleSignInResult : Java.Lang.Object
    {
        public bool IsSuccess => false;
        public GoogleSignInAccount SignInAccount => null;
    }

    public class GoogleSignInAccount : Java.Lang.Object
    {
        public string Id { get; }
        public string Email { get; }
        public string DisplayName { get; }
    }

    public class GoogleSignInOptions : Java.Lang.Object, global::Android.Gms.Common.Apis.Api.IApiOptionsHasOptions
    {
        public static GoogleSignInOptions DefaultSignIn { get; } = new GoogleSignInOptions();

        public sealed class Builder : Java.Lang.Object
        {
            public Builder(GoogleSignInOptions options) { }
            public Builder RequestEmail() => this;
            public GoogleSignInOptions Build() => new GoogleSignInOptions();
        }
    }
}

namespace Android.Gms.Maps
{
    public interface IOnMapReadyCallback
    {
        void OnMapReady(GoogleMap googleMap);
    }

    public sealed class GoogleMap : Java.Lang.Object
    {
        public interface IInfoWindowAdapter
        {
            global::Android.Views.View GetInfoContents(Model.Marker marker);
            global::Android.Views.View GetInfoWindow(Model.Marker marker);
        }

        public interface IOnInfoWindowClickListener
        {
            void OnInfoWindowClick(Model.Marker marker);
        }

        /// <summary>
        /// This stub drops both the adapter and the listener, so no info window is ever shown or
        /// clicked. A real GoogleMap calls them for a tapped marker's window.
        /// </summary>
        public void SetInfoWindowAdapter(IInfoWindowAdapter adapter) { }
        public void SetOnInfoWindowClickListener(IOnInfoWindowClickListener listener) { }
    }
}

namespace Android.Gms.Maps.Model
{
    public sealed class Marker : Java.Lang.Object { }
}
