/*
 * Keeps tracked flights and a single settings row in a local SQLite database reached through the
 * platform ISQLite service, and searches separate airport and airline lists. The constructor
 * creates both tables if needed and seeds settings row 1, so the other methods can rely on them
 * existing. Tracked flights are written through an insert-or-update path keyed by flightId, and
 * the active flag is kept by rewriting every row. Airport and airline searches open their own
 * connection for each call and close it before returning.
 */
using System.Collections.Generic;
using SQLite;
using Xamarin.Forms;
using System.Linq;
namespace FlightsTracker
{
	public class DBManager
    {
        /// <summary>
        /// Connection for tracked_flights and setting, opened once in the constructor and used by
        /// every method except the two filters.
        /// </summary>
        SQLiteConnection _db;
		public DBManager()
		{
			_db = DependencyService.Get<ISQLite>().GetConnection();
            // Column order here must match the argument order in AddTrack, because its insert
            // statement lists no column names.
            _db.Execute("CREATE TABLE IF NOT EXISTS tracked_flights(flightId INT NOT NULL,"+
														"airlineName VARCHAR(20) NOT NULL,"+
														"flightNumber INT NOT NULL,"+
														"airlineImageURL VARCHAR(20) NULL,"+
														"departureTime VARCHAR (20) NULL,"+
														"departureSTime VARCHAR (20) NULL,"+
														"departureETime VARCHAR (20) NULL,"+
														"arrivalTime VARCHAR (25) NULL,"+
														"arrivalSTime VARCHAR (20) NULL,"+
														"arrivalETime VARCHAR (20) NULL,"+
														"trackedTime VARCHAR (20) NULL,"+
														"status VARCHAR (25),"+
														"isActive INT NOT NULL,"+
														"isArrival INT NOT NULL,"+
														"lat DOUBLE NULL,"+
														"lon DOUBLE NULL,"+
														"PRIMARY KEY (flightId));");
            _db.Execute("CREATE TABLE IF NOT EXISTS setting(id INT NOT NULL," +
														"notifyTime INT NOT NULL,"+
														"arrivalTime INT NOT NULL,"+
														"departureTime INT NOT NULL,"+
                                						"PRIMARY KEY (id));");
			// AddSetting inserts only when row 1 is missing, so settings saved earlier survive
			// later constructions; the defaults are notify 10, arrival 0, departure 60.
			AddSetting(new Setting(){
				id=1,
				notifyTime=10,
				arrivalTime=0,
				departureTime=60
			});
        }

		#region tracked flight

        // Insert the new item in the database.
		public void AddTrack(ListDataModel item)
        {
			// A flightId that is already stored goes to UpdateTrack instead of a second insert.
			if (GetTrack(item.flightId) == null)
            {
				string query = "insert into tracked_flights values(?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?);";
				_db.Execute(query,
											item.flightId,
											item.airlineName,
											item.flightNumber,
											item.airlineImageURL,
											item.departureTime,
											item.departureSTime,
											item.departureETime,
											item.arrivalTime,
											item.arrivalSTime,
											item.arrivalETime,
											item.trackedTime,
											item.status,
											item.isActive,
											item.isArrival,
											item.lat,
											item.lon);
            }
            else
            {
				UpdateTrack(item);
            }

        }
		public void AddTracks(List<ListDataModel> rows)
        {
			// Each row takes the insert-or-update path on its own, so two rows with the same
			// flightId leave the later row's values stored.
			foreach(var row in rows){
				AddTrack(row);
			}

        }
        // Delete the item in the database.
        public void DeleteTrack(int flightId)
        {
			_db.Execute("delete from tracked_flights where flightId=?", flightId);
        }

