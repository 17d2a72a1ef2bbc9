using Xamarin.Forms;

namespace DemoProject.Controls
{
    /// <summary>
    /// The app's carousel: a plain CarouselView, so the templated items are its children
    /// (VideosCarouselView reads its Position through Parent).
    /// </summary>
    public class Carousel : CarouselView
    {
    }
}
