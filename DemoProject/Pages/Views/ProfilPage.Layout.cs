/*
 * Holds the named controls of the profile page, which InitializeComponent creates in code and
 * stacks into one root layout: tab bar, carousel, settings grid, and the sign-in and signed-in
 * panels. Each field stays null until InitializeComponent has run.
 */
using System;

using DemoProject.Controls;

using Xamarin.Forms;

namespace DemoProject.Pages.Views
{
    public partial class ProfilPage : ContentView
	{
        /// <summary>
        /// Lets bindings built in code name the page as their source, as the FarbeEx binding does.
        /// </summary>
        private ProfilPage xThis;
        private TabsBar xTabsBar;
        private Carousel xCarousel;
        private StackLayout xStackLayout;
        private NumericEntry xStartgewicht;
        private NumericEntry xWunschgewicht;
        private Label xWochenstart;
        private NumericEntry xTagespunkte;
        private NumericEntry xWochenpunkte;
        private Label xEmailProfil;
        private ContentView xEinstellungen;
        private StackLayout xAnmelden;
        private EntryEx xEmail;
        private EntryEx xPassword;
        private StackLayout xAbmelden;
        private Label xTimestamp;
        private Image xBild;
        private Label xName;
        private Label xGeburt;
        private Label xAktualisierung;
        private Label xSicherung;
        private ContentView xStatus;

