using Xamarin.Forms;

namespace DemoProject.Controls
{
    /// <summary>
    /// A button whose native click is handed over by the Android renderer (BaseButtonRenderer).
    /// </summary>
    public class ButtonBase : Button
    {
        public void SendClick()
        {
            // Raises Clicked and runs Command, as a tap on a plain Button does.
            SendClicked();
        }
    }
}
