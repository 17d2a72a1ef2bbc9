/*
 * Creates the Xamarin.Forms application and loads its XAML-defined parts, while the start, sleep
 * and resume hooks do nothing.
 */
using Xamarin.Forms;

namespace Black
{
    public partial class App : Application
    {
        public App ()
        {
            InitializeComponent();
        }

        protected override void OnStart ()
        {
        }

        protected override void OnSleep ()
        {
        }

        protected override void OnResume ()
        {
        }
    }
}
