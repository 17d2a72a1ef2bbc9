/*
 * Builds the list-row template that shows a category, minutes and points side by side, resolving
 * the row height and label style by key. The lookup walks up from this view through its parents,
 * then falls back to the application resources, and throws if no level holds the key.
 */
using System.Collections.Generic;

using Xamarin.Forms;

namespace DemoProject.Pages.Views
{
    public partial class PlanerPage : ContentView
    {
        private DataTemplate CreateKategorieTemplate()
        {
            // The factory runs for each created row, so every row gets its own cell and labels,
            // and the resources are looked up again each time.
            return new DataTemplate(() =>
            {
                // The resource is unboxed straight to double, so it must hold a double or the cast
                // throws.
                var cell = new ViewCell
                {
                    Height = (double)FindResource("ViewCellHeight")
                };

                var layout = new StackLayout
                {
                    Padding = new Thickness(5),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center
                };

                var kategorieLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Style = (Style)FindResource("LabelMediumStyle")
                };
                kategorieLabel.SetBinding(Label.TextProperty, "KategorieEx");
                layout.Children.Add(kategorieLabel);

                var minutenLabel = new Label
                {
                    Style = (Style)FindResource("LabelMediumStyle")
                };
                minutenLabel.SetBinding(Label.TextProperty, "Minuten");
                layout.Children.Add(minutenLabel);

                var punkteLabel = new Label
                {
                    HorizontalTextAlignment = TextAlignment.End,
                    Style = (Style)FindResource("LabelMediumStyle")
                };
                // In an English culture, 1234.56 shows as "1,234.6" and 0 as "0.0".
                punkteLabel.SetBinding(Label.TextProperty, new Binding("Punkte", stringFormat: "{0:#,0.0}"));
                // The fixed width keeps the points column aligned across rows while the category
                // label takes the remaining space.
                punkteLabel.WidthRequest = 50d;
                layout.Children.Add(punkteLabel);

                cell.View = layout;
                return cell;
            });
        }

        private object FindResource(string key)
        {
            Element element = this;
            while (element != null)
            {
                // The nearest level wins, so a key defined here shadows the same key in a parent;
                // parents that are not visual elements are skipped but the climb continues.
                if (element is VisualElement visual && visual.Resources != null && visual.Resources.TryGetValue(key, out var value))
                {
                    return value;
                }
                element = element.Parent;
            }

            // When there is no current application, the lookup falls through to the exception.
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue))
            {
                return appValue;
            }

            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }
    }
}
