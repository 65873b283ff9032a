using System.Threading.Tasks;
using System.Windows.Input;
using Prism.Navigation;
using FlightsTracker.Services;

namespace FlightsTracker
{
    public class AboutUsViewModel : BasePageViewModel
    {
        private readonly INavigationService _navigationService;
        private readonly IAnalyticsService _analyticsService;

        public AboutUsViewModel(INavigationService navigationService, IAnalyticsService analyticsService)
        {
            _navigationService = navigationService;
            _analyticsService = analyticsService;
        }

        public ICommand BackCommand
        {
            get
            {
                // FromFunc is called on every read instead of being cached, so each binding gets
                // its own result; the 400 is passed straight to that helper.
                return SingleExecutionCommand.FromFunc(OnBackCommand, 400);
            }
        }

        public override void OnAppearing()
        {
            base.OnAppearing();
            // This runs after the base handler on every appearance, so coming back to this page
            // counts as another visit.
            _analyticsService.TrackEvent("About_Page_Visit");
        }

        private async Task OnBackCommand()
        {
            // Awaiting the navigation means the command's task finishes only after going back
            // completes.
            await _navigationService.GoBackAsync(null, null, true);
        }
    }
}
