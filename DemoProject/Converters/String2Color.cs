using System;
using System.Globalization;
using Xamarin.Forms;

namespace DemoProject.Converters
{
    /// <summary>
    /// A colour text from the server ("#RRGGBB", "#AARRGGBB" or a name) as a Color; Color.Default
    /// when there is none or it cannot be read.
    /// </summary>
    public class String2Color : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                return new ColorTypeConverter().ConvertFromInvariantString((string)value);
            }
            catch (Exception)
            {
                return Color.Default;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
