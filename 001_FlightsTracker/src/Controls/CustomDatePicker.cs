/*
 * Date picker that, after each date selection, asks the platform's IDeviceDateFormatingService for
 * the device's short date pattern and uses it as its display format.
 */
using System;
using FlightsTracker.Services.DateFormating;
using Xamarin.Forms;

namespace FlightsTracker.Controls
{
    public class CustomDatePicker:DatePicker
    {
        private string _format;
        private readonly IDeviceDateFormatingService _deviceDateFormatingService;

        public CustomDatePicker()
        {
            _deviceDateFormatingService = DependencyService.Get<IDeviceDateFormatingService>();
            this.DateSelected += (sender, e)=>
            {
                if (sender == null)
                    return;

                var datePicker = (CustomDatePicker) sender;
                _format = _deviceDateFormatingService.ConvertToDeviceShortDateFormat(datePicker.Date);

                // An empty or null pattern leaves the current Format unchanged; otherwise each "/"
                // is escaped so it prints as a literal slash rather than the culture's date
                // separator.
                if (!string.IsNullOrEmpty(_format))
                {
                    this.Format = "@" + _format.Replace("/", "\\/");
                }
            };

        }
    }
}
