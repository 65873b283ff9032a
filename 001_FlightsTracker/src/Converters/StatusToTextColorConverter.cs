using System;
using System.Globalization;
using FlightsTracker.Helpers;
using Xamarin.Forms;

namespace FlightsTracker.Converters
{
    /// <summary>
    /// Colours a status text: a flight in the air (Active, En Route) takes StatusColor, any other
    /// status NotActiveLightStatus, from the app's current colour scheme.
    /// </summary>
    public class StatusToTextColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var status = value as string;
            var key = status == "Active" || status == "En Route" ? "StatusColor" : "NotActiveLightStatus";
            return StyleManager.GetAppResource<Color>(key);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
