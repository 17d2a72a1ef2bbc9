/*
 * CardContentView is a ContentView card that defaults to a light shadow, pads its content on iOS
 * only, and reports its content's size request as its own. Without content it requests 100×100.
 */
namespace DemoProject.Controls
{
    using Xamarin.Forms;

    public class CardContentView : ContentView
    {
        public CardContentView()
        {
            this.ShadowType = CardShadow.Light;
            if (Device.RuntimePlatform == "iOS")// we add padding only on iOS since Android do handle clipToPadding
                this.Padding = new Thickness(4, 4, 4, 5);
        }

        public CardShadow ShadowType { get; set; }

        protected override SizeRequest OnSizeRequest(double widthConstraint, double heightConstraint)
        {
            if (this.Content == null)
                return (new SizeRequest(new Size(100, 100)));
            return this.Content.GetSizeRequest(widthConstraint, heightConstraint);
        }
    }
}
