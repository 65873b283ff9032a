using System.Threading.Tasks;
using Plugin.Toasts;
using Xamarin.Forms;

[assembly: Dependency(typeof(FlightsTracker.Services.ToastService))]
namespace FlightsTracker.Services
{
	/// <summary>
	/// Shows a toast through the notificator the platform registers.
	/// </summary>
	public class ToastService : IToastService
	{
		public Task SendToastAsync(string title, string message)
		{
			return DependencyService.Get<IToastNotificator>().Notify(new NotificationOptions { Title = title, Description = message });
		}
	}
}
