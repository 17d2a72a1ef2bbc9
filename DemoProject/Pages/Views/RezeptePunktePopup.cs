/*
 * Popup that offers 21 buttons, 0 to 20, and hands the chosen value to the open RezeptePage before
 * closing itself.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace DemoProject.Pages.Views
{
    /// <summary>
    /// Picks the points limit of the recipe filter, 0 to 20 as RezeptePage's picker lists them.
    /// </summary>
    public class RezeptePunktePopup : PopupPage
    {
        public RezeptePunktePopup()
        {
            var oGrid = new Grid { Padding = 20, BackgroundColor = Color.White };
            // Spans columns 0 to 6 of row 0 (left 0, right 7, top 0, bottom 1), the full width of
            // the buttons.
            oGrid.Children.Add(new Label { Text = "SmartPoints höchstens", Style = (Style)Application.Current.Resources["LabelLargeStyle"], HorizontalOptions = LayoutOptions.Center }, 0, 7, 0, 1);

            // Seven to a row, the 21 buttons fill rows 1 to 3; 15, for example, lands in column 15
            // % 7 = 1 of row 15 / 7 + 1 = 3.
            for (int i = 0; i <= 20; i++)
            {
                // A C# for loop shares one variable, so without this copy every handler would pass
                // 21, the value i ends with.
                int iPunkte = i;
                var oButton = new Button { Text = i.ToString(), Padding = 0, Style = (Style)Application.Current.Resources["ButtonSmallStyle"] };
                oButton.Clicked += async (sender, args) =>
                {
                    ((RezeptePage)ThisApp.CurrentApp.Navigation.GetPageByType(typeof(RezeptePage))).SetPunkte(iPunkte);
                    await ThisApp.CurrentApp.Navigation.PopPopup();
                };
                // Seven choices a row below the title.
                oGrid.Children.Add(oButton, i % 7, i / 7 + 1);
            }

            Content = new Frame { Content = oGrid, Margin = 20, Padding = 0, CornerRadius = 5, VerticalOptions = LayoutOptions.Center };
        }
    }
}
