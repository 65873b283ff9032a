/*
 * Backs the main page's list of tracked flights. It reads stored FlightStatusResponse objects from
 * the track service, builds one FlightInfoCellViewModel per flight from its first status entry,
 * and replaces FlightInfoList only when a compared field has changed. The list is rebuilt at
 * construction, on every OnAppearing, and at the end of each timer refresh. Before rebuilding, a
 * refresh recomputes each flight's status from its times and saves any change. OnAppearing also
 * sets the status bar from the theme and may open the Sharing page for one landed flight.
 */
using Prism.Navigation;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Windows.Input;
using FlightsTracker.Services;
using FlightsTracker.Models;
using FlightsTracker.Services.StatusBar;
using Xamarin.Forms;
using FlightsTracker.Enums;
using FlightsTracker.Converters;
using System.Globalization;

namespace FlightsTracker
{
    public class MainViewModel : BasePageViewModel
    {
        private readonly IAppSettingsService _appSettingsService;
        private readonly INavigationService _navigationService;
        private readonly ITrackService _trackService;
        private readonly IAnalyticsService _analyticsService;
        private readonly IChangeStatusBarColorService _changeStatusBarColorService;
        private readonly IFlightsService _flightsService;
        private readonly IZoneInfoService _zoneInfoService;
        /// <summary>
        /// Set while RefreshInfo runs, so a timer tick that arrives before the previous refresh
        /// finishes returns at once instead of starting a second overlapping pass.
        /// </summary>
        private bool _isRefreshOn = false;

        public MainViewModel(IAppSettingsService appSettingsService,
                                INavigationService navigationService,
                                ITrackService trackService,
                                IAnalyticsService analyticsService,
                                IChangeStatusBarColorService changeStatusBarColorService,
                                IFlightsService flightsService,
                                IZoneInfoService zoneInfoService)
        {
            _appSettingsService = appSettingsService;
            _navigationService = navigationService;
            _trackService = trackService;
            _analyticsService = analyticsService;
            _changeStatusBarColorService = changeStatusBarColorService;
            _flightsService = flightsService;
            _zoneInfoService = zoneInfoService;

            // Not awaited, so the constructor returns before the stored tracks have been read and
            // the list fills in later.
            InitializeFlightInfoList();

            //Timer for list refresh
            Device.StartTimer(TimeSpan.FromMinutes(1), OnTimerRefreshPage);
        }

        private bool _IsFreeApp;
        public bool IsFreeApp
        {
            get { return _IsFreeApp; }
            set { SetProperty(ref _IsFreeApp, value); }
        }

        private int _NumberOfTrackedFlights;
        public int NumberOfTrackedFlights
        {
            get { return _NumberOfTrackedFlights; }
            set { SetProperty(ref _NumberOfTrackedFlights, value); }
        }

        private bool _IsTrackListEmpty;
        public bool IsTrackListEmpty
        {
            get { return _IsTrackListEmpty; }
            set { SetProperty(ref _IsTrackListEmpty, value); }
        }

        private ObservableCollection<FlightInfoCellViewModel> _FlightInfoList;
        public ObservableCollection<FlightInfoCellViewModel> FlightInfoList
        {
            get { return _FlightInfoList; }
            set { SetProperty(ref _FlightInfoList, value); }
        }

        private ICommand _OnItemSelectedCommand;
        public ICommand OnItemSelectedCommand
        {
            // Each read wraps OnItemSelected in a new SingleExecutionCommand.
            get { return SingleExecutionCommand.FromFunc(OnItemSelected, 400); }
        }

