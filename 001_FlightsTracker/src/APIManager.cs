/*
 * Wraps one shared HttpClient around a flight status REST service and a distance matrix service,
 * and turns each JSON reply into a FlightStatus or MapElements object. Every public method builds
 * a request URL from its arguments and passes it through Services.RestService.ToApiUrl before a
 * GET. It then takes fixed keys from the parsed JObject and converts each one to a typed model by
 * serializing the token back to text and deserializing it. Results come back as Task<object>,
 * holding either the model or a string, so callers must check the runtime type. Only the
 * flight-by-ID lookup goes through the in-memory cache.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Threading.Tasks;
using FlightsTracker;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Prism.Mvvm;
using Rg.Plugins.Popup.Pages;
namespace FlightsTracker
{
    /*
	* Flight Track API
	*/

    public class APIManager
    {
        /// <summary>
        /// Created once in the constructor and shared by every request this manager makes.
        /// </summary>
        private HttpClient client;
        /// <summary>
        /// Holds flight-by-ID results keyed by the flightId string; the cache is built with a
        /// ten-minute TimeSpan and only getFlightStatusByID reads it.
        /// </summary>
        private MemoryCache<string, object> _flightsByIdCache = new MemoryCache<string, object>(TimeSpan.FromMinutes(10));

        public APIManager()
        {
            client = new HttpClient();
            // Caps buffered response bodies at 256000 bytes; a larger reply makes the request
            // throw, and the calling method then returns the exception message instead of a model.
            client.MaxResponseContentBufferSize = 256000;
        }

        /// <summary>
        /// Returns a FlightStatus whose tracks list holds one FlightTrack, taken from the reply's
        /// single flightStatus object, plus the appendix; on failure it returns a string.
        /// </summary>
        public async Task<object> getFlightStatusByID(string flightId)
        {
            try
            {
                // The lambda that performs the request is handed to the cache as the value factory
                // for this flightId key, so the network call happens through GetAsync.
                return await _flightsByIdCache.GetAsync(flightId, async () =>
                {
                    FlightStatus dict = new FlightStatus();
                    var uri = new Uri("https://api.flightstats.com/flex/flightstatus/rest/v2/json/flight/status/" + flightId + "?appId=YOUR_APP_ID&appKey=YOUR_APP_KEY");
                    // OriginalString passes the URL text exactly as it was concatenated, without
                    // escaping applied by Uri.
                    var response = await client.GetAsync(Services.RestService.ToApiUrl(uri.OriginalString));
                    if (response.IsSuccessStatusCode)
                    {
                        var content = await response.Content.ReadAsStringAsync();
                        // JObject.Parse throws on a body that is not a JSON object, and that
                        // exception also ends in the catch.
                        var results = JObject.Parse(content);
                        // The reply holds one flightStatus object rather than an array, so it maps
                        // to a single FlightTrack; a missing key gives a null token, which
                        // serializes to null and yields a null track.
                        var tracks = (FlightTrack)JsonConvert.DeserializeObject(JsonConvert.SerializeObject(results["flightStatus"]), typeof(FlightTrack));
                        // Wrapped in a one-item list so this result has the same shape as the
                        // date-based lookups, which return several tracks.
                        dict.tracks = new List<FlightTrack>();
                        dict.tracks.Add(tracks);
                        var appendix = (Appendix)JsonConvert.DeserializeObject(JsonConvert.SerializeObject(results["appendix"]), typeof(Appendix));
                        dict.appendex = appendix;
                        return dict;
                    }
                    else
                    {
                        // A bad status is thrown inside the factory here; when it reaches the
                        // catch below, e.Message turns it into the same "Failed" string the other
                        // methods return directly.
                        throw new Exception("Failed");
                    }
                });
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }
        /// <summary>
        /// Looks up a flight by carrier code and number on its departure day; the date parts are
        /// concatenated without padding, so month 3 and day 5 give the path segment
        /// /dep/&lt;year&gt;/3/5.
        /// </summary>
        public async Task<object> getFlightStatusByDepartureDate(string airline, int flight, int year, int month, int day)
        {
            FlightStatus dict = new FlightStatus();

            // The concatenated URL is used as a format string with no placeholders, so it comes
            // out unchanged unless an argument contains a brace, which makes string.Format throw.
            // This line sits before the try, so that exception, or one from Uri, faults the
            // returned task instead of becoming a message string.
            var uri = new Uri(string.Format("https://api.flightstats.com/flex/flightstatus/rest/v2/json/flight/status/" + airline + "/" + flight + "/dep/" + year + "/" + month + "/" + day + "?appId=YOUR_APP_ID&appKey=YOUR_APP_KEY&utc=false", string.Empty));
            try
            {
                var response = await client.GetAsync(Services.RestService.ToApiUrl(uri.OriginalString));
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    var results = JObject.Parse(content);
                    // flightStatuses is an array and maps to a List<FlightTrack>; an empty array
                    // gives an empty list, and a missing key leaves tracks null.
                    var tracks = (List<FlightTrack>)JsonConvert.DeserializeObject(JsonConvert.SerializeObject(results["flightStatuses"]), typeof(List<FlightTrack>));
                    dict.tracks = tracks;
                    var appendix = (Appendix)JsonConvert.DeserializeObject(JsonConvert.SerializeObject(results["appendix"]), typeof(Appendix));
                    dict.appendex = appendix;
                    return dict;
                }
                else
                {
                    // A non-success HTTP status is reported as the literal string "Failed" and the
                    // response body is not read.
                    return "Failed";
                }
            }
            catch (Exception e)
            {
                // Network errors, the 256000-byte cap and JSON parse errors all end here and come
                // back as the exception's message text instead of being rethrown.
                return e.Message;
            }



        }
        /// <summary>
        /// Same request and parsing as getFlightStatusByDepartureDate, with arr in place of dep in
        /// the path.
        /// </summary>
        public async Task<object> getFlightStatusByArrivalDate(string airline, int flight, int year, int month, int day)
        {
            FlightStatus dict = new FlightStatus();

            // Also built outside the try, so a brace in the airline text faults the task here too.
            var uri = new Uri(string.Format("https://api.flightstats.com/flex/flightstatus/rest/v2/json/flight/status/" + airline + "/" + flight + "/arr/" + year + "/" + month + "/" + day + "?appId=YOUR_APP_ID&appKey=YOUR_APP_KEY&utc=false", string.Empty));
            try
            {
                var response = await client.GetAsync(Services.RestService.ToApiUrl(uri.OriginalString));
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    var results = JObject.Parse(content);
                    var tracks = (List<FlightTrack>)JsonConvert.DeserializeObject(JsonConvert.SerializeObject(results["flightStatuses"]), typeof(List<FlightTrack>));
                    dict.tracks = tracks;
                    var appendix = (Appendix)JsonConvert.DeserializeObject(JsonConvert.SerializeObject(results["appendix"]), typeof(Appendix));
                    dict.appendex = appendix;
                    return dict;
                }
                else
                {
                    return "Failed";
                }
            }
            catch (Exception e)
            {
                return e.Message;
            }



        }

        /// <summary>
        /// Queries the tracks endpoint instead of status; the query adds utc=true,
        /// includeFlightPlan=false and maxPositions=2.
        /// </summary>
        public async Task<object> trackFlightStatusByDepartureDate(string airline, int flight, int year, int month, int day)
        {
            FlightStatus dict = new FlightStatus();

            var uri = new Uri(string.Format("https://api.flightstats.com/flex/flightstatus/rest/v2/json/flight/tracks/" + airline + "/" + flight + "/dep/" + year + "/" + month + "/" + day + "?appId=YOUR_APP_ID&appKey=YOUR_APP_KEY&utc=true&includeFlightPlan=false&maxPositions=2", string.Empty));
            try
            {
                var response = await client.GetAsync(Services.RestService.ToApiUrl(uri.OriginalString));
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    var results = JObject.Parse(content);
                    // Reads flightTracks rather than flightStatuses but into the same FlightTrack
                    // model, so properties absent from this reply shape keep their default values.
                    var tracks = (List<FlightTrack>)JsonConvert.DeserializeObject(JsonConvert.SerializeObject(results["flightTracks"]), typeof(List<FlightTrack>));
                    dict.tracks = tracks;
                    var appendix = (Appendix)JsonConvert.DeserializeObject(JsonConvert.SerializeObject(results["appendix"]), typeof(Appendix));
                    dict.appendex = appendix;
                    return dict;
                }
                else
                {
                    return "Failed";
                }
            }
            catch (Exception e)
            {
                return e.Message;
            }



        }
        /// <summary>
        /// Counterpart of trackFlightStatusByDepartureDate that differs only by arr in the path.
        /// </summary>
        public async Task<object> trackFlightStatusByArrivalDate(string airline, int flight, int year, int month, int day)
        {
            FlightStatus dict = new FlightStatus();

            var uri = new Uri(string.Format("https://api.flightstats.com/flex/flightstatus/rest/v2/json/flight/tracks/" + airline + "/" + flight + "/arr/" + year + "/" + month + "/" + day + "?appId=YOUR_APP_ID&appKey=YOUR_APP_KEY&utc=true&includeFlightPlan=false&maxPositions=2", string.Empty));
            try
            {
                var response = await client.GetAsync(Services.RestService.ToApiUrl(uri.OriginalString));
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    var results = JObject.Parse(content);
                    var tracks = (List<FlightTrack>)JsonConvert.DeserializeObject(JsonConvert.SerializeObject(results["flightTracks"]), typeof(List<FlightTrack>));
                    dict.tracks = tracks;
                    var appendix = (Appendix)JsonConvert.DeserializeObject(JsonConvert.SerializeObject(results["appendix"]), typeof(Appendix));
                    dict.appendex = appendix;
                    return dict;
                }
                else
                {
                    return "Failed";
                }
            }
            catch (Exception e)
            {
                return e.Message;
            }

        }

        /// <summary>
        /// Lists flights between two airport codes on a departure day; hourOfDay=0, numHours=24 and
        /// maxFlights=50 are fixed in the query, so only the codes and the date vary per call.
        /// </summary>
        public async Task<object> getRouteStatusByDepartureDate(string departureA, string arrivalA, int year, int month, int day)
        {
            FlightStatus dict = new FlightStatus();

            var uri = new Uri(string.Format("https://api.flightstats.com/flex/flightstatus/rest/v2/json/route/status/" + departureA + "/" + arrivalA + "/dep/" + year + "/" + month + "/" + day + "?appId=YOUR_APP_ID&appKey=YOUR_APP_KEY&hourOfDay=0&utc=true&numHours=24&maxFlights=50", string.Empty));
            try
            {
                var response = await client.GetAsync(Services.RestService.ToApiUrl(uri.OriginalString));
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    var results = JObject.Parse(content);
                    var tracks = (List<FlightTrack>)JsonConvert.DeserializeObject(JsonConvert.SerializeObject(results["flightStatuses"]), typeof(List<FlightTrack>));
                    dict.tracks = tracks;
                    var appendix = (Appendix)JsonConvert.DeserializeObject(JsonConvert.SerializeObject(results["appendix"]), typeof(Appendix));
                    dict.appendex = appendix;
                    return dict;
                }
                else
                {
                    return "Failed";
                }
            }
            catch (Exception e)
            {
                return e.Message;
            }


        }
        /// <summary>
        /// Counterpart of getRouteStatusByDepartureDate with arr in the path; the fixed query
        /// values are the same.
        /// </summary>
        public async Task<object> getRouteStatusByArrivalDate(string departureA, string arrivalA, int year, int month, int day)
        {
            FlightStatus dict = new FlightStatus();

            var uri = new Uri(string.Format("https://api.flightstats.com/flex/flightstatus/rest/v2/json/route/status/" + departureA + "/" + arrivalA + "/arr/" + year + "/" + month + "/" + day + "?appId=YOUR_APP_ID&appKey=YOUR_APP_KEY&hourOfDay=0&utc=true&numHours=24&maxFlights=50", string.Empty));
            try
            {
                var response = await client.GetAsync(Services.RestService.ToApiUrl(uri.OriginalString));
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    var results = JObject.Parse(content);
                    var tracks = (List<FlightTrack>)JsonConvert.DeserializeObject(JsonConvert.SerializeObject(results["flightStatuses"]), typeof(List<FlightTrack>));
                    dict.tracks = tracks;
                    var appendix = (Appendix)JsonConvert.DeserializeObject(JsonConvert.SerializeObject(results["appendix"]), typeof(Appendix));
                    dict.appendex = appendix;
                    return dict;
                }
                else
                {
                    return "Failed";
                }
            }
            catch (Exception e)
            {
                return e.Message;
            }


        }

        /// <summary>
        /// Lists flights at one airport from the given hour; unlike the route lookups the hour is a
        /// path segment, and the query fixes numHours=6 and maxFlights=50.
        /// </summary>
        public async Task<object> getAirportStatusByDepartureDate(string airport, int year, int month, int day, int hour)
        {
            FlightStatus dict = new FlightStatus();

            var uri = new Uri(string.Format("https://api.flightstats.com/flex/flightstatus/rest/v2/json/airport/status/" + airport + "/dep/" + year + "/" + month + "/" + day + "/" + hour + "?appId=YOUR_APP_ID&appKey=YOUR_APP_KEY&utc=true&numHours=6&maxFlights=50", string.Empty));
            try
            {
                var response = await client.GetAsync(Services.RestService.ToApiUrl(uri.OriginalString));
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    var results = JObject.Parse(content);
                    var tracks = (List<FlightTrack>)JsonConvert.DeserializeObject(JsonConvert.SerializeObject(results["flightStatuses"]), typeof(List<FlightTrack>));
                    dict.tracks = tracks;
                    var appendix = (Appendix)JsonConvert.DeserializeObject(JsonConvert.SerializeObject(results["appendix"]), typeof(Appendix));
                    dict.appendex = appendix;
                    return dict;
                }
                else
                {
                    return "Failed";
                }
            }
            catch (Exception e)
            {
                return e.Message;
            }


        }
        /// <summary>
        /// Counterpart of getAirportStatusByDepartureDate with arr in the path.
        /// </summary>
        public async Task<object> getAirportStatusByArrivalDate(string airport, int year, int month, int day, int hour)
        {
            FlightStatus dict = new FlightStatus();

            var uri = new Uri(string.Format("https://api.flightstats.com/flex/flightstatus/rest/v2/json/airport/status/" + airport + "/arr/" + year + "/" + month + "/" + day + "/" + hour + "?appId=YOUR_APP_ID&appKey=YOUR_APP_KEY&utc=true&numHours=6&maxFlights=50", string.Empty));
            try
            {
                var response = await client.GetAsync(Services.RestService.ToApiUrl(uri.OriginalString));
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    var results = JObject.Parse(content);
                    var tracks = (List<FlightTrack>)JsonConvert.DeserializeObject(JsonConvert.SerializeObject(results["flightStatuses"]), typeof(List<FlightTrack>));
                    dict.tracks = tracks;
                    var appendix = (Appendix)JsonConvert.DeserializeObject(JsonConvert.SerializeObject(results["appendix"]), typeof(Appendix));
                    dict.appendex = appendix;
                    return dict;
                }
                else
                {
                    return "Failed";
                }
            }
            catch (Exception e)
            {
                return e.Message;
            }


        }

        /// <summary>
        /// Returns one MapElements for the trip from the first point to the second, or a string on
        /// failure; the query asks for units=imperial.
        /// </summary>
        public async Task<object> getDistanceBetweenTwoPoint(Double lat1, Double lon1,
																	Double lat2, Double lon2,
															String mode = "driving")
        {
            MapElements dict = new MapElements();
            // Coordinates are written with the invariant culture, so a culture using a decimal
            // comma does not put commas inside a number.
            var uri = new Uri(string.Format("https://maps.googleapis.com/maps/api/distancematrix/json?units=imperial&origins=" + lat1.ToString(CultureInfo.InvariantCulture) + "," + lon1.ToString(CultureInfo.InvariantCulture) + "&destinations=" + lat2.ToString(CultureInfo.InvariantCulture) + "," + lon2.ToString(CultureInfo.InvariantCulture) + "&key=YOUR_GOOGLE_API_KEY", string.Empty));
            try
            {
                var response = await client.GetAsync(Services.RestService.ToApiUrl(uri.OriginalString));
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    var results = JObject.Parse(content);
                    // With one origin and one destination the reply has one row holding one
                    // element; a missing rows key or an empty rows array makes this indexing
                    // throw, which ends in the catch.
                    var appendix = (List<MapElements>)JsonConvert.DeserializeObject(JsonConvert.SerializeObject(results["rows"][0]["elements"]), typeof(List<MapElements>));
                    // Only the first element is kept, replacing the MapElements created at the
                    // top; an empty elements list makes this index throw as well.
                    dict = appendix[0];
                    return dict;
                }
                else
                {
                    return "Failed";
                }
            }
            catch (Exception e)
            {
                return e.Message;
            }


        }
    }
}
