/*
 * Like AlarmNotification, but SetAlarm also takes a soundName; alarms are cancelled by the same
 * id.
 */
namespace FlightsTracker.Services
{
    public interface INotificationService
    {
        void SetAlarm(int id, int fireMins, string message, string soundName);

        void CancelAlarm(int id);
    }
}
