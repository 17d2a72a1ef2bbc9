/*
 * Builds, in code, the list cell for one item: a horizontal row holding the item's name, a group
 * of small icon labels shown or hidden by bindings to its Backend, Nuller and SmartPoints values,
 * and its formatted Punkte value. LoadDataTemplate assembles the row, while CreateIconLabel and
 * CreateFlagTrigger make icons that start hidden until a trigger sets IsVisible to true. Styles,
 * the cell height and the icon font all come from FindResource.
 */
namespace DemoProject.Pages.Views {
    using System.Collections.Generic;
    using Xamarin.Forms;

    public partial class PlanerPage : ContentView {
        private sealed partial class EssenTemplate {
            internal object LoadDataTemplate() {
                var cell = new ViewCell();
                // The cast throws if the resource holds something other than a double.
                cell.Height = (double)FindResource("ViewCellHeight");

                var row = new StackLayout {
                    Padding = new Thickness(5.0, 0.0, 5.0, 0.0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center
                };

                var nameLabel = new Label {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    Style = (Style)FindResource("LabelMediumStyle")
                };
                nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
                row.Children.Add(nameLabel);

                // A MultiTrigger fires only when every condition matches, so this icon shows only
                // when all three values bind to "false".
                var noFlagTrigger = new MultiTrigger(typeof(Label));
                noFlagTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("Backend"), Value = "false" });
                noFlagTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("Nuller"), Value = "false" });
                noFlagTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("SmartPoints"), Value = "false" });
                noFlagTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
                row.Children.Add(CreateIconLabel("\uF19C", Color.Transparent, noFlagTrigger));

                // Each flag has its own label, so when several flags are "true", several icons
                // show side by side.
                row.Children.Add(CreateIconLabel("\uF19C", Color.Transparent, CreateFlagTrigger("Backend")));
                row.Children.Add(CreateIconLabel("\uF192", Color.Transparent, CreateFlagTrigger("Nuller")));
                row.Children.Add(CreateIconLabel("\uF2BD", Color.Black, CreateFlagTrigger("SmartPoints")));

                var pointsLabel = new Label {
                    HorizontalOptions = LayoutOptions.End,
                    HorizontalTextAlignment = TextAlignment.End,
                    Style = (Style)FindResource("LabelMediumStyle"),
                    WidthRequest = 35.0
                };
                // The format groups thousands and keeps one decimal, so 1234.56 shows as "1,234.6"
                // and 0 as "0.0", with separators taken from the current culture.
                pointsLabel.SetBinding(Label.TextProperty, new Binding("Punkte", stringFormat: "{0:#,0.0}"));
                row.Children.Add(pointsLabel);

                cell.View = row;
                return cell;
            }

            /// <summary>
            /// The label is created hidden, so the trigger alone decides visibility. When the
            /// trigger's condition stops matching, the setter is undone and the label hides again.
            /// </summary>
            private Label CreateIconLabel(string icon, Color textColor, TriggerBase trigger) {
                var label = new Label {
                    Margin = new Thickness(0.0, 0.0, 0.0, 3.0),
                    FontFamily = (OnPlatform<string>)FindResource("FontAwesomeSolid"),
                    FontSize = 12.0,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    IsVisible = false,
                    Text = icon,
                    TextColor = textColor,
                    VerticalOptions = LayoutOptions.End
                };
                label.Triggers.Add(trigger);
                return label;
            }

            /// <summary>
            /// The value is compared with the string "true", and only a match makes the label
            /// visible.
            /// </summary>
            private static DataTrigger CreateFlagTrigger(string path) {
                var trigger = new DataTrigger(typeof(Label)) {
                    Binding = new Binding(path),
                    Value = "true"
                };
                trigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
                return trigger;
            }

            private object FindResource(string key) {
                if (parentValues != null) {
                    // Parents are searched in order and the first match wins. Each parent is
                    // checked as a VisualElement and then as an Application.
                    foreach (object parent in parentValues) {
                        if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out object elementValue))
                            return elementValue;
                        if (parent is Application parentApplication && parentApplication.Resources != null && parentApplication.Resources.TryGetValue(key, out object parentAppValue))
                            return parentAppValue;
                    }
                }
                // This fallback is also the only lookup when parentValues is null.
                Application application = Application.Current;
                if (application != null && application.Resources != null && application.Resources.TryGetValue(key, out object appValue))
                    return appValue;
                // This is reached when no source has the key, for example when no
                // Application.Current exists.
                throw new KeyNotFoundException("StaticResource not found for key " + key);
            }
        }
    }
}
