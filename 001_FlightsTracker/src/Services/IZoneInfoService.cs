/*
 * Returns a DateTime computed from a given dateTime and a zone name.
 */
using System;

namespace FlightsTracker.Services
{
	public interface IZoneInfoService
	{
		DateTime GetZoneOffset(DateTime dateTime, string zoneName);
	}
}
