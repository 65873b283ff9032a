/*
 * Filters airports or airlines by a query string, returning sequences synchronously.
 */
using System.Collections.Generic;

namespace FlightsTracker.Services
{
	public interface IFlightsInfoService
	{
		IEnumerable<AirPort> GetFilterAirport(string query);

		IEnumerable<Airline> GetFilterAirline(string query);
	}
}