        // Update the item in the database.
        public void UpdateTrack(ListDataModel item)
        {
			// flightNumber is not in the set list, so it keeps the value written on insert;
			// flightId is bound last to fill the where clause.
			string query ="update tracked_flights set airlineName=?, "+
											"airlineImageURL=?,"+
											"departureTime=?,"+
											"departureSTime=?,"+
											"departureETime=?,"+
											"arrivalTime=?,"+
											"arrivalSTime=?,"+
											"arrivalETime=?,"+
											"trackedTime=?,"+
											"status=?, "+
											"isActive=?, "+
											"isArrival=?, "+
											"lat=?, "+
											"lon=?"+
											" where flightId=?";
			_db.Execute(query,
											item.airlineName,
											item.airlineImageURL,
											item.departureTime,
											item.departureSTime,
											item.departureETime,
											item.arrivalTime,
											item.arrivalSTime,
											item.arrivalETime,
											item.trackedTime,
											item.status,
											item.isActive,
											item.isArrival,
											item.lat,
											item.lon,
											item.flightId);
        }
        // Get all items.
        public IEnumerable<ListDataModel> GetAllTracks()
        {
            // The condition where 1 is always true, so every row is returned.
            return _db.Query<ListDataModel>("select * from tracked_flights where 1");

        }

        // Get a specific item.
		public ListDataModel GetTrack(string flight_id)
        {
            // flightId is the primary key, so at most one row matches; null means the flight is
            // not tracked.
            var list = _db.Query<ListDataModel>("select * from tracked_flights where flightId=?", flight_id);
            if (list.Count > 0)
            {
                return list.First();
            }
            return null;

        }
		public ListDataModel GetActiveTrack()
        {
            // Returns the first row with isActive=1, or null; the query has no order by, so which
            // row comes back when several match is not defined.
            var list = _db.Query<ListDataModel>("select * from tracked_flights where isActive=?",1);
            if (list.Count > 0)
            {
                return list.First();
            }
            return null;

        }
		public void SetActiveTrack(string flightId)
        {
            // Every row is rewritten: the matching flight gets 1 and all others 0, so at most one
            // track is active afterwards, and an unknown flightId clears the flag on every row.
            foreach (var track in GetAllTracks())
            {
				if (track.flightId == flightId)
                {
                    track.isActive = 1;
                }
                else
                {
                    track.isActive = 0;
                }
				UpdateTrack(track);
            }
        }
		public bool IsAlreadyActive()
        {
            // Loads all rows and stops at the first one with isActive=1.
            foreach (var track in GetAllTracks())
            {
				if (track.isActive == 1)
                {
					return true;
                }
            }
			return false;
        }
		#endregion

		#region setting

        public Setting GetSettings()
        {
			// Only row 1 is read, the row the constructor seeds.
			var list = _db.Query<Setting>("select * from setting where id=?",1);
            if (list.Count > 0)
            {
                return list.First();
            }
            return null;

        }
		public void SetSettings(Setting item)
        {
			// The three integers go into the SQL text while only the id is bound; the update
			// touches row 1 alone and changes nothing if that row is missing.
			string query = "update setting set notifyTime=" +
											item.notifyTime+", "+
											"arrivalTime=" +
											item.arrivalTime+", "+
											"departureTime=" +
											item.departureTime+
											" where id=?";
			_db.Execute(query,1);
        }
		public void AddSetting(Setting item)
        {
			
			if (GetSettings() == null)
            {
				// The id is fixed at 1 whatever item.id holds, matching the id GetSettings and
				// SetSettings use.
				string query = "insert into setting values(1," +
											item.notifyTime + "," +
											item.arrivalTime + "," +
											item.departureTime + 

											");";
				_db.Execute(query);

            }
        }
		#endregion
        public IEnumerable<AirPort> FilterAirport(string query)
        {
			// A local connection that hides the _db field, so closing it leaves the tracked-flight
			// connection open.
			SQLiteConnection _db 
				= DependencyService.Get<ISQLite>().GetAirportConnection();
			// Prefix match on name or fs: a query of Lon becomes Lon%, and an empty query becomes
			// % and matches every row.
			var list =  _db.Query<AirPort>("select * from airport_list where name like ? or fs like ?", query + "%", query + "%");
			// Query has already filled a List, so closing here does not affect the rows handed
			// back.
			_db.Close();
			return list;
		}
        public IEnumerable<Airline> FilterAirline(string query)
        {
			SQLiteConnection _db
				= DependencyService.Get<ISQLite>().GetAirlineConnection();
			// Same prefix match as FilterAirport, applied to name or iata.
			var list = _db.Query<Airline>("select * from airline_list where name like ? or iata like ?", query + "%", query + "%");
			_db.Close();
			return list;
        }
    }
}
