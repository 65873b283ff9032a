using System;
using System.Globalization;
using Xamarin.Forms;

namespace FlightsTracker.Converters
{
    /// <summary>
    /// Turns a "yyyy/MM/ddTHH:mm:ss" time into a date such as "September 22"; an empty
    /// time stays empty.
    /// </summary>
    public class DateFormatByStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var date = value as string;
            if (string.IsNullOrEmpty(date))
            {
                return string.Empty;
            }
            return Functions.getDateFormatByString(date.Split('T')[0].Replace('/', '-'));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
