/*
 * Runs prefix searches against local SQLite airport and airline tables. Each method takes its own
 * connection from ISQLite, queries it and closes it before returning. Failures are logged to
 * ErrorsTracker and reach the caller as null, not as an empty sequence.
 */
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FlightsTracker.Services
{
	public class FlightsInfoService : IFlightsInfoService
	{
		private ISQLite _sqlite;

		public FlightsInfoService(ISQLite sqlite)
		{
			_sqlite = sqlite;
		}

		public IEnumerable<AirPort> GetFilterAirport(String query)
		{
			SQLiteConnection conn = null;
			try
			{
				conn = _sqlite.GetAirportConnection();

				// The query is bound as a parameter with "%" appended, so "Lon" matches names or
				// codes that start with "Lon"; an empty or null query becomes "%" and matches
				// every row.
				var airports = conn.Query<AirPort>("select * from airport_list where name like ? or fs like ?",
				                                   query + "%", query + "%");

				conn.Close();
				return airports;
			}
			catch(Exception ex)
			{
				ErrorsTracker.TrackError(ex, ex.Message, null, "GetFilterAirport", "FlightsInfoService", 29);
				// conn is still null if opening the connection threw, hence the null-conditional
				// close.
				conn?.Close();
				return null;
			}
		}

		public IEnumerable<Airline> GetFilterAirline(String query)
		{
			SQLiteConnection conn = null;
			try
			{
				conn = _sqlite.GetAirlineConnection();

				// Same prefix matching as the airport search, over the airline name or its IATA
				// code.
				var airlines = conn.Query<Airline>("select * from airline_list where name like ? or iata like ?",
				                                   query + "%", query + "%");

				conn.Close();
				return airlines;
			}
			catch(Exception ex)
			{
				ErrorsTracker.TrackError(ex, ex.Message, null, "GetFilterAirline", "FlightsInfoService", 46);
				conn?.Close();
				return null;
			}
		}
	}
}
