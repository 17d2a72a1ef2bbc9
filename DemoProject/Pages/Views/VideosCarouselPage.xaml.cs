/*
 * Shows every video from the database in a carousel and starts on the video passed in, matched by
 * its Nummer. Repaint rebinds the same list to redraw the items while keeping the carousel on the
 * video it was showing.
 */
using DemoProject.Controls;
 using System;
 using System.Collections.Generic;
 using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DemoProject.Pages.Views
{
    public partial class VideosCarouselPage : ContentView
    {
        List<VideoClass> mVideos;
        public VideosCarouselPage(VideoClass oVideo)
        {
            InitializeComponent();
            mVideos = ThisApp.CurrentApp.Database.Videos();

            xCarousel.ItemsSource = mVideos;

            // The short delay on the main thread lets the carousel take its items before Position
            // is set. FindIndex gives -1 when no video has that Nummer.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Task.Delay(10);
                xCarousel.Position = mVideos.FindIndex(x => x.Nummer == oVideo.Nummer);
            });
        }
        public void Repaint()
        {
            // The position is saved, set to 0 before clearing the source, then restored after
            // rebinding.
            int iPos = xCarousel.Position;
            xCarousel.Position = 0;
            xCarousel.ItemsSource = null;
            xCarousel.ItemsSource = mVideos;
            xCarousel.Position = iPos;
        }
        public void StopVideos()
        {
        }
      

    }
}
