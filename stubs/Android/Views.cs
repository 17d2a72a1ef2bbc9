// Stand-in for Mono.Android's Android.Views, Android.Widget and Android.Animation (only what the Android head calls); not the real thing.
// Views keep what is set on them (size, background, listeners, a video's file), and PerformClick / PerformLongClick work as on Android.
using System;
using System.Collections.Generic;

namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        public interface IOnClickListener
        {
            void OnClick(View v);
        }

        public class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled) { Handled = handled; }
            public bool Handled { get; set; }
        }

        IOnClickListener mOnClickListener;
        readonly Dictionary<int, View> mChildren = new Dictionary<int, View>();

        public event EventHandler Click;
        public event EventHandler<LongClickEventArgs> LongClick;

        public View() { }
        public View(Content.Context context) { Context = context; }

        public Content.Context Context { get; }
        public int Width { get; private set; }
        public int Height { get; private set; }
        /// <summary>
        /// In this stub a view has no parent, so RootView is always the view itself. On Android it
        /// is the top of the hierarchy the view is attached to.
        /// </summary>
        public View RootView => this;
        public Java.Lang.Object Tag { get; set; }
        public bool LongClickable { get; set; }
        public Graphics.Drawables.Drawable Background { get; set; }
        public Animation.StateListAnimator StateListAnimator { get; set; }
        public bool WillNotDraw { get; private set; }
        [Obsolete("deprecated")]
        public bool DrawingCacheEnabled { get; set; }

        public void Layout(int l, int t, int r, int b) { Width = r - l; Height = b - t; }
        public virtual void Draw(Graphics.Canvas canvas) { }
        public void Invalidate() { }
        public void SetWillNotDraw(bool willNotDraw) { WillNotDraw = willNotDraw; }
        public void GetDrawingRect(Graphics.Rect outRect) { outRect.Set(0, 0, Width, Height); }
        [Obsolete("deprecated")]
        public Graphics.Bitmap GetDrawingCache(bool autoScale) => Graphics.Bitmap.CreateBitmap(Width, Height, Graphics.Bitmap.Config.Argb8888);
        [Obsolete("deprecated")]
        public void SetBackgroundDrawable(Graphics.Drawables.Drawable background) { Background = background; }
        public void SetBackgroundResource(int resid) { Background = new Graphics.Drawables.Drawable { ResourceId = resid }; }

        /// <summary>
        /// In this stub, an id that no child has gets a new view of type T, made on the first call
        /// and kept. Android's FindViewById returns null for an id that no view in the tree has.
        /// </summary>
        public T FindViewById<T>(int id) where T : View
        {
            if (!mChildren.ContainsKey(id))
                mChildren[id] = Activator.CreateInstance<T>();
            return (T)mChildren[id];
        }

        public void SetOnClickListener(IOnClickListener l) { mOnClickListener = l; }

        public bool PerformClick()
        {
            mOnClickListener?.OnClick(this);
            Click?.Invoke(this, EventArgs.Empty);
            return mOnClickListener != null || Click != null;
        }

        public bool PerformLongClick()
        {
            var oArgs = new LongClickEventArgs(true);
            LongClick?.Invoke(this, oArgs);
            return LongClick != null && oArgs.Handled;
        }
    }

    public abstract class ViewGroup : View
    {
        protected ViewGroup() { }
        protected ViewGroup(Content.Context context) : base(context) { }
    }

    public class Window : Java.Lang.Object
    {
        public View DecorView { get; } = new View();

        public Window()
        {
            var oMetrics = new Util.DisplayMetrics();
            DecorView.Layout(0, 0, oMetrics.WidthPixels, oMetrics.HeightPixels);
        }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        /// <summary>
        /// This stub ignores the resource id, the root and the attach flag, and returns an empty
        /// view. Android inflates the layout resource into a view tree.
        /// </summary>
        public View Inflate(int resource, ViewGroup root, bool attachToRoot) => new View();
    }
}

namespace Android.Views.InputMethods
{
    public class InputMethodManager : Java.Lang.Object
    {
        /// <summary>
        /// This stub always returns false, as if no text field held the keyboard. On Android this
        /// is true while an editor is taking input.
        /// </summary>
        public bool IsAcceptingText => false;
    }
}

namespace Android.Animation
{
    public class StateListAnimator : Java.Lang.Object { }
}

namespace Android.Widget
{
    public class TextView : Views.View
    {
        public string Text { get; set; }
    }

    public class Button : TextView { }

    // Decodes nothing and shows no frames: keeps the file it is given and whether it plays (a missing file does not play),
    // and prints a line when it starts or stops. Nothing ends its playback by itself; Complete() (no member of the real one)
    // does what the file's end does.
    public class VideoView : Views.View
    {
        public VideoView(Content.Context context) : base(context) { }

        public event EventHandler Completion;

        public string VideoPath { get; private set; }
        public MediaController MediaController { get; private set; }
        public bool IsPlaying { get; private set; }

        public void SetVideoPath(string path) { VideoPath = path; IsPlaying = false; }
        public void SetMediaController(MediaController controller) { MediaController = controller; }

        public void Start()
        {
            IsPlaying = System.IO.File.Exists(VideoPath);
            Console.WriteLine("VideoView: " + (IsPlaying ? "plays " : "cannot play ") + VideoPath);
        }

        public void StopPlayback()
        {
            if (IsPlaying)
                Console.WriteLine("VideoView: stopped " + VideoPath);
            IsPlaying = false;
        }

        public void Complete()
        {
            IsPlaying = false;
            Completion?.Invoke(this, EventArgs.Empty);
        }
    }

    public class MediaController : Views.View
    {
        public MediaController(Content.Context context) : base(context) { }
        public void SetAnchorView(Views.View view) { }
    }

    public enum ToastLength { Short, Long }

    // Toasts print a line.
    public class Toast : Java.Lang.Object
    {
        string mText;
        public static Toast MakeText(Content.Context context, string text, [Runtime.GeneratedEnum] ToastLength duration) => new Toast { mText = text };
        public void Show() => Console.WriteLine("Toast: " + mText);
    }
}
