/*
 * Registered with DependencyService so that shared code can send named events to HockeyApp's
 * MetricsManager on Android.
 */
using FlightsTracker.Services;
using HockeyApp.Android.Metrics;
using Xamarin.Forms;

[assembly: Dependency(typeof(FlightsTracker.Droid.Services.AnalyticsService))]
namespace FlightsTracker.Droid.Services
{
	public class AnalyticsService : IAnalyticsService
	{
		public void TrackEvent(string nameOfAction)
		{
			MetricsManager.TrackEvent(nameOfAction);
		}
	}
}
