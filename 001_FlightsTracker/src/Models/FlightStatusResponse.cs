using System.Collections.Generic;
using System.Linq;

namespace FlightsTracker.Models
{
    /// <summary>
    /// Flights found by a search, with the airports they use. FlightAware results carry no
    /// Appendix; their tracks hold their own airports.
    /// </summary>
    public class FlightStatusResponse
    {
        public List<FlightTrack> FlightStatuses { get; set; }
        public Appendix Appendix { get; set; }
        public object Request { get; set; }
        public bool IsArrival { get; set; }

        public string GetDepartureAirportName(int index)
        {
            var track = FlightStatuses[index];
            return FindAirport(track.departureAirportFsCode, track.DepartureAirport)?.name;
        }

        public string GetArrivalAirportName(int index)
        {
            var track = FlightStatuses[index];
            return FindAirport(track.arrivalAirportFsCode, track.ArrivalAirport)?.name;
        }

        private AirPort FindAirport(string fsCode, AirPort ownAirport)
        {
            return Appendix?.airports?.FirstOrDefault(a => a.fs == fsCode) ?? ownAirport;
        }
    }

    public class FlightStatusByIDResponse
    {
        public FlightTrack FlightStatus { get; set; }
        public Appendix Appendix { get; set; }
        public object Request { get; set; }
    }

    /// <summary>
    /// An entry of an auto-complete list: its text and the airline or airport it stands for.
    /// </summary>
    public class TextCellModel
    {
        public string AbbriviationWithFullText { get; set; }
        public object Item { get; set; }
    }

    public class ItemRadioButtonModel
    {
        public Enums.EIdNameRadioButtons Id { get; set; }
        public string Title { get; set; }
        public Enums.EAppColorTheme CurrentTheme { get; set; }
        public string ActiveImage { get; set; }
        public string InactiveImage { get; set; }
        public string AlternativeActiveImage { get; set; }
        public string AlternativeInactiveImage { get; set; }
        public string WhiteActiveImage { get; set; }
        public string WhiteInactiveImage { get; set; }
    }
}
