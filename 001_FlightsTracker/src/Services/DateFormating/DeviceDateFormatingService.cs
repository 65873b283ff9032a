using System;
using System.Globalization;
using Xamarin.Forms;

[assembly: Dependency(typeof(FlightsTracker.Services.DateFormating.DeviceDateFormatingService))]
namespace FlightsTracker.Services.DateFormating
{
	/// <summary>
	/// Writes a date in the device locale's short date form.
	/// </summary>
	public class DeviceDateFormatingService : IDeviceDateFormatingService
	{
		public String ConvertToDeviceShortDateFormat(DateTime inputDateTime)
		{
			return inputDateTime.ToString("d", CultureInfo.CurrentCulture);
		}
	}
}
