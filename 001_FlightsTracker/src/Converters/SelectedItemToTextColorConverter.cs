/*
 * Compares the bound id with the Id of the ItemRadioButtonModel given as the converter parameter,
 * and looks the chosen colour up in the app resources.
 */
using System;
using System.Globalization;
using FlightsTracker.Enums;
using FlightsTracker.Helpers;
using FlightsTracker.Models;
using Xamarin.Forms;

namespace FlightsTracker.Converters
{
    /// <summary>
    /// Colours a radio button's title: the selected item (parameter) takes ActiveIconColor,
    /// the others NotActiveIconColor.
    /// </summary>
    public class SelectedItemToTextColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Casts without checks, so a missing parameter, or a value that is not an
            // EIdNameRadioButtons, throws.
            var item = (ItemRadioButtonModel)parameter;
            return StyleManager.GetAppResource<Color>((EIdNameRadioButtons)value == item.Id ? "ActiveIconColor" : "NotActiveIconColor");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
