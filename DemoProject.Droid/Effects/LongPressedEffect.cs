/*
 * Connects the Android side of a shared long-press effect. When attached, it makes the native view
 * long-clickable and routes its long-click and click events to commands read from attached
 * properties on the shared `DemoProject.Effects.LongPressedEffect`. It uses `Control` when the
 * element has one and falls back to `Container` otherwise. `OnDetached` makes the same choice of
 * view and reverses every change.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Content;
using Android.Views;
using DemoProject.Droid.Effects;
using Effects = DemoProject.Effects;
using Android.OS;

[assembly: ResolutionGroupName("DemoProject")]
[assembly: ExportEffect(typeof(LongPressedEffect), nameof(Effects.LongPressedEffect))]
namespace DemoProject.Droid.Effects
{
    /// <summary>
    /// LongPresedEffect
    /// </summary>
    public class LongPressedEffect : PlatformEffect
    {
        #region Property Declarations

        /// <summary>
        /// attached
        /// </summary>
        bool mAttached;

        #endregion Property Declarations

        #region Public Method

        /// <summary>
        /// OnAttached
        /// </summary>
        protected override void OnAttached()
        {
            // `mAttached` stops the handlers from being subscribed twice, which would run each
            // command twice per press.
            if (!mAttached)
            {
                // Elements without a native control, such as layouts, have a null `Control`, so
                // the handlers go on the `Container` view instead.
                if (Control != null)
                {
                    Control.LongClickable = true;
                    Control.LongClick += Control_LongClick;
                    Control.Click += Control_Click;
                }
                else
                {
                    Container.LongClickable = true;
                    Container.LongClick += Control_LongClick;
                    Container.Click += Control_Click;
                }
                mAttached = true;
            }
        }

        /// <summary>
        /// Control_Click
        /// </summary>
        private void Control_Click(object sender, EventArgs e)
        {
            // The command and parameter are read from the element at every tap, so later changes
            // to them take effect; if no command is set, the null-conditional skips execution.
            DemoProject.Effects.LongPressedEffect.GetTapCommand(Element)?.Execute(DemoProject.Effects.LongPressedEffect.GetTapCommandParameter(Element));
        }

        /// <summary>
        /// Control_LongClick
        /// </summary>
        private void Control_LongClick(object sender, Android.Views.View.LongClickEventArgs e)
        {
            // This works the same way as the tap handler, but uses the long-press command and its
            // parameter.
            DemoProject.Effects.LongPressedEffect.GetCommand(Element)?.Execute(DemoProject.Effects.LongPressedEffect.GetCommandParameter(Element));
        }

        /// <summary>
        /// OnDetached
        /// </summary>
        protected override void OnDetached()
        {
            if (mAttached)
            {
                try
                {
                    // This follows the same `Control`-or-`Container` choice as `OnAttached`, so
                    // the handlers are removed from the view they were added to.
                    if (Control != null)
                    {
                        Control.LongClickable = false;
                        Control.LongClick -= Control_LongClick;
                        Control.Click -= Control_Click;
                    }
                    else
                    {
                        Container.LongClickable = false;
                        Container.LongClick -= Control_LongClick;
                        Container.Click -= Control_Click;
                    }
                }
                catch (Exception ex)
                {
                    // An exception while unhooking is caught here, so detaching still finishes and
                    // the flag below is reset.
                    var message = ex.Message;
                }
                // Clearing the flag lets a later `OnAttached` subscribe again.
                mAttached = false;
            }
        }
        #endregion Public Method
    }
}
