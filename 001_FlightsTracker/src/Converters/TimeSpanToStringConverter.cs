using System;
using System.Globalization;
using Xamarin.Forms;

namespace FlightsTracker.Converters
{
    /// <summary>
    /// Turns a TimeSpan into "1h 25" form.
    /// </summary>
    public class TimeSpanToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // TotalMinutes is truncated to whole minutes, so 85.9 minutes becomes 85 before
            // formatting. The bound value must be a TimeSpan, or the cast throws.
            return Functions.getTimeFormatByMins((int)((TimeSpan)value).TotalMinutes);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
