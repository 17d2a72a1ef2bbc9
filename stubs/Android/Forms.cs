// Stand-in for Xamarin.Forms' Android platform (Xamarin.Forms.Platform.Android.dll and the AppLinks package; only what the
// Android head calls); not the real thing. Forms.Init installs the headless platform (Headless/), LoadApplication starts the app there.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Android.Content;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        static string[] mFlags = new string[0];
        static Context mContext;

        [Obsolete("Context is obsolete as of version 2.5. Please use a local context instead.")]
        public static Context Context => mContext;

        public static void SetFlags(params string[] flags) { mFlags = flags; }

        public static void Init(Context activity, global::Android.OS.Bundle bundle)
        {
            mContext = activity;
            // The app's personal folder ($HOME/Documents here) exists on a phone.
            System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal, System.Environment.SpecialFolderOption.Create);
            Headless.HeadlessPlatform.Init();
            Device.SetFlags(mFlags);
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::AndroidX.AppCompat.App.AppCompatActivity
    {
        /// <summary>
        /// This stub starts the app on the headless platform and sets no content view.
        /// Xamarin.Forms' LoadApplication instead builds the native views of the main page inside
        /// the activity.
        /// </summary>
        protected void LoadApplication(Application application) => Headless.HeadlessPlatform.Start(application);

        // The back key goes to the shown page; if it does not handle it, the activity finishes.
        public override void OnBackPressed()
        {
            if (!(Application.Current?.MainPage?.SendBackButtonPressed() ?? false))
                base.OnBackPressed();
        }
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement) { OldElement = oldElement; NewElement = newElement; }
        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public interface IVisualElementRenderer : IRegisterable, IDisposable
    {
        VisualElement Element { get; }
        global::Android.Views.View View { get; }
        void SetElement(VisualElement element);
    }

    public static class Platform
    {
        static readonly BindableProperty RendererProperty = BindableProperty.CreateAttached("Renderer", typeof(IVisualElementRenderer), typeof(Platform), null);

        // The renderer registered (ExportRenderer) for the element's type, with the element set; null if none is registered.
        public static IVisualElementRenderer CreateRendererWithContext(VisualElement element, Context context)
        {
            // This stub returns null when no renderer is registered for the element's type.
            // Xamarin.Forms' Android platform falls back to a default renderer in that case.
            var oRenderer = Registrar.Registered.GetHandlerForObject<IVisualElementRenderer>(element, context);
            oRenderer?.SetElement(element);
            return oRenderer;
        }

        // The renderer the platform keeps for a shown element.
        public static IVisualElementRenderer GetRenderer(VisualElement bindable) => (IVisualElementRenderer)bindable.GetValue(RendererProperty);
        public static void SetRenderer(VisualElement bindable, IVisualElementRenderer value) => bindable.SetValue(RendererProperty, value);
    }

    // The renderer is the native view group; its size follows the element's (in pixels), and effects attach to it.
    public abstract class VisualElementRenderer<TElement> : global::Android.Views.ViewGroup, IVisualElementRenderer, IEffectControlProvider where TElement : VisualElement
    {
        protected VisualElementRenderer() { }
        protected VisualElementRenderer(Context context) : base(context) { }

        public TElement Element { get; private set; }
        public global::Android.Views.ViewGroup ViewGroup => this;
        VisualElement IVisualElementRenderer.Element => Element;
        global::Android.Views.View IVisualElementRenderer.View => this;
        void IVisualElementRenderer.SetElement(VisualElement element) => SetElement((TElement)element);
        internal virtual global::Android.Views.View ControlView => null;

        public void SetElement(TElement element)
        {
            var oOld = Element;
            if (oOld != null)
                oOld.PropertyChanged -= OnElementPropertyChanged;
            Element = element;
            OnElementChanged(new ElementChangedEventArgs<TElement>(oOld, element));
            if (element == null)
                return;
            element.PropertyChanged += OnElementPropertyChanged;
            UpdateSize();
            ((IElementController)element).EffectControlProvider = this;
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) { }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == VisualElement.WidthProperty.PropertyName || e.PropertyName == VisualElement.HeightProperty.PropertyName)
                UpdateSize();
        }

        void UpdateSize()
        {
            var oMetrics = new global::Android.Util.DisplayMetrics();
            Layout(0, 0, (int)Math.Max(0, Element.Width * oMetrics.Density), (int)Math.Max(0, Element.Height * oMetrics.Density));
        }

        // A disposed renderer no longer follows its element.
        protected override void Dispose(bool disposing)
        {
            if (disposing && Element != null)
            {
                Element.PropertyChanged -= OnElementPropertyChanged;
                if (Platform.GetRenderer(Element) == this)
                    Platform.SetRenderer(Element, null);
            }
            base.Dispose(disposing);
        }

        void IEffectControlProvider.RegisterEffect(Effect effect)
        {
            if (effect is PlatformEffect oEffect)
            {
                oEffect.SetContainer(this);
                oEffect.SetControl(ControlView);
            }
        }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : Xamarin.Forms.View where TNativeView : global::Android.Views.View
    {
        protected ViewRenderer() { }
        protected ViewRenderer(Context context) : base(context) { }

        public TNativeView Control { get; private set; }
        internal override global::Android.Views.View ControlView => Control;
        protected void SetNativeControl(TNativeView control) { Control = control; }
    }

    // A click on the native button is a click on the element.
    public class ButtonRenderer : ViewRenderer<Button, global::Android.Widget.Button>, global::Android.Views.View.IOnClickListener
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);
            if (Control == null && e.NewElement != null)
            {
                SetNativeControl(new global::Android.Widget.Button());
                Control.SetOnClickListener(this);
            }
            if (e.NewElement != null)
                Control.Text = e.NewElement.Text;
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == Button.TextProperty.PropertyName)
                Control.Text = Element.Text;
        }

        void global::Android.Views.View.IOnClickListener.OnClick(global::Android.Views.View v) => Element?.SendClicked();
    }

    public class BoxRenderer : VisualElementRenderer<BoxView> { }

    public abstract class PlatformEffect : PlatformEffect<global::Android.Views.ViewGroup, global::Android.Views.View> { }

    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Color self) => new global::Android.Graphics.Color((int)(self.R * 255), (int)(self.G * 255), (int)(self.B * 255), (int)(self.A * 255));
    }
}

namespace Xamarin.Forms.Platform.Android.AppLinks
{
    public static class AndroidAppLinks
    {
        public static void Init(global::Android.App.Activity activity) { }
    }
}
