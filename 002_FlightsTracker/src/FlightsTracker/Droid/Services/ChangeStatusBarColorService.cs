using Android.Views;
using FlightsTracker.Services.StatusBar;
using Xamarin.Forms;

[assembly: Dependency(typeof(FlightsTracker.Droid.Services.ChangeStatusBarColorService))]
namespace FlightsTracker.Droid.Services
{
	/// <summary>
	/// Sets the activity window's status bar: light or dark icons, shown or hidden.
	/// </summary>
	public class ChangeStatusBarColorService : IChangeStatusBarColorService
	{
		static Window Window => ((Android.App.Activity)Forms.Context).Window;

		public void ChangeToLight()
		{
			Window.LightStatusBar = true;
		}

		public void ChangeToDark()
		{
			Window.LightStatusBar = false;
		}

		public void ShowStatusBar()
		{
			Window.ClearFlags(WindowManagerFlags.Fullscreen);
		}

		public void HideStatusBar()
		{
			Window.AddFlags(WindowManagerFlags.Fullscreen);
		}
	}
}
