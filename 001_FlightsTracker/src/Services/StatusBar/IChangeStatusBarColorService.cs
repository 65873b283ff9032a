/*
 * Four void actions: make the status bar light or dark, and show or hide it.
 */
namespace FlightsTracker.Services.StatusBar
{
	public interface IChangeStatusBarColorService
	{
		void ChangeToLight();

		void ChangeToDark();

		void ShowStatusBar();

		void HideStatusBar();
	}
}
