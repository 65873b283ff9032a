/*
 * Gives every page that derives from it platform-specific padding, a Prism-autowired view model
 * and no navigation bar. It also forwards the page's appearing, disappearing and back-button
 * events to that view model whenever it implements IViewActionsHandler.
 */
using Xamarin.Forms;
using Prism.Mvvm;

namespace FlightsTracker
{
	public class BaseContentPage : ContentPage
	{
		public BaseContentPage ()
		{
			// Device.OnPlatform picks the iOS, Android, then WinPhone value, so iOS gets a top
			// inset of 20 and Android a bottom inset of 55.
			this.Padding = new Thickness (0, Device.OnPlatform (20, 0, 0), 0, Device.OnPlatform (0, 55, 0));
			ViewModelLocator.SetAutowireViewModel(this, true);
			NavigationPage.SetHasNavigationBar (this, false);
		}

		protected override void OnAppearing ()
		{
			base.OnAppearing ();
			var vm = this.BindingContext as IViewActionsHandler;
			if (vm != null) {
				vm.OnAppearing ();
			}
		}

		protected override bool OnBackButtonPressed ()
		{
			var isHandled = false;
			var vm = this.BindingContext as IViewActionsHandler;
			if (vm != null) {
				isHandled = vm.OnBackButtonPressed ();
			}
			// The base handler runs only when the view model did not report handling the press.
			return isHandled || base.OnBackButtonPressed ();
		}

		protected override void OnDisappearing ()
		{
			base.OnDisappearing ();
			var vm = this.BindingContext as IViewActionsHandler;
			if (vm != null) {
				vm.OnDisappearing ();
			}
		}
	}
}
