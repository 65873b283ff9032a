/*
 * Holds the display values for one flight entry as bindable properties, and each setter passes the
 * new value through the base view model's SetProperty. It keeps the raw FlightStatusResponse next
 * to separate strings for flight number, airports, status, dates and gate times. Nothing here
 * derives those strings from FlightStatus, so the two agree only if the code filling the cell sets
 * each of them.
 */
using FlightsTracker.Models;

namespace FlightsTracker
{
    public class FlightInfoCellViewModel : BasePageViewModel
    {
        /// <summary>
        /// This is the raw response kept beside the flattened strings, and replacing it does not
        /// refresh any of the other properties.
        /// </summary>
        FlightStatusResponse _FlightStatus;
        public FlightStatusResponse FlightStatus
        {
            get
            {
                return _FlightStatus;
            }
            set
            {
                SetProperty(ref _FlightStatus, value);
            }
        }

        string _flightNumber;
        public string FlightNumber
        {
            get
            {
                return _flightNumber;
            }
            set
            {
                SetProperty(ref _flightNumber, value);
            }
        }

        /// <summary>
        /// This is the short airport code, paired with AirportFromFullName below, and the two are
        /// set independently.
        /// </summary>
        string _airportFromAbbreviation;
        public string AirportFromAbbreviation
        {
            get
            {
                return _airportFromAbbreviation;
            }
            set
            {
                SetProperty(ref _airportFromAbbreviation, value);
            }
        }

        string _airportToAbbreviation;
        public string AirportToAbbreviation
        {
            get
            {
                return _airportToAbbreviation;
            }
            set
            {
                SetProperty(ref _airportToAbbreviation, value);
            }
        }

        string _airportFromFullName;
        public string AirportFromFullName
        {
            get
            {
                return _airportFromFullName;
            }
            set
            {
                SetProperty(ref _airportFromFullName, value);
            }
        }

        string _airportToFullName;
        public string AirportToFullName
        {
            get
            {
                return _airportToFullName;
            }
            set
            {
                SetProperty(ref _airportToFullName, value);
            }
        }

        /// <summary>
        /// Status is free text rather than an enum, so no set of allowed values is enforced here.
        /// </summary>
        string _status;
        public string Status
        {
            get
            {
                return _status;
            }
            set
            {
                SetProperty(ref _status, value);
            }
        }

		/// <summary>
		/// Dates and times are plain strings, so any formatting or time-zone conversion must be
		/// done before assignment, and the cell shows them exactly as given.
		/// </summary>
		string _departureDate;
		public string DepartureDate
		{
			get
			{
				return _departureDate;
			}
			set
			{
				SetProperty(ref _departureDate, value);
			}
		}

        /// <summary>
        /// The class holds only scheduled gate times, with no field for actual or estimated times.
        /// </summary>
        string _scheduledTimeGateDeparture;
        public string ScheduledTimeGateDeparture
        {
            get
            {
                return _scheduledTimeGateDeparture;
            }
            set
            {
				SetProperty(ref _scheduledTimeGateDeparture, value);
            }
        }

        string _scheduledTimeGateArrival;
        public string ScheduledTimeGateArrival
        {
            get
            {
                return _scheduledTimeGateArrival;
            }
            set
            {
                SetProperty(ref _scheduledTimeGateArrival, value);
            }
        }

		string _arrivalDate;
		public string ArrivalDate
		{
			get
			{
				return _arrivalDate;
			}
			set
			{
				SetProperty(ref _arrivalDate, value);
			}
		}
    }
}
