/*
 * Builds the app's resource dictionary in code: value converters, colors, per-platform font names,
 * bookmark glyph icons, and implicit and keyed styles.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace DemoProject
{
    /// <summary>
    /// Resources used in the App container
    /// </summary>
    public partial class ThisApp : Application
    {
        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();
            Resources = resources;

            resources.Add("InverseBool", new global::DemoProject.Converters.InverseBool());
            resources.Add("IsNullOrEmpty", new global::DemoProject.Converters.IsNullOrEmpty());
            resources.Add("IsNotNullOrEmpty", new global::DemoProject.Converters.IsNotNullOrEmpty());
            resources.Add("IsNull", new global::DemoProject.Converters.IsNull());
            resources.Add("IsNotNull", new global::DemoProject.Converters.IsNotNull());
            resources.Add("String2Color", new global::DemoProject.Converters.String2Color());

            resources.Add("GreenColor", new Color(0, 0.458823529411765, 0.419607843137255, 1));
            resources.Add("BlueColor", new Color(0.0470588235294118, 0.423529411764706, 0.807843137254902, 1));
            resources.Add("LilaColor", new Color(0.509803921568628, 0.129411764705882, 0.4, 1));
            resources.Add("HeaderBackgroundColor", new Color(0, 0.0196078431372549, 0.525490196078431, 1));
            var buttonBackgroundColor = new Color(0, 0.0196078431372549, 0.525490196078431, 1);
            resources.Add("ButtonBackgroundColor", buttonBackgroundColor);
            resources.Add("TabsBarBackgroundColor", new Color(0.823529411764706, 0.827450980392157, 0.835294117647059, 1));
            resources.Add("ViewCellHeight", 35d);

            var national2Regular = new OnPlatform<string>();
            national2Regular.Platforms.Add(CreateOn("Android", "National2_Regular.otf#National 2"));
            national2Regular.Platforms.Add(CreateOn("iOS", "National2-Regular"));
            resources.Add("National2Regular", national2Regular);

            var national2RegularItalic = new OnPlatform<string>();
            national2RegularItalic.Platforms.Add(CreateOn("Android", "National2_RegularItalic.otf#National 2"));
            national2RegularItalic.Platforms.Add(CreateOn("iOS", "National2-RegularItalic"));
            resources.Add("National2RegularItalic", national2RegularItalic);

            var national2Medium = new OnPlatform<string>();
            national2Medium.Platforms.Add(CreateOn("Android", "National2_Medium.otf#National 2"));
            national2Medium.Platforms.Add(CreateOn("iOS", "National2-Medium"));
            resources.Add("National2Medium", national2Medium);

            var national2MediumItalic = new OnPlatform<string>();
            national2MediumItalic.Platforms.Add(CreateOn("Android", "National2_MediumItalic.otf#National 2"));
            national2MediumItalic.Platforms.Add(CreateOn("iOS", "National2-MediumItalic"));
            resources.Add("National2MediumItalic", national2MediumItalic);

            var fontAwesomeRegular = new OnPlatform<string>();
            fontAwesomeRegular.Platforms.Add(CreateOn("Android", "FontAwesome5Regular.otf#Regular"));
            fontAwesomeRegular.Platforms.Add(CreateOn("iOS", "FontAwesome5Free-Regular"));
            fontAwesomeRegular.Platforms.Add(CreateOn("UWP", "/Assets/FontAwesome5Regular.otf#Font Awesome 5 Free"));
            resources.Add("FontAwesomeRegular", fontAwesomeRegular);

            var fontAwesomeSolid = new OnPlatform<string>();
            fontAwesomeSolid.Platforms.Add(CreateOn("Android", "FontAwesome5Solid.otf#Regular"));
            fontAwesomeSolid.Platforms.Add(CreateOn("iOS", "FontAwesome5Free-Solid"));
            fontAwesomeSolid.Platforms.Add(CreateOn("UWP", "/Assets/FontAwesome5Solid.otf#Font Awesome 5 Free"));
            resources.Add("FontAwesomeSolid", fontAwesomeSolid);

            var bookmarkActive = new FontImageSource();
            bookmarkActive.FontFamily = fontAwesomeSolid;
            bookmarkActive.SetValue(FontImageSource.GlyphProperty, "\uF02E");
            bookmarkActive.SetValue(FontImageSource.SizeProperty, 26d);
            bookmarkActive.SetValue(FontImageSource.ColorProperty, Color.Black);
            resources.Add("xBookmarkActive", bookmarkActive);

            var bookmarkInactive = new FontImageSource();
            bookmarkInactive.FontFamily = fontAwesomeRegular;
            bookmarkInactive.SetValue(FontImageSource.GlyphProperty, "\uF02E");
            bookmarkInactive.SetValue(FontImageSource.SizeProperty, 26d);
            bookmarkInactive.SetValue(FontImageSource.ColorProperty, Color.Black);
            resources.Add("xBookmarkInactive", bookmarkInactive);

            var frameStyle = new Style(typeof(Frame));
            frameStyle.Setters.Add(new Setter { Property = Frame.HasShadowProperty, Value = false });
            resources.Add(frameStyle);

            var labelStyle = new Style(typeof(Label));
            labelStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent });
            labelStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = national2Regular });
            labelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.Black });
            labelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) });
            resources.Add(labelStyle);

            var entryStyle = new Style(typeof(Entry));
            entryStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White });
            entryStyle.Setters.Add(new Setter { Property = Entry.FontFamilyProperty, Value = national2Regular });
            entryStyle.Setters.Add(new Setter { Property = Entry.TextColorProperty, Value = Color.Black });
            entryStyle.Setters.Add(new Setter { Property = Entry.PlaceholderColorProperty, Value = Color.LightGray });
            entryStyle.Setters.Add(new Setter { Property = Entry.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Medium, typeof(Entry)) });
            resources.Add(entryStyle);

            var editorStyle = new Style(typeof(Editor));
            editorStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White });
            editorStyle.Setters.Add(new Setter { Property = Editor.FontFamilyProperty, Value = national2Regular });
            editorStyle.Setters.Add(new Setter { Property = Editor.TextColorProperty, Value = Color.Black });
            editorStyle.Setters.Add(new Setter { Property = Editor.PlaceholderColorProperty, Value = Color.LightGray });
            editorStyle.Setters.Add(new Setter { Property = Editor.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Medium, typeof(Editor)) });
            resources.Add(editorStyle);

            var spanStyle = new Style(typeof(Span));
            var boldItalicTrigger = new Trigger(typeof(Span));
            boldItalicTrigger.Property = Span.FontAttributesProperty;
            boldItalicTrigger.Value = "Bold, Italic";
            boldItalicTrigger.Setters.Add(new Setter { Property = Span.FontFamilyProperty, Value = national2MediumItalic });
            spanStyle.Triggers.Add(boldItalicTrigger);
            spanStyle.Setters.Add(new Setter { Property = Span.FontFamilyProperty, Value = national2Regular });
            resources.Add(spanStyle);

            var buttonStyle = new Style(typeof(Button));
            buttonStyle.Setters.Add(new Setter { Property = Button.FontFamilyProperty, Value = national2Regular });
            resources.Add(buttonStyle);

            var listViewStyle = new Style(typeof(ListView));
            listViewStyle.Setters.Add(new Setter { Property = ListView.SeparatorVisibilityProperty, Value = SeparatorVisibility.None });
            listViewStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent });
            resources.Add(listViewStyle);

            var pickerStyle = new Style(typeof(Picker));
            pickerStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White });
            pickerStyle.Setters.Add(new Setter { Property = Picker.FontFamilyProperty, Value = national2Regular });
            pickerStyle.Setters.Add(new Setter { Property = Picker.TextColorProperty, Value = Color.Black });
            pickerStyle.Setters.Add(new Setter { Property = Picker.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Medium, typeof(Picker)) });
            resources.Add(pickerStyle);

            var datePickerStyle = new Style(typeof(DatePicker));
            datePickerStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White });
            datePickerStyle.Setters.Add(new Setter { Property = DatePicker.FontFamilyProperty, Value = national2Regular });
            datePickerStyle.Setters.Add(new Setter { Property = DatePicker.TextColorProperty, Value = Color.Black });
            datePickerStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0, 0, 0, 0) });
            datePickerStyle.Setters.Add(new Setter { Property = DatePicker.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Medium, typeof(DatePicker)) });
            resources.Add(datePickerStyle);

            var pageStyle = new Style(typeof(ContentPage));
            pageStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White });
            resources.Add("PageStyle", pageStyle);

            var labelVerySmallStyle = new Style(typeof(Label));
            labelVerySmallStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = national2Regular });
            labelVerySmallStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.Black });
            labelVerySmallStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 10d });
            resources.Add("LabelVerySmallStyle", labelVerySmallStyle);

            var labelSmallStyle = new Style(typeof(Label));
            labelSmallStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = national2Regular });
            labelSmallStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.Black });
            labelSmallStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Small, typeof(Label)) });
            resources.Add("LabelSmallStyle", labelSmallStyle);

            var labelMediumStyle = new Style(typeof(Label));
            labelMediumStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = national2Regular });
            labelMediumStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.Black });
            labelMediumStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) });
            resources.Add("LabelMediumStyle", labelMediumStyle);

            var labelLargeStyle = new Style(typeof(Label));
            labelLargeStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = national2Regular });
            labelLargeStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.Black });
            labelLargeStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Large, typeof(Label)) });
            resources.Add("LabelLargeStyle", labelLargeStyle);

            var datePickerMediumStyle = new Style(typeof(DatePicker));
            datePickerMediumStyle.Setters.Add(new Setter { Property = DatePicker.FontFamilyProperty, Value = national2Regular });
            datePickerMediumStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White });
            resources.Add("DatePickerMediumStyle", datePickerMediumStyle);

            var datePickerSmallStyle = new Style(typeof(DatePicker));
            datePickerSmallStyle.Setters.Add(new Setter { Property = DatePicker.FontFamilyProperty, Value = national2Regular });
            datePickerSmallStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White });
            resources.Add("DatePickerSmallStyle", datePickerSmallStyle);

            var entryMediumStyle = new Style(typeof(Entry));
            entryMediumStyle.Setters.Add(new Setter { Property = Entry.FontFamilyProperty, Value = national2Regular });
            entryMediumStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 35d });
            entryMediumStyle.Setters.Add(new Setter { Property = Entry.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Medium, typeof(Entry)) });
            resources.Add("EntryMediumStyle", entryMediumStyle);

            var editorMediumStyle = new Style(typeof(Editor));
            editorMediumStyle.Setters.Add(new Setter { Property = Editor.FontFamilyProperty, Value = national2Regular });
            editorMediumStyle.Setters.Add(new Setter { Property = Editor.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Medium, typeof(Editor)) });
            resources.Add("EditorMediumStyle", editorMediumStyle);

            var namedButtonStyle = new Style(typeof(Button));
            namedButtonStyle.Setters.Add(new Setter { Property = Button.FontFamilyProperty, Value = national2Regular });
            namedButtonStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = buttonBackgroundColor });
            namedButtonStyle.Setters.Add(new Setter { Property = Button.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Small, typeof(Button)) });
            namedButtonStyle.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = Color.White });
            namedButtonStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 50d });
            namedButtonStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center });
            resources.Add("ButtonStyle", namedButtonStyle);

            var smallButtonHeight = new OnPlatform<double>();
            smallButtonHeight.Platforms.Add(CreateOn("Android", 30d));
            smallButtonHeight.Platforms.Add(CreateOn("iOS", 30d));

            var buttonSmallStyle = new Style(typeof(Button));
            buttonSmallStyle.Setters.Add(new Setter { Property = Button.FontFamilyProperty, Value = national2Regular });
            buttonSmallStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = buttonBackgroundColor });
            buttonSmallStyle.Setters.Add(new Setter { Property = Button.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Small, typeof(Button)) });
            buttonSmallStyle.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = Color.White });
            buttonSmallStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = smallButtonHeight });
            buttonSmallStyle.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 35d });
            buttonSmallStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center });
            resources.Add("ButtonSmallStyle", buttonSmallStyle);

            var progressBarStyle = new Style(typeof(ProgressBar));
            progressBarStyle.Setters.Add(new Setter { Property = ProgressBar.ProgressColorProperty, Value = buttonBackgroundColor });
            resources.Add(progressBarStyle);
        }

        /// <summary>
        /// Wraps one value for one platform name; each OnPlatform entry above is built through it.
        /// </summary>
        private static On CreateOn(string platform, object value)
        {
            return new On
            {
                Platform = new List<string>(1) { platform },
                Value = value
            };
        }
    }
}
