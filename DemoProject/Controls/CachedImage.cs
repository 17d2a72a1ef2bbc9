/*
 * CachedImage extends FFImageLoading's CachedImage so that it sizes itself from screen width,
 * configured limits and image aspect ratios. The constructor hooks the base class's load events.
 * Download start and error size the view to the loading or error placeholder. Success sizes it to
 * the downloaded image, and setting ImageProportion sizes it directly. Each sizing path sets
 * WidthRequest, derives HeightRequest from a ratio and then calls ResizeViewCell. Event-driven
 * changes are posted with Device.BeginInvokeOnMainThread so that they run on the UI thread.
 */
namespace DemoProject.Controls
{
    using System;
    using FFImageLoading.Args;
    using FFImageLoading.Forms;
    using Xamarin.Forms;

    public class CachedImage : FFImageLoading.Forms.CachedImage
    {
        /// <summary>
        /// Width is the screen width, capped by ImageMaxWidth when that is positive, and height is
        /// width times the new proportion. For example, with ImageMaxWidth 300, a screen width of
        /// 411 and proportion 0.5, the result is width 300 and height 150. A proportion of 0 gives
        /// height 0.
        /// </summary>
        public static readonly BindableProperty ImageProportionProperty = BindableProperty.Create("ImageProportion", typeof(float), typeof(CachedImage), (float)0, BindingMode.TwoWay, null,
        (bindable, oldvalue, newvalue) =>
        {
            var control = (CachedImage)bindable;
            if (control.ImageMaxWidth > 0)
            {
                control.WidthRequest = Math.Min(control.ImageMaxWidth, ThisApp.CurrentApp.Utils.GetScreenWidth());
            }
            else
            {
                control.WidthRequest = ThisApp.CurrentApp.Utils.GetScreenWidth();
            }
            control.HeightRequest = control.WidthRequest * (float)newvalue;
            control.ResizeViewCell();
        });

        public static readonly BindableProperty MaximizePlaceholderProperty = BindableProperty.Create("MaximizePlaceholder", typeof(bool), typeof(CachedImage), false, BindingMode.TwoWay);

        public static readonly BindableProperty ResizePlaceholderProperty = BindableProperty.Create("ResizePlaceholder", typeof(bool), typeof(CachedImage), false, BindingMode.TwoWay);

        public static readonly BindableProperty PlaceholderMaxWidthProperty = BindableProperty.Create("PlaceholderMaxWidth", typeof(int), typeof(CachedImage), 0, BindingMode.TwoWay);

        public static readonly BindableProperty ImageMaxWidthProperty = BindableProperty.Create("ImageMaxWidth", typeof(int), typeof(CachedImage), 0, BindingMode.TwoWay);

        public static readonly BindableProperty DownsampleProperty = BindableProperty.Create("Downsample", typeof(bool), typeof(CachedImage), false, BindingMode.TwoWay);

        /// <summary>
        /// Subscribes each handler to the matching base-class event. LoadingDelay 0 starts loading
        /// with no wait.
        /// </summary>
        public CachedImage()
        {
            DownloadStarted += OnDownloadStarted;
            Success += OnSuccess;
            Error += OnError;
            Finish += OnFinish;
            FileWriteFinished += OnFileWriteFinished;
            this.LoadingDelay = 0;
        }

        public float ImageProportion
        {
            get { return (float)GetValue(ImageProportionProperty); }
            set { SetValue(ImageProportionProperty, value); }
        }

        public bool MaximizePlaceholder
        {
            get { return (bool)GetValue(MaximizePlaceholderProperty); }
            set { SetValue(MaximizePlaceholderProperty, value); }
        }

        public bool ResizePlaceholder
        {
            get { return (bool)GetValue(ResizePlaceholderProperty); }
            set { SetValue(ResizePlaceholderProperty, value); }
        }

        public int PlaceholderMaxWidth
        {
            get { return (int)GetValue(PlaceholderMaxWidthProperty); }
            set { SetValue(PlaceholderMaxWidthProperty, value); }
        }

        public int ImageMaxWidth
        {
            get { return (int)GetValue(ImageMaxWidthProperty); }
            set { SetValue(ImageMaxWidthProperty, value); }
        }

        public bool Downsample
        {
            get { return (bool)GetValue(DownsampleProperty); }
            set { SetValue(DownsampleProperty, value); }
        }

