/*
 * Shows the stored recipe list and narrows it by name, meal time, a points cap and six diet flags.
 * When the profile holds no recipe data, the constructor starts a load through
 * ThisApp.CurrentApp.GetData; otherwise it draws the database contents straight away.
 * Pull-to-refresh takes the same load path, but first invalidates each recipe's cached image and
 * resets its timestamp. Every toggle, clear and debounced name edit ends in OnFilterChanged, which
 * re-queries the database and replaces the list's ItemsSource. A recipe number passed in opens
 * that recipe's detail page once after drawing.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;

namespace DemoProject.Pages.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RezeptePage : ContentView
    {
        /// <summary>
        /// Set by GetData and cleared only by DrawData, so while a load is pending further refresh
        /// requests are ignored; ThisApp.GetData runs DrawData after each load, GetData after a
        /// failed one.
        /// </summary>
        private bool mRefreshing = false;
        /// <summary>
        /// Number of the recipe to open after drawing. Null means none.
        /// </summary>
        private string mNummer = null;

        /// <summary>
        /// sNummer is optional. When it is given, the matching recipe's detail page is pushed after
        /// the list is drawn.
        /// </summary>
        public RezeptePage(string sNummer = null)
        {
            InitializeComponent();
            ThisApp.CurrentApp.Navigation.SetTitle("Rezepte");

            if (ThisApp.CurrentApp.Profil.CheckLimitRezepte())
            {
                // Adds 20 units of empty space below the last row when the profile's recipe-limit
                // check returns true.
                xListView.Footer = new BoxView() { HeightRequest = 20 };
            }

            mNummer = sNummer;
            if (MyExtensions.IsEmpty(ThisApp.CurrentApp.Profil.Rezept))
            {
                // The task is not awaited, so the constructor returns before the load finishes.
                // bClear false leaves stored timestamps and cached images untouched on this first
                // load.
                GetData(false);
            }
            else
            {
                DrawData();
            }
        }

        private void OnRefreshing(object sender, System.EventArgs args)
        {
            GetData(true);
        }

        private async Task GetData(bool bClear = true)
        {
            if (!mRefreshing)
            {
                mRefreshing = true;
                try
                {
                    // The list is emptied while loading so no rows stay bound to the old data.
                    xListView.ItemsSource = null;

                    // Only a user refresh passes bClear true. Each stored recipe then has its
                    // image cache invalidated and Aktualisierung set to DateTime.MinValue and
                    // saved, all before the download starts.
                    if (bClear)
                    {
                        foreach (RezeptClass oRezept in ThisApp.CurrentApp.Database.Rezepte())
                        {
                            await MyExtensions.InvalidateCache(oRezept.Bild);
                            oRezept.Aktualisierung = DateTime.MinValue;
                            ThisApp.CurrentApp.Database.Update(oRezept);
                        }
                    }

                    await ThisApp.CurrentApp.GetData<RezeptClass>(this, ThisApp.CurrentApp.RezepteURL, "Rezept", null);
                }
                catch (Exception oException)
                {
                    // A failed load ends as any other: DrawData frees the guard and shows what is stored.
                    ThisApp.CurrentApp.Utils.TrackEvent("EXCEPTION", "Message", oException.Message);
                    DrawData();
                }
            }
        }

        /// <summary>
        /// Called from the constructor and by the loader after each load. It frees the refresh
        /// guard, rebuilds the filtered list from the database and stops the pull-to-refresh
        /// spinner.
        /// </summary>
        public void DrawData()
        {
            mRefreshing = false;
            OnFilterChanged(null, null);

            xListView.IsRefreshing = false;

            // The recipe asked for opens once; mNummer is cleared after the lookup, so a
            // pull-to-refresh does not open it again.
            if (mNummer != null)
            {
                // The lookup runs on a worker thread after a one-second delay. The page push is
                // marshalled back with Device.BeginInvokeOnMainThread.
                Task.Run(async () =>
                {
                    await Task.Delay(1000);
                    // Matches on exact Nummer. If no stored recipe has it, an alert is shown
                    // instead of a page.
                    RezeptClass oRezept = ThisApp.CurrentApp.Database.Rezepte().FirstOrDefault(o => o.Nummer == mNummer);
                    mNummer = null;

                    if (oRezept != null)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            ThisApp.CurrentApp.Navigation.Push(new RezepteDetailPage(oRezept));
                        });
                    }
                    else
                    {
                        await ThisApp.DisplayAlert("Rezept nicht gefunden", "Aktion abgebrochen", "OK");
                    }
                });
            }
        }

        /// <summary>
        /// The Push result is cast to ProfilPage so its tab bar can switch to the second tab right
        /// after the page is shown.
        /// </summary>
        private void OnProfilClicked(object sender, EventArgs args)
        {
            ((ProfilPage)ThisApp.CurrentApp.Navigation.Push(new ProfilPage())).GetTabsBar().ActivateTab2(true);
        }

        /// <summary>
        /// Every control and flag is reset first, so the single OnFilterChanged at the end sees the
        /// fully cleared state. It then shows all recipes with PunkteEx up to the default cap of
        /// 20, newest first.
        /// </summary>
        private void OnClearClicked(object sender, EventArgs args)
        {
            xName.Text = null;
            xPoints.SelectedItem = null;
            xTime.SelectedItem = null;
            Favorit = false;
            Vegetarisch = false;
            Vegan = false;
            Glutenfrei = false;
            Laktosefrei = false;
            Nussfrei = false;
            OnFilterChanged(null, null);
        }

        /// <summary>
        /// Ignores sender and args. It reads the whole filter state from the controls and bindable
        /// properties, so handlers call it with nulls.
        /// </summary>
        private void OnFilterChanged(object sender, EventArgs args)
        {
            // A flag only narrows the list when set: (!Vegan || o.Vegan) passes every recipe while
            // Vegan is false. A null search text becomes "", which matches every name
            // case-insensitively. SelectedIndex is a bit position in Zeitpunkte: index 2 gives
            // mask 4, so 5 (binary 101) passes and 3 (011) fails. With no selection the index is
            // -1, and 2^-1 = 0.5 casts to mask 0, so only the null check lets recipes through.
            List<RezeptClass> oList = ThisApp.CurrentApp.Database.Rezepte().FindAll(o =>
                (!Favorit || o.Favorit) &&
                (!Vegetarisch || o.Vegetarisch) &&
                (!Vegan || o.Vegan) &&
                (!Glutenfrei || o.Glutenfrei) &&
                (!Laktosefrei || o.Laktosefrei) &&
                (!Nussfrei || o.Nussfrei) &&
                o.Name.IndexOf(xName.Text ?? "", StringComparison.OrdinalIgnoreCase) >= 0 &&
                ((o.Zeitpunkte & (int)Math.Pow(2, xTime.SelectedIndex)) > 0 || xTime.SelectedItem == null) &&
                o.PunkteEx <= ((int)(xPoints.SelectedItem ?? 20))
                );

            // With a points cap chosen, the highest-point recipes under the cap come first.
            // Otherwise the newest by Erstellung come first.
            if (xPoints.SelectedItem != null)
            {
                xListView.ItemsSource = oList.OrderByDescending(o => o.PunkteEx);
            }
            else
            {
                xListView.ItemsSource = oList.OrderByDescending(o => o.Erstellung);
            }
        }

        /// <summary>
        /// The propertyChanged callback is empty, so setting any of the six flags does not refilter
        /// by itself. That is why each click handler below calls OnFilterChanged after toggling.
        /// </summary>
        public static readonly BindableProperty FavoritProperty = BindableProperty.Create("Favorit", typeof(bool), typeof(RezeptePage), false, BindingMode.OneWay,
          propertyChanged: (bindable, oldValue, newValue) =>
          {
          });

        public bool Favorit
        {
            get { return (bool)GetValue(FavoritProperty); }
            set { SetValue(FavoritProperty, value); }
        }

        public static readonly BindableProperty VegetarischProperty = BindableProperty.Create("Vegetarisch", typeof(bool), typeof(RezeptePage), false, BindingMode.OneWay,
          propertyChanged: (bindable, oldValue, newValue) =>
          {
          });

        public bool Vegetarisch
        {
            get { return (bool)GetValue(VegetarischProperty); }
            set { SetValue(VegetarischProperty, value); }
        }

        public static readonly BindableProperty VeganProperty = BindableProperty.Create("Vegan", typeof(bool), typeof(RezeptePage), false, BindingMode.OneWay,
          propertyChanged: (bindable, oldValue, newValue) =>
          {
          });

        public bool Vegan
        {
            get { return (bool)GetValue(VeganProperty); }
            set { SetValue(VeganProperty, value); }
        }

        public static readonly BindableProperty GlutenfreiProperty = BindableProperty.Create("Glutenfrei", typeof(bool), typeof(RezeptePage), false, BindingMode.OneWay,
          propertyChanged: (bindable, oldValue, newValue) =>
          {
          });

        public bool Glutenfrei
        {
            get { return (bool)GetValue(GlutenfreiProperty); }
            set { SetValue(GlutenfreiProperty, value); }
        }

        public static readonly BindableProperty LaktosefreiProperty = BindableProperty.Create("Laktosefrei", typeof(bool), typeof(RezeptePage), false, BindingMode.OneWay,
          propertyChanged: (bindable, oldValue, newValue) =>
          {
          });

        public bool Laktosefrei
        {
            get { return (bool)GetValue(LaktosefreiProperty); }
            set { SetValue(LaktosefreiProperty, value); }
        }

        public static readonly BindableProperty NussfreiProperty = BindableProperty.Create("Nussfrei", typeof(bool), typeof(RezeptePage), false, BindingMode.OneWay,
          propertyChanged: (bindable, oldValue, newValue) =>
          {
          });

        public bool Nussfrei
        {
            get { return (bool)GetValue(NussfreiProperty); }
            set { SetValue(NussfreiProperty, value); }
        }

        private void OnNameChanged(object sender, EventArgs args)
        {
            string sText = xName.Text;
            // Debounce: the text at event time is compared with the current text 200 ms later, and
            // filtering runs on the main thread only if they match. Typing "Sa" then "Sal" within
            // 200 ms makes the first task see "Sa" differ from "Sal" and skip, leaving only the
            // second to filter.
            Task.Run(async () =>
            {
                await Task.Delay(200);

                ThisApp.CurrentApp.Utils.PrintDebug(sText + "/" + xName.Text);
                if (sText == xName.Text)
                {
                    Device.BeginInvokeOnMainThread(() => OnFilterChanged(sender, null));
                }
            });
        }

        private async void OnInfoClicked(object sender, EventArgs args)
        {
            await ThisApp.CurrentApp.Navigation.PushPopup(new RezepteInfoPopup());
        }

        private void OnFavoritClicked(object sender, EventArgs args)
        {
            Favorit = !Favorit;
            OnFilterChanged(null, null);
        }

        private void OnVegetarischClicked(object sender, EventArgs args)
        {
            Vegetarisch = !Vegetarisch;
            OnFilterChanged(null, null);
        }

        private void OnVeganClicked(object sender, EventArgs args)
        {
            Vegan = !Vegan;
            OnFilterChanged(null, null);
        }

        private void OnGlutenfreiClicked(object sender, EventArgs args)
        {
            Glutenfrei = !Glutenfrei;
            OnFilterChanged(null, null);
        }

        private void OnLaktosefreiClicked(object sender, EventArgs args)
        {
            Laktosefrei = !Laktosefrei;
            OnFilterChanged(null, null);
        }

        private void OnNussfreiClicked(object sender, EventArgs args)
        {
            Nussfrei = !Nussfrei;
            OnFilterChanged(null, null);
        }

        /// <summary>
        /// Selects the meal-time picker by index. OnFilterChanged uses that index as the bit
        /// position tested in Zeitpunkte.
        /// </summary>
        public void SetMahlzeit(int iMahlzeit)
        {
            xTime.SelectedIndex = iMahlzeit;
        }

        /// <summary>
        /// Selects the points picker by index. The filter takes the picked item's value, not this
        /// index, as the points cap.
        /// </summary>
        public void SetPunkte(int iPunkte)
        {
            xPoints.SelectedIndex = iPunkte;
        }

        private async void OnMahlzeitClicked(object sender, EventArgs args)
        {
            await ThisApp.CurrentApp.Navigation.PushPopup(new RezepteMahlzeitPopup());
        }

        private async void OnPunkteClicked(object sender, EventArgs args)
        {
            await ThisApp.CurrentApp.Navigation.PushPopup(new RezeptePunktePopup());
        }
    }
}
