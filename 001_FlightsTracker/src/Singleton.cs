/*
 * A single lazily created object shares the API, database and location managers, the billing
 * service, the settings, the currently traveling flight and a map of status codes. The constructor
 * builds the managers first, then loads settings and the active track from the database.
 * updateTrackedFlights walks every stored track and fetches its fresh status by id. It deletes
 * finished flights and rewrites the others from the new data.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FlightsTracker
{
    public class Singleton
    {
        /// <summary>
        /// Created on the first sharedInstance call and reused afterwards.
        /// </summary>
        static Singleton instance;
        public object currentPage;

        public const string APP_ID = "YOUR_FLIGHTSTATS_APP_ID";	//	flightstats API credential
        public const string API_KEY = "YOUR_FLIGHTSTATS_API_KEY";	//	flightstats API credential
        public const string BASE_URL = "https://api.flightstats.com/flex/flightstatus/rest";	//	flightstats API global URL

        // Google map API key for android and ios
        public const string GOOGLE_MAP_API_KEY = "YOUR_GOOGLE_MAPS_API_KEY";

        /// <summary>
        /// Maps one-letter status codes to display names; it is filled only at the end of the
        /// constructor.
        /// </summary>
        public Dictionary<string, string> statuses;
        // Manager declaration
        public APIManager apiManager;
        public DBManager dbManager;
        public LocationManager locationManager;
        public IInAppBillingService BillingService;

        /// <summary>
        /// The track marked active; ReloadFlightInfo replaces it, and so does updateTrackedFlights
        /// when a refreshed track is active.
        /// </summary>
        public ListDataModel travelingFlightInfo;
        public Setting setting;

        private Singleton()
        {
            apiManager = new APIManager();
            locationManager = new LocationManager();
            dbManager = new DBManager();
            BillingService = DependencyService.Get<IInAppBillingService>();

            // Needs dbManager, so it must follow the manager setup; settings are read here only.
            setting = dbManager.GetSettings();
            ReloadFlightInfo();


            statuses = new Dictionary<string, string>();

            statuses.Add("A", "Active");
            statuses.Add("L", "Landed");
            statuses.Add("E", "En Route");
            statuses.Add("S", "Scheduled");
            statuses.Add("U", "Unknown");
        }

        public static Singleton sharedInstance()
        {
            if (instance == null)
            {
                instance = new Singleton();
            }
            return instance;
        }

        public void ReloadFlightInfo()
        {
            travelingFlightInfo = dbManager.GetActiveTrack();
        }

        public async Task<bool> updateTrackedFlights()
        {
            IEnumerable<ListDataModel> flightInfos = dbManager.GetAllTracks();
            foreach (var flightInfo in flightInfos)
            {
                // Only a FlightStatus result is handled; any other result leaves the stored track
                // as it was.
                object result = await apiManager.getFlightStatusByID(flightInfo.flightId);
                if (result is FlightStatus)
                {
                    var tracks = (result as FlightStatus).tracks;
                    if (tracks[0] != null)
                    {
                        // Landed, cancelled and unknown flights are removed from storage;
                        // int.Parse throws if the id is not numeric.
                        if (tracks[0].status == "L" || tracks[0].status == "C" || tracks[0].status == "U")
                        {
                            dbManager.DeleteTrack(int.Parse(tracks[0].flightId));
                        }
                        else
                        {
                            ListDataModel trackingModel = null;

                            // "---" matches the placeholder that Functions.getTimeFormatByString
                            // passes through unchanged.
                            string sch_dep_time = "---";
                            string est_dep_time = "---";
                            string sch_arr_time = "---";
                            string est_arr_time = "---";

                            if (tracks[0].operationalTimes.scheduledGateDeparture != null)
                                sch_dep_time = tracks[0].operationalTimes.scheduledGateDeparture.dateLocal.ToString();
                            if (tracks[0].operationalTimes.estimatedGateDeparture != null)
                                est_dep_time = tracks[0].operationalTimes.estimatedGateDeparture.dateLocal.ToString();
                            if (tracks[0].operationalTimes.scheduledGateArrival != null)
                                sch_arr_time = tracks[0].operationalTimes.scheduledGateArrival.dateLocal.ToString();
                            if (tracks[0].operationalTimes.estimatedGateArrival != null)
                                est_arr_time = tracks[0].operationalTimes.estimatedGateArrival.dateLocal.ToString();

                            // Fresh API data replaces the times and number, but the airline name,
                            // tracked time and coordinates are carried over from the stored
                            // record, and the image URL is cleared.
                            trackingModel = new ListDataModel
                            {
                                flightId = tracks[0].flightId == null ? "" : tracks[0].flightId,
                                airlineImageURL = "",
                                airlineName = flightInfo.airlineName,
                                flightNumber = tracks[0].flightNumber,
                                departureTime = tracks[0].departureDate.dateLocal.ToString(),
                                departureSTime = sch_dep_time,
                                departureETime = est_dep_time,
                                arrivalTime = tracks[0].arrivalDate.dateLocal.ToString(),
                                arrivalSTime = sch_arr_time,
                                arrivalETime = est_arr_time,
                                trackedTime = flightInfo.trackedTime,
                                lat = flightInfo.lat,
                                lon = flightInfo.lon,
                                // A code without a name here, such as D (diverted), is Unknown.
                                status = statuses.ContainsKey(tracks[0].status) ? statuses[tracks[0].status] : statuses["U"],
                            };

                            // Keeps the active mark and updates the in-memory active flight at
                            // once, without calling ReloadFlightInfo.
                            if (flightInfo.isActive == 1)
                            {
                                travelingFlightInfo = trackingModel;
                                trackingModel.isActive = 1;
                            }
                            // Departure-side records are deleted once the status is no longer
                            // "Scheduled"; arrival records are kept through every status.
                            if (flightInfo.isArrival == 1)
                            {
                                trackingModel.isArrival = 1;
                            }
                            else
                            {
                                if (trackingModel.status != "Scheduled")
                                {
                                    dbManager.DeleteTrack(int.Parse(tracks[0].flightId));
                                }
                            }


                            // Runs for every unfinished flight, including those just deleted in
                            // the branch above.
                            dbManager.UpdateTrack(trackingModel);
                        }
                    }
                }
            }
            // Returns true once the loop ends; an exception from the API call or from parsing
            // leaves the method without a result.
            return true;
        }
    }
}