        /// <summary>
        /// LoadingPlaceholder must be a FileImageSource, or the cast throws InvalidCastException.
        /// Its pixel size comes from the app's resource helpers. One sizing mode is chosen in
        /// priority order: a positive PlaceholderMaxWidth, then MaximizePlaceholder, then
        /// ResizePlaceholder. When none applies, the size is left alone. Height keeps the
        /// placeholder's aspect ratio. For example, a 200×100 placeholder with PlaceholderMaxWidth
        /// 300 on a 411-wide screen becomes 300 wide and 300*100/200 = 150 high.
        /// </summary>
        void OnDownloadStarted(object sender, EventArgs args)
        {
            if (this.LoadingPlaceholder != null)
            {
                var fileImageSource = (FileImageSource)(this.LoadingPlaceholder);
                int iWidth = ThisApp.CurrentApp.Utils.GetRessourceImageWidth(fileImageSource.File);

                int iHeight = ThisApp.CurrentApp.Utils.GetRessourceImageHeight(fileImageSource.File);

                if (this.PlaceholderMaxWidth > 0)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        this.WidthRequest = Math.Min(this.PlaceholderMaxWidth, ThisApp.CurrentApp.Utils.GetScreenWidth());
                        this.HeightRequest = this.WidthRequest * iHeight / iWidth;
                        this.ResizeViewCell();
                    });
                }
                else if (this.MaximizePlaceholder)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        this.WidthRequest = ThisApp.CurrentApp.Utils.GetScreenWidth();
                        this.HeightRequest = this.WidthRequest * iHeight / iWidth;
                        this.ResizeViewCell();
                    });
                }
                else if (this.ResizePlaceholder)
                {
                    // Uses the placeholder's own pixel width, so the view matches the resource's
                    // natural size.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        this.WidthRequest = iWidth;
                        this.HeightRequest = this.WidthRequest * iHeight / iWidth;
                        this.ResizeViewCell();
                    });
                }
            }
        }

        /// <summary>
        /// Uses the same priority order and ratio arithmetic as OnDownloadStarted, but reads its
        /// size from ErrorPlaceholder, which must likewise be a FileImageSource.
        /// </summary>
        void OnError(object sender, EventArgs args)
        {
            if (this.ErrorPlaceholder != null)
            {
                var fileImageSource = (FileImageSource)(this.ErrorPlaceholder);

                int iWidth = ThisApp.CurrentApp.Utils.GetRessourceImageWidth(fileImageSource.File);

                int iHeight = ThisApp.CurrentApp.Utils.GetRessourceImageHeight(fileImageSource.File);

                if (this.PlaceholderMaxWidth > 0)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        this.WidthRequest = Math.Min(this.PlaceholderMaxWidth, ThisApp.CurrentApp.Utils.GetScreenWidth());
                        this.HeightRequest = this.WidthRequest * iHeight / iWidth;
                        this.ResizeViewCell();
                    });
                }
                else if (this.MaximizePlaceholder)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        this.WidthRequest = ThisApp.CurrentApp.Utils.GetScreenWidth();
                        this.HeightRequest = this.WidthRequest * iHeight / iWidth;
                        this.ResizeViewCell();
                    });
                }
                else if (this.ResizePlaceholder)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        this.WidthRequest = iWidth;
                        this.HeightRequest = this.WidthRequest * iHeight / iWidth;
                        this.ResizeViewCell();
                    });
                }
            }
        }

        /// <summary>
        /// Without ImageInformation the original size is unknown, so the handler stops.
        /// </summary>
        async void OnSuccess(object sender, EventArgs args)
        {
            var oSuccessArgs = (SuccessEventArgs)args;

            if(oSuccessArgs.ImageInformation == null)
            {
                return;
            }

            int iWidth = oSuccessArgs.ImageInformation.OriginalWidth;

            int iHeight = oSuccessArgs.ImageInformation.OriginalHeight;

            // Resizes only when ImageMaxWidth is nonzero and no fixed ImageProportion is set. A
            // nonzero proportion means the ImageProportion callback already set the size. In that
            // case the width is the full screen width, and the height follows the image's original
            // ratio. For example, a 1200×800 image on a 400-wide screen gets height 400*800/1200 ≈
            // 266.7.
            if (this.ImageMaxWidth != 0 && this.ImageProportion == 0)
            {

                Device.BeginInvokeOnMainThread(() =>
                {
                    this.WidthRequest = ThisApp.CurrentApp.Utils.GetScreenWidth();
                    this.HeightRequest = this.WidthRequest * iHeight / iWidth;

                    // Only if relative size
                    if (this.Height == 0)
                    {
                        this.ResizeViewCell();
                    }
                });
            }

            // DownsampleWidth is taken from WidthRequest as it stands when this line runs.
            if (this.Downsample)
            {
                this.DownsampleWidth = this.WidthRequest / 1;
            }
        }

        void OnFileWriteFinished(object sender, EventArgs args)
        {
            _ = ((FileWriteFinishedEventArgs)args).FileWriteInfo;
        }

        /// <summary>
        /// Passes the finish event arguments to the app's width and height helpers.
        /// </summary>
        void OnFinish(object sender, EventArgs args)
        {
            ThisApp.CurrentApp.Utils.GetFFImageLoadingWidth(args);

            ThisApp.CurrentApp.Utils.GetFFImageLoadingHeight(args);
        }
    }
}
