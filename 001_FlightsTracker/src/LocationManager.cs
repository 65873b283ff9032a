/*
 * Keeps the device's latitude and longitude in two fields and measures great-circle distance from
 * that point to another. Position requests go through GetPositionAsync, which routes the plugin
 * call through a cache under one key built with a 30-second TimeSpan. The constructor starts an
 * async void fetch, so the fields stay 0 until it completes. getLatitude and getLongitude refresh
 * them when geolocation is available and enabled and otherwise return the last stored value, while
 * distance reads the fields without fetching.
 */
using System;
using System.Threading.Tasks;
using FlightsTracker;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
namespace FlightsTracker
{
    public class LocationManager
    {
		/// <summary>
		/// Last known coordinates in degrees; 0 until a fetch succeeds, and left unchanged when a
		/// fetch fails.
		/// </summary>
		double latitude;
		double longitude;
        private IGeolocator locator;
		private readonly MemoryCache<string, Plugin.Geolocator.Abstractions.Position> _positionCache
		= new MemoryCache<string, Plugin.Geolocator.Abstractions.Position>(TimeSpan.FromSeconds(30));

        public LocationManager()
        {
            // Not awaited: the constructor returns once initLatlng reaches its first await, by
            // which point locator has been assigned.
            initLatlng();
        }
		private async void initLatlng()
        {
            try
            {
                locator = CrossGeolocator.Current;
                // Asks the plugin for 50-metre accuracy.
                locator.DesiredAccuracy = 50;
                Plugin.Geolocator.Abstractions.Position position = await GetPositionAsync();
                latitude = position.Latitude;
                longitude = position.Longitude;
            }
            catch (Exception ) { }

        }
		private async void getLocation()
        {
            try
            {
                if (!locator.IsGeolocationAvailable)
                {
                    return;
                }

                if (!locator.IsGeolocationEnabled)
                {
                    return;
                }
                Plugin.Geolocator.Abstractions.Position position = await GetPositionAsync();
                latitude = position.Latitude;
                longitude = position.Longitude;
            }
            catch (Exception ) { }

        }


		/// <summary>
		/// Returns a fresh latitude when possible; if geolocation is unavailable or disabled, or
		/// anything throws, the stored value comes back unchanged.
		/// </summary>
		public async Task<double> getLatitude()
        {
            try
            {

                if (!locator.IsGeolocationAvailable)
                {
                    return latitude;
                }

                if (!locator.IsGeolocationEnabled)
                {
					return latitude;
                }
                // Uses the same cache key as getLongitude, so both can be served from one cached
                // position.
                Plugin.Geolocator.Abstractions.Position position = await GetPositionAsync();
                latitude = position.Latitude;
            }
            catch (Exception ) { }
			return latitude;
        }
		public async Task<double> getLongitude()
        {
            try
            {

                if (!locator.IsGeolocationAvailable)
                {
                    return longitude;
                }

                if (!locator.IsGeolocationEnabled)
                {
					return longitude;
                }

                Plugin.Geolocator.Abstractions.Position position = await GetPositionAsync();
                longitude = position.Longitude;
            }
            catch (Exception ) { }
			return longitude;
        }
		/// <summary>
		/// Spherical law of cosines from the stored position: the central angle in degrees times 60
		/// times 1.1515 gives statute miles, K converts to kilometres and N to nautical miles, and
		/// any other char keeps miles. Example: two points one degree of latitude apart on one
		/// meridian give 1 × 60 × 1.1515 = 69.09 miles, 111.19 with K and 60.0 with N.
		/// </summary>
		public double distance(double lat2, double lon2, char unit)
		{
			double theta = longitude - lon2;
			double dist = Math.Sin(deg2rad(latitude)) * Math.Sin(deg2rad(lat2)) + Math.Cos(deg2rad(latitude)) * Math.Cos(deg2rad(lat2)) * Math.Cos(deg2rad(theta));
			// Rounding can push the cosine just past 1 for identical points, so it is clamped
			// before Acos, which would return NaN.
			dist = Math.Acos(Math.Max(-1, Math.Min(1, dist)));
			dist = rad2deg(dist);
			dist = dist * 60 * 1.1515;
			if (unit == 'K')
			{
				dist = dist * 1.609344;
			}
			else if (unit == 'N')
			{
				dist = dist * 0.8684;
			}
			return (dist);
    	}
		private Task<Plugin.Geolocator.Abstractions.Position> GetPositionAsync()
        {
			// Key CurrentPosition; the factory waits at most 10 seconds, passes no cancellation
			// token and asks for no heading.
			return _positionCache.GetAsync(
				"CurrentPosition",
				() => locator.GetPositionAsync(TimeSpan.FromSeconds(10), null, false));
        }

		private double deg2rad(double deg)
		{
			return (deg * Math.PI / 180.0);
		}
		private double rad2deg(double rad)
		{
			return (rad / Math.PI * 180.0);
		}
    }
}
