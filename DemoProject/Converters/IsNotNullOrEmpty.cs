using System;
using System.Globalization;
using Xamarin.Forms;

namespace DemoProject.Converters
{
    /// <summary>
    /// True when the value is neither null nor an empty text.
    /// </summary>
    public class IsNotNullOrEmpty : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !string.IsNullOrEmpty(value?.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
