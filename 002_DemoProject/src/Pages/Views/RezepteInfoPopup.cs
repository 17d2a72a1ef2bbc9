using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace DemoProject.Pages.Views
{
    /// <summary>
    /// Explains the filter bar of RezeptePage.
    /// </summary>
    public class RezepteInfoPopup : PopupPage
    {
        public RezepteInfoPopup()
        {
            var oStack = new StackLayout { Padding = 20, BackgroundColor = Color.White };
            oStack.Children.Add(new Label { Text = "Filter", Style = (Style)Application.Current.Resources["LabelLargeStyle"], HorizontalOptions = LayoutOptions.Center });

            string[] aTexte =
            {
                "Mahlzeit: nur Rezepte für Frühstück, Mittagessen, Abendessen, Desserts oder Snacks.",
                "SP: nur Rezepte mit höchstens so vielen SmartPoints.",
                "Lesezeichen: nur deine Favoriten. Ein Rezept merkst du dir mit dem Lesezeichen am Rezept.",
                "Vegetarisch, vegan, glutenfrei, laktosefrei, nussfrei: nur Rezepte, die das sind. Mehrere Symbole gelten zusammen.",
                "Suche: nur Rezepte, deren Name den Text enthält.",
                "x: alle Filter zurücksetzen."
            };
            foreach (string sText in aTexte)
            {
                oStack.Children.Add(new Label { Text = sText, Style = (Style)Application.Current.Resources["LabelMediumStyle"] });
            }

            var oButton = new Button { Text = "OK", Style = (Style)Application.Current.Resources["ButtonStyle"] };
            oButton.Clicked += async (sender, args) => await ThisApp.CurrentApp.Navigation.PopPopup();
            oStack.Children.Add(oButton);

            Content = new Frame { Content = oStack, Margin = 20, Padding = 0, CornerRadius = 5, VerticalOptions = LayoutOptions.Center };
        }
    }
}
