/*
 * Builds a distance matrix request URL from two coordinate pairs and fetches it through the
 * injected IRestService, wrapping the outcome in an AOResult. An exception from the request is
 * reported to ErrorsTracker and returned as an error result instead of propagating.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace FlightsTracker.Services
{
	public class DistanceService : IDistanceService
	{
		private readonly IRestService _restService;

		public DistanceService(IRestService restService)
		{
			_restService = restService;
		}

		public async Task<AOResult<DistanceMatrixResponse>> GetDistanceBetweenTwoPointAsync(double currentLat,
		double currentLon, double travelingLat, double travelingLon)
		{			
			var res = new AOResult<DistanceMatrixResponse>();
			try
			{
				// Invariant culture keeps the decimal separator a period, so 51.5 stays "51.5"
				// rather than becoming "51,5", which would be split at the comma between latitude
				// and longitude.
				var url = "https://maps.googleapis.com/maps/api/distancematrix/json?" + 
					"units=imperial" + 
					"&origins=" + currentLat.ToString(CultureInfo.InvariantCulture) + "," + currentLon.ToString(CultureInfo.InvariantCulture) +
					"&destinations="+ travelingLat.ToString(CultureInfo.InvariantCulture) + "," + travelingLon.ToString(CultureInfo.InvariantCulture) + 
					"&key=" + "YOUR_GOOGLE_MAPS_API_KEY";
										
				// The whole absolute URL is passed as the resource, and RestService prefixes its
				// empty BaseUrl to it.
				var response = await _restService.GetAsync<DistanceMatrixResponse>(url);

				res.SetSuccess(response);
			}
			catch (Exception ex)
			{
				ErrorsTracker.TrackError(ex, ex.Message, null, "GetDistanceBetweenTwoPointAsync", "DistanceService", 35);
				res.SetError("LoginAsync_exception", ex.Message, ex);
			}
			return res;
		}
	}
}
