using Xamarin.Forms;

namespace DemoProject.Controls
{
    /// <summary>
    /// The app's text entry; styled through EntryMediumStyle like every Entry.
    /// </summary>
    public class EntryEx : Entry
    {
    }
}
