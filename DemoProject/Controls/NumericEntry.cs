using Xamarin.Forms;

namespace DemoProject.Controls
{
    /// <summary>
    /// An entry for numbers: it opens the numeric keyboard. The value is checked by
    /// ThisApp.CheckIntEntries / CheckDoubleEntries and read by GetDoubleFromEntry.
    /// </summary>
    public class NumericEntry : Entry
    {
        public NumericEntry()
        {
            Keyboard = Keyboard.Numeric;
        }
    }
}
