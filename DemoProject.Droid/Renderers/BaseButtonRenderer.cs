/*
 * Renders `ButtonBase` on Android. Every native button's clicks go to one shared listener, which
 * finds the renderer through the view's `Tag` and calls `SendClick` on its element. After that,
 * the renderer scales the font once on tablets. Finally it applies the background from
 * `GetBackgroundDrawable`, which subclasses override.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using DemoProject.Droid.Renderers;
using Xamarin.Forms.Platform.Android;
using Android.OS;
using DemoProject.Controls;

[assembly: ExportRenderer(typeof(DemoProject.Controls.ButtonBase), typeof(BaseButtonRenderer))]
namespace DemoProject.Droid.Renderers
{
    public class BaseButtonRenderer : ButtonRenderer
    {
        bool mFontIsSet;

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Button> args)
        {
            base.OnElementChanged(args);

            // The shared listener holds no per-button state; the `Tag` set next is how it learns
            // which renderer owns the clicked view.
            Control.SetOnClickListener(ButtonClickListener.Instance.Value);

            Control.Tag = this;

            if (Element == null)
            {
                return;
            }

            DetermineFontSizeForTablet();

            SetBackground(GetBackgroundDrawable());
        }

        /// <summary>
        /// Sets the background.
        /// </summary>
        /// <param name="statesDrawable">States drawable.</param>
        private void SetBackground(Android.Graphics.Drawables.StateListDrawable statesDrawable)
        {
            // Before JellyBean the `Background` setter is not available on the native view, so the
            // older `SetBackgroundDrawable` call is used.
            var _sdkInt = Build.VERSION.SdkInt;
            if (_sdkInt < BuildVersionCodes.JellyBean)
            {
                Control.SetBackgroundDrawable(statesDrawable);
            }
            else
            {
                Control.Background = statesDrawable;
            }
            if (_sdkInt >= BuildVersionCodes.Lollipop)
            {
                // Clearing `StateListAnimator` removes the default pressed-state elevation
                // animation that Android applies to buttons from Lollipop on.
                Control.StateListAnimator = null;
            }
        }

        protected virtual Android.Graphics.Drawables.StateListDrawable GetBackgroundDrawable()
        {
            // Subclasses return their state drawable here; the base null leaves the button with no
            // background.
            return null;
        }

        /// <summary>
        /// Determines the size of the font for tablet.
        /// </summary>
        private void DetermineFontSizeForTablet()
        {
            // The flag limits scaling to once per renderer; without it, repeated element changes
            // would compound, for example 14 to 21 to 31.5.
            if (!mFontIsSet)
            {
                mFontIsSet = true;
                if (Device.Idiom == TargetIdiom.Tablet)
                {
                    Element.FontSize *= 1.5;
                }
            }
        }
    }

    public class ButtonClickListener : Java.Lang.Object, Android.Views.View.IOnClickListener
    {
        /// <summary>
        /// `Lazy` creates the single listener on first use and reuses it for every button.
        /// </summary>
        public static readonly Lazy<ButtonClickListener> Instance = new Lazy<ButtonClickListener>(() => new ButtonClickListener());

        public void OnClick(Android.Views.View oView)
        {
            // A null `Tag` gives a null renderer, and the null-conditionals then skip the click.
            var renderer = (BaseButtonRenderer)oView.Tag;
            ((ButtonBase)renderer?.Element)?.SendClick();
        }
    }
}
