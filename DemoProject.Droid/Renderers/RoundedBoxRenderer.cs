/*
 * Draws a RoundedBox on Android as one anti-aliased filled rounded rectangle in the element's
 * background color, with the corner radius scaled from Forms units to pixels. Attaching an element
 * enables drawing and queues a redraw, a CornerRadius change queues another, and Draw reads the
 * element's current values each time.
 */
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using Android.Views;
using DemoProject.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(DemoProject.Controls.RoundedBox), typeof(RoundedBoxRenderer))]
namespace DemoProject.Droid.Renderers
{
    /// <summary>
    /// Class for rendering Custom control bot on android (BoxRenderer + rounded property) that is shared in UI
    /// </summary>
    public class RoundedBoxRenderer : BoxRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<BoxView> args)
        {
            base.OnElementChanged(args);
            // Clears the flag that lets Android skip drawing this view, so the overridden Draw
            // runs.
            SetWillNotDraw(false);
            Invalidate();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnElementPropertyChanged(sender, args);
            if (args.PropertyName == Controls.RoundedBox.CornerRadiusProperty.PropertyName)
            {
                Invalidate();
            }
        }

        public override void Draw(Canvas oCanvas)
        {
            // The base Draw is not called, so only this rounded rectangle is painted.
            Controls.RoundedBox box = (Controls.RoundedBox)Element;
            global::Android.Graphics.Rect rect = new global::Android.Graphics.Rect();
            Paint paint = new Paint()
            {
                Color = box.BackgroundColor.ToAndroid(),
                AntiAlias = true
            };
            GetDrawingRect(rect);
            // Pixels per Forms unit times the radius; e.g. 300 px over width 100 with CornerRadius
            // 10 gives 30 px.
            var cornerRadius = (float)(rect.Width() / box.Width * box.CornerRadius);
            oCanvas.DrawRoundRect(new RectF(rect), cornerRadius, cornerRadius, paint);
        }
    }
}
