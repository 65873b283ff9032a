/*
 * Declares UIManager, which holds only an empty constructor.
 */
using FlightsTracker;

namespace FlightsTracker
{
	public class UIManager
	{
		public UIManager()
		{
		}
	}
}
