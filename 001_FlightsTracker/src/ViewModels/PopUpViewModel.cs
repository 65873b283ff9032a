/*
 * Backs the track-card pop-up, which shows one flight status and lets the user start tracking it.
 * The flight data arrives as the trackCardStatus navigation parameter in OnNavigatingTo. The track
 * command checks the free-app limit, then adds the track. On success it closes the pop-up, shows a
 * toast, stores the flight id for sharing and logs an event; a failed add is mapped to an alert
 * for the returned status.
 */
using Prism.Navigation;
using System.Threading.Tasks;
using System.Windows.Input;
using FlightsTracker.Services;
using System.Linq;
using FlightsTracker.Models;
using Acr.UserDialogs;
using FlightsTracker.Enum;
using Xamarin.Forms;

namespace FlightsTracker.ViewModels
{
    public class PopUpViewModel : BasePageViewModel, INavigationAware, INavigatedAware, INavigatingAware
    {
        readonly INavigationService _navigationService;
        readonly ITrackService _trackService;
        readonly IToastService _toastService;
        readonly IAppSettingsService _appSettingsService;
        readonly IAnalyticsService _analyticService;
        readonly IUserDialogs _userDialogs;

        #region Ctor

        public PopUpViewModel(
            IUserDialogs userDialogs,
            INavigationService navigationService,
            ITrackService trackService, 
            IToastService toastService, 
            IAppSettingsService appSettingsService,
            IAnalyticsService analyticService)
        {
            _userDialogs = userDialogs;
            _navigationService = navigationService;
            _trackService = trackService;
            _toastService = toastService;
            _appSettingsService = appSettingsService;
            _analyticService = analyticService;
        }
        #endregion

        #region Commands
        ICommand _BackCommand;
        /// <summary>
        /// Cached after first read, and also run by the view's CloseAsync.
        /// </summary>
        public ICommand BackCommand => _BackCommand ?? (_BackCommand = SingleExecutionCommand.FromFunc(OnBackCommand));
        #endregion

        FlightStatusResponse _FlightStatusesResponseItem;

        public FlightStatusResponse FlightStatusesResponseItem
        {
            get
            {
                return _FlightStatusesResponseItem;
            }
            set
            {
                SetProperty(ref _FlightStatusesResponseItem, value);
            }
        }

        /// <summary>
        /// Unlike BackCommand, this builds a new plain Command on every read.
        /// </summary>
        public ICommand TrackFlightCommand => new Command(OnTrackFlightCommand);

        #region Life-cycle
        public override void OnAppearing()
        {
            base.OnAppearing();
            _analyticService.TrackEvent("PopUp_TrackCard_Visit");
        }

        async Task OnBackCommand()
        {
            var navParameters = new NavigationParameters();

            await _navigationService.GoBackAsync(navParameters);
        }

        #endregion


        #region PopUp buttons

        async void OnTrackFlightCommand()
        {
            // In the free app, having any stored track blocks adding another: the alert is shown
            // and nothing is added. When IsFreeApp is false, the result of AddTrackAsync decides
            // what happens.
            if ((await _trackService.GetAllTracksAsync<FlightStatusResponse>()).Count() > 0 && _appSettingsService.IsFreeApp)
            {
                await _userDialogs.AlertAsync(Resources.Strings.Strings.TrackOnlyOneFlight, Resources.Strings.Strings.Sorry, Resources.Strings.Strings.Ok);
                return;
            }

            // The track is keyed by the first FlightStatuses entry's flightId, and the whole
            // response is stored with it. An empty list makes First throw.
            var addingTrackStatus = await _trackService.AddTrackAsync(FlightStatusesResponseItem.FlightStatuses.First().flightId, FlightStatusesResponseItem);

            if (addingTrackStatus == EAddingTrackStatus.Success)
            {
                // The pop-up is closed before the toast is sent and before the sharing id and
                // analytics event are set.
                await OnBackCommand();

                await _toastService.SendToastAsync($"{Resources.Strings.Strings.FlightNumber} {FlightStatusesResponseItem.FlightStatuses.First().flightNumber}", Resources.Strings.Strings.TrackingWasSuccessful);

                _appSettingsService.FlightIDForSharing = FlightStatusesResponseItem.FlightStatuses.First().flightId;

                _analyticService.TrackEvent("Click_Track_Flight");
            }
            else
            {
                // Statuses other than Success, MaxThree and NotActive produce no alert and no
                // event.
                ShowNonAddedTrackAlert(addingTrackStatus);
            }
        }

        /// <summary>
        /// async void, so the caller does not wait for the alert before returning.
        /// </summary>
        async void ShowNonAddedTrackAlert(EAddingTrackStatus addingTrackStatus)
        {
            if (addingTrackStatus == EAddingTrackStatus.MaxThree)
            {
                // The MaxThree alert is queued on the main thread and not awaited, so its event is
                // logged at once. The NotActive alert below is awaited before its event is logged.
                Device.BeginInvokeOnMainThread(async () =>
               {
                   await UserDialogs.Instance.AlertAsync(Resources.Strings.Strings.MaximumFlights, Resources.Strings.Strings.Sorry);
               });
                _analyticService.TrackEvent("Click_Track_Flight_Error_MaxThree");
            }
            else if (addingTrackStatus == EAddingTrackStatus.NotActive)
            {
                await UserDialogs.Instance.AlertAsync(Resources.Strings.Strings.OnlyActive, Resources.Strings.Strings.Sorry);
                _analyticService.TrackEvent("Click_Track_Flight_Error_NotActive");
            }
        }
        #endregion

        #region Navigation events

        public void OnNavigatedFrom(NavigationParameters parameters)
        {

        }

        public void OnNavigatedTo(NavigationParameters parameters)
        {

        }

        public void OnNavigatingTo(NavigationParameters parameters)
        {
            // Without the trackCardStatus key, FlightStatusesResponseItem keeps its previous
            // value.
            if (parameters != null)
            {
                if (parameters.ContainsKey("trackCardStatus"))
                {
                    // The cast throws if the parameter holds anything other than a
                    // FlightStatusResponse.
                    FlightStatusesResponseItem = (FlightStatusResponse)parameters["trackCardStatus"];
                }
            }
        }
        #endregion
    }
}
