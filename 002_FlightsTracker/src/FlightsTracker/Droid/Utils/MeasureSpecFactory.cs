/*
 * Packs and unpacks Android measure specs: the top two bits hold the mode and the remaining bits
 * hold the size.
 */
using Android.Views;

namespace FlightsTracker.Droid.Utils
{
	static class MeasureSpecFactory
	{
		public static int GetSize(int measureSpec)
		{
			return(measureSpec & (~(3 << 30)));
		}

		public static int MakeMeasureSpec(int size, MeasureSpecMode mode)
		{
			return size + (int)mode;
		}
	}
}
