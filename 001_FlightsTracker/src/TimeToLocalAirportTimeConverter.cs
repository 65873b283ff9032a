/*
 * Turns a bound DateTime into text with DateTime.ToString, with no time-zone change and without
 * using the culture argument. A null or non-DateTime value throws on the cast, and converting back
 * always yields null.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace FlightsTracker
{
    public class TimeToLocalAirportTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ((DateTime)value).ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
