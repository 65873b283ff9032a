using System;
using System.Collections.Generic;
using FlightsTracker.Services;
using Xamarin.Forms;

[assembly: Dependency(typeof(FlightsTracker.Droid.Services.NotificationService))]
namespace FlightsTracker.Droid.Services
{
	/// <summary>
	/// Alarms by id. When one fires, its notification shows with its sound, and its id and message
	/// are left for MainActivity to show again when the app resumes.
	/// </summary>
	public class NotificationService : INotificationService
	{
		readonly HashSet<int> _pending = new HashSet<int>();

		public void SetAlarm(int id, int fireMins, string message, string soundName)
		{
			_pending.Add(id);
			Android.App.AlarmManager.Set(TimeSpan.FromMinutes(Math.Max(fireMins, 0)), () =>
			{
				if (!_pending.Remove(id))
				{
					return;
				}
				Android.App.NotificationManager.Notify(message, soundName);
				Application.Current.Resources["AlarmManager"] = id;
				Application.Current.Resources["AlarmManagerMessage"] = message;
			});
		}

		public void CancelAlarm(int id)
		{
			_pending.Remove(id);
		}
	}
}
