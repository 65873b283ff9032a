/*
 * Hands out three separate SQLiteConnection objects: a general one, one for airports and one for
 * airlines.
 */
using SQLite;

namespace FlightsTracker
{
    public interface ISQLite
    {
        SQLiteConnection GetConnection();
        SQLiteConnection GetAirportConnection();
        SQLiteConnection GetAirlineConnection();
    }
}
