/*
 * Lets the user pick a notification sound from a fixed list of names. The stored sound name sets
 * the selected index at construction. The active command previews the sound through the player
 * service. Back stops playback, stores the chosen name and navigates back. Share opens the
 * "Sharing" page modally. VisibleItemsCount is switched to -1 once the settings report sharing
 * done, which is checked at construction, when navigating to the page and when it appears.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Prism.Navigation;
using FlightsTracker.Services;
using System.Linq;
using Xamarin.Forms;

namespace FlightsTracker
{
    public class PushNotificationsViewModel : BasePageViewModel, INavigationAware, INavigatedAware, INavigatingAware
    {
        private readonly IAppSettingsService _appSettingsService;
        private readonly INavigationService _navigationService;
        private readonly IPlayerService _playerService;
        private readonly IAnalyticsService _analyticsService;

        private int _SelectedIndex;
        private ICommand _ShareCommand;

        /// <summary>
        /// The stored setting holds one of these names, not an index, so the list order only
        /// affects what SelectedIndex points to.
        /// </summary>
        public IList<string> ListOfItems { get; set; } = new List<string>
        {
             "Glass", "Jungle", "Space", "Channel", "Demonstrative", "Dropped", "InWay", "Solemn", "Fault", "Away"
        };

        /// <summary>
        /// Starts at 1; the only other value this class assigns is -1.
        /// </summary>
        private int _VisibleItemsCount = 1;

        public PushNotificationsViewModel(
            IAppSettingsService appSettingsService,
            INavigationService navigationService,
            IPlayerService playerService,
            IAnalyticsService analyticsService)
        {
            _appSettingsService = appSettingsService;
            _navigationService = navigationService;
            _playerService = playerService;
            _analyticsService = analyticsService;

            InitCurrentSound();

            UpdateVisibleItemsCount();
        }

        public int SelectedIndex
        {
            get => _SelectedIndex;
            set
            {
                SetProperty(ref _SelectedIndex, value);
            }
        }
        public int VisibleItemsCount
        {
            get => _VisibleItemsCount;
            set => SetProperty(ref _VisibleItemsCount, value);
        }
        public ICommand BackCommand => SingleExecutionCommand.FromFunc(OnBackCommand);

        public ICommand ActiveCommand => SingleExecutionCommand.FromFunc(OnActiveCommand);

        /// <summary>
        /// Built once and cached, unlike BackCommand and ActiveCommand, which are rebuilt on every
        /// read.
        /// </summary>
        public ICommand ShareCommand => _ShareCommand ??
                                        (_ShareCommand = SingleExecutionCommand.FromFunc(ShareCommandAsync));

        #region -- INavigationAware implementation --

        public void OnNavigatedFrom(NavigationParameters parameters)
        {

        }

        public void OnNavigatedTo(NavigationParameters parameters)
        {
        }

        public void OnNavigatingTo(NavigationParameters parameters)
        {
            UpdateVisibleItemsCount();
        }
        #endregion

        #region -- Overrides --

        public override void OnAppearing()
        {
            base.OnAppearing();

            _analyticsService.TrackEvent("Puch_Page_Vist");
            UpdateVisibleItemsCount();
        }
        #endregion

        #region -- Private helpers --

        /// <summary>
        /// Picks the name at the selected position; index 2 plays "Space".
        /// </summary>
        private void PlaySound()
        {
            string s = ListOfItems.ElementAt(SelectedIndex);
            _playerService.Play(s);
        }
        /// <summary>
        /// Maps the stored name to its list position, so a stored "Jungle" selects index 1.
        /// </summary>
        private void InitCurrentSound() {
           string currentSound = _appSettingsService.NotificationSound;
            SelectedIndex = ListOfItems.IndexOf(currentSound);
        }


        /// <summary>
        /// Playback is stopped first so a preview does not keep playing after the page is left.
        /// </summary>
        private async Task OnBackCommand()
        {
            _playerService.Stop();
            await SaveSettings();
            await _navigationService.GoBackAsync();
        }

        private async Task OnActiveCommand()
        {
            PlaySound();
        }

        /// <summary>
        /// Saves the chosen name, not the index, and then persists the settings.
        /// </summary>
        private async Task SaveSettings()
        {
			_appSettingsService.NotificationSound = ListOfItems.ElementAt(SelectedIndex);
            await _appSettingsService.SaveAsync();
        }

        private async Task ShareCommandAsync()
        {
            await _navigationService.NavigateAsync("Sharing", useModalNavigation: true);
        }

        /// <summary>
        /// Only moves the count to -1 and never back to 1.
        /// </summary>
        private void UpdateVisibleItemsCount() {
            if (_appSettingsService.ShareIsDone) {
              VisibleItemsCount =-1;
            }
        }
        #endregion


    }
}
