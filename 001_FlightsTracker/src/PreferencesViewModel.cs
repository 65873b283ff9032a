/*
 * Backs a preferences screen. It loads two lead times in minutes and an ad-disabled flag from the
 * settings service into bindable properties, and writes them back when the user leaves through
 * Back. The constructor fills these properties through InitPreferences before any binding reads
 * them. Turning the ad flag on while the stored flag is still off opens a modal purchase popup,
 * whose outcome returns through OnNavigatedTo as "isBuySuccess". Restoring purchases asks the
 * billing service for both product ids and updates the stored and shown flag when the ad product
 * is found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FlightsTracker.Resources.Strings;
using FlightsTracker.Services;
using Acr.UserDialogs;
using Prism.Navigation;

namespace FlightsTracker
{
    public class PreferencesViewModel : BasePageViewModel, INavigationAware, INavigatedAware, INavigatingAware
    {
        private readonly IAppSettingsService _appSettingsService;
        private readonly INavigationService _navigationService;
        private readonly IInAppBillingService _inAppBillingService;
        private readonly IAnalyticsService _analyticsService;
        /// <summary>
        /// Set to true in the constructor; while true, IsAdOptionsShown is kept as the inverse of
        /// IsAdDisabled.
        /// </summary>
        private readonly bool _enablePurchases;

        private string _BeforeArrivalTimeKey;
        private int _BeforeArrivalSelectedIndex;
        private string _BeforeDepartureTimeKey;
        private int _BeforeDepartureSelectedIndex;
        private bool _IsAdDisabled;
        private bool _IsAdOptionsShown;

        /// <summary>
        /// Minute choices for both pickers, indexed by the two SelectedIndex properties;
        /// SaveSettings parses the chosen entry back to an int, so index 4 saves 30.
        /// </summary>
        public IList<string> TimeKeyNames { get; private set; } = new List<string>
        {
            "5", "10", "15", "20", "30", "45", "60", "90",
        };

        public PreferencesViewModel(
            IAppSettingsService appSettingsService,
            INavigationService navigationService,
            IInAppBillingService inAppBillingService,
            IAnalyticsService analyticsService)
        {
            _appSettingsService = appSettingsService;
            _navigationService = navigationService;
            _inAppBillingService = inAppBillingService;
            _analyticsService = analyticsService;
            _enablePurchases = true;
            InitPreferences();
        }

        public string BeforeArrivalTimeKey
        {
            get => _BeforeArrivalTimeKey;
            set => SetProperty(ref _BeforeArrivalTimeKey, value);
        }

        public int BeforeArrivalSelectedIndex
        {
            get => _BeforeArrivalSelectedIndex;
            set => SetProperty(ref _BeforeArrivalSelectedIndex, value);
        }

        public string BeforeDepartureTimeKey
        {
            get => _BeforeDepartureTimeKey;
            set => SetProperty(ref _BeforeDepartureTimeKey, value);
        }

        public int BeforeDepartureSelectedIndex
        {
            get => _BeforeDepartureSelectedIndex;
            set => SetProperty(ref _BeforeDepartureSelectedIndex, value);
        }

        public bool IsAdDisabled
        {
            get => _IsAdDisabled;
            set => SetProperty(ref _IsAdDisabled, value);
        }

        public bool IsAdOptionsShown
        {
            get => _IsAdOptionsShown;
            set => SetProperty(ref _IsAdOptionsShown, value);
        }

        /// <summary>
        /// Each read of this property builds a new command from the helper.
        /// </summary>
        public System.Windows.Input.ICommand RestorePurchaseCommand =>
            SingleExecutionCommand.FromFunc(OnRestorePurchaseCommand);

        public System.Windows.Input.ICommand BackCommand =>
            SingleExecutionCommand.FromFunc(OnBackCommand);

        #region -- INavigationAware implementation --

        public void OnNavigatedFrom(NavigationParameters parameters)
        {

        }

        /// <summary>
        /// Receives the purchase popup's result: "isBuySuccess" false leaves IsAdDisabled false and
        /// shows the ad options again, while true hides them.
        /// </summary>
        public void OnNavigatedTo(NavigationParameters parameters)
        {
            if (parameters?.ContainsKey("isBuySuccess") == true)
            {
                var isBuySuccess = (bool)parameters["isBuySuccess"];

                IsAdDisabled = isBuySuccess;

                if (_enablePurchases)
                {
                    IsAdOptionsShown = !IsAdDisabled;
                }
            }
        }

        public void OnNavigatingTo(NavigationParameters parameters)
        {
        }

        #endregion

        #region -- Overrides --

        /// <summary>
        /// Runs after the base raises the change. The popup opens only when the flag is switched on
        /// here but the stored setting is still off, so loading a stored true in InitPreferences or
        /// restoring a purchase does not open it.
        /// </summary>
        protected override async void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (e.PropertyName == nameof(IsAdDisabled))
            {
                if (IsAdDisabled && !_appSettingsService.IsAdDisabled)
                {
                    await OnAdDisableCommand();
                }
            }
         }

        public override void OnAppearing()
        {
            base.OnAppearing();

            _analyticsService.TrackEvent("Preferences_Page_Visit");
        }


        #endregion

        #region -- Private helpers --

        /// <summary>
        /// The first IsAdOptionsShown assignment only holds when purchases are off; otherwise it is
        /// replaced by the inverse of the loaded flag. Stored minutes become picker indexes by text
        /// match, so a stored 15 becomes index 2.
        /// </summary>
        private void InitPreferences()
        {
            IsAdOptionsShown = _enablePurchases;
            IsAdDisabled = _appSettingsService.IsAdDisabled;

            if (_enablePurchases)
            {
                IsAdOptionsShown = !IsAdDisabled;
            }

            BeforeArrivalSelectedIndex = TimeKeyNames.IndexOf(_appSettingsService.BeforeArrivalTime.ToString());
            BeforeDepartureSelectedIndex = TimeKeyNames.IndexOf(_appSettingsService.BeforeDepartureTime.ToString());

        }

        /// <summary>
        /// Settings are saved before the page is popped, so the next page sees the new values.
        /// </summary>
        private async Task OnBackCommand()
        {
            await SaveSettings();
            await _navigationService.GoBackAsync();
        }

        /// <summary>
        /// Handles three outcomes. With a non-empty result, only the ad product changes state and
        /// shows the success alert. An empty result shows the not-found alert. A null response or
        /// result shows the error alert.
        /// </summary>
        private async Task OnRestorePurchaseCommand()
        {
            var productIds = new[]
            {
                Constants.InAppP_DisableAd,
                Constants.InAppP_UnlockTravelPage
            };

            var res = await _inAppBillingService.RestorePurchasesAsync(productIds);
            if (res?.Result != null && res.Result.Count() > 0)
            {
                foreach (var p in res.Result)
                {
                    if (p.Id == Constants.InAppP_DisableAd)
                    {
                        // The stored flag is set before the property so OnPropertyChanged finds it
                        // already on and skips the purchase popup.
                        _appSettingsService.IsAdDisabled = true;
                        IsAdDisabled = true;
                        await UserDialogs.Instance.AlertAsync(Strings.SuccesRestoreMessage);
                        break;
                    }
                }
            }
            else if (res?.Result != null && res.Result.Count() == 0)
            {
                await UserDialogs.Instance.AlertAsync(Strings.NoFoundRestoreMessage);
            }
            else
            {
                await UserDialogs.Instance.AlertAsync(Strings.ErrorRestoreMessage);
            }

            // This event is tracked whenever the flag is on after the restore, including when it
            // was on before the restore started.
            if (IsAdDisabled)
            {
                _analyticsService.TrackEvent("Preferences_Restore_Purchase");
            }
        }

        private async Task OnAdDisableCommand()
        {
            await _navigationService.NavigateAsync("InAppPurchasePopUp", useModalNavigation: true);
         }

        /// <summary>
        /// Copies the flag and the picked minutes into the settings service, then persists them
        /// with SaveAsync.
        /// </summary>
        private async Task SaveSettings()
        {
            _appSettingsService.IsAdDisabled = IsAdDisabled;
            _appSettingsService.BeforeArrivalTime = int.Parse(TimeKeyNames[BeforeArrivalSelectedIndex]);
            _appSettingsService.BeforeDepartureTime = int.Parse(TimeKeyNames[BeforeDepartureSelectedIndex]);
            await _appSettingsService.SaveAsync();
        }

        #endregion
    }

}
