/*
 * A Xamarin.Forms view shows one InfoClass item passed in through the one-way bindable Info
 * property. Tapping its text flips the item's Gelesen flag, raises the change notification and
 * writes the item to the app database.
 */
using System;
using DemoProject.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;

namespace DemoProject.Pages.Views
{
    public partial class InfoView : ContentView
    {
        public InfoView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The default is null, so a value must be bound before the text-click handler runs, since
        /// that handler reads Info without a check.
        /// </summary>
        public static readonly BindableProperty InfoProperty = BindableProperty.Create(propertyName: "Info", returnType: typeof(InfoClass), declaringType: typeof(InfoView), defaultValue: default(InfoClass), defaultBindingMode: BindingMode.OneWay, validateValue: default(BindableProperty.ValidateValueDelegate), propertyChanged: (bindable, oldValue, newValue) =>
        {
        });

        public InfoClass Info
        {
            get { return (InfoClass)GetValue(InfoProperty); }
            set { SetValue(InfoProperty, value); }
        }

        public void OnInfoTextCicked(System.Object sender, System.EventArgs args)
        {
            Info.Gelesen = !Info.Gelesen;
            // The notification follows the toggle so that bound elements read the new value.
            Info.RaisePropertyChanged("Gelesen");
            // The same changed object is passed to Update, so the database stores the flipped
            // flag.
            ThisApp.CurrentApp.Database.Update(Info);
        }

        private void OnInfoBildClicked(System.Object sender, System.EventArgs ags)
        {
        }

        private void OnButtonPressed(System.Object sender, System.EventArgs args)
        {
        }

        private void OnButtonClicked(System.Object sender, System.EventArgs args)
        {
        }
    }
}
