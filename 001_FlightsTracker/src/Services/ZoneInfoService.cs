using System;
using Xamarin.Forms;

[assembly: Dependency(typeof(FlightsTracker.Services.ZoneInfoService))]
namespace FlightsTracker.Services
{
	/// <summary>
	/// Turns a UTC time into the local time of an IANA zone, such as America/New_York, from the
	/// system's zone data. An unknown zone gives default(DateTime).
	/// </summary>
	public class ZoneInfoService : IZoneInfoService
	{
		public DateTime GetZoneOffset(DateTime dateTime, string zoneName)
		{
			try
			{
				var zone = TimeZoneInfo.FindSystemTimeZoneById(zoneName);
				return TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(dateTime, DateTimeKind.Utc), zone);
			}
			catch (Exception ex) when (ex is TimeZoneNotFoundException || ex is InvalidTimeZoneException)
			{
				return default(DateTime);
			}
		}
	}
}
