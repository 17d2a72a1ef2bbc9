using System.ComponentModel;
using Android.Content;
using Android.Widget;
using DemoProject.Controls;
using DemoProject.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(DemoProject.Controls.Video), typeof(VideoRenderer))]
namespace DemoProject.Droid.Renderers
{
    /// <summary>
    /// Plays the Video control's local file in an Android VideoView, as the control's Start() and Stop() say.
    /// </summary>
    public class VideoRenderer : ViewRenderer<Video, VideoView>
    {
        public VideoRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Video> args)
        {
            base.OnElementChanged(args);

            if (args.NewElement == null)
            {
                return;
            }

            if (Control == null)
            {
                SetNativeControl(new VideoView(Context));
                // At the file's end a looping video starts again from the beginning.
                Control.Completion += (sender, e) =>
                {
                    if (Element != null && Element.LoopPlay)
                    {
                        Control.Start();
                    }
                };
            }

            UpdateController();
            UpdatePlaying();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnElementPropertyChanged(sender, args);
            if (args.PropertyName == Video.ShowControllerProperty.PropertyName)
            {
                UpdateController();
            }
            // A new Source sets IsPlaying too, so this change covers both.
            else if (args.PropertyName == nameof(Video.IsPlaying))
            {
                UpdatePlaying();
            }
        }

        private void UpdateController()
        {
            MediaController oController = null;
            if (Element.ShowController)
            {
                oController = new MediaController(Context);
                oController.SetAnchorView(Control);
            }
            Control.SetMediaController(oController);
        }

        /// <summary>
        /// StopPlayback releases the player, so every start opens the file anew and plays it from the start.
        /// </summary>
        private void UpdatePlaying()
        {
            var sFile = (Element.Source as FileImageSource)?.File;
            if (Element.IsPlaying && sFile != null)
            {
                Control.SetVideoPath(sFile);
                Control.Start();
            }
            else
            {
                Control.StopPlayback();
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Android disposes the renderer when its page leaves the screen; the video stops with it.
            if (disposing && Control != null)
            {
                Control.StopPlayback();
            }
            base.Dispose(disposing);
        }
    }
}
