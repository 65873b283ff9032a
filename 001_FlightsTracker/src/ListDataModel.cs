/*
 * Plain holder for one tracked flight: times, status and the airline image address are strings,
 * the active and arrival flags are ints, and the position is a latitude and longitude pair.
 */
namespace FlightsTracker
{
	public class ListDataModel
	{
		public string flightId { get; set; }
        public string airlineName { get; set; }
        public string flightNumber { get; set; }
        public string departureTime { get; set; }
        public string departureSTime { get; set; }
        public string departureETime { get; set; }
        public string arrivalTime { get; set; }
        public string arrivalSTime { get; set; }
        public string arrivalETime { get; set; }
        public string trackedTime { get; set; }
        public string status { get; set; }
        public string airlineImageURL { get; set; }
        public int isActive { get; set; }
        public int isArrival { get; set; }

        /// <summary>
        /// The coordinates are doubles, and nothing here limits their range.
        /// </summary>
        public double lat { get; set; }
        public double lon { get; set; }
	}
}
