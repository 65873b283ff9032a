/*
 * Abstract base for views that hold a flight status and expose overridable tracking hooks.
 */
using Xamarin.Forms;

namespace FlightsTracker
{
    public abstract class BaseContentView : ContentView
    {
        public FlightStatus flightStatus;

        public virtual void trackFlight() { }
        public virtual void travelTimer() { }
    }
}
