/*
 * A list cell that keeps one AktuellClass item, received through the bindable Aktuell property,
 * and acts on it in two click handlers. Setting Aktuell runs the property-changed callback, which
 * stores a non-null item in mAktuell; the handlers then either push an AktuellBildPage for it or
 * toggle its Favorit flag, save it and rebind. Both handlers read mAktuell, so Aktuell must be set
 * first.
 */
using System;
using Xamarin.Forms;

namespace DemoProject.Pages.Views
{
    /// <summary>
    /// Aktuell ViewCell
    /// </summary>
    public partial class AktuellView : ViewCell
    {
        private AktuellClass mAktuell;

        /// <summary>
        /// Bindable Property
        /// </summary>
        public static readonly BindableProperty AktuellProperty = BindableProperty.Create(
        propertyName: "Aktuell",
        returnType: typeof(AktuellClass),
        declaringType: typeof(AktuellView),
        defaultValue: default(AktuellClass),
        defaultBindingMode: BindingMode.OneWay,
        propertyChanged: (bindable, oldvalue, newvalue) =>
        {
            var ctrl = (AktuellView)bindable;
            ctrl.SetAktuell((AktuellClass)newvalue);
        });

        /// <summary>
        /// Gets oder sets Aktuell
        /// </summary>
        public AktuellClass Aktuell
        {
            get => (AktuellClass)GetValue(AktuellProperty);
            set => SetValue(AktuellProperty, value);
        }

        /// <summary>
        /// ctor
        /// </summary>
        public AktuellView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set AktuellClass
        /// </summary>
        /// <param name="oAktuell">AktuellClass</param>
        public void SetAktuell(AktuellClass oAktuell)
        {
            // A null value keeps the earlier item, so clearing Aktuell does not clear mAktuell.
            if (oAktuell != null)
            {
                mAktuell = oAktuell;
            }
        }

        private void OnBildClicked(object sender, EventArgs args)
        {
            ThisApp.CurrentApp.Navigation.Push(new AktuellBildPage(mAktuell));
        }

        private void OnFavoritClicked(object sender, EventArgs args)
        {
            mAktuell.Favorit = !mAktuell.Favorit;
            ThisApp.CurrentApp.Database.Update(mAktuell);
            // Clearing BindingContext before assigning the same object again makes the bindings
            // refresh, because assigning an unchanged value raises no change.
            BindingContext = null;
            BindingContext = mAktuell;
        }

       }
}
