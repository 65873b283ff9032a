/*
 * View model for the help page. It logs a visit event each time the page appears and exposes a
 * back command that pops the page through Prism navigation.
 */
using System.Windows.Input;
using Prism.Navigation;
using System.Threading.Tasks;
using FlightsTracker.Services;

namespace FlightsTracker
{
    public class HelpViewModel : BasePageViewModel
    {
        readonly IAnalyticsService _analyticsService;
        INavigationService _navigationService;

        #region ctor

        public HelpViewModel(IAnalyticsService analytics, INavigationService navigationService)
        {
            _analyticsService = analytics;
            _navigationService = navigationService;
        }

        #endregion


        #region commands

        ICommand _BackCommand;
        /// <summary>
        /// The command is built on first read and reused after that, so every binding gets the same
        /// instance.
        /// </summary>
        public ICommand BackCommand => _BackCommand ?? (_BackCommand = SingleExecutionCommand.FromFunc(OnBackCommandAsync));
        #endregion


        public override void OnAppearing()
        {
            base.OnAppearing();
            _analyticsService.TrackEvent("Help_Page_Visit");
        }

        async Task OnBackCommandAsync()
        {
            await _navigationService.GoBackAsync();
        }
    }
}
