/*
 * List cell for one video whose Video is a bindable property, so an item template can bind it;
 * OnVideoClicked pushes a detail page for that video.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DemoProject.Pages.Views
{
    /// <summary>
    /// Videos ViewCell: picture and name; a tap opens the video.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VideosView : ViewCell
    {
        /// <summary>
        /// Registered under nameof(Video) so that the bindable property and its wrapper share the
        /// name that bindings use.
        /// </summary>
        public static readonly BindableProperty VideoProperty = BindableProperty.Create(nameof(Video),
            typeof(VideoClass),
            typeof(VideosView));

        public VideoClass Video
        {
            get => (VideoClass)GetValue(VideoProperty);
            set => SetValue(VideoProperty, value);
        }

        public VideosView()
        {
            InitializeComponent();
        }

        private void OnVideoClicked(object sender, EventArgs args)
        {
            // Passes the value bound at tap time; if Video is unset, the detail page receives
            // null.
            ThisApp.CurrentApp.Navigation.Push(new VideosDetailPage(Video), false);
        }
    }
}
