/*
 * Shows a planner of today's food and exercise entries from the local database, with a food search
 * that adds entries. The constructor sets the row templates, links the tabs to the carousel, shows
 * today and then asks GetData to load the food list, which calls DrawData back when done. Each
 * keystroke in the name box starts a delayed search over that list. Only the last search, once the
 * text has stayed the same for 500 ms, fills the drop-down. Tapping a result inserts today's entry
 * and reloads both lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DemoProject.Pages.Views
{
    public partial class PlanerPage : ContentView
    {
        #region BindableProperty Planer

        /// <summary>
        /// The change callback is empty, so setting Planer only stores the value; bindings are
        /// two-way by default.
        /// </summary>
        public static readonly BindableProperty PlanerProperty = BindableProperty.Create(nameof(Planer), typeof(PlanerClass), typeof(PlanerPage), null, Xamarin.Forms.BindingMode.TwoWay, null, (bindable, oldValue, newValue) =>
        {
        });

        public PlanerClass Planer
        {
            get { return (PlanerClass)GetValue(PlanerProperty); }
            set { SetValue(PlanerProperty, value); }
        }



        #endregion

        #region BindableProperty Woche

        public static readonly BindableProperty WocheProperty = BindableProperty.Create(nameof(Woche), typeof(WocheClass), typeof(PlanerPage), null, Xamarin.Forms.BindingMode.TwoWay, null, (bindable, oldValue, newValue) =>
        {
        });

        public WocheClass Woche
        {
            get { return (WocheClass)GetValue(WocheProperty); }
            set { SetValue(WocheProperty, value); }
        }

       
        #endregion

        #region BindableProperty Farbe

        /// <summary>
        /// The constructor fills this from the profile once; later profile changes do not reach it
        /// unless it is set again.
        /// </summary>
        public static readonly BindableProperty FarbeProperty = BindableProperty.Create(nameof(Farbe), typeof(string), typeof(PlanerPage), null, Xamarin.Forms.BindingMode.TwoWay, null, (bindable, oldValue, newValue) =>
        {
        });

        /// <summary>
        /// The member's programme, "G", "B" or "L"; the food rows show the points of that one.
        /// </summary>
        public string Farbe
        {
            get { return (string)GetValue(FarbeProperty); }
            set { SetValue(FarbeProperty, value); }
        }


        #endregion

        /// <summary>
        /// Stays empty until DrawData runs, so searches typed before the load finishes find
        /// nothing.
        /// </summary>
        private List<LebensmittelClass> mLebensmittelliste = new List<LebensmittelClass>();

        public PlanerPage()
        {
            InitializeComponent();
            ThisApp.CurrentApp.Navigation.SetTitle("Planer");

            Farbe = ThisApp.CurrentApp.Profil.Farbe;

            // The row templates are built in code; LebensmittelTemplate finds this page by its name xThis.
            xEssenLebensmittelliste.ItemTemplate = new DataTemplate(new LebensmittelTemplate { root = this, parentValues = new object[] { this } }.LoadDataTemplate);
            xEssenListe.ItemTemplate = new DataTemplate(new EssenTemplate { parentValues = new object[] { this } }.LoadDataTemplate);
            xBewegungListe.ItemTemplate = CreateKategorieTemplate();
            xCarousel.ItemTemplate = ErzeugeInhaltTemplate();

            xTabsBar.Init2Ex(xCarousel, xEssen, xBewegung, "Essen", "Bewegung", xStackLayout);

            ZeigeTag();
            // Passes this page as the target of the load; the food list arrives later through
            // DrawData.
            ThisApp.CurrentApp.GetData<LebensmittelClass>(this, ThisApp.CurrentApp.LebensmittelURL, "Lebensmittel");
        }

        /// <summary>
        /// GetData calls it after the load: takes the food list for the search from the database.
        /// </summary>
        public void DrawData()
        {
            // Replaces the whole list; a drop-down already shown keeps its old results until the
            // text changes again.
            mLebensmittelliste = ThisApp.CurrentApp.Database.SelectRows<LebensmittelClass>();
        }

        /// <summary>
        /// Today's food and exercise entries.
        /// </summary>
        private void ZeigeTag()
        {
            // The half-open range covers all of today: 00:00 today is included and 00:00 tomorrow
            // is not.
            xEssenListe.ItemsSource = ThisApp.CurrentApp.Database.SelectRows<EssenClass>("Datum >= ? AND Datum < ?", DateTime.Today, DateTime.Today.AddDays(1));
            xBewegungListe.ItemsSource = ThisApp.CurrentApp.Database.SelectRows<BewegungClass>("Datum >= ? AND Datum < ?", DateTime.Today, DateTime.Today.AddDays(1));
        }

        /// <summary>
        /// Each change starts its own search, and the returned task is discarded;
        /// SucheLebensmittelAsync drops outdated ones itself.
        /// </summary>
        private void OnEssenNameChanged(object sender, TextChangedEventArgs args)
        {
            // An empty text hides the drop-down instead of listing every food.
            if (string.IsNullOrEmpty(args.NewTextValue))
                ((Frame)xEssenLebensmittelliste.Parent).IsVisible = false;
            else
                _ = SucheLebensmittelAsync(args.NewTextValue);
        }

        /// <summary>
        /// The tapped row is a copy whose name starts with "+ "; today's entry takes the plain name
        /// and the points of the member's programme.
        /// </summary>
        private void OnLebensmittelClicked(object sender, EventArgs args)
        {
            var oLebensmittel = (LebensmittelClass)((View)sender).BindingContext;

            // Substring(2) removes the "+ " prefix, so "+ Apfel" is saved as "Apfel". For the
            // points, "G" picks PunkteG and "L" picks PunkteL; any other value, "B" or null
            // included, picks PunkteB.
            ThisApp.CurrentApp.Database.Insert(new EssenClass
            {
                Datum = DateTime.Today,
                Name = oLebensmittel.Name.Substring(2),
                Punkte = Farbe == "G" ? oLebensmittel.PunkteG : Farbe == "L" ? oLebensmittel.PunkteL : oLebensmittel.PunkteB,
                Backend = oLebensmittel.Backend,
                Nuller = oLebensmittel.Nuller,
                SmartPoints = oLebensmittel.SmartPoints
            });

            // Clearing the text also raises OnEssenNameChanged with empty text, and ZeigeTag then
            // shows the new entry.
            xEssenName.Text = "";
            ((Frame)xEssenLebensmittelliste.Parent).IsVisible = false;
            ZeigeTag();
        }

        private async Task SucheLebensmittelAsync(string sText)
        {
            // This acts as a debounce: if "Ap" is typed and "Apf" follows within 500 ms, the "Ap"
            // search sees different text and returns, so only "Apf" is searched.
            await Task.Delay(500);

            if (sText != xEssenName.Text)
                return;

            // Runs the filtering and all view changes on the main thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                List<LebensmittelClass> oLebensmittelliste = new List<LebensmittelClass>();

                foreach (LebensmittelClass o in mLebensmittelliste)
                {
                    // This is a case-insensitive prefix match: "ap" finds "Apfel" but not
                    // "Grapefruit".
                    if (o.Name.StartsWith(sText, StringComparison.OrdinalIgnoreCase))
                    {
                        // The results are copies, so adding "+ " to the name leaves the entries in
                        // mLebensmittelliste unchanged.
                        oLebensmittelliste.Add(new LebensmittelClass
                        {
                            Name = "+ " + o.Name,
                            PunkteG = o.PunkteG,
                            PunkteB = o.PunkteB,
                            PunkteL = o.PunkteL,
                            Backend = o.Backend,
                            Nuller = o.Nuller,
                            SmartPoints = o.SmartPoints,
                            Favorit = o.Favorit
                        });
                    }
                }

                // Results are sorted by Favorit ascending, then by the prefixed name.
                oLebensmittelliste = oLebensmittelliste.OrderBy(o => o.Favorit).ThenBy(o => o.Name).ToList();

                // The cast needs a "ViewCellHeight" resource that holds a double.
                double zeilenHoehe = (double)ThisApp.CurrentApp.Resources["ViewCellHeight"];
                Frame rahmen = (Frame)xEssenLebensmittelliste.Parent;

                xEssenLebensmittelliste.ItemsSource = oLebensmittelliste;
                // The list and its frame both get rows times row height, so 4 matches at 40 give
                // 160. With no matches the height is 0 and the frame is hidden.
                xEssenLebensmittelliste.HeightRequest = oLebensmittelliste.Count * zeilenHoehe;
                rahmen.HeightRequest = oLebensmittelliste.Count * zeilenHoehe;
                rahmen.IsVisible = oLebensmittelliste.Any();
            });
        }

        /// <summary>
        /// Each carousel item becomes the Content of its own ContentView, so an item is only shown
        /// if it is itself a View.
        /// </summary>
        private static DataTemplate ErzeugeInhaltTemplate()
        {
            return new DataTemplate(() =>
            {
                ContentView view = new ContentView();
                view.SetBinding(ContentView.ContentProperty, ".");
                return view;
            });
        }
    }
}
