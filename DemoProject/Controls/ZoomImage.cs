using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DemoProject.Controls
{
    /// <summary>
    /// Image that zooms with two fingers and, once zoomed in, moves with one; Reset returns it to
    /// its plain size and place.
    /// </summary>
    public class ZoomImage : Image
    {
        private double mStartX, mStartY;

        public ZoomImage()
        {
            var oPinch = new PinchGestureRecognizer();
            oPinch.PinchUpdated += OnPinchUpdated;
            GestureRecognizers.Add(oPinch);

            var oPan = new PanGestureRecognizer();
            oPan.PanUpdated += OnPanUpdated;
            GestureRecognizers.Add(oPan);
        }

        private void OnPinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
        {
            // The scale of each update is relative to the previous one; it never goes below 1.
            if (e.Status == GestureStatus.Running)
                Scale = Math.Max(1, Scale * e.Scale);
        }

        private void OnPanUpdated(object sender, PanUpdatedEventArgs e)
        {
            if (e.StatusType == GestureStatus.Started)
            {
                mStartX = TranslationX;
                mStartY = TranslationY;
            }
            else if (e.StatusType == GestureStatus.Running && Scale > 1)
            {
                TranslationX = mStartX + e.TotalX;
                TranslationY = mStartY + e.TotalY;
            }
        }

        public async Task Reset()
        {
            await Task.WhenAll(this.ScaleTo(1), this.TranslateTo(0, 0));
        }
    }
}
