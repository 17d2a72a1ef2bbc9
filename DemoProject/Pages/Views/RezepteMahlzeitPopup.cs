using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace DemoProject.Pages.Views
{
    /// <summary>
    /// Picks the meal time of the recipe filter. The choices follow RezeptePage's picker, so the
    /// index of the tapped one is the picker index (0 Frühstück to 4 Snacks).
    /// </summary>
    public class RezepteMahlzeitPopup : PopupPage
    {
        public RezepteMahlzeitPopup()
        {
            var oStack = new StackLayout { Padding = 20, BackgroundColor = Color.White };
            oStack.Children.Add(new Label { Text = "Mahlzeit", Style = (Style)Application.Current.Resources["LabelLargeStyle"], HorizontalOptions = LayoutOptions.Center });

            string[] aMahlzeiten = { "Frühstück", "Mittagessen", "Abendessen", "Desserts", "Snacks" };
            for (int i = 0; i < aMahlzeiten.Length; i++)
            {
                int iMahlzeit = i;
                var oButton = new Button { Text = aMahlzeiten[i], WidthRequest = 250, Style = (Style)Application.Current.Resources["ButtonStyle"] };
                oButton.Clicked += async (sender, args) =>
                {
                    ((RezeptePage)ThisApp.CurrentApp.Navigation.GetPageByType(typeof(RezeptePage))).SetMahlzeit(iMahlzeit);
                    await ThisApp.CurrentApp.Navigation.PopPopup();
                };
                oStack.Children.Add(oButton);
            }

            Content = new Frame { Content = oStack, Margin = 40, Padding = 0, CornerRadius = 5, VerticalOptions = LayoutOptions.Center };
        }
    }
}
