/*
 * Each answer is modelled as an outer wrapper holding one Result object, which holds the data. For
 * example, AirportInfoStruct wraps AirportInfoResult, and ArrayFlightInfoExStruct wraps
 * FlightInfoExResult around a Flights array. Nothing here converts times or validates fields; that
 * is left to the code reading these classes.
 */
using System.Collections.Generic;

namespace FlightsTracker.Models
{
    /// <summary>
    /// The FlightXML2 answers FlightsService reads. Times are Unix seconds.
    /// </summary>
    public class AirportInfoStruct
    {
        public AirportInfoResult AirportInfoResult { get; set; }
    }

    public class AirportInfoResult
    {
        public string name { get; set; }
        public double latitude { get; set; }
        public double longitude { get; set; }
        public string timezone { get; set; }
    }

    public class ArrayFlightInfoExStruct
    {
        public FlightInfoExResult FlightInfoExResult { get; set; }
    }

    public class FlightInfoExResult
    {
        /// <summary>
        /// An array here, while schedules use a List; like any unset reference property it stays
        /// null if never filled, so a reader has to handle null as well as empty.
        /// </summary>
        public FlightExStruct[] Flights { get; set; }
    }

    public class FlightExStruct
    {
        public string faFlightID { get; set; }
        public string ident { get; set; }
        public string origin { get; set; }
        public string destination { get; set; }
        public long filed_departuretime { get; set; }
        public long estimatedarrivaltime { get; set; }
        public long actualarrivaltime { get; set; }
    }

    public class ArrayOfAirlineFlightScheduleStruct
    {
        public AirlineFlightSchedulesResult AirlineFlightSchedulesResult { get; set; }
    }

    public class AirlineFlightSchedulesResult
    {
        public List<AirlineFlightScheduleStruct> Data { get; set; }
    }

    public class AirlineFlightScheduleStruct
    {
        public string Ident { get; set; }
        /// <summary>
        /// A schedule row carries this second ident beside Ident, so code that reads it must choose
        /// which one to show or match on.
        /// </summary>
        public string Actual_Ident { get; set; }
        public string Origin { get; set; }
        public string Destination { get; set; }
        public long DepartureTime { get; set; }
        public long ArrivalTime { get; set; }
    }
}
