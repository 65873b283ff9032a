/*
 * View model for the share page. It logs a visit when the page appears and closes on back. On
 * share it asks the share service to post fixed content to Facebook and goes back only when the
 * service reports success.
 */
using System.Windows.Input;
using Prism.Navigation;
using System.Threading.Tasks;
using FlightsTracker.Services;

namespace FlightsTracker.ViewModels
{
    public class SharingViewModel : BasePageViewModel, INavigationAware, INavigatedAware, INavigatingAware
    {
        readonly INavigationService _navigationService;
        readonly IAnalyticsService _analyticsService;
        readonly IShareService _shareService;

        #region Ctor

        public SharingViewModel(IShareService shareService, INavigationService navigationService, IAnalyticsService analyticsService)
        {
            _navigationService = navigationService;
            _analyticsService = analyticsService;
            _shareService = shareService;
        }
        #endregion

        #region Commands
        ICommand _BackCommand;
        /// <summary>
        /// Both commands are created on first read and cached, so bindings reuse one instance each.
        /// </summary>
        public ICommand BackCommand => _BackCommand ?? (_BackCommand = SingleExecutionCommand.FromFunc(OnBackCommandAsync));

        ICommand _ShareCommand;
        public ICommand ShareCommand => _ShareCommand ?? (_ShareCommand = SingleExecutionCommand.FromFunc(OnShareCommandAsync));
        #endregion

        #region Life-cycle
        public override void OnAppearing()
        {
            base.OnAppearing();
            _analyticsService.TrackEvent("Share_Page_Visit");
        }

        async Task OnBackCommandAsync()
        {
            await _navigationService.GoBackAsync();
        }

        async Task OnShareCommandAsync()
        {
            // Stays on the page when the share returns false, so the user can try again; only
            // then is a refusal logged.
            if (await _shareService.ShareContentOnFacebook("title", "description", "https://www.facebook.com/ExampleFlightPage/"))
            {
                // Success leaves the page through plain back navigation, without parameters.
                await _navigationService.GoBackAsync();
            }
            else
            {
                _analyticsService.TrackEvent("Share_Refuse");
            }
        }
        #endregion

        #region Navigation events

        /// <summary>
        /// The navigation hooks are empty; the page reads no parameters and returns none.
        /// </summary>
        public void OnNavigatedFrom(NavigationParameters parameters)
        {

        }

        public void OnNavigatedTo(NavigationParameters parameters)
        {
        }

        public void OnNavigatingTo(NavigationParameters parameters)
        {

        }
        #endregion
    }
}
