/*
 * Drives the pop-up that sells ad removal. Tapping unlock logs an event and asks the billing
 * service to buy the disable-ad product. On success it sets the ad-disabled setting, records the
 * success and closes the pop-up; on failure it logs a cancel and stays open. Closing navigates
 * back with an isBuySuccess parameter, so the previous page can see whether a purchase happened.
 */
using System;
using Prism.Navigation;
using System.Threading.Tasks;
using System.Windows.Input;
using FlightsTracker.Services;
using Xamarin.Forms;

namespace FlightsTracker.ViewModels
{
    public class InAppPurchasePopUpViewModel : BasePageViewModel, INavigationAware, INavigatedAware, INavigatingAware
    {
        readonly INavigationService _navigationService;

        readonly IInAppBillingService _inAppBillingService;
        readonly IAppSettingsService _appSettingsService;

        readonly IAnalyticsService _analyticsService;

        /// <summary>
        /// Set only after a successful purchase and never reset. Every close passes it back as
        /// isBuySuccess, so a later close of the same instance still reports true.
        /// </summary>
        bool isBuySuccess;

        #region Ctor

        public InAppPurchasePopUpViewModel(
            INavigationService navigationService, 
            IInAppBillingService inAppBillingService,
            IAppSettingsService appSettingsService,
            IAnalyticsService analyticsService)
        {
            _navigationService = navigationService;
            _inAppBillingService = inAppBillingService;
            _appSettingsService = appSettingsService;
            _analyticsService = analyticsService;
        }

        #endregion

        #region Commands
        ICommand _BackCommand;
        /// <summary>
        /// Built once on first read and cached; the view's CloseAsync also executes it.
        /// </summary>
        public ICommand BackCommand => _BackCommand ?? (_BackCommand = SingleExecutionCommand.FromFunc(OnBackCommand));

        ICommand _UnlockFlightsTrackerProCommand;
        public ICommand UnlockFlightsTrackerProCommand => _UnlockFlightsTrackerProCommand ?? (_UnlockFlightsTrackerProCommand = SingleExecutionCommand.FromFunc(OnUnlockFlightsTrackerProCommand));
        #endregion

        #region Life-cycle
        public override void OnAppearing()
        {
            base.OnAppearing();
            _analyticsService.TrackEvent("Premium_Page_Visit");

        }

        async Task OnBackCommand()
        {
            var navParameters = new NavigationParameters();
            navParameters.Add("isBuySuccess", isBuySuccess);

            await _navigationService.GoBackAsync(navParameters);
        }
        #endregion


        #region CardPopUp buttons

        async Task OnUnlockFlightsTrackerProCommand()
        {
            _analyticsService.TrackEvent("Premium_Ok");

            // Any result whose IsSuccess is false, including a cancelled purchase, goes to the
            // else branch and leaves the pop-up open.
            var inappBuyRes = await _inAppBillingService.BuyProductAsync(Constants.InAppP_DisableAd);

            if (inappBuyRes.IsSuccess)
            {
                _analyticsService.TrackEvent("Premium_Success");
                // The setting and the flag are both written before OnBackCommand, so the
                // navigation parameter already carries true.
                _appSettingsService.IsAdDisabled = true;
                isBuySuccess = true;

                await OnBackCommand();
            }
            else
            {
                _analyticsService.TrackEvent("Premium_Cancel");
            }


        }
        #endregion


        #region Navigation events

        /// <summary>
        /// The navigation hooks do nothing; the pop-up takes no incoming parameters.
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
