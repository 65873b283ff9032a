using Akavache.Sqlite3;
using System;

namespace FlightsTracker.Droid
{
	/// <summary>
	/// Helper class used to ensure some generic methods which aren't referenced anywhere else
	/// in code are preserved by the Xamarin Linker.
	/// </summary>
	[PreserveAttribute()]
	public static class LinkerPreserve
	{
		/// <summary>
		/// Naming the type keeps the linker from stripping SQLitePersistentBlobCache. Running this
		/// constructor always throws.
		/// </summary>
		static LinkerPreserve()
		{
			// ensure internal classes are preserved by Xamarin.Forms Linker
			throw new Exception(typeof(SQLitePersistentBlobCache).FullName);
		}
	}

	/// <summary>
	/// Used to preserve code by the Xamarin Linker, methods using this attribute
	/// will not be removed by the Xamarin Linker when the compiler is set to
	/// Sdk and User assemblies
	/// </summary>
	public class PreserveAttribute : System.Attribute
	{
	}
}
