/*
 * Picks the image for one radio-button item from the current theme and from whether the bound
 * selected value matches that item's Id. The binding's ConverterParameter carries the item model,
 * which holds six images. Active/inactive pairs are chosen per theme. The conversion is one-way
 * only.
 */
using FlightsTracker.Enums;
using FlightsTracker.Models;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace FlightsTracker.Converters
{
    /// <summary>
    /// Selected radio button item to source image.
    /// </summary>
    public class SelectedItemToSourceImageConverter : IValueConverter
    {
        /// <summary>
        /// Convert Selected Radio Button Item To Source Image.
        /// </summary>
        /// <returns>The convert.</returns>
        /// <param name="value">Value.</param>
        /// <param name="targetType">Target type.</param>
        /// <param name="parameter">Parameter.</param>
        /// <param name="culture">Culture.</param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Direct casts: a value that is not an EIdNameRadioButtons, or a parameter that is not
            // an ItemRadioButtonModel, throws InvalidCastException; a null value throws when
            // unboxed.
            var val = (EIdNameRadioButtons)value;
            var itemParam = (ItemRadioButtonModel)parameter;

            // Theme picks the image pair: Original uses ActiveImage/InactiveImage, Dark uses the
            // Alternative pair, and Light uses the White pair. Equality with Id picks active over
            // inactive.
            switch (itemParam.CurrentTheme)
            {
                case EAppColorTheme.Original:
                    if (val == itemParam.Id)
                    {
                        return itemParam.ActiveImage;
                    }
                    else
                    {
                        return itemParam.InactiveImage;
                    }

                case EAppColorTheme.Dark:
                    if (val == itemParam.Id)
                    {
                        return itemParam.AlternativeActiveImage;
                    }
                    else
                    {
                        return itemParam.AlternativeInactiveImage;
                    }

                case EAppColorTheme.Light:
                    if (val == itemParam.Id)
                    {
                        return itemParam.WhiteActiveImage;
                    }
                    else
                    {
                        return itemParam.WhiteInactiveImage;
                    }

                default:
                    // Any theme value outside the three handled cases fails the binding with an
                    // exception instead of returning a fallback image.
                    throw new Exception("Unknow App theme!");
            }
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        /// <returns>The back.</returns>
        /// <param name="value">Value.</param>
        /// <param name="targetType">Target type.</param>
        /// <param name="parameter">Parameter.</param>
        /// <param name="culture">Culture.</param>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only the view-to-source direction is used, so a TwoWay binding through this
            // converter would throw.
            throw new NotSupportedException();
        }
    }
}
