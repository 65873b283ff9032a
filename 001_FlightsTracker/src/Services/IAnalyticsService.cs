/*
 * Records an event by name; the call is synchronous and returns nothing.
 */
namespace FlightsTracker.Services
{
	public interface IAnalyticsService
	{
		void TrackEvent(string nameOfAction);
	}
}
