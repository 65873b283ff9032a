namespace FlightsTracker
{
    /// <summary>
    /// An airport as the flight APIs describe it, and a row of the airport_list table.
    /// </summary>
    public class AirPort
    {
        public string fs { get; set; }
        public string iata { get; set; }
        public string name { get; set; }
        public double latitude { get; set; }
        public double longitude { get; set; }
        public string timeZoneRegionName { get; set; }
    }

    /// <summary>
    /// An airline as the flight APIs describe it, and a row of the airline_list table.
    /// </summary>
    public class Airline
    {
        public string fs { get; set; }
        public string iata { get; set; }
        public string name { get; set; }
    }

    public class CodeShare
    {
        public string fscode { get; set; }
        public string flightNumber { get; set; }
    }

    /// <summary>
    /// A suggestion row of the older search pages.
    /// </summary>
    public class FilterDataModel
    {
        public string Text { get; set; }
    }
}
