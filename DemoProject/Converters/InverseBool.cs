/*
 * Binding converter that flips a boolean both ways, for XAML bindings that need the opposite of a
 * flag.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DemoProject.Converters
{
    /// <summary>
    /// Negates a bool; null counts as false.
    /// </summary>
    public class InverseBool : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value that is not a bool, such as a string, counts as false and so gives true.
            return !(value is bool bValue && bValue);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Negation is its own inverse, so writing back simply negates again.
            return Convert(value, targetType, parameter, culture);
        }
    }
}
