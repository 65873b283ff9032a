using System;
using FlightsTracker.Services;
using Xamarin.Forms;

[assembly: Dependency(typeof(FlightsTracker.Droid.Services.NotificationService))]
namespace FlightsTracker.Droid.Services
{
	/// <summary>
	/// Alarms by id through the alarm manager. When one fires, its notification shows with its
	/// sound, and its id and message are left for MainActivity to show again when the app resumes.
	/// </summary>
	public class NotificationService : INotificationService
	{
		public void SetAlarm(int id, int fireMins, string message, string soundName)
		{
			Android.App.AlarmManager.Set(id, TimeSpan.FromMinutes(fireMins), () =>
			{
				Android.App.NotificationManager.Notify(message, soundName);
				Application.Current.Resources["AlarmManager"] = id;
				Application.Current.Resources["AlarmManagerMessage"] = message;
			});
		}

		public void CancelAlarm(int id)
		{
			Android.App.AlarmManager.Cancel(id);
		}
	}
}
