/*
 * Declares an Android platform effect for Xamarin.Forms with a Thickness field, mPadding, and
 * attach and detach hooks whose bodies hold no statements.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
namespace DemoProject.Effects
{
    internal class SafeAreaPaddingEffect : PlatformEffect
    {
        Thickness mPadding;

        protected override void OnAttached()
        {
            
        }

        protected override void OnDetached()
        {

        }

    }
}
