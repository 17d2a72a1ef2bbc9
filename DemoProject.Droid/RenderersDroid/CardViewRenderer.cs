/*
 * Renders `CardContentView` on Android by setting the native view group's background to a shadow
 * drawable chosen from the element's `ShadowType`. This happens only when the renderer first gets
 * an element.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using DemoProject.Controls;
using DemoProject.Droid.RenderersDroid;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(CardContentView), typeof(CardViewRenderer))]
namespace DemoProject.Droid.RenderersDroid
{
    public class CardViewRenderer : VisualElementRenderer<CardContentView>
    {
        protected override void OnElementChanged(ElementChangedEventArgs<CardContentView> args)
        {
            base.OnElementChanged(args);

            if (args.NewElement != null)
            {
                // When an element replaces an earlier one, `OldElement` is set and the background
                // stays as it was, so a different `ShadowType` is not applied.
                if (args.OldElement == null)
                {
                    if (args.NewElement.ShadowType == CardShadow.Normal)
                    {
                        ViewGroup.SetBackgroundResource(Resource.Drawable.shadow);
                    }
                    else
                    {
                        // Any `ShadowType` other than `Normal` gets the all-rounded shadow.
                        ViewGroup.SetBackgroundResource(Resource.Drawable.shadow_all_rounded);
                    }
                }
            }
        }
    }
}