        public override async void OnAppearing()
        {
            base.OnAppearing();

            IsFreeApp = _appSettingsService.IsFreeApp;

            ChangeStatusBarColor(_appSettingsService.Scheme);

            InitializeFlightInfoList();

            _analyticsService.TrackEvent("Main_Page_Visit");
            
            // Once sharing is marked done, the arrival check below is skipped on every later
            // visit.
            if (_appSettingsService.ShareIsDone)
            {
                return;
            }
            var currentTime = DateTime.UtcNow;
            var trackAllInfo = await _trackService.GetAllTracksAsync<FlightStatusResponse>();
            // With no stored tracks there is nothing that could qualify for sharing.
            if (trackAllInfo == null || trackAllInfo.Count() == 0)
                return;

            foreach (var info in trackAllInfo)
            {
                // Sharing is offered only when the stored flight's arrival plus three hours is
                // earlier than the current time; the stored times are UTC, as FlightsService
                // writes them.
                var arrivalTime = DateTime.Parse(info.FlightStatuses[0].arrivalDate.dateLocal).Add(TimeSpan.FromHours(3));
                if (_appSettingsService.FlightIDForSharing == info.FlightStatuses[0].flightId && arrivalTime < currentTime)
                {
                    // Overwriting the stored flight id before navigating means the same flight no
                    // longer matches on later visits. The break opens the Sharing page at most
                    // once per appearance.
                    _appSettingsService.FlightIDForSharing = "--";
                    await _navigationService.NavigateAsync("Sharing", null, true);
                    break;
                }

            }
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
        }

        private Task OnItemSelected(object itemObj)
        {
            return OnFlightInfoItemTapped(itemObj as FlightInfoCellViewModel);
        }

        private async Task OnFlightInfoItemTapped(FlightInfoCellViewModel flightInfo)
        {
            var methodResult = new FlightStatusResponse();

            methodResult = flightInfo.FlightStatus;

            var navParams = new NavigationParameters();
            navParams.Add("FlightStatus", methodResult);

            // The cell's stored FlightStatusResponse is handed over under the key "FlightStatus";
            // the FlightInfo page reads it from the navigation parameters.
            await _navigationService.NavigateAsync("FlightInfo", navParams);
        }

