using Xamarin.Forms;

namespace DemoProject.Controls
{
    /// <summary>
    /// Two tappable tab titles over two views. Normally the views are the carousel's two items, and
    /// swiping and tapping keep tab and position in step. With NoCarousel ("Retro") the carousel is
    /// hidden and only the active view is shown in the host layout. The colours and NoCarousel are
    /// static: SplashPage sets them once, login, save and logout set NoCarousel for the next bar.
    /// </summary>
    public class TabsBar : MainTabs
    {
        public static new Color BackgroundColor { get; set; }
        public static Color TextColor { get; set; }
        public static Color FooterColor { get; set; }
        public static Color ActiveColor { get; set; }
        public static Color InactiveColor { get; set; }
        public static bool NoCarousel { get; set; }

        private readonly Label[] mTitel = { new Label(), new Label() };
        private readonly BoxView[] mMarke = { new BoxView { HeightRequest = 3 }, new BoxView { HeightRequest = 3 } };
        private View[] mTabs;
        private Carousel mCarousel;
        private StackLayout mHost;
        private bool mNoCarousel;

        public TabsBar()
        {
            Grid oGrid = new Grid { BackgroundColor = BackgroundColor, ColumnSpacing = 0, RowSpacing = 0 };
            for (int i = 0; i < 2; i++)
            {
                int iTab = i;
                mTitel[i].Style = (Style)Application.Current.Resources["LabelMediumStyle"];
                mTitel[i].TextColor = TextColor;
                mTitel[i].HorizontalTextAlignment = TextAlignment.Center;
                mTitel[i].Padding = new Thickness(0, 10);
                TapGestureRecognizer oTap = new TapGestureRecognizer();
                oTap.Tapped += (sender, args) => ActivateTab(iTab);
                mTitel[i].GestureRecognizers.Add(oTap);
                oGrid.Children.Add(mTitel[i], i, 0);
                oGrid.Children.Add(mMarke[i], i, 1);
            }
            oGrid.Children.Add(new BoxView { Color = FooterColor, HeightRequest = 1 }, 0, 2, 2, 3);
            Content = oGrid;
        }

        /// <summary>
        /// The two views start as children of the page layout; they are taken out of it, since a view
        /// has one parent, and go into the carousel or, one at a time, into the host.
        /// </summary>
        public void Init2Ex(Carousel oCarousel, View oTab1, View oTab2, string sTab1, string sTab2, StackLayout oHost)
        {
            mCarousel = oCarousel;
            mHost = oHost;
            mNoCarousel = NoCarousel;
            mTabs = new[] { oTab1, oTab2 };
            mTitel[0].Text = sTab1;
            mTitel[1].Text = sTab2;
            foreach (View oTab in mTabs)
            {
                ((Layout<View>)oTab.Parent).Children.Remove(oTab);
            }
            mCarousel.IsVisible = !mNoCarousel;
            mHost.IsVisible = mNoCarousel;
            if (!mNoCarousel)
            {
                mCarousel.VerticalOptions = LayoutOptions.FillAndExpand;
                mCarousel.ItemsSource = mTabs;
                mCarousel.PositionChanged += (sender, args) => DrawTabs(args.CurrentPosition);
            }
            ActivateTab(0);
        }

        /// <summary>
        /// Callers pass true right after pushing the page ("damit man zurück navigieren kann") and false
        /// from within it; the second tab is activated either way.
        /// </summary>
        public override void ActivateTab2(bool bZurueck)
        {
            ActivateTab(1);
        }

        private void ActivateTab(int iTab)
        {
            if (mNoCarousel)
            {
                mHost.Children.Clear();
                mHost.Children.Add(mTabs[iTab]);
            }
            else
            {
                mCarousel.Position = iTab;
            }
            DrawTabs(iTab);
        }

        private void DrawTabs(int iTab)
        {
            for (int i = 0; i < 2; i++)
            {
                mMarke[i].Color = i == iTab ? ActiveColor : InactiveColor;
            }
        }
    }
}
