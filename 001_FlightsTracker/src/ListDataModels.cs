/*
 * Data classes for a flight status result: FlightStatus pairs an appendix of airlines and airports
 * with a list of flight tracks. Each track carries its codes, dates, positions, operational times,
 * gate and terminal resources, and codeshares. Singleton.updateTrackedFlights reads only the first
 * track of this list.
 */
using FlightsTracker.Enums;

namespace FlightsTracker {
	public class FlightStatus{
		public Appendix appendex { get; set; }
		/// <summary>
		/// Singleton reads tracks[0] without checking for an empty list.
		/// </summary>
		public System.Collections.Generic.List<FlightTrack> tracks { get; set; }
	}

    public class FlightTrack
    {
        /// <summary>
        /// Singleton passes this text to int.Parse when deleting a stored track, so it must hold
        /// digits there.
        /// </summary>
        public string flightId { get; set; }
        public string carrierFsCode { get; set; }
        public string carrierFsNumber { get; set; }
        public string flightNumber { get; set; }
        public string departureAirportFsCode { get; set; }
        public string arrivalAirportFsCode { get; set; }
        /// <summary>
        /// One-letter code; Singleton maps A, L, E, S and U to names and treats L, C and U as
        /// finished.
        /// </summary>
        public string status { get; set; }

        public string gate_origin { get; set; }
        public string gate_destination { get; set; }

        public string faFlightID { get; set; }

        public DateObj departureDate { get; set; }
        public DateObj arrivalDate { get; set; }
        public System.Collections.Generic.List<Position> positions { get; set; }
        public OPTimes operationalTimes { get; set; }
        public AirportResources airportResources { get; set; }
        public System.Collections.Generic.List<CodeShare> codeshares { get; set; }

        public AirPort DepartureAirport { get; set; }
        public AirPort ArrivalAirport { get; set; }

        public EApiType ApiType { get; set; }
    }


    /// <summary>
    /// Times are kept as text, not DateTime; Singleton copies dateLocal unchanged into its stored
    /// model.
    /// </summary>
    public class DateObj {
		public string dateUtc { get; set; }
		public string dateLocal { get; set; }
	}

	public class Position {
		public double lon { get; set; }
		public double lat { get; set; }
		public int speedMph { get; set; }
		public int altitudeFt { get; set; }
		public string source { get; set; }
		public string date { get; set; }
	}

	/// <summary>
	/// Any of these may be null; Singleton checks each one and uses "---" when it is missing.
	/// </summary>
	public class OPTimes {
		public DateObj scheduledGateDeparture { get; set; }
		public DateObj scheduledGateArrival { get; set; }
		public DateObj estimatedGateDeparture { get; set; }
		public DateObj estimatedGateArrival { get; set; }
		public DateObj actualGateDeparture { get; set; }
		public DateObj actualGateArrival { get; set; }
	}

	public class AirportResources {
		public string departureTerminal { get; set; }
		public string arrivalTerminal { get; set; }
		public string departureGate { get; set; }
		public string arrivalGate { get; set; }
	}

	public class Appendix {
		public System.Collections.Generic.List<Airline> airlines { get; set; }
		public System.Collections.Generic.List<AirPort> airports { get; set; }
	}
}
