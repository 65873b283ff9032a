/*
 * Keeps the Akavache SQLite blob cache type referenced under a Preserve attribute declared here,
 * so the linker keeps it.
 */
using System;

namespace FlightsTracker
{
    [Preserve]
	public static class LinkerPreserve
	{
		static LinkerPreserve()
		{
			throw new Exception (typeof (Akavache.Sqlite3.SQLitePersistentBlobCache).FullName);
		}
    }

    public class PreserveAttribute : System.Attribute
	{
		public PreserveAttribute ()
		{
		}
	}
}
