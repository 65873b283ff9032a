/*
 * Negates a bool in both directions, so a two-way binding can hold the opposite of its source. A
 * null or non-bool value throws on the cast.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace FlightsTracker.Converters
{
    /// <summary>
    /// Turns true into false and false into true.
    /// </summary>
    public class TrueToFalseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }
    }
}
