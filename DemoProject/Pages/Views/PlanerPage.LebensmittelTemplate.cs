/*
 * Builds, in code, the row shown for each food entry: a ViewCell whose horizontal StackLayout
 * holds a bound name label, three icon labels and three points labels. Each extra label starts
 * hidden and is revealed by a DataTrigger. The icons react to flags on the row's own data, while
 * the points labels react to the Farbe value of the element named xThis on the page. Styles and
 * sizes come from GetResource, which searches parentValues before the application resources.
 */
using System;
using Xamarin.Forms;

namespace DemoProject.Pages.Views
{
    public partial class PlanerPage : ContentView
    {
        private sealed partial class LebensmittelTemplate
        {
            internal object LoadDataTemplate()
            {
                var cell = new ViewCell();
                // The cast fails if the resource is not a double, and GetResource throws if the
                // key is missing entirely.
                cell.Height = (double)GetResource("ViewCellHeight");

                var stackLayout = new StackLayout
                {
                    Padding = new Thickness(5.0, 0.0, 5.0, 0.0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center
                };
                var tapGestureRecognizer = new TapGestureRecognizer();
                // The handler on root receives taps anywhere on the row layout, not only on the
                // name label.
                tapGestureRecognizer.Tapped += root.OnLebensmittelClicked;
                stackLayout.GestureRecognizers.Add(tapGestureRecognizer);

                var label = new Label
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    Style = (Style)GetResource("LabelMediumStyle"),
                    TextColor = Color.White
                };
                label.SetBinding(Label.TextProperty, "Name");
                stackLayout.Children.Add(label);

                // The first two icons are Transparent, so when their trigger fires they take up
                // width but show no glyph.
                stackLayout.Children.Add(CreateIconLabel("\uF19C", Color.Transparent, "Backend"));
                stackLayout.Children.Add(CreateIconLabel("\uF192", Color.Transparent, "Nuller"));
                stackLayout.Children.Add(CreateIconLabel("\uF2BD", Color.White, "SmartPoints"));

                // This is looked up once per cell, and the same object serves as the binding
                // source for all three points labels.
                var xThis = root.FindByName("xThis");
                stackLayout.Children.Add(CreatePointsLabel("PunkteG", xThis, "G"));
                stackLayout.Children.Add(CreatePointsLabel("PunkteB", xThis, "B"));
                stackLayout.Children.Add(CreatePointsLabel("PunkteL", xThis, "L"));

                cell.View = stackLayout;
                return cell;
            }

            private Label CreateIconLabel(string icon, Color textColor, string visibilityPath)
            {
                var iconLabel = new Label
                {
                    Margin = new Thickness(0.0, 0.0, 0.0, 3.0),
                    FontFamily = (OnPlatform<string>)GetResource("FontAwesomeSolid"),
                    FontSize = 12.0,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    IsVisible = false,
                    Text = icon,
                    TextColor = textColor,
                    VerticalOptions = LayoutOptions.End
                };
                // The trigger fires when the bound value matches "true"; otherwise IsVisible keeps
                // its initial false.
                iconLabel.Triggers.Add(CreateVisibilityTrigger(new Binding(visibilityPath), "true"));
                return iconLabel;
            }

            private Label CreatePointsLabel(string pointsPath, object xThis, string farbe)
            {
                var pointsLabel = new Label
                {
                    HorizontalTextAlignment = TextAlignment.End,
                    IsVisible = false,
                    Style = (Style)GetResource("LabelMediumStyle"),
                    TextColor = Color.White,
                    WidthRequest = 35.0
                };
                // The format gives one decimal place with group separators; for example, 1234.56
                // shows as 1,234.6 under a culture that uses those separators.
                pointsLabel.SetBinding(Label.TextProperty, new Binding(pointsPath, stringFormat: "{0:#,0.0}"));
                // The source is xThis rather than the row item, so every row switches together,
                // and only the label whose farbe (G, B or L) equals Farbe is shown.
                pointsLabel.Triggers.Add(CreateVisibilityTrigger(new Binding("Farbe", source: xThis), farbe));
                return pointsLabel;
            }

            private static DataTrigger CreateVisibilityTrigger(BindingBase binding, string value)
            {
                var trigger = new DataTrigger(typeof(Label))
                {
                    Binding = binding,
                    Value = value
                };
                // IsVisible is true only while the condition holds; when it stops holding, the
                // trigger restores the label's false value.
                trigger.Setters.Add(new Setter
                {
                    Property = VisualElement.IsVisibleProperty,
                    Value = true
                });
                return trigger;
            }

            private object GetResource(string key)
            {
                if (parentValues != null)
                {
                    // The first match wins, so earlier entries in parentValues take precedence
                    // over later ones and over application resources.
                    foreach (var parent in parentValues)
                    {
                        if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                        {
                            return value;
                        }
                    }
                }
                if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                {
                    return appValue;
                }
                // Reached when neither source has the key, including when parentValues and
                // Application.Current are both null.
                throw new InvalidOperationException($"StaticResource not found for key {key}");
            }
        }
    }
}
