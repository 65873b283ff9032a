/*
 * Menu whose four buttons each open a new page on the navigation stack, then hide the menu.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FlightsTracker
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MenuView
	{
		public MenuView ()
		{
			// Must run before the handlers below, since it creates the button fields they
			// subscribe to.
			InitializeComponent();

			menuSettingButton.Clicked += (sender, e) => {
				Navigation.PushAsync(new SettingPage());
				IsVisible = false;
			};
			menuAboutButton.Clicked += (sender, e) => {
				Navigation.PushAsync(new AboutUsView());
				IsVisible = false;
			};
			menuHelpButton.Clicked += (sender, e) => {
				Navigation.PushAsync(new HelpPage());
				IsVisible = false;
			};
			contactUsButton.Clicked += (sender, e) => {
				Navigation.PushAsync(new ContactUs());
				IsVisible = false;
			};
		}
	}
}
