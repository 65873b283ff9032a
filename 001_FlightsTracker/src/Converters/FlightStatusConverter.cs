using System;
using System.Globalization;
using Xamarin.Forms;

namespace FlightsTracker.Converters
{
    /// <summary>
    /// Turns a one-letter status code into its text through Singleton.statuses; a code not
    /// listed there is shown as it is.
    /// </summary>
    public class FlightStatusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var code = value as string ?? string.Empty;
            return Singleton.sharedInstance().statuses.TryGetValue(code, out var text) ? text : code;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
