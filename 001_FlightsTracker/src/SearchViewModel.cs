/*
 * Backs a three-page flight search screen: by airline code and flight number, by route between two
 * airports, and by airport. A found flight can be tracked or opened in a popup. OnPropertyChanged
 * is the hub. Typing refreshes suggestion lists from the flight info service, picking a suggestion
 * writes its code back into the entry, and losing focus or changing a departure/arrival choice
 * starts a search. Each search first passes IsSearchingAvailableAsync, which in the free app
 * spends one unit of a persisted counter and offers a video ad once it runs out. Results from the
 * flights service become display cells with local times and formatted strings, and they drive the
 * visibility flags the page binds to.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Prism.Navigation;
using System.Text;
using System.Globalization;
using FlightsTracker.Models;
using System.Threading.Tasks;
using FlightsTracker.Services;
using FlightsTracker.Helpers;
using FlightsTracker.Enum;
using FlightsTracker.Enums;
using FlightsTracker.Converters;
using Acr.UserDialogs;
using FlightsTracker.Resources.Strings;

namespace FlightsTracker
{
    /// <summary>
    /// Of the INavigationAware hooks, only OnNavigatedTo acts, by retrying a track after a purchase
    /// reports success.
    /// </summary>
    public class SearchViewModel : BasePageViewModel, INavigationAware
    {
        #region Readonly Fields

        private readonly IFlightsService _flightsService;
        /// <summary>
        /// Serves only the airline and airport suggestion filters; flight data comes from
        /// _flightsService.
        /// </summary>
        private readonly IFlightsInfoService _flightInfoService;
        private readonly ITrackService _trackService;
        private readonly IToastService _toastService;
        private readonly INavigationService _navigationService;
        private readonly IAnalyticsService _analyticsService;
        private readonly IAppSettingsService _appSettingsService;
        /// <summary>
        /// Used by ConvertToLocalTime to shift each parsed time by an airport's time zone name.
        /// </summary>
        private readonly IZoneInfoService _zoneInfoService;
        /// <summary>
        /// The injected dialogs serve the one-track alert and the quota prompt; the other alerts
        /// and the loading overlay go through UserDialogs.Instance.
        /// </summary>
        private readonly IUserDialogs _userDialogs;
        private readonly IAdService _adService;

        /// <summary>
        /// Each of these six flags is set by a suggestion pick just before it writes the picked
        /// code into its entry. The text change that follows then skips the suggestion refresh and
        /// resets the flag. Without it, picking an item would rebuild the list filtered on the code
        /// just written.
        /// </summary>
        private bool _isListNumberItemSelected;
        private bool _isListRouteToItemSelected;
        private bool _isListRouteFromItemSelected;
        private bool _isListAirlineItemSelected;
        private bool _isRouteListAirlineItemSelected;
        private bool _isListAirportItemSelected;

        #endregion

        #region Fields

        /// <summary>
        /// Allowance granted when the stored counter holds -10000 and again after a watched video
        /// ad.
        /// </summary>
        private const int SERCHES_NUM = 10;
        /// <summary>
        /// Free-app allowance, loaded in OnAppearing. It is decremented before each search, may go
        /// below zero, and each change is written back to settings.
        /// </summary>
        private int? _searchesRemainingCounter;
        /// <summary>
        /// The pending quota confirm dialog. While it is non-null, any other
        /// IsSearchingAvailableAsync call returns false at once instead of opening a second dialog.
        /// </summary>
        Task<bool> task = null;
        #endregion

        #region Constructors

        /// <summary>
        /// Stores the injected services; nothing is fetched until a property change starts a
        /// search.
        /// </summary>
        public SearchViewModel(IAdService adService,
                               IUserDialogs userDialogs,
                               IFlightsService flightsService,
                               IFlightsInfoService flightInfoService,
                               ITrackService trackService,
                               IToastService toastService,
                               INavigationService navigationService,
                               IAnalyticsService analyticsService,
                               IAppSettingsService appSettingsService,
                               IZoneInfoService zoneInfoService)
        {
            _adService = adService;
            _userDialogs = userDialogs;
            _flightsService = flightsService;
            _flightInfoService = flightInfoService;
            _trackService = trackService;
            _toastService = toastService;
            _navigationService = navigationService;
            _analyticsService = analyticsService;
            _appSettingsService = appSettingsService;
            _zoneInfoService = zoneInfoService;


            // Must run here because SearchRouteFlightStatus calls Clear on
            // FlightInfoSearchResultsList, which this creates.
            InitializeRouteValue();
        }

        #endregion
        #region Properties

        /// <summary>
        /// Refreshed from settings on each OnAppearing, while IsSearchingAvailableAsync and
        /// OnTrackFlightCommand read the setting directly.
        /// </summary>
        public bool IsFreeApp
        {
            get
            {
                return _IsFreeApp;
            }
            set
            {
                SetProperty(ref _IsFreeApp, value);
            }
        }

        /// <summary>
        /// Set true once the allowance is used up; only IsSearchingAvailableAsync sets it back to
        /// false.
        /// </summary>
        public bool IsShowGetMore
        {
            get
            {
                return _IsShowGetMore;
            }
            set
            {
                SetProperty(ref _IsShowGetMore, value);
            }
        }

        /// <summary>
        /// Built with string.Format from one of two resource strings, with the counter as its
        /// argument.
        /// </summary>
        public string SearchesRemainingText
        {
            get
            {
                return _searchesRemainingText;
            }
            set
            {
                SetProperty(ref _searchesRemainingText, value);
            }
        }

        /// <summary>
        /// Shown after a number search finds a flight, and hidden on an empty search or when a
        /// track attempt succeeds or is refused by the free-app one-track rule.
        /// </summary>
        public bool IsTrackCardVisible
        {
            get
            {
                return _IsTrackCardVisible;
            }
            set
            {
                SetProperty(ref _IsTrackCardVisible, value);
            }
        }

        /// <summary>
        /// Only a change to false, meaning focus lost, starts a number search; gaining focus does
        /// nothing.
        /// </summary>
        public bool IsEntryForNameNumberFocused
        {
            get
            {
                return _IsEntryForNameNumberFocused;
            }
            set
            {
                SetProperty(ref _IsEntryForNameNumberFocused, value);
            }
        }

        public bool IsEntryForAirportNumberFocused
        {
            get
            {
                return _IsEntryForAirportNumberFocused;
            }
            set
            {
                SetProperty(ref _IsEntryForAirportNumberFocused, value);
            }
        }

        /// <summary>
        /// While true, TryToSearch does nothing, so a number search waits until the date picker
        /// closes.
        /// </summary>
        public bool IsDatePickerNumberFocused
        {
            get
            {
                return _IsDatePickerNumberFocused;
            }
            set
            {
                SetProperty(ref _IsDatePickerNumberFocused, value);
            }
        }

        /// <summary>
        /// Holds the latest number search result that has at least one flight. OnTrackFlightCommand
        /// reads FlightStatuses[0], so a successful search must set this before tracking.
        /// </summary>
        public FlightStatusResponse FlightStatus
        {
            get
            {
                return _FlightStatus;
            }
            set
            {
                SetProperty(ref _FlightStatus, value);
            }
        }

        /// <summary>
        /// Count of route result cells, set after each non-empty route search.
        /// </summary>
        public int NumberOfSearchResults
        {
            get
            {
                return _NumberOfSearchResults;
            }
            set
            {
                SetProperty(ref _NumberOfSearchResults, value);
            }
        }

        public int NumberOfAirportSearchResults
        {
            get
            {
                return _NumberOfAirportSearchResults;
            }
            set
            {
                SetProperty(ref _NumberOfAirportSearchResults, value);
            }
        }

        /// <summary>
        /// Created once in InitializeRouteValue, then cleared and refilled in place by each route
        /// search, so bindings keep the same instance.
        /// </summary>
        public ObservableCollection<FlightInfoCellViewModel> FlightInfoSearchResultsList
        {
            get { return _FlightInfoSearchResultsList; }
            set { SetProperty(ref _FlightInfoSearchResultsList, value); }
        }

        /// <summary>
        /// Replaced with a new collection on each successful airport search rather than cleared.
        /// </summary>
        public ObservableCollection<FlightInfoCellViewModel> AirportSearchResultsList
        {
            get { return _AirportSearchResultsList; }
            set { SetProperty(ref _AirportSearchResultsList, value); }
        }

        public bool IsFlightInfoSearchResultsListVisible
        {
            get
            {
                return _IsFlightInfoSearchResultsListVisible;
            }
            set
            {
                SetProperty(ref _IsFlightInfoSearchResultsListVisible, value);
            }
        }

        public bool IsNoFlightsFoundImageVisible
        {
            get
            {
                return _IsNoFlightsFoundImageVisible;
            }
            set
            {
                SetProperty(ref _IsNoFlightsFoundImageVisible, value);
            }
        }
        /// <summary>
        /// Any change to the route date starts a route search at once, unlike the focus-driven
        /// fields.
        /// </summary>
        public DateTime DateRoute
        {
            get
            {
                return _DateRoute;
            }
            set
            {
                SetProperty(ref _DateRoute, value);
            }
        }
        /// <summary>
        /// The flight number typed on the number page. TryToSearch requires it, and
        /// SearchNumberFlightStatus parses it with int.Parse.
        /// </summary>
        public string SearchNumberEntryText
        {
            get
            {
                return _SearchNumberEntryText;
            }
            set
            {
                SetProperty(ref _SearchNumberEntryText, value);
            }
        }

        /// <summary>
        /// Suggestions filtered by SearchEntryNumberText through the airline filter; an empty entry
        /// yields an empty list.
        /// </summary>
        public List<TextCellModel> AutoTipsNumberList
        {
            get { return _AutoTipsNumberList; }
            set { SetProperty(ref _AutoTipsNumberList, value); }
        }

        public List<TextCellModel> AutoTipsAirlineList
        {
            get { return _AutoTipsAirlineList; }
            set { SetProperty(ref _AutoTipsAirlineList, value); }
        }

        public List<TextCellModel> RouteAutoTipsAirlineList
        {
            get { return _RouteAutoTipsAirlineList; }
            set { SetProperty(ref _RouteAutoTipsAirlineList, value); }
        }

        /// <summary>
        /// Two entries, Departure then Arrival, built once in InitializeRouteValue.
        /// </summary>
        public List<ItemRadioButtonModel> RadioListButtons
        {
            get { return _RadioListButtons; }
            set { SetProperty(ref _RadioListButtons, value); }
        }

        /// <summary>
        /// Set by the bound list to a TextCellModel whose Item is an Airline; OnPropertyChanged
        /// turns it into that airline's iata in SearchEntryNumberText.
        /// </summary>
        public object ListSelectedNumberItem
        {
            get { return _ListSelectedNumberItem; }
            set { SetProperty(ref _ListSelectedNumberItem, value); }
        }
        /// <summary>
        /// Date part of a number search. Changing it does not search by itself; losing picker focus
        /// does.
        /// </summary>
        public DateTime DateForNumberSearch
        {
            get { return _DateForNumberSearch; }
            set { SetProperty(ref _DateForNumberSearch, value); }
        }
        /// <summary>
        /// Date to which AirportTimePicker's time of day is added to form the moment the airport
        /// search window is built around.
        /// </summary>
        public DateTime DateForAirportSearch
        {
            get { return _DateForAirportSearch; }
            set { SetProperty(ref _DateForAirportSearch, value); }
        }

        /// <summary>
        /// Starts at the time of day when the view model was created.
        /// </summary>
        public TimeSpan AirportTimePicker
        {
            get { return _AirportTimePicker; }
            set { SetProperty(ref _AirportTimePicker, value); }
        }

        /// <summary>
        /// Holds the airline code of a number search. Picking a suggestion writes an iata into it,
        /// and it is sent as the first argument of the flight status call.
        /// </summary>
        public string SearchEntryNumberText
        {
            get
            {
                return _SearchEntryNumberText;
            }
            set
            {
                SetProperty(ref _SearchEntryNumberText, value);
            }
        }

        /// <summary>
        /// Optional airline filter for the airport search; AirportPageTryToSearch does not require
        /// it and passes it on even when empty.
        /// </summary>
        public string SearchEntryAirlineText
        {
            get
            {
                return _SearchEntryAirlineText;
            }
            set
            {
                SetProperty(ref _SearchEntryAirlineText, value);
            }
        }

        /// <summary>
        /// Optional airline filter for the route search, passed to both route calls.
        /// </summary>
        public string RouteSearchEntryAirlineText
        {
            get
            {
                return _RouteSearchEntryAirlineText;
            }
            set
            {
                SetProperty(ref _RouteSearchEntryAirlineText, value);
            }
        }

        public bool IsEntryForRouteFromFocused
        {
            get
            {
                return _IsEntryForRouteFromFocused;
            }
            set
            {
                SetProperty(ref _IsEntryForRouteFromFocused, value);
            }
        }

        public bool IsEntryForRouteToFocused
        {
            get
            {
                return _IsEntryForRouteToFocused;
            }
            set
            {
                SetProperty(ref _IsEntryForRouteToFocused, value);
            }
        }

        /// <summary>
        /// Losing focus on any airport page field, or changing its radio choice, calls
        /// AirportPageTryToSearch.
        /// </summary>
        public bool IsAirportTimePickerFocused
        {
            get
            {
                return _IsAirportTimePickerFocused;
            }
            set
            {
                SetProperty(ref _IsAirportTimePickerFocused, value);
            }
        }

        public bool IsAirportDatePickerFocused
        {
            get
            {
                return _IsAirportDatePickerFocused;
            }
            set
            {
                SetProperty(ref _IsAirportDatePickerFocused, value);
            }
        }

        public bool IsEntryForAirlineFocused
        {
            get
            {
                return _IsEntryForAirlineFocused;
            }
            set
            {
                SetProperty(ref _IsEntryForAirlineFocused, value);
            }
        }

        public bool RouteIsEntryForAirlineFocused
        {
            get
            {
                return _RouteIsEntryForAirlineFocused;
            }
            set
            {
                SetProperty(ref _RouteIsEntryForAirlineFocused, value);
            }
        }

        public bool IsEntryForAirportFocused
        {
            get
            {
                return _IsEntryForAirportFocused;
            }
            set
            {
                SetProperty(ref _IsEntryForAirportFocused, value);
            }
        }

        /// <summary>
        /// Set true when a number search yields no flight, including when the flight number does
        /// not parse.
        /// </summary>
        public bool IsFlightsSearchEmpty
        {
            get
            {
                return _IsFlightsSearchEmpty;
            }
            set
            {
                SetProperty(ref _IsFlightsSearchEmpty, value);
            }
        }

        /// <summary>
        /// True after an empty airport result or after an exception while building its cells.
        /// </summary>
        public bool IsAirportSearchEmpty
        {
            get
            {
                return _IsAirportSearchEmpty;
            }
            set
            {
                SetProperty(ref _IsAirportSearchEmpty, value);
            }
        }

        public bool IsAirportListVisible
        {
            get
            {
                return _IsAirportListVisible;
            }
            set
            {
                SetProperty(ref _IsAirportListVisible, value);
            }
        }

        /// <summary>
        /// Expects a TextCellModel wrapping an AirPort; its fs code becomes
        /// SearchEntryRouteFromText.
        /// </summary>
        public object ListSelectedRouteFromItem
        {
            get { return _ListSelectedRouteFromItem; }
            set { SetProperty(ref _ListSelectedRouteFromItem, value); }
        }

        public object ListSelectedAirlineItem
        {
            get { return _ListSelectedAirlineItem; }
            set { SetProperty(ref _ListSelectedAirlineItem, value); }
        }

        public object RouteListSelectedAirlineItem
        {
            get { return _RouteListSelectedAirlineItem; }
            set { SetProperty(ref _RouteListSelectedAirlineItem, value); }
        }

        public object ListSelectedRouteToItem
        {
            get { return _ListSelectedRouteToItem; }
            set { SetProperty(ref _ListSelectedRouteToItem, value); }
        }

        public object ListSelectedAirportItem
        {
            get { return _ListSelectedAirportItem; }
            set { SetProperty(ref _ListSelectedAirportItem, value); }
        }

        /// <summary>
        /// Both route entries must be non-empty for TryToSearchRoute to call the service.
        /// </summary>
        public string SearchEntryRouteToText
        {
            get
            {
                return _SearchEntryRouteToText;
            }
            set
            {
                SetProperty(ref _SearchEntryRouteToText, value);
            }
        }

        public string SearchEntryRouteFromText
        {
            get
            {
                return _SearchEntryRouteFromText;
            }
            set
            {
                SetProperty(ref _SearchEntryRouteFromText, value);
            }
        }

        /// <summary>
        /// The only required field of the airport search; it holds an airport fs code once a
        /// suggestion is picked.
        /// </summary>
        public string SearchEntryAirportText
        {
            get
            {
                return _SearchEntryAirportText;
            }
            set
            {
                SetProperty(ref _SearchEntryAirportText, value);
            }
        }

        public List<TextCellModel> AutoTipsRouteFromList
        {
            get { return _AutoTipsRouteFromList; }
            set { SetProperty(ref _AutoTipsRouteFromList, value); }
        }

        public List<TextCellModel> AutoTipsRouteToList
        {
            get { return _AutoTipsRouteToList; }
            set { SetProperty(ref _AutoTipsRouteToList, value); }
        }

        public List<TextCellModel> AutoTipsAirportList
        {
            get { return _AutoTipsAirportList; }
            set { SetProperty(ref _AutoTipsAirportList, value); }
        }

        /// <summary>
        /// True only during the from/to swap. While it is set, route text changes skip the
        /// suggestion refresh, and its return to false starts a route search.
        /// </summary>
        public bool IsChangeDestination
        {
            get
            {
                return _IsChangeDestination;
            }
            set
            {
                SetProperty(ref _IsChangeDestination, value);
            }
        }

        /// <summary>
        /// Departure or arrival choice for the route page. Changing it re-runs the route search,
        /// and on a tap it sets IsArrival on the chosen result.
        /// </summary>
        public EIdNameRadioButtons SelectedRadioButtonRouteItem
        {
            get { return _SelectedRadioButtonRouteItem; }
            set { SetProperty(ref _SelectedRadioButtonRouteItem, value); }
        }

        /// <summary>
        /// Picks which flights service call the number search makes, and sets IsArrival before
        /// tracking.
        /// </summary>
        public EIdNameRadioButtons SelectedNumberRadioButtonItem
        {
            get { return _SelectedNumberRadioButtonItem; }
            set { SetProperty(ref _SelectedNumberRadioButtonItem, value); }
        }

        /// <summary>
        /// Picks the airport service call and sets IsArrival on a tapped airport result; changing
        /// it re-runs the airport search.
        /// </summary>
        public EIdNameRadioButtons SelectedAirportRadioButtonItem
        {
            get { return _SelectedAirportRadioButtonItem; }
            set { SetProperty(ref _SelectedAirportRadioButtonItem, value); }
        }

        /// <summary>
        /// 0 and 1 map to the number and route analytics events in TrackPageToAnalytics; any other
        /// value logs the airport event.
        /// </summary>
        public int ActivePageIndex
        {
            get { return _ActivePageIndex; }
            set { SetProperty(ref _ActivePageIndex, value); }
        }

        #endregion

        #region Commands
        /// <summary>
        /// Each read returns a new Command wrapping a parameterless handler.
        /// </summary>
        public ICommand TrackFlightCommand
        {
            get { return new Command(OnTrackFlightCommand); }
        }

        public ICommand ChangeDestinationCommand
        {
            get { return new Command(OnChangeDestinationCommand); }
        }
        /// <summary>
        /// Bound to the get-more control; it runs only the quota check.
        /// </summary>
        public ICommand GetMoreCommand
        {
            get { return new Command(OnGetMoreCommand); }
        }

        /// <summary>
        /// Set by tapping a route result and handled in OnFlightInfoRouteItemTapped, which resets
        /// it to null after navigation.
        /// </summary>
        public FlightInfoCellViewModel FlightInfoRouteItemSelected
        {
            get { return _FlightInfoRouteItemSelected; }
            set { SetProperty(ref _FlightInfoRouteItemSelected, value); }
        }

        public FlightInfoCellViewModel FlightInfoAirportItemSelected
        {
            get { return _FlightInfoAirportItemSelected; }
            set { SetProperty(ref _FlightInfoAirportItemSelected, value); }
        }

        #endregion

        #region Navigation aware methods
        public void OnNavigatedFrom(NavigationParameters parameters)
        {

        }

        /// <summary>
        /// A true isBuySuccess parameter reruns the track attempt for the current FlightStatus. The
        /// value is cast to bool, so it must be stored as one.
        /// </summary>
        public void OnNavigatedTo(NavigationParameters parameters)
        {
            if (parameters != null)
            {
                if (parameters.ContainsKey("isBuySuccess"))
                {
                    if ((bool)parameters["isBuySuccess"])
                    {
                        OnTrackFlightCommand();
                    }
                }
            }
        }

        public void OnNavigatingTo(NavigationParameters parameters)
        {

        }
        #endregion
        #region Overrides
        /// <summary>
        /// In the free app, loads the allowance and shows its text; a stored -10000 is replaced by
        /// SERCHES_NUM. Example: a stored 4 is formatted into SearchesRemainingCounter, while a
        /// stored 0 selects BrowsAds and shows the get-more control.
        /// </summary>
        public override void OnAppearing()
        {
            base.OnAppearing();

            IsFreeApp = _appSettingsService.IsFreeApp;

            if (IsFreeApp)
            {
                _searchesRemainingCounter = _appSettingsService.SearchesRemainingCounter == -10000 ? SERCHES_NUM : _appSettingsService.SearchesRemainingCounter;

                string text;

                if (_searchesRemainingCounter <= 0)
                {
                    text = Strings.BrowsAds;
                    IsShowGetMore = true;
                }
                else
                {
                    text = Strings.SearchesRemainingCounter;
                }

                var output = string.Format(text, _searchesRemainingCounter);
                SearchesRemainingText = output;
            }

        }
        /// <summary>
        /// Runs after the base raises the notification, then routes each property name to its
        /// reaction. Handlers here write other properties, which re-enter this method. For example,
        /// picking ListSelectedNumberItem writes SearchEntryNumberText; the nested call sees
        /// _isListNumberItemSelected set, skips the refresh and clears the flag.
        /// </summary>
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.PropertyName == nameof(SearchEntryNumberText))
            {
                if (!_isListNumberItemSelected)
                {
                    AutoTipsNumberList = RefreshAirLinesAutoTips(SearchEntryNumberText);
                }
                else
                {
                    _isListNumberItemSelected = false;
                }
            }

            // A pick from the number list fills the airline code; the search itself waits for a
            // field to lose focus.
            if (e.PropertyName == nameof(ListSelectedNumberItem))
                OnListNumberItemSelected(ListSelectedNumberItem);

            // A number search starts when a field loses focus (its flag turns false) or when the
            // departure/arrival choice changes.
            if ((e.PropertyName == nameof(IsEntryForNameNumberFocused) && !IsEntryForNameNumberFocused) ||
                (e.PropertyName == nameof(IsEntryForAirportNumberFocused) && !IsEntryForAirportNumberFocused) ||
                (e.PropertyName == nameof(IsDatePickerNumberFocused) && !IsDatePickerNumberFocused) ||
                e.PropertyName == nameof(SelectedNumberRadioButtonItem))
                TryToSearch();

            // The airline filters on the airport and route pages refresh independently, each with
            // its own pick flag.
            if (e.PropertyName == nameof(SearchEntryAirlineText))
            {
                if (!_isListAirlineItemSelected)
                {
                    AutoTipsAirlineList = RefreshAirLinesAutoTips(SearchEntryAirlineText);
                }
                else
                {
                    _isListAirlineItemSelected = false;
                }
            }

            if (e.PropertyName == nameof(RouteSearchEntryAirlineText))
            {
                if (!_isRouteListAirlineItemSelected)
                {
                    RouteAutoTipsAirlineList = RefreshAirLinesAutoTips(RouteSearchEntryAirlineText);
                }
                else
                {
                    _isRouteListAirlineItemSelected = false;
                }
            }

            if (e.PropertyName == nameof(ListSelectedAirlineItem))
                OnListSelectedAirlineItem(ListSelectedAirlineItem);

            if (e.PropertyName == nameof(RouteListSelectedAirlineItem))
                OnRouteListSelectedAirlineItem(RouteListSelectedAirlineItem);

            if (e.PropertyName == nameof(SearchEntryAirportText))
            {
                if (!_isListAirportItemSelected)
                {
                    AutoTipsAirportList = RefreshAirportsAutoTips(SearchEntryAirportText);
                }
                else
                {
                    _isListAirportItemSelected = false;
                }
            }

            if (e.PropertyName == nameof(ListSelectedAirportItem))
                OnListSelectedAirportItem(ListSelectedAirportItem);

            // Airport search triggers follow the number page rule: focus lost or radio changed.
            if ((e.PropertyName == nameof(IsEntryForAirlineFocused) && !IsEntryForAirlineFocused) ||
                (e.PropertyName == nameof(IsEntryForAirportFocused) && !IsEntryForAirportFocused) ||
                (e.PropertyName == nameof(IsAirportDatePickerFocused) && !IsAirportDatePickerFocused) ||
                (e.PropertyName == nameof(IsAirportTimePickerFocused) && !IsAirportTimePickerFocused) ||
                e.PropertyName == nameof(SelectedAirportRadioButtonItem))
                AirportPageTryToSearch();

            if (e.PropertyName == nameof(SearchEntryRouteFromText))
            {
                // During a swap IsChangeDestination is already true without notice, so the swapped
                // text takes the else branch and the suggestion list is not rebuilt.
                if (!_isListRouteFromItemSelected && !IsChangeDestination)
                {
                    AutoTipsRouteFromList = RefreshAirportsAutoTips(SearchEntryRouteFromText);
                }
                else
                {
                    _isListRouteFromItemSelected = false;
                }
            }

            if (e.PropertyName == nameof(ListSelectedRouteFromItem))
                OnListSelectedRouteFromItem(ListSelectedRouteFromItem);

            if (e.PropertyName == nameof(SearchEntryRouteToText))
            {
                if (!_isListRouteToItemSelected && !IsChangeDestination)
                {
                    AutoTipsRouteToList = RefreshAirportsAutoTips(SearchEntryRouteToText);
                }
                else
                {
                    _isListRouteToItemSelected = false;
                }
            }

            else if (e.PropertyName == nameof(ActivePageIndex))
            {
                // This branch hangs off the route-to check as an else; it is reached for
                // ActivePageIndex because the two names never match at once.
                TrackPageToAnalytics();
            }

            if (e.PropertyName == nameof(ListSelectedRouteToItem))
                OnListSelectedRouteToItem(ListSelectedRouteToItem);

            // A route search starts on focus lost in any route entry, on any date change, on a
            // radio change, and when IsChangeDestination changes. After a swap, that last trigger
            // searches the reversed route once.
            if ((e.PropertyName == nameof(IsEntryForRouteToFocused) && !IsEntryForRouteToFocused) ||
                (e.PropertyName == nameof(RouteIsEntryForAirlineFocused) && !RouteIsEntryForAirlineFocused) ||
                (e.PropertyName == nameof(IsEntryForRouteFromFocused) && !IsEntryForRouteFromFocused) ||
                e.PropertyName == nameof(DateRoute) ||
                e.PropertyName == nameof(SelectedRadioButtonRouteItem) ||
                e.PropertyName == nameof(IsChangeDestination))
                TryToSearchRoute();

            // The tap handlers return Task but are not awaited here. Their reset of the selected
            // item to null re-enters this method and stops at their null check.
            if (e.PropertyName == nameof(FlightInfoRouteItemSelected))
                OnFlightInfoRouteItemTapped(FlightInfoRouteItemSelected);

            if (e.PropertyName == nameof(FlightInfoAirportItemSelected))
                OnFlightInfoAirportItemTapped(FlightInfoAirportItemSelected);
        }
        #endregion
        #region Events

        /// <summary>
        /// Runs only the quota check and discards its answer. With the allowance used up, this is
        /// the path that opens the watch-video prompt, and it spends one unit just as a search
        /// would.
        /// </summary>
        private async void OnGetMoreCommand()
        {
            await IsSearchingAvailableAsync();
        }

        /// <summary>
        /// Sends one analytics event per page visit, each time ActivePageIndex changes.
        /// </summary>
        private void TrackPageToAnalytics()
        {
            if (ActivePageIndex == 0)
            {
                _analyticsService.TrackEvent("Number_Page_Visit");
            }
            else if (ActivePageIndex == 1)
            {
                _analyticsService.TrackEvent("Route_Page_Visit");
            }
            else
            {
                _analyticsService.TrackEvent("Airport_Page_Visit");
            }
        }

        /// <summary>
        /// Tracks the flight in FlightStatus. In the free app, any existing track blocks the add
        /// and shows the one-flight alert. Otherwise the departure/arrival choice is stored as
        /// IsArrival and the first flight is added under its flightId. Success hides the card,
        /// sends a toast, keeps the id for sharing and logs the event; any other status goes to
        /// ShowNonAddedTrackAlert.
        /// </summary>
        private async void OnTrackFlightCommand()
        {
            var tracks = await _trackService.GetAllTracksAsync<FlightStatusResponse>();
            // In the free app a single existing track is enough to refuse another.
            if (tracks.Count() > 0 && _appSettingsService.IsFreeApp)
            {
                {
                    IsTrackCardVisible = false;
                    await _userDialogs.AlertAsync(Strings.TrackOnlyOneFlight, Strings.Sorry, Strings.Ok);
                }

                return;
            }

            // Set before the add so the response passed to AddTrackAsync carries the current
            // choice.
            if (SelectedNumberRadioButtonItem == EIdNameRadioButtons.Departure)
            {
                FlightStatus.IsArrival = false;
            }
            else
            {
                FlightStatus.IsArrival = true;
            }


            // The flightId of the first flight is the key the track is stored under.
            var addingTrackStatus = await _trackService.AddTrackAsync(FlightStatus.FlightStatuses[0].flightId, FlightStatus);

            if (addingTrackStatus == EAddingTrackStatus.Success)
            {
                IsTrackCardVisible = false;
                await _toastService.SendToastAsync(Strings.FlightNumber + " " + FlightStatus.FlightStatuses[0].flightNumber, Strings.TrackingWasSuccessful);
                _appSettingsService.FlightIDForSharing = FlightStatus.FlightStatuses[0].flightId;
                _analyticsService.TrackEvent("Number_Click_Track_Flight");
            }
            else
            {
                ShowNonAddedTrackAlert(addingTrackStatus);
            }
        }

        /// <summary>
        /// Only MaxThree and NotActive show an alert; any other non-success status passes silently.
        /// The MaxThree alert is posted to the main thread, while the NotActive one is awaited
        /// directly.
        /// </summary>
        private async void ShowNonAddedTrackAlert(EAddingTrackStatus addingTrackStatus)
        {
            if (addingTrackStatus == EAddingTrackStatus.MaxThree)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await UserDialogs.Instance.AlertAsync(Strings.MaximumFlights, Strings.Sorry);
                });
            }
            else if (addingTrackStatus == EAddingTrackStatus.NotActive)
            {
                await UserDialogs.Instance.AlertAsync(Strings.OnlyActive, Strings.Sorry);
            }
        }

        /// <summary>
        /// Swaps the route entries, then searches the reversed route once through the
        /// IsChangeDestination notification rather than through the text changes.
        /// </summary>
        private async void OnChangeDestinationCommand()
        {
            // Set quietly before the swap so both text writes below skip the suggestion refresh.
            _IsChangeDestination = true;
            var tempFrom = SearchEntryRouteFromText;
            SearchEntryRouteFromText = SearchEntryRouteToText;
            SearchEntryRouteToText = tempFrom;

            // Clearing both pick flags lets the next typed change refresh suggestions. Because the
            // field was set true silently, setting the property false is a real change, so
            // SetProperty raises it.
            _isListRouteFromItemSelected = false;
            _isListRouteToItemSelected = false;
            // Cleared with notice once the swap is done, so suggestions come back and the
            // reversed route is searched.
            IsChangeDestination = false;

            // Logged after the swap, whatever the search finds.
            _analyticsService.TrackEvent("Route_Revesible_Button");
        }

        /// <summary>
        /// Needs the airline code in SearchEntryNumberText, the flight number in
        /// SearchNumberEntryText and the date picker closed; only then is a quota unit spent.
        /// </summary>
        private async void TryToSearch()
        {
            if (!string.IsNullOrEmpty(SearchEntryNumberText) &&
                !string.IsNullOrEmpty(SearchNumberEntryText) &&
                !IsDatePickerNumberFocused)
            {
                bool isSearchingAvailable = await IsSearchingAvailableAsync();

                if (isSearchingAvailable)
                    SearchNumberFlightStatus(SelectedNumberRadioButtonItem);
            }
        }

        /// <summary>
        /// Requires both airports, while the airline filter may be empty; the quota is checked only
        /// once both are present.
        /// </summary>
        private async void TryToSearchRoute()
        {
            if (!string.IsNullOrEmpty(SearchEntryRouteToText) &&
                !string.IsNullOrEmpty(SearchEntryRouteFromText))
            {
                bool isSearchingAvailable = await IsSearchingAvailableAsync();

                if (isSearchingAvailable)
                    SearchRouteFlightStatus();
            }
        }

        /// <summary>
        /// Decides whether a search may run. Past the pending-dialog guard, outside the free app it
        /// returns true. In the free app it spends one unit, and a result still at zero or above
        /// allows the search. Below zero, a confirm dialog offers a video: a watched ad restores
        /// SERCHES_NUM, a failed ad sets zero, and Cancel keeps the negative value. Each below-zero
        /// case returns false. The text, get-more flag and stored counter are then refreshed.
        /// </summary>
        async Task<bool> IsSearchingAvailableAsync()
        {
            // A dialog from an earlier call is still open, so this call neither spends a unit nor
            // searches.
            if (task != null)
            {
                return false;
            }
            bool _isSearchingAvailable = false;
            if (_appSettingsService.IsFreeApp)
            {
                // Example: 1 becomes 0, which is not below zero, so the search runs and the text
                // switches to BrowsAds with the get-more control shown.
                _searchesRemainingCounter -= 1;

                if (_searchesRemainingCounter < 0)
                {
                    task = _userDialogs.ConfirmAsync(new ConfirmConfig()
                    {
                        Title = Strings.DailySearchReached,
                        Message = Strings.ResetCounter,
                        OkText = Strings.WatchVideo,
                        CancelText = Strings.Cancel
                    });
                    var isOk = await task;
                    // Cleared once the user answers, which reopens the path for the next call.
                    task = null;

                    if (isOk)
                    {
                        // A watched ad restores the full allowance; a failed one leaves zero, so
                        // the text below shows BrowsAds.
                        if (await _adService.ShowVideoAdAsync())
                        {
                            _searchesRemainingCounter = SERCHES_NUM;
                        }
                        else
                        {
                            _searchesRemainingCounter = 0;
                        }
                    }
                    else
                    {
                        _isSearchingAvailable = false;
                    }
                }
                else
                {
                    _isSearchingAvailable = true;
                }

                string text;

                // Example after Cancel from 0: the counter is -1, so BrowsAds is formatted with -1
                // and that value is saved.
                if (_searchesRemainingCounter <= 0)
                {
                    text = Strings.BrowsAds;
                    IsShowGetMore = true;
                }
                else
                {
                    text = Strings.SearchesRemainingCounter;
                    IsShowGetMore = false;
                }

                var output = string.Format(text, _searchesRemainingCounter);
                SearchesRemainingText = output;

                // Written back on each free-app call, so OnAppearing on a later visit reads the
                // same value.
                _appSettingsService.SearchesRemainingCounter = _searchesRemainingCounter;
            }
            else
            {
                _isSearchingAvailable = true;
            }

            return _isSearchingAvailable;
        }

        /// <summary>
        /// Shows a loading overlay for the whole call. Departure or Arrival selects the service
        /// method; both take the airline code, the parsed flight number and the date's year, month
        /// and day.
        /// </summary>
        private async void SearchNumberFlightStatus(EIdNameRadioButtons radioButtonItem)
        {
            using (UserDialogs.Instance.Loading())
            {
                AOResult<FlightStatusResponse> response = null;
                try
                {
                    if (radioButtonItem == EIdNameRadioButtons.Departure)
                    {
                        response = await _flightsService.GetFlightStatsByDepartureDateAsync(SearchEntryNumberText,
                                                                                       int.Parse(SearchNumberEntryText),
                                                                                       DateForNumberSearch.Year,
                                                                                       DateForNumberSearch.Month,
                                                                                       DateForNumberSearch.Day);
                        CheckInternetConnection(response, _toastService);
                    }
                    else
                    {
                        response = await _flightsService.GetFlightStatsByArrivalDateAsync(SearchEntryNumberText,
                                                                                       int.Parse(SearchNumberEntryText),
                                                                                       DateForNumberSearch.Year,
                                                                                       DateForNumberSearch.Month,
                                                                                       DateForNumberSearch.Day);
                        CheckInternetConnection(response, _toastService);
                    }
                }
                catch (OverflowException)
                {

                }
                catch (FormatException)
                {

                }
                // A flight number that int.Parse rejects, such as "12a" (FormatException) or one
                // above int.MaxValue (OverflowException), leaves response null and lands in the
                // failure branch. Only a result with at least one flight shows the track card.
                if (response?.Result?.FlightStatuses?.Count > 0)
                {
                    IsFlightsSearchEmpty = false;
                    IsTrackCardVisible = true;
                    // Kept for OnTrackFlightCommand, which tracks FlightStatuses[0].
                    FlightStatus = response.Result;
                    _analyticsService.TrackEvent("Number_Search_Success");
                }
                else
                {
                    IsTrackCardVisible = false;
                    IsFlightsSearchEmpty = true;
                    _analyticsService.TrackEvent("Number_Search_Fail");
                }
            }
        }

        /// <summary>
        /// Only the airport is required; the airline filter is passed through even when empty.
        /// </summary>
        private async void AirportPageTryToSearch()
        {
            if (!string.IsNullOrEmpty(SearchEntryAirportText))
            {
                bool isSearchingAvailable = await IsSearchingAvailableAsync();

                if (isSearchingAvailable)
                    SearchAirportFlightStatus(SelectedAirportRadioButtonItem);
            }
        }

        /// <summary>
        /// Builds one display cell per non-null flight of the airport result. The outer catch
        /// covers the request and only reports the error. The inner catch covers cell building: it
        /// hides the list, marks it empty and reports the inputs. A loading overlay covers the
        /// whole call.
        /// </summary>
        private async void SearchAirportFlightStatus(EIdNameRadioButtons radioButtonItem)
        {
            using (UserDialogs.Instance.Loading())
            {
                try
                {
                    // The window reaches hoursBefore hours either side of the picked time, six
                    // hours in all, as the airport status search spans.
                    int hoursBefore = 3;

                    // The result size is set on the service before the request, and the same 45 is
                    // also passed to the call.
                    await _flightsService.SetMaximumResultSize(45);
                    AOResult<FlightStatusResponse> response = null;

                    if (radioButtonItem == EIdNameRadioButtons.Departure)
                    {
                        // The window is built around the picked date plus the picked time of day;
                        // midnight plus 14:30 gives 14:30 that day. hoursBefore * 60 passes 180
                        // minutes.
                        response = await _flightsService.GetAirportStatusByDepartureDateAsync(
                            SearchEntryAirportText,
                            SearchEntryAirlineText,
                            DateForAirportSearch.Add(AirportTimePicker),
                            hoursBefore * 60,
                            45);
                        CheckInternetConnection(response, _toastService);
                    }
                    else
                    {
                        response = await _flightsService.GetAirportStatusByArrivalDateAsync(SearchEntryAirportText,
                                                                                          SearchEntryAirlineText,
                                                                                          DateForAirportSearch.Add(AirportTimePicker),
                                                                                          hoursBefore * 60,
                                                                                          45);
                        CheckInternetConnection(response, _toastService);
                    }

                    try
                    {
                        // Needs at least one flight; a null response, result or list fails the
                        // test just as an empty one does.
                        if (response != null && response?.Result?.FlightStatuses?.Count > 0)
                        {
                            IsAirportSearchEmpty = false;
                            IsAirportListVisible = true;

                            ObservableCollection<FlightInfoCellViewModel> airportSearchResultsList = new ObservableCollection<FlightInfoCellViewModel>();

                            FlightStatusConverter statusConverter = new FlightStatusConverter();
                            TimeFormatByStringConverter timeConverter = new TimeFormatByStringConverter();
                            DateFormatByStringConverter dateConverter = new DateFormatByStringConverter();
                            // Counts only the cells added and is passed to the response's airport
                            // name lookups.
                            int index = 0;
                            foreach (var flightStatus in response.Result.FlightStatuses)
                            {
                                // Null entries are skipped and do not advance index.
                                if (flightStatus != null)
                                {
                                    // Each cell gets its own single-flight response, so a tap can
                                    // pass it on shaped like a number search result.
                                    var newFlightStatus = GetNewFlightStatusResponse(response.Result, flightStatus);
                                    // Times are converted to each airport's own zone before
                                    // formatting; when conversion fails, the converters receive an
                                    // empty string. The converters are called directly with the
                                    // invariant culture, and their output is turned into text.
                                    var flightInfoCell = new FlightInfoCellViewModel()
                                    {
                                        FlightStatus = newFlightStatus,
                                        FlightNumber = flightStatus.flightNumber,
                                        AirportFromFullName = response.Result?.GetDepartureAirportName(index),
                                        AirportToFullName = response.Result?.GetArrivalAirportName(index),
                                        Status = statusConverter.Convert(flightStatus.status, null, null, CultureInfo.InvariantCulture).ToString(),
                                        DepartureDate = dateConverter.Convert(ConvertToLocalTime(flightStatus.departureDate.dateLocal,
                                                                              flightStatus.DepartureAirport.timeZoneRegionName), null, null, CultureInfo.InvariantCulture).ToString(),
                                        ArrivalDate = dateConverter.Convert(ConvertToLocalTime(flightStatus.arrivalDate.dateLocal,
                                                                            flightStatus.ArrivalAirport.timeZoneRegionName), null, null, CultureInfo.InvariantCulture).ToString(),
                                        ScheduledTimeGateDeparture = timeConverter.Convert(ConvertToLocalTime(flightStatus.operationalTimes.scheduledGateDeparture.dateLocal,
                                                                                           flightStatus.DepartureAirport.timeZoneRegionName), null, null, CultureInfo.InvariantCulture).ToString(),
                                        ScheduledTimeGateArrival = timeConverter.Convert(ConvertToLocalTime(flightStatus.operationalTimes.scheduledGateArrival.dateLocal,
                                                                                         flightStatus.ArrivalAirport.timeZoneRegionName), null, null, CultureInfo.InvariantCulture).ToString()
                                    };

                                    airportSearchResultsList.Add(flightInfoCell);
                                    index++;
                                }
                            }
                            // Replaced as a whole, so the binding sees one property change rather
                            // than one per added item.
                            AirportSearchResultsList = airportSearchResultsList;
                            NumberOfAirportSearchResults = AirportSearchResultsList.Count;
                            _analyticsService.TrackEvent("Airport_Search_Success");
                        }
                        else
                        {
                            IsAirportListVisible = false;
                            IsAirportSearchEmpty = true;
                            _analyticsService.TrackEvent("Airport_Search_Fail");
                        }
                    }
                    catch (Exception ex)
                    {
                        IsAirportListVisible = false;
                        IsAirportSearchEmpty = true;
                        // Reports the failure together with the airport, airline and search moment
                        // that produced it.
                        ErrorsTracker.TrackError(ex, ex.Message, new Dictionary<string, string>
                        {
                            {
                                "SearchEntryAirportText",
                                SearchEntryAirportText
                            },
                            {
                                "SearchEntryAirlineText",
                                SearchEntryAirlineText
                            },
                            {
                                "DateForAirportSearch.Add(AirportTimePicker)",
                                DateForAirportSearch.Add(AirportTimePicker).ToString()
                            }
                        });
                    }
                }
                catch (Exception ex)
                {
                    ErrorsTracker.TrackError(ex);
                }
            }
        }

        /// <summary>
        /// Route search. It clears the bound list in place, requests up to 45 flights between the
        /// two airports, optionally for one airline, on DateRoute, and adds one cell per flight.
        /// Exceptions are only reported, leaving the visibility flags as they were.
        /// </summary>
        private async void SearchRouteFlightStatus()
        {
            using (UserDialogs.Instance.Loading())
            {
                try
                {
                    // Cleared before the request, so earlier results disappear even when the call
                    // fails.
                    FlightInfoSearchResultsList.Clear();
                    await _flightsService.SetMaximumResultSize(45);
                    AOResult<FlightStatusResponse> response = null;
                    if (SelectedRadioButtonRouteItem == EIdNameRadioButtons.Departure)
                    {
                        response = await _flightsService.GetRouteStatusByDepartureDateAsync(SearchEntryRouteFromText,
                                                      SearchEntryRouteToText, RouteSearchEntryAirlineText, DateRoute, 45);
                        CheckInternetConnection(response, _toastService);
                    }
                    else
                    {
                        response = await _flightsService.GetRouteStatusByArrivalDateAsync(SearchEntryRouteFromText,
                                                      SearchEntryRouteToText, RouteSearchEntryAirlineText, DateRoute, 45);
                        CheckInternetConnection(response, _toastService);
                    }
                    // At least one flight switches to the list view; otherwise the no-flights
                    // image shows.
                    if (response?.Result?.FlightStatuses?.Count > 0)
                    {
                        FlightStatusConverter statusConverter = new FlightStatusConverter();
                        DateFormatByStringConverter dateConverter = new DateFormatByStringConverter();
                        TimeFormatByStringConverter timeConverter = new TimeFormatByStringConverter();
                        int index = 0;
                        foreach (var flightStatus in response.Result.FlightStatuses)
                        {
                            var newFlightStatus = GetNewFlightStatusResponse(response.Result, flightStatus);
                            var flightInfoCell = new FlightInfoCellViewModel()
                            {
                                FlightStatus = newFlightStatus,
                                FlightNumber = flightStatus.flightNumber,
                                AirportFromFullName = response.Result?.GetDepartureAirportName(index),
                                AirportToFullName = response.Result?.GetArrivalAirportName(index),
                                Status = statusConverter.Convert(flightStatus.status, null, null, CultureInfo.InvariantCulture).ToString(),
                                DepartureDate = dateConverter.Convert(ConvertToLocalTime(flightStatus.departureDate.dateLocal,
                                                                        flightStatus.DepartureAirport.timeZoneRegionName), null, null, CultureInfo.InvariantCulture).ToString(),
                                ArrivalDate = dateConverter.Convert(ConvertToLocalTime(flightStatus.arrivalDate.dateLocal,
                                                                     flightStatus.ArrivalAirport.timeZoneRegionName), null, null, CultureInfo.InvariantCulture).ToString(),
                                ScheduledTimeGateDeparture = timeConverter.Convert(ConvertToLocalTime(flightStatus.operationalTimes.scheduledGateDeparture.dateLocal,
                                                                            flightStatus.DepartureAirport.timeZoneRegionName), null, null, CultureInfo.InvariantCulture).ToString(),
                                ScheduledTimeGateArrival = timeConverter.Convert(ConvertToLocalTime(flightStatus.operationalTimes.scheduledGateArrival.dateLocal,
                                                                            flightStatus.ArrivalAirport.timeZoneRegionName), null, null, CultureInfo.InvariantCulture).ToString()
                            };
                            // Added one by one to the existing instance, so each Add raises a
                            // collection change the list sees.
                            FlightInfoSearchResultsList.Add(flightInfoCell);
                            index++;
                        }
                        IsFlightInfoSearchResultsListVisible = true;
                        IsNoFlightsFoundImageVisible = false;
                        NumberOfSearchResults = FlightInfoSearchResultsList.Count;
                        if (NumberOfSearchResults > 0)
                        {
                            _analyticsService.TrackEvent("Route_Search_Success");
                        }
                    }
                    else
                    {
                        IsFlightInfoSearchResultsListVisible = false;
                        IsNoFlightsFoundImageVisible = true;
                        _analyticsService.TrackEvent("Route_Search_Fail");
                    }
                }
                catch (Exception ex)
                {
                    ErrorsTracker.TrackError(ex);
                }
            }
        }

        /// <summary>
        /// Wraps one flight in a new response that carries the parent's Appendix and IsArrival, so
        /// popup and tracking code can treat it like a number search result whose FlightStatuses[0]
        /// is that flight.
        /// </summary>
        private FlightStatusResponse GetNewFlightStatusResponse(FlightStatusResponse flightStatusResponse, FlightTrack flightTrack)
        {
            var flightStatus = new FlightStatusResponse();
            flightStatus.Appendix = flightStatusResponse.Appendix;
            flightStatus.IsArrival = flightStatusResponse.IsArrival;
            flightStatus.FlightStatuses = new List<FlightTrack>();
            flightStatus.FlightStatuses.Add(flightTrack);
            return flightStatus;
        }

        /// <summary>
        /// The two options use the same EIdNameRadioButtons values the Selected...RadioButtonItem
        /// properties compare against. Each entry names image resources for active and inactive
        /// states in three sets.
        /// </summary>
        private void InitializeRouteValue()
        {
            RadioListButtons = new List<ItemRadioButtonModel>();

            RadioListButtons.Add(new ItemRadioButtonModel
            {
                ActiveImage = "plane_departure_active",
                InactiveImage = "plane_departure",
                AlternativeActiveImage = "dark_plane_departure_active",
                AlternativeInactiveImage = "dark_plane_departure",
                WhiteActiveImage = "light_plane_departure_active",
                WhiteInactiveImage = "light_plane_departure",
                Id = EIdNameRadioButtons.Departure,
                Title = Strings.DEPARTURE,
            });
            RadioListButtons.Add(new ItemRadioButtonModel
            {
                ActiveImage = "plane_arrival_active",
                InactiveImage = "plane_arrival",
                AlternativeActiveImage = "dark_plane_arrival_active",
                AlternativeInactiveImage = "dark_plane_arrival",
                WhiteActiveImage = "light_plane_arrival_active",
                WhiteInactiveImage = "light_plane_arrival",
                Id = EIdNameRadioButtons.Arrival,
                Title = Strings.ARRIVAL,
            });

            FlightInfoSearchResultsList = new ObservableCollection<FlightInfoCellViewModel>();
        }

        /// <summary>
        /// Empty input clears the suggestions. Otherwise each airline from the filter becomes a row
        /// reading "(iata) name"; iata XX and name Example Air gives "(XX) Example Air". The
        /// Airline is kept in Item for the pick handlers, and a null filter result gives an empty
        /// list.
        /// </summary>
        private List<TextCellModel> RefreshAirLinesAutoTips(string entryText)
        {
            if (String.IsNullOrEmpty(entryText))
            {
                return new List<TextCellModel>();
            }

            var filterAirline = _flightInfoService.GetFilterAirline(entryText);

            List<TextCellModel> autoTips = new List<TextCellModel>();

            if (filterAirline != null)
            {
                foreach (var ap in filterAirline)
                {
                    autoTips.Add(new TextCellModel
                    {
                        AbbriviationWithFullText = "(" + ap.iata + ") " + ap.name,
                        Item = ap
                    });
                }
            }

            return autoTips;
        }

        /// <summary>
        /// Same shape as the airline version, but for airports: it shows the fs code and keeps the
        /// AirPort in Item, and the route and airport pick handlers read that fs back out.
        /// </summary>
        private List<TextCellModel> RefreshAirportsAutoTips(string entryText)
        {
            if (String.IsNullOrEmpty(entryText))
            {
                return new List<TextCellModel>();
            }

            var filterAirport = _flightInfoService.GetFilterAirport(entryText);

            List<TextCellModel> autoTips = new List<TextCellModel>();

            if (filterAirport != null)
            {
                foreach (var ap in filterAirport)
                {
                    autoTips.Add(new TextCellModel
                    {
                        AbbriviationWithFullText = "(" + ap.fs + ") " + ap.name,
                        Item = ap
                    });
                }
            }

            return autoTips;
        }

        /// <summary>
        /// The flag must be set before the text write, because the write re-enters
        /// OnPropertyChanged, which reads and clears it. The item must be a TextCellModel holding
        /// an Airline.
        /// </summary>
        private void OnListNumberItemSelected(object item)
        {
            var airline = (item as TextCellModel).Item as Airline;
            _isListNumberItemSelected = true;

            SearchEntryNumberText = airline.iata;
        }

        /// <summary>
        /// Same pick pattern for the airport page's airline filter.
        /// </summary>
        private void OnListSelectedAirlineItem(object item)
        {
            var airline = (item as TextCellModel).Item as Airline;
            _isListAirlineItemSelected = true;

            SearchEntryAirlineText = airline.iata;
        }

        /// <summary>
        /// Same pick pattern for the route page's airline filter.
        /// </summary>
        private void OnRouteListSelectedAirlineItem(object item)
        {
            var airline = (item as TextCellModel).Item as Airline;
            _isRouteListAirlineItemSelected = true;

            RouteSearchEntryAirlineText = airline.iata;
        }

        /// <summary>
        /// Writes the picked airport's fs code, with the flag set first for the same reason as the
        /// airline picks.
        /// </summary>
        private void OnListSelectedAirportItem(object item)
        {
            var airport = (item as TextCellModel).Item as AirPort;
            _isListAirportItemSelected = true;

            SearchEntryAirportText = airport.fs;
        }

        /// <summary>
        /// Route origin pick: flag first, then the fs code, so the re-entrant text change skips the
        /// refresh.
        /// </summary>
        private void OnListSelectedRouteFromItem(object item)
        {
            var airport = (item as TextCellModel).Item as AirPort;
            _isListRouteFromItemSelected = true;

            SearchEntryRouteFromText = airport.fs;
        }

        /// <summary>
        /// Route destination pick, mirroring the origin handler with its own flag.
        /// </summary>
        private void OnListSelectedRouteToItem(object item)
        {
            var airport = (item as TextCellModel).Item as AirPort;
            _isListRouteToItemSelected = true;

            SearchEntryRouteToText = airport.fs;
        }

        /// <summary>
        /// Stamps the route page's departure/arrival choice onto the tapped flight and opens the
        /// PopUp page with it under trackCardStatus. It then clears the selection so the same row
        /// can be tapped again; the clearing re-enters OnPropertyChanged and returns at the null
        /// check.
        /// </summary>
        private async Task OnFlightInfoRouteItemTapped(FlightInfoCellViewModel flightInfo)
        {
            if (flightInfo == null)
                return;

            if (SelectedRadioButtonRouteItem == EIdNameRadioButtons.Departure)
            {
                flightInfo.FlightStatus.IsArrival = false;
            }
            else
            {
                flightInfo.FlightStatus.IsArrival = true;
            }

            var paramters = new NavigationParameters();
            paramters.Add("trackCardStatus", flightInfo.FlightStatus);
            // Navigation is awaited before the selection is cleared.
            await _navigationService.NavigateAsync($"PopUp", paramters, animated: true);
            FlightInfoRouteItemSelected = null;
        }

        /// <summary>
        /// Airport page version of the route tap, with an analytics event logged after the popup
        /// navigation completes.
        /// </summary>
        private async Task OnFlightInfoAirportItemTapped(FlightInfoCellViewModel flightInfo)
        {
            if (flightInfo == null)
                return;

            if (SelectedAirportRadioButtonItem == EIdNameRadioButtons.Departure)
            {
                flightInfo.FlightStatus.IsArrival = false;
            }
            else
            {
                flightInfo.FlightStatus.IsArrival = true;
            }

            var paramters = new NavigationParameters();
            paramters.Add("trackCardStatus", flightInfo.FlightStatus);
            await _navigationService.NavigateAsync($"PopUp", paramters, animated: true);
            FlightInfoAirportItemSelected = null;

            _analyticsService.TrackEvent("Airport_Flight_Details");

        }

        private string GetDepartureAirportName(FlightStatusResponse flightStatus)
        {
            var flightTrack = flightStatus.FlightStatuses[0];
            var allAirport = flightStatus.Appendix.airports;
            string airportName = String.Empty;
            foreach (var ap in allAirport)
            {
                if (ap.fs == flightTrack.departureAirportFsCode)
                {
                    airportName = ap.name;
                }
            }
            return airportName;
        }

        private string GetArrivalAirportName(FlightStatusResponse flightStatus)
        {
            var flightTrack = flightStatus.FlightStatuses[0];
            var allAirport = flightStatus.Appendix.airports;
            string airportName = String.Empty;
            foreach (var ap in allAirport)
            {
                if (ap.fs == flightTrack.arrivalAirportFsCode)
                {
                    airportName = ap.name;
                }
            }
            return airportName;
        }

        /// <summary>
        /// Returns an empty string when the input does not parse, the zone is empty, or the zone
        /// service returns default(DateTime). Every ':' is removed from the zone name before
        /// lookup. The result uses the pattern "yyyy/MM/ddTHH:mm:ss" under the current culture,
        /// where '/' and ':' become that culture's date and time separators.
        /// </summary>
        private string ConvertToLocalTime(string dateTime, string timeZone)
        {
            DateTime dt;
            if (DateTime.TryParse(dateTime, out dt))
            {
                if (!String.IsNullOrEmpty(timeZone))
                {
                    timeZone = timeZone.Replace(":", "");
                    var resultTime = _zoneInfoService.GetZoneOffset(dt, timeZone);
                    if (resultTime == default(DateTime))
                    {
                        return String.Empty;
                    }
                    return resultTime.ToString("yyyy/MM/ddTHH:mm:ss");
                }
            }
            return String.Empty;
        }

        #endregion

        #region Fields

        /// <summary>
        /// The route, number and airport dates start at today's date, and AirportTimePicker starts
        /// at the time of day the instance was created.
        /// </summary>
        private DateTime _DateRoute = DateTime.Today;
        private bool _IsFreeApp;
        private bool _IsShowGetMore;
        private string _searchesRemainingText;
        private bool _IsTrackCardVisible;
        private bool _IsEntryForNameNumberFocused;
        private bool _IsEntryForAirportNumberFocused;
        private bool _IsDatePickerNumberFocused;
        private FlightStatusResponse _FlightStatus;
        private int _NumberOfSearchResults;
        private int _NumberOfAirportSearchResults;
        private ObservableCollection<FlightInfoCellViewModel> _FlightInfoSearchResultsList;
        private ObservableCollection<FlightInfoCellViewModel> _AirportSearchResultsList;
        private bool _IsFlightInfoSearchResultsListVisible;
        private bool _IsNoFlightsFoundImageVisible;
        private string _SearchNumberEntryText;
        private List<TextCellModel> _AutoTipsNumberList;
        private List<TextCellModel> _AutoTipsAirlineList;
        private List<TextCellModel> _RouteAutoTipsAirlineList;
        private List<ItemRadioButtonModel> _RadioListButtons;
        private object _ListSelectedNumberItem;
        DateTime _DateForNumberSearch = DateTime.Today;
        DateTime _DateForAirportSearch = DateTime.Today;
        TimeSpan _AirportTimePicker = DateTime.Now.TimeOfDay;
        private string _SearchEntryNumberText;
        private string _SearchEntryAirlineText;
        private string _RouteSearchEntryAirlineText;
        private bool _IsEntryForRouteFromFocused;
        private bool _IsEntryForRouteToFocused;
        private bool _IsAirportTimePickerFocused;
        private bool _IsAirportDatePickerFocused;
        private bool _IsEntryForAirlineFocused;
        private bool _RouteIsEntryForAirlineFocused;
        private bool _IsEntryForAirportFocused;
        private bool _IsFlightsSearchEmpty;
        private bool _IsAirportSearchEmpty;
        private bool _IsAirportListVisible;
        private object _ListSelectedRouteFromItem;
        private object _ListSelectedAirlineItem;
        private object _RouteListSelectedAirlineItem;
        private object _ListSelectedRouteToItem;
        private object _ListSelectedAirportItem;
        private string _SearchEntryRouteToText;
        private string _SearchEntryRouteFromText;
        private string _SearchEntryAirportText;
        private List<TextCellModel> _AutoTipsRouteFromList;
        private List<TextCellModel> _AutoTipsRouteToList;
        private List<TextCellModel> _AutoTipsAirportList;
        /// <summary>
        /// Written directly in OnChangeDestinationCommand so it can be set without raising a
        /// notification.
        /// </summary>
        private bool _IsChangeDestination;
        private EIdNameRadioButtons _SelectedRadioButtonRouteItem;
        private EIdNameRadioButtons _SelectedNumberRadioButtonItem;
        private EIdNameRadioButtons _SelectedAirportRadioButtonItem;
        private int _ActivePageIndex;
        private FlightInfoCellViewModel _FlightInfoRouteItemSelected;
        private FlightInfoCellViewModel _FlightInfoAirportItemSelected;

        #endregion
    }
}