        private async Task InitializeFlightInfoList()
        {
            // A null result returns early and leaves the current list and counters as they are; an
            // empty result goes on to the empty-list branch below.
            var statusTrackedFlights = await _trackService.GetAllTracksAsync<FlightStatusResponse>();
            if (statusTrackedFlights == null)
                return;
            var flightInfoList = new ObservableCollection<FlightInfoCellViewModel>();
            var flightStatusConverter = new FlightStatusConverter();
            var timeConverter = new TimeFormatByStringConverter();
            var dateConverter = new DateFormatByStringConverter();

            // Only FlightStatuses[0] of each response is used. Each time passes through
            // ConvertToLocalTime and then a converter, so a time that can't be parsed or zoned
            // reaches the converter as an empty string.
            foreach (var flight in statusTrackedFlights)
            {
                var flightInfo = new FlightInfoCellViewModel()
                {
                    FlightStatus = flight,
                    FlightNumber = flight.FlightStatuses[0].flightNumber,
                    AirportFromFullName = flight.GetDepartureAirportName(0),
                    AirportToFullName = flight.GetArrivalAirportName(0),
                    Status = flightStatusConverter.Convert(flight.FlightStatuses[0].status,null,null,CultureInfo.InvariantCulture).ToString(),
                    DepartureDate = dateConverter.Convert(
                                                    ConvertToLocalTime(flight.FlightStatuses[0].departureDate.dateLocal, flight.FlightStatuses[0].DepartureAirport.timeZoneRegionName),null,null,CultureInfo.InvariantCulture).ToString(),
                    ScheduledTimeGateDeparture = timeConverter.Convert(
                                                    ConvertToLocalTime(flight.FlightStatuses[0].operationalTimes.scheduledGateDeparture.dateLocal, flight.FlightStatuses[0].DepartureAirport.timeZoneRegionName), null, null, CultureInfo.InvariantCulture).ToString(),
                    ScheduledTimeGateArrival = timeConverter.Convert(
                                                    ConvertToLocalTime(this.GetActualArrivaltime(flight.FlightStatuses[0].operationalTimes), flight.FlightStatuses[0].ArrivalAirport.timeZoneRegionName), null, null, CultureInfo.InvariantCulture).ToString(),
                                                    ArrivalDate = dateConverter.Convert(
                                                        ConvertToLocalTime(flight.FlightStatuses[0].arrivalDate.dateLocal, flight.FlightStatuses[0].ArrivalAirport.timeZoneRegionName), null, null, CultureInfo.InvariantCulture).ToString(),
                };

                // A full name equal to the cell's abbreviation is blanked, so a missing airport
                // name doesn't show the code a second time.
                if (flightInfo.AirportFromFullName == flightInfo.AirportFromAbbreviation)
                    flightInfo.AirportFromFullName = string.Empty;
                if (flightInfo.AirportToFullName == flightInfo.AirportToAbbreviation)
                    flightInfo.AirportToFullName = string.Empty;

                flightInfoList.Add(flightInfo);
            }

            if (flightInfoList?.Count > 0)
            {
                // Example: on the first load FlightInfoList is null, so 3 new items against null
                // count as changed. With 3 old and 3 new items, flag starts false and the loop
                // below decides.
                var flag = flightInfoList?.Count != FlightInfoList?.Count;
                if (!flag) //check list for changes: if it has some changes in info, we should refresh list, otherwise, not.
                {
                    for (int i = 0; i < flightInfoList.Count; i++)
                    {
                        var fInfo1 = FlightInfoList[i];
                        var fInfo2 = flightInfoList[i];

                        // Only flight number, status and estimated gate arrival are compared,
                        // position by position. A difference in any other field, such as a date,
                        // leaves the shown list unchanged.
                        if(fInfo1.FlightNumber != fInfo2.FlightNumber || 
                            fInfo1.FlightStatus.FlightStatuses[0].status != fInfo2.FlightStatus.FlightStatuses[0].status ||
                            fInfo1.FlightStatus.FlightStatuses[0].operationalTimes.estimatedGateArrival != fInfo2.FlightStatus.FlightStatuses[0].operationalTimes.estimatedGateArrival)
                        {
                            flag = true;
                            break;
                        }
                    }
                }

                if (flag)
                {
                    NumberOfTrackedFlights = flightInfoList.Count;
                    FlightInfoList = flightInfoList;
                }

                // Set even when nothing changed, since a non-empty result always means tracks
                // exist.
                IsTrackListEmpty = false;
            }
            else
            {
                // An empty result always resets the counter and gives the view a fresh empty
                // collection.
                NumberOfTrackedFlights = 0;
                FlightInfoList = new ObservableCollection<FlightInfoCellViewModel>();
                IsTrackListEmpty = true;
            }
        }

        private void ChangeStatusBarColor(EAppColorTheme currentTheme)
        {
            _changeStatusBarColorService.ShowStatusBar();

            // Auto takes the same branch as Dark; Light and any other value take ChangeToDark.
            if (currentTheme == EAppColorTheme.Dark || currentTheme == EAppColorTheme.Auto)
            {
                _changeStatusBarColorService.ChangeToLight();
            }
            else
            {
                _changeStatusBarColorService.ChangeToDark();
            }
        }

        private string GetActualArrivaltime(OPTimes opTimes)
        {
            if (opTimes == null)
                return string.Empty;

            // The estimated gate arrival is preferred and the scheduled one is the fallback. A
            // null OPTimes gives an empty string, which later makes DateTime.TryParse fail in
            // RefreshInfo.
            return opTimes.estimatedGateArrival?.dateLocal == null ? opTimes.scheduledGateArrival.dateLocal: opTimes.estimatedGateArrival.dateLocal;
        }

