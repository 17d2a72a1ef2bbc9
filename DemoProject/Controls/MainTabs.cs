using Xamarin.Forms;

namespace DemoProject
{
    /// <summary>
    /// The base of Controls.TabsBar. It lives in namespace DemoProject so that AktuellPage, which has no
    /// using of DemoProject.Controls, can hold a ProfilPage's tab bar.
    /// </summary>
    public abstract class MainTabs : ContentView
    {
        public abstract void ActivateTab2(bool bZurueck);
    }
}
