/*
 * Turns a DateTime into a string in the device's short date format.
 */
using System;

namespace FlightsTracker.Services.DateFormating
{
	public interface IDeviceDateFormatingService
	{
		String ConvertToDeviceShortDateFormat(DateTime inputDateTime);
	}
}