        /// <summary>
        /// Example: departure 10:00, arrival 12:00, now 11:00 UTC gives "E"; now 09:00 gives "S";
        /// now 13:00 gives "L". A now exactly equal to either time matches no branch and stays
        /// "Unknown". DateTime comparison ignores Kind, so the parsed times are compared as if they
        /// were UTC.
        /// </summary>
        private string GetFlightStatus(DateTime departureDate, DateTime arrivalDate)
        {
            var status = "Unknown";
            var currentTime = DateTime.Now.ToUniversalTime();
            if (departureDate > currentTime)
            {
                status = "S";
            }
            else if (currentTime > departureDate && currentTime < arrivalDate)
            {
                status = "E";
            }
            else if (currentTime > arrivalDate)
            {
                status = "L";
            }

            return status;
        }

        private bool OnTimerRefreshPage()
        {
            RefreshInfo();
            // Called on the timer; its return value decides whether the timer keeps running.
            return !_appSettingsService.IsFreeApp;
        }

        private async void RefreshInfo()
        {
            // RefreshInfo is async void and can't be awaited by the timer, so this flag is the
            // only thing that stops runs from overlapping.
            if (_isRefreshOn)
            {
                return;
            }
            _isRefreshOn = true;
            var trackedInfoList = await _trackService.GetAllTracksAsync<FlightStatusResponse>();
            if (trackedInfoList != null)
            {
                foreach (var flightInfo in trackedInfoList)
                {
                    var oldStatus = flightInfo.FlightStatuses[0].status;
                    var actualArrivalTime = GetActualArrivaltime(flightInfo.FlightStatuses[0].operationalTimes);
                    // A flight whose times are empty or bad keeps its status, so the flag below
                    // is cleared and later refreshes still run.
                    if (!DateTime.TryParse(flightInfo.FlightStatuses[0].operationalTimes?.scheduledGateDeparture?.dateLocal, out DateTime departureTime) ||
                        !DateTime.TryParse(actualArrivalTime, out DateTime arrivalTime))
                    {
                        continue;
                    }
                    // The status is always recomputed from the times, so a status set elsewhere is
                    // replaced whenever it differs from the computed one.
                    var newStatus = GetFlightStatus(departureTime, arrivalTime);
                    if (oldStatus != newStatus)
                    {
                        flightInfo.FlightStatuses[0].status = newStatus;
                        // Each change is written back under the flight's id before the list is
                        // rebuilt. The new status therefore appears in the stored data and trips
                        // the status comparison in InitializeFlightInfoList.
                        await SaveStatusChanges(flightInfo);
                    }
                }
            }
            // This runs even when the track service returned null, in which case
            // InitializeFlightInfoList also returns early.
            await InitializeFlightInfoList();
            _isRefreshOn = false;
        }

        private async Task SaveStatusChanges(FlightStatusResponse flightStatus)
        {
            // The whole response is stored again, keyed by the flight id from its first status
            // entry.
            await _trackService.SetTrackAsync(flightStatus.FlightStatuses[0].flightId, flightStatus);
        }

        private string ConvertToLocalTime(string dateTime, string timeZone)

        {

            // Both a parseable date and a non-empty zone name are required; either one missing
            // gives an empty string.
            if (DateTime.TryParse(dateTime, out DateTime date) && !string.IsNullOrEmpty(timeZone))

            {
                //Temporarily removed - ":" from the timeZone as a source of many errors with processing the interval

                timeZone = timeZone.Replace(":", "");

                var localTime = _zoneInfoService.GetZoneOffset(date, timeZone);
                
                // A default DateTime from the zone service is treated as failure, so an unknown
                // zone blanks the field.
                if (localTime == default(DateTime))
                {
                    return string.Empty;

                }

                else
                {
                    // The output string is what the date and time converters parse in
                    // InitializeFlightInfoList.
                    return localTime.ToString("yyyy/MM/ddTHH:mm:ss");
                }


            }

            else

            {

                return string.Empty;

            }
        }

    }
}
