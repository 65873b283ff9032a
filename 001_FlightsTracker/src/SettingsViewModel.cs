/*
 * Backs the settings page: it logs a visit event each time the page appears and sends taps on its
 * menu buttons to the matching detail page. It finds that page by comparing the tapped CustomBtn's
 * ButtonName with localized strings, then pushes a new page onto the current main page's
 * navigation stack.
 */
using System;
using System.Threading.Tasks;
using FlightsTracker.Resources.Strings;
using FlightsTracker.Services;
using Prism.Navigation;
using Xamarin.Forms;
using FlightsTracker.Controls;
using System.Windows.Input;


namespace FlightsTracker
{
    public class SettingsViewModel : BasePageViewModel
	{
		readonly INavigationService _navigationService;
        readonly IAnalyticsService _analyticsService;

        public SettingsViewModel (INavigationService navigationService, IAnalyticsService analyticsService) : base()
		{
			_navigationService = navigationService;
            _analyticsService = analyticsService;
        }

        public ICommand ButtonClickCommand
        {
            get
            {
                // The getter builds a new command wrapper on every read, passing 400 to
                // SingleExecutionCommand.
                return SingleExecutionCommand.FromFunc(OnButtonClickCommand, 400);
            }
        }

        public override void OnAppearing()
        {
            base.OnAppearing();
            _analyticsService.TrackEvent("Settings_Page_Visit");
        }

        private async Task OnButtonClickCommand(object sender)
        {
            // The command parameter must be a CustomBtn. Its ButtonName is checked against the
            // current-language strings, the first equal branch wins, and a name that matches none
            // pushes nothing.
            var button = sender as CustomBtn;

            if (button.ButtonName == Strings.Preferences)
            {
                await Application.Current.MainPage.Navigation.PushAsync(new PreferencesView());
            }
            else if (button.ButtonName == Strings.PushNotifications)
            {
                await Application.Current.MainPage.Navigation.PushAsync(new PushNotificationsView());
            }
            else if (button.ButtonName == Strings.AboutUs)
            {
                await Application.Current.MainPage.Navigation.PushAsync(new AboutUsView());
            }
			else if (button.ButtonName == Strings.Help)
			{
				await Application.Current.MainPage.Navigation.PushAsync(new HelpView());
			}
			else if (button.ButtonName == Strings.ContactUs)
			{
				await Application.Current.MainPage.Navigation.PushAsync(new ContactUsView());
			}
			else if (button.ButtonName == Strings.ChangeColorScheme)
			{
				await Application.Current.MainPage.Navigation.PushAsync(new ChangeColorSchemeView());
			}
        }
	}
}
