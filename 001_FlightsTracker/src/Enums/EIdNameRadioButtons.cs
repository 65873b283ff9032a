/*
 * Two values, Departure and Arrival; Departure is the default value 0.
 */
namespace FlightsTracker.Enums
{
	public enum EIdNameRadioButtons
	{
		Departure, 
		Arrival
	}
}