        #region Initialisierungen
        /// <summary>
        /// Builds the view tree in code; the farbe frame and icon share grid cell 0,1 and both taps
        /// route to OnFarbeClicked so either surface opens it.
        /// </summary>
        private void InitializeComponent()
        {
            Style StaticStyle(string key) => (Style)Application.Current.Resources[key];

            Label CreateGridLabel(string text, int row, LayoutOptions horizontalOptions)
            {
                var label = new Label
                {
                    HorizontalOptions = horizontalOptions,
                    Style = StaticStyle("LabelMediumStyle"),
                    Text = text,
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetRow(label, row);
                Grid.SetColumn(label, 0);
                return label;
            }

            NumericEntry CreateNumericEntry(int row)
            {
                var entry = new NumericEntry
                {
                    HorizontalOptions = LayoutOptions.End,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Keyboard = Keyboard.Numeric,
                    Style = StaticStyle("EntryMediumStyle"),
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 100
                };
                Grid.SetRow(entry, row);
                Grid.SetColumn(entry, 1);
                return entry;
            }

            Button CreateButton(string text, EventHandler clicked)
            {
                var button = new Button
                {
                    Style = StaticStyle("ButtonStyle"),
                    Text = text,
                    WidthRequest = 250
                };
                button.Clicked += clicked;
                return button;
            }

            xThis = this;

            xTabsBar = new TabsBar();

            xCarousel = new Carousel
            {
                ItemTemplate = new DataTemplate(() =>
                {
                    var item = new ContentView();
                    item.SetBinding(ContentView.ContentProperty, ".");
                    return item;
                })
            };

            xStackLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // Einstellungen
            var grid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = 40 },
                    new RowDefinition { Height = 40 },
                    new RowDefinition { Height = 40 },
                    new RowDefinition { Height = 40 },
                    new RowDefinition { Height = 40 },
                    new RowDefinition { Height = 40 }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = 100 }
                }
            };

            grid.Children.Add(CreateGridLabel("Programm (Fragebogen)", 0, LayoutOptions.StartAndExpand));

            var farbeFrame = new Frame
            {
                CornerRadius = 20,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            farbeFrame.SetBinding(VisualElement.BackgroundColorProperty, new Binding("FarbeEx", source: xThis));
            var farbeFrameTap = new TapGestureRecognizer();
            farbeFrameTap.Tapped += OnFarbeClicked;
            farbeFrame.GestureRecognizers.Add(farbeFrameTap);
            Grid.SetRow(farbeFrame, 0);
            Grid.SetColumn(farbeFrame, 1);
            grid.Children.Add(farbeFrame);

            var farbeIcon = new Label
            {
                FontFamily = (OnPlatform<string>)Application.Current.Resources["FontAwesomeSolid"],
                FontSize = 18,
                HorizontalOptions = LayoutOptions.Center,
                Text = "\uF129",
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center
            };
            var farbeIconTap = new TapGestureRecognizer();
            farbeIconTap.Tapped += OnFarbeClicked;
            farbeIcon.GestureRecognizers.Add(farbeIconTap);
            Grid.SetRow(farbeIcon, 0);
            Grid.SetColumn(farbeIcon, 1);
            grid.Children.Add(farbeIcon);

            grid.Children.Add(CreateGridLabel("Startgewicht", 1, LayoutOptions.StartAndExpand));
            xStartgewicht = CreateNumericEntry(1);
            grid.Children.Add(xStartgewicht);

            grid.Children.Add(CreateGridLabel("Wunschgewicht", 2, LayoutOptions.StartAndExpand));
            xWunschgewicht = CreateNumericEntry(2);
            grid.Children.Add(xWunschgewicht);

            grid.Children.Add(CreateGridLabel("Wochenstart", 3, LayoutOptions.StartAndExpand));
            xWochenstart = new Label
            {
                HorizontalOptions = LayoutOptions.End,
                HorizontalTextAlignment = TextAlignment.Center,
                Style = StaticStyle("LabelMediumStyle"),
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 100
            };
            var wochenstartTap = new TapGestureRecognizer();
            wochenstartTap.Tapped += OnWochenstartTapped;
            xWochenstart.GestureRecognizers.Add(wochenstartTap);
            Grid.SetRow(xWochenstart, 3);
            Grid.SetColumn(xWochenstart, 1);
            grid.Children.Add(xWochenstart);

            grid.Children.Add(CreateGridLabel("Tagespunkte", 4, LayoutOptions.Start));
            xTagespunkte = CreateNumericEntry(4);
            grid.Children.Add(xTagespunkte);

            grid.Children.Add(CreateGridLabel("Wochenextra", 5, LayoutOptions.Start));
            xWochenpunkte = CreateNumericEntry(5);
            grid.Children.Add(xWochenpunkte);

            var einstellungenLayout = new StackLayout
            {
                Padding = new Thickness(5)
            };
            einstellungenLayout.Children.Add(grid);
            einstellungenLayout.Children.Add(new BoxView { HeightRequest = 20 });
            xEmailProfil = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center
            };
            einstellungenLayout.Children.Add(xEmailProfil);
            einstellungenLayout.Children.Add(new BoxView { HeightRequest = 20 });
            einstellungenLayout.Children.Add(CreateButton("Speichern", OnSpeichernClicked));

            xEinstellungen = new ContentView
            {
                Content = einstellungenLayout
            };

            // Anmelden
            xAnmelden = new StackLayout
            {
                Orientation = StackOrientation.Vertical
            };
            xAnmelden.Children.Add(new BoxView { HeightRequest = 10 });
            xAnmelden.Children.Add(new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Style = StaticStyle("LabelMediumStyle"),
                Text = "Ich bin bereits Mitglied",
                VerticalTextAlignment = TextAlignment.Center
            });
            xEmail = new EntryEx
            {
                Keyboard = Keyboard.Email,
                Placeholder = "Email",
                Style = StaticStyle("EntryMediumStyle"),
                WidthRequest = 250
            };
            xAnmelden.Children.Add(xEmail);
            xPassword = new EntryEx
            {
                IsPassword = true,
                Placeholder = "Passwort",
                Style = StaticStyle("EntryMediumStyle"),
                WidthRequest = 250
            };
            xAnmelden.Children.Add(xPassword);
            xAnmelden.Children.Add(CreateButton("Anmelden", OnAnmeldenClicked));
            xAnmelden.Children.Add(CreateButton("Passwort vergessen", OnPasswortClicked));
            xAnmelden.Children.Add(new BoxView { HeightRequest = 50 });
            xAnmelden.Children.Add(new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Style = StaticStyle("LabelMediumStyle"),
                Text = "Ich bin noch kein Mitglied?",
                VerticalTextAlignment = TextAlignment.Center
            });
            xAnmelden.Children.Add(CreateButton("Registrieren", OnInformationClicked));

            // Abmelden
            xAbmelden = new StackLayout
            {
                Orientation = StackOrientation.Vertical
            };
            xAbmelden.Children.Add(new BoxView { HeightRequest = 10 });
            xTimestamp = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                Style = StaticStyle("LabelMediumStyle")
            };
            xAbmelden.Children.Add(xTimestamp);
            xBild = new Image
            {
                Margin = new Thickness(0, 30, 0, 30)
            };
            xAbmelden.Children.Add(xBild);
            xName = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                Style = StaticStyle("LabelMediumStyle")
            };
            xAbmelden.Children.Add(xName);
            xGeburt = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                Style = StaticStyle("LabelMediumStyle")
            };
            xAbmelden.Children.Add(xGeburt);
            xAbmelden.Children.Add(CreateButton("Abmelden", OnAbmeldenClicked));
            xAbmelden.Children.Add(CreateButton("Aktualisieren", OnAktualisierenClicked));
            xAktualisierung = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                Style = StaticStyle("LabelSmallStyle")
            };
            xAbmelden.Children.Add(xAktualisierung);
            xAbmelden.Children.Add(CreateButton("Am Server sichern", OnSichernClicked));
            xSicherung = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                Style = StaticStyle("LabelSmallStyle")
            };
            xAbmelden.Children.Add(xSicherung);
            xAbmelden.Children.Add(new BoxView { HeightRequest = 20 });

            var statusLayout = new StackLayout();
            statusLayout.Children.Add(xAnmelden);
            statusLayout.Children.Add(xAbmelden);

            xStatus = new ContentView
            {
                Content = new ScrollView { Content = statusLayout }
            };

            var rootLayout = new StackLayout();
            rootLayout.Children.Add(xTabsBar);
            rootLayout.Children.Add(xCarousel);
            rootLayout.Children.Add(xStackLayout);
            rootLayout.Children.Add(xEinstellungen);
            rootLayout.Children.Add(xStatus);

            Content = rootLayout;
        }
        #endregion
    }
}
