/*
 * Builds the app's tab container with the main, search and settings pages, and binds its tab bar
 * colors to dynamic resources. Like BaseContentPage, it forwards appearing, disappearing and
 * back-button events to a bound IViewActionsHandler view model.
 */
using Xamarin.Forms;
using Prism.Mvvm;
using FlightsTracker.Controls;

namespace FlightsTracker
{
	/// <summary>
	/// Represents the the TabbedPage for an app.
	/// </summary>
	public class RootView : CustomTabbedPage
	{
		private Page MainView;
		private Page SearchView;
		private Page SettingsView;

		/// <summary>
		/// Initializes a new instance of the <see cref="FlightsTracker.RootView"/> class.
		/// </summary>
		public RootView ()
		{
			this.MainView = new MainView ();
			this.SearchView = new SearchView ();
			this.SettingsView = new SettingsView ();

			// The order of adding sets the tab order: main first, settings last.
			this.Children.Add (this.MainView);
			this.Children.Add (this.SearchView);
			this.Children.Add (this.SettingsView);

			// Dynamic resources are looked up by key and reapplied whenever the resource value
			// changes, so the tab bar follows theme updates.
			this.SetDynamicResource (TabbarBackgroundColorProperty, "TabbarBgColor");
			this.SetDynamicResource (ActiveIconColorProperty, "ActiveIconColor");
			this.SetDynamicResource (NotActiveIconColorProperty, "NotActiveIconColor");
			this.SetDynamicResource (TabbarFixedColorProperty, "TabbarFixedColor");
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
			// Falls back to the default back behavior when there is no handler or it returns
			// false.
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
