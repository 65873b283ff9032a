/*
 * Asynchronous flight lookups, each result wrapped in AOResult: status by flight id, by airline
 * and flight number with a departure or arrival date, by route and by airport, plus airline and
 * airport details. Two method families sit side by side: the GetFlightStats ones take the date as
 * separate year, month and day ints, while GetFlightStatus, route and airport methods take a
 * DateTime. Route and airport queries take a howMany count that is 15 when the caller leaves it
 * out.
 */
using FlightsTracker.Models;
using System;
using System.Threading.Tasks;

namespace FlightsTracker.Services
{
    public interface IFlightsService
    {
        Task<AOResult<FlightStatusResponse>> GetFlightStatsByIDAsync(string flightId);

        Task<AOResult<FlightStatusResponse>> GetFlightStatsByDepartureDateAsync(string airline, int flight, int year,
            int month, int day);

        Task<AOResult<FlightStatusResponse>> GetFlightStatsByArrivalDateAsync(string airline, int flight, int year,
            int month, int day);

        /// <summary>
        /// Keyed by a faFlightID string and returns an AirlineInfoStruct rather than a
        /// FlightStatusResponse.
        /// </summary>
        Task<AOResult<AirlineInfoStruct>> GetAirlineFlightInfoAsync(string faFlightID);

		Task<AOResult<AirPort>> GetAirportInfoAsync(string airportCode);

        Task<AOResult<FlightStatusResponse>> GetFlightStatusByArrivalDateAsync(string airline,
            int flight, DateTime date);

        /// <summary>
        /// Takes departureTime as a string, unlike the DateTime parameters used by the other status
        /// methods.
        /// </summary>
        Task<AOResult<FlightStatusResponse>> GetFlightStatusByIDAsync(string ident, string departureTime);

        Task<AOResult<FlightStatusResponse>> GetFlightStatusByDepartureDateAsync(string airline,
            int flight,
            DateTime date);

        Task<AOResult<FlightStatusResponse>> GetRouteStatusByDepartureDateAsync(string departureA,
            string arrivalA, string airline, DateTime date, int howMany = 15);

        Task<AOResult<FlightStatusResponse>> GetRouteStatusByArrivalDateAsync(string departureA,
            string arrivalA, string airline, DateTime date, int howMany = 15);

        /// <summary>
        /// minutesInterval comes before the optional howMany, so callers must always supply it.
        /// </summary>
        Task<AOResult<FlightStatusResponse>> GetAirportStatusByDepartureDateAsync(string departureA,
            string airline, DateTime date, int minutesInterval, int howMany = 15);

        Task<AOResult<FlightStatusResponse>> GetAirportStatusByArrivalDateAsync(string departureA,
            string airline, DateTime date, int minutesInterval, int howMany = 15);

        /// <summary>
        /// Returns an AOResult carrying an int, not the FlightStatusResponse that the status
        /// queries return.
        /// </summary>
        Task<AOResult<int>> SetMaximumResultSize(int maxSize);
    }
}
