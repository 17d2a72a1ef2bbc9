/*
 * Badge is a small view that shows a colored circle with a text label and re-raises label clicks
 * as its own OnClicked event. CircleColor, Text and TextColor are each a bindable property whose
 * change callback calls the matching CLR setter. That setter stores the value, keeps a private
 * copy and pushes it into the named XAML child, xCircle or xLabel. SetValue raises no change
 * callback when the new value equals the old one, so the round trip between callback and setter
 * stops after one pass.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DemoProject.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Badge : ContentView
    {
        /// <summary>
        /// Raised when the label reports a click. It receives the label's sender, not the Badge.
        /// </summary>
        public event EventHandler OnClicked;

        public Badge()
        {
            // Must run before any property setter, because the setters write to xCircle and
            // xLabel, which this call creates.
            InitializeComponent();
        }

        /// <summary>
        /// Defaults to transparent, so the circle stays invisible until a color is bound or set.
        /// </summary>
        public static readonly BindableProperty CircleColorProperty = BindableProperty.Create("CircleColor", typeof(Color), typeof(Badge), Color.Transparent, BindingMode.TwoWay, null,
        (bindable, oldvalue, newvalue) =>
        {
            Badge control = (Badge)bindable;
            control.CircleColor = (Color)newvalue;
        });
        private Color mCircleColor;
        public Color CircleColor
        {
            get { return (Color)GetValue(CircleColorProperty); }
            set
            {
                SetValue(CircleColorProperty, value);
                mCircleColor = value;
                xCircle.FillColor = mCircleColor;
            }
        }

        /// <summary>
        /// Defaults to an empty string, so the label starts blank.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create("Text", typeof(string), typeof(Badge), "", BindingMode.TwoWay, null,
        (bindable, oldvalue, newvalue) =>
        {
            Badge control = (Badge)bindable;
            control.Text = (string)newvalue;
        });
        private string mText;
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set
            {
                SetValue(TextProperty, value);
                mText = value;
                xLabel.Text = mText;
            }
        }

        public static readonly BindableProperty TextColorProperty = BindableProperty.Create("TextColor", typeof(Color), typeof(Badge), Color.Transparent, BindingMode.TwoWay, null,
        (bindable, oldvalue, newvalue) =>
        {
            Badge control = (Badge)bindable;
            control.TextColor = (Color)newvalue;
        });
        private Color mTextColor;
        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set
            {
                SetValue(TextColorProperty, value);
                mTextColor = value;
                xLabel.TextColor = mTextColor;
            }
        }

        /// <summary>
        /// Forwards the click unchanged; when no handler is attached, nothing happens.
        /// </summary>
        private void OnLabelClicked(object sender, EventArgs args)
        {
            if (OnClicked != null)
            {
                OnClicked(sender, args);
            }
        }
    }
}
