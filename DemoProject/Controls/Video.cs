using System.Threading.Tasks;
using Xamarin.Forms;

namespace DemoProject.Controls
{
    /// <summary>
    /// Video player view. The Android head's VideoRenderer plays it: this view keeps the source and
    /// the state (IsPlaying), whose change the renderer follows. Start and Stop may be called from any thread.
    /// </summary>
    public class Video : View
    {
        /// <summary>
        /// A new source starts playing at once when AutoPlay is set, otherwise playback stops.
        /// </summary>
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(Video), null,
            propertyChanged: (bindable, oldValue, newValue) =>
            {
                var video = (Video)bindable;
                video.IsPlaying = video.AutoPlay && newValue != null;
            });

        public static readonly BindableProperty AutoPlayProperty = BindableProperty.Create(nameof(AutoPlay), typeof(bool), typeof(Video), false);

        public static readonly BindableProperty ShowControllerProperty = BindableProperty.Create(nameof(ShowController), typeof(bool), typeof(Video), false);

        public static readonly BindableProperty LoopPlayProperty = BindableProperty.Create(nameof(LoopPlay), typeof(bool), typeof(Video), false);

        public static readonly BindableProperty FullScreenProperty = BindableProperty.Create(nameof(FullScreen), typeof(bool), typeof(Video), false);

        /// <summary>
        /// The local video file, e.g. a FileImageSource.
        /// </summary>
        public ImageSource Source
        {
            get { return (ImageSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public bool AutoPlay
        {
            get { return (bool)GetValue(AutoPlayProperty); }
            set { SetValue(AutoPlayProperty, value); }
        }

        public bool ShowController
        {
            get { return (bool)GetValue(ShowControllerProperty); }
            set { SetValue(ShowControllerProperty, value); }
        }

        public bool LoopPlay
        {
            get { return (bool)GetValue(LoopPlayProperty); }
            set { SetValue(LoopPlayProperty, value); }
        }

        public bool FullScreen
        {
            get { return (bool)GetValue(FullScreenProperty); }
            set { SetValue(FullScreenProperty, value); }
        }

        /// <summary>
        /// True while the source plays; each set is raised as a property change, so Start() plays anew.
        /// </summary>
        public bool IsPlaying
        {
            get { return mPlaying; }
            private set { mPlaying = value; OnPropertyChanged(); }
        }
        bool mPlaying;

        /// <summary>
        /// Plays the source from the start; without a source nothing plays.
        /// </summary>
        public Task Start()
        {
            return OnMainThread(() => IsPlaying = Source != null);
        }

        public Task Stop()
        {
            return OnMainThread(() => IsPlaying = false);
        }

        /// <summary>
        /// On the main thread a call takes effect at once, as a player's does, so that a source
        /// set right after Stop() plays.
        /// </summary>
        static Task OnMainThread(System.Action oAction)
        {
            if (Device.IsInvokeRequired)
                return Device.InvokeOnMainThreadAsync(oAction);
            oAction();
            return Task.CompletedTask;
        }
    }
}
