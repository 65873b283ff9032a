/*
 * Contract for scheduling an alarm by integer id, with a fireMins value and message, and
 * cancelling it by that same id.
 */
namespace FlightsTracker
{
public interface AlarmNotification
{
	void setAlarm(int id, int fireMins, string message);
	void cancelAlarm(int id);
}
}
