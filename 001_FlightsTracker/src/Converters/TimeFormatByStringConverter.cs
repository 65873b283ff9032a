using System;
using System.Globalization;
using Xamarin.Forms;

namespace FlightsTracker.Converters
{
    /// <summary>
    /// Turns a "yyyy/MM/ddTHH:mm:ss" time into a time such as "9:21 AM"; an empty time
    /// gives "---".
    /// </summary>
    public class TimeFormatByStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Functions.getTimeFormatByString(value as string ?? string.Empty);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
