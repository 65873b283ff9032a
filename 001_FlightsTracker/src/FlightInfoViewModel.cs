/*
 * Shows one tracked flight and counts down to when the user should leave for the airport. On
 * navigation the passed flight is swapped for its stored track. RefreshFlightInfoPage then runs
 * InitInfo to resolve airports, merge fresh status and gate data and fill the display strings.
 * Next it runs SetDrivingTime to get the GPS driving duration to the chosen airport, SetTotalTime
 * to compute the remaining leave-time, and finally starts a one-minute timer and a local alarm.
 * Picking departure or arrival flips _flightStatus.IsArrival and reruns the refresh. _flightStatus
 * is updated in place and saved back through the track service; the two timer flags are cleared on
 * back navigation.
 */
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Plugin.Geolocator.Abstractions;
using FlightsTracker.Services;
using FlightsTracker.Resources.Strings;
using NGraphics;
using FlightsTracker.Services.StatusBar;
using FlightsTracker.Enums;
using System.ComponentModel;
using System.Globalization;
using FlightsTracker.Models;
using FlightsTracker.Converters;

namespace FlightsTracker
{
    public class FlightInfoViewModel : BasePageViewModel, INavigationAware
    {
        #region --- Private fields ---

        readonly INavigationService _navigationService;
        readonly ITrackService _trackService;
        readonly IToastService _toastService;
        readonly ILocationService _locationService;
        readonly IDistanceService _distanceService;
        readonly IAppSettingsService _appSettingsService;
        readonly IAnalyticsService _analyticsService;
        readonly INotificationService _notificationService;
        readonly IFlightsService _flightsService;
        readonly IChangeStatusBarColorService _changeStatusBarColorService;
        readonly IZoneInfoService _zoneInfoService;
        readonly IAdService _adService;

        /// <summary>
        /// Checked by each timer tick; once false, the next tick returns false, which ends the
        /// Device.StartTimer loop.
        /// </summary>
        bool _isNeededTimer = true;
        /// <summary>
        /// True while a one-minute refresh loop is believed to be running; RefreshFlightInfoPage
        /// starts a new loop only when this is false.
        /// </summary>
        bool _isTimerOn;
        /// <summary>
        /// Set when the user untracks the flight, so a later refresh in the same page does not
        /// schedule its alarm again.
        /// </summary>
        bool _isUntracked;

        FlightStatusResponse _flightStatus;
        /// <summary>
        /// Index 0 of Appendix.airports; SetDrivingTime uses it as the destination for departures.
        /// </summary>
        AirPort _departureAirpot;
        /// <summary>
        /// Index 1 of Appendix.airports; SetDrivingTime uses it as the destination for arrivals.
        /// </summary>
        AirPort _arrivalAirpot;
        /// <summary>
        /// Driving duration from the last successful distance lookup; SetTotalTime subtracts it
        /// from the flight time.
        /// </summary>
        TimeSpan _drivingTime;

        string _FlightNumberInfo = "--";
        string _AirShortNameTo = "--";
        string _AirShortNameFrom = "--";
        string _AirLongNameFrom = "";
        string _AirLongNameTo = "--";
        string _FlightStatus = "";

        string _StdTime = "";
        string _AtdTime = "";
        string _StaTime = "";
        string _EtaTime = "";

        string _DateFrom = "";
        string _DateTo = "";

        TimeSpan _DrivingTimeCounter = TimeSpan.FromMinutes(0);
        TimeSpan _FullTimeCounter = TimeSpan.FromMinutes(0);

        /// <summary>
        /// Starts full (1) and stays at 1 while the leave-time is two hours or more, because
        /// ObtainTimeProgressForCircle only writes it below that.
        /// </summary>
        double _TimeProgress = 1;

        EIdNameRadioButtons _SelectedAirportRadioButtonItem;
        List<ItemRadioButtonModel> _RadioListButtons;
        string _TypeInfo;

        string _GateOrigin;
        string _GateDestination;

        bool _IsTimeObtaining = false;

        /// <summary>
        /// Toggled on every refresh in the free app, so the ad is shown on every second refresh,
        /// starting with the second one.
        /// </summary>
        bool isNeedShowAd = false;

        #endregion

        #region --- Public Properties ---

        public EIdNameRadioButtons SelectedAirportRadioButtonItem
        {
            get => _SelectedAirportRadioButtonItem;
            set => SetProperty(ref _SelectedAirportRadioButtonItem, value);
        }

        public List<ItemRadioButtonModel> RadioListButtons
        {
            get => _RadioListButtons;
            set => SetProperty(ref _RadioListButtons, value);
        }

        public string FlightNumberInfo
        {
            get => _FlightNumberInfo;
            set => SetProperty(ref _FlightNumberInfo, value);
        }

        public string TypeInfo
        {
            get => _TypeInfo;
            set => SetProperty(ref _TypeInfo, value);
        }

        public string GateOrigin
        {
            get => _GateOrigin;
            set => SetProperty(ref _GateOrigin, value);
        }

        public string GateDestination
        {
            get => _GateDestination;
            set => SetProperty(ref _GateDestination, value);
        }

        public bool IsTimeObtaining
        {
            get => _IsTimeObtaining;
            set => SetProperty(ref _IsTimeObtaining, value);
        }

        public string AirShortNameTo
        {
            get => _AirShortNameTo;
            set => SetProperty(ref _AirShortNameTo, value);
        }

        public string AirShortNameFrom
        {
            get => _AirShortNameFrom;
            set => SetProperty(ref _AirShortNameFrom, value);
        }

        public string AirLongNameFrom
        {
            get => _AirLongNameFrom;
            set => SetProperty(ref _AirLongNameFrom, value);
        }

        public string AirLongNameTo
        {
            get => _AirLongNameTo;
            set => SetProperty(ref _AirLongNameTo, value);
        }

        public string FlightStatus
        {
            get => _FlightStatus;
            set => SetProperty(ref _FlightStatus, value);
        }

        public string StdTime
        {
            get => _StdTime;
            set => SetProperty(ref _StdTime, value);
        }

        public string AtdTime
        {
            get => _AtdTime;
            set => SetProperty(ref _AtdTime, value);
        }

        public string StaTime
        {
            get => _StaTime;
            set => SetProperty(ref _StaTime, value);
        }

        public string EtaTime
        {
            get => _EtaTime;
            set => SetProperty(ref _EtaTime, value);
        }

        public string DateFrom
        {
            get => _DateFrom;
            set => SetProperty(ref _DateFrom, value);
        }

        public string DateTo
        {
            get => _DateTo;
            set => SetProperty(ref _DateTo, value);
        }

        public TimeSpan DrivingTimeCounter
        {
            get => _DrivingTimeCounter;
            set => SetProperty(ref _DrivingTimeCounter, value);

        }

        public TimeSpan FullTimeCounter
        {
            get => _FullTimeCounter;
            set => SetProperty(ref _FullTimeCounter, value);

        }

        public double TimeProgress
        {
            get => _TimeProgress;
            set => SetProperty(ref _TimeProgress, value);
        }

        public ICommand BackCommand => SingleExecutionCommand.FromFunc(OnRedirectTapAsync, 400);

        public ICommand ButtonClickCommand => SingleExecutionCommand.FromFunc(OnButtonClickCommand, 400);

        public ICommand RefreshFlightInfoPageCommand => SingleExecutionCommand.FromFunc(RefreshFlightInfoPage, 1000);

        #endregion

        #region --- Constructor ---

        public FlightInfoViewModel
            (
                IAdService adService,
                INavigationService navigationService,
                ITrackService trackService,
                IToastService toastService,
                ILocationService locationService,
                IDistanceService distanceService,
                IAppSettingsService appSettingsService,
                IAnalyticsService analyticsService,
                INotificationService notificationService,
                IFlightsService flightsService,
                IChangeStatusBarColorService changeStatusBarColorService,
                IZoneInfoService zoneInfoService
             )
        {
            _adService = adService;
            _navigationService = navigationService;
            _trackService = trackService;
            _toastService = toastService;
            _locationService = locationService;
            _distanceService = distanceService;
            _appSettingsService = appSettingsService;
            _analyticsService = analyticsService;
            _notificationService = notificationService;
            _flightsService = flightsService;
            _changeStatusBarColorService = changeStatusBarColorService;
            _zoneInfoService = zoneInfoService;

            // The two radio items exist before any navigation, so the view can bind to them at
            // once.
            InitRadioButton();
        }

        #endregion

        #region --- Overrides ---

        public void OnNavigatedFrom(NavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(NavigationParameters parameters)
        {
            ChangeStatusBarColor(_appSettingsService.Scheme);
        }

        /// <summary>
        /// Needs a "FlightStatus" parameter holding at least one status; the passed object is
        /// replaced by the stored track for the same flightId, then the page is filled.
        /// </summary>
        public async void OnNavigatingTo(NavigationParameters parameters)
        {
            if (parameters.ContainsKey("FlightStatus"))
            {
                _flightStatus = (FlightStatusResponse)parameters["FlightStatus"];
                _flightStatus = await _trackService.GetTrackAsync<FlightStatusResponse>(_flightStatus.FlightStatuses[0].flightId);

                await RefreshFlightInfoPage();
            }
        }

        public override void OnAppearing()
        {
            base.OnAppearing();

            _analyticsService.TrackEvent("Flight_Info_Page_Visit");
        }

        public override bool OnBackButtonPressed()
        {
            _isNeededTimer = false;
            _isTimerOn = false;

            return base.OnBackButtonPressed();
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            // The selection is changed both by the user and by RefreshSelectedRadioButton inside
            // InitInfo. SetProperty raises this only when the value changes, so a refresh that
            // sets the same side does not start another one.
            if (e.PropertyName == nameof(SelectedAirportRadioButtonItem))
            {
                ReObtainTimeForLeave();
            }
        }

        #endregion

        #region --- Private Helpers ---

        /// <summary>
        /// Order matters: InitInfo must resolve the airports before SetDrivingTime reads their
        /// coordinates. SetTotalTime needs _drivingTime before the progress ring and the alarm are
        /// computed. When no position or route is found, the counter, timer and alarm are left as
        /// they were.
        /// </summary>
        private async Task RefreshFlightInfoPage()
        {
            if (_appSettingsService.IsFreeApp)
            {
                if (isNeedShowAd)
                {
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                       await _adService.ShowAsync();
                    }
                    else if (Device.RuntimePlatform == Device.Android)
                    {
                        _adService.ShowVideoAdAsync();
                    }
                }

                isNeedShowAd = !isNeedShowAd;
            }

            // Raised for the whole refresh so the view can show a busy state while location and
            // web lookups run.
            IsTimeObtaining = true;

            await InitInfo();

            if(await SetDrivingTime())
            {
                SetTotalTime();

                ObtainTimeProgressForCircle();

                // Guards against starting a second Device.StartTimer loop. The Device.StartTimer
                // call itself keeps no handle, and each refresh that reaches this point would
                // otherwise add another one-minute loop. A refresh without a position cleared
                // _isNeededTimer, so it is set again for the new loop.
                if(!_isTimerOn)
                {
                    _isTimerOn = true;
                    _isNeededTimer = true;

                    StartTimerForRefreshFullTime();
                }

                // After an untrack the alarm has been cancelled, so it is not scheduled again
                // here.
                if(!_isUntracked)
                {
                    SetPushNotification();
                }
            }

            IsTimeObtaining = false;
        }

        /// <summary>
        /// flightId must parse as an int, since alarms are keyed by that number; a non-numeric id
        /// throws before the track is deleted.
        /// </summary>
        private async Task OnButtonClickCommand()
        {
            _isUntracked = true;

            _notificationService.CancelAlarm(int.Parse(_flightStatus.FlightStatuses[0].flightId));

            await _trackService.DeleteTrackAsync<FlightStatusResponse>(_flightStatus.FlightStatuses[0].flightId);

            // Navigation back happens before the toast, and it also clears both timer flags so the
            // running loop ends on its next tick.
            await OnRedirectTapAsync();

            await _toastService.SendToastAsync($"{Strings.FlightNumber} {_flightStatus.FlightStatuses[0].flightNumber}",
                                               Strings.TrackingWasDeleted);

            _analyticsService.TrackEvent("Flight_Info_Untrack_Flight");
        }

        /// <summary>
        /// Clearing both flags ends the timer loop on its next tick and lets a later refresh start
        /// a fresh one.
        /// </summary>
        async Task OnRedirectTapAsync()
        {
            _isNeededTimer = false;
            _isTimerOn = false;

            await _navigationService.GoBackAsync();
        }

        /// <summary>
        /// Builds the alarm text around the key flight time, converted to the local time of the
        /// relevant airport and formatted by TimeFormatByStringConverter.
        /// </summary>
        private string GetMessageForNotification()
        {
            string message = string.Empty;
            string tempTime = string.Empty;

            var timeFormatConverter = new TimeFormatByStringConverter();

            // For arrivals, the estimated-or-scheduled arrival in the arrival airport's zone
            // (index 1) is used. For departures, the scheduled gate departure in the departure
            // airport's zone (index 0) is used.
            if (_flightStatus.IsArrival)
            {
                message = Strings.Arrives;
                var arrivalTime = GetProperArrivalTime();
                tempTime = timeFormatConverter.Convert(ConvertToLocalTime(arrivalTime, _flightStatus.Appendix.airports[1].timeZoneRegionName),
                                                      null,
                                                      null,
                                                      CultureInfo.InvariantCulture).ToString();
            }
            else
            {
                message = Strings.Departs;
                tempTime = timeFormatConverter.Convert(ConvertToLocalTime(_flightStatus.FlightStatuses[0].operationalTimes.scheduledGateDeparture.dateLocal, _flightStatus.Appendix.airports[0].timeZoneRegionName),
                                                       null,
                                                       null,
                                                       CultureInfo.InvariantCulture).ToString();
            }

            var notification = Strings.YourFlight + message + Strings.At + tempTime + ". \n" + Strings.MessageLeave;

            return notification;
        }

        /// <summary>
        /// Runs once a minute on the Device timer; returning true keeps the timer running and false
        /// stops it.
        /// </summary>
        private bool OnRefreshTimeTick()
        {
            if (!_isNeededTimer)
            {
                return false;
            }

            // Only the paid app re-fetches flight data on each tick; the free app just recomputes
            // the countdown from the last known data and driving time.
            if (!_appSettingsService.IsFreeApp)
            {
                InitInfo();
            }

            SetTotalTime();

            ObtainTimeProgressForCircle();

            // The loop stops once the leave-time is one minute or less, including when it is
            // already negative.
            if (FullTimeCounter > TimeSpan.FromMinutes(1))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Schedules nothing when the leave-time is zero or past.
        /// </summary>
        private void SetPushNotification()
        {
            if (FullTimeCounter > TimeSpan.FromTicks(0))
            {
                // The existing alarm for this flight is cancelled first, so repeated refreshes
                // replace the alarm instead of adding another.
                _notificationService.CancelAlarm(int.Parse(_flightStatus.FlightStatuses[0].flightId));

                var notificationSound = _appSettingsService.NotificationSound;

                var message = GetMessageForNotification();

                // The delay is truncated to whole minutes; for example a counter of 90 min 40 s
                // sets the alarm 90 minutes ahead.
                _notificationService.SetAlarm(int.Parse(_flightStatus.FlightStatuses[0].flightId), (int)FullTimeCounter.TotalMinutes, message, notificationSound);
            }
        }

        private void StartTimerForRefreshFullTime()
        {
            Device.StartTimer(TimeSpan.FromMinutes(1), () => OnRefreshTimeTick());
        }

        /// <summary>
        /// Maps the remaining time onto a two-hour ring. Example: 30 minutes left gives minusTime
        /// 90 min, percent 0.75, TimeProgress 0.25. At 0 the value is 0, and a negative counter
        /// such as -30 minutes gives -0.25. At two hours or more the previous value is kept.
        /// </summary>
        private void ObtainTimeProgressForCircle()
        {
            if (FullTimeCounter < TimeSpan.FromHours(2))
            {
                var tTime = TimeSpan.FromHours(2);
                var minusTime = tTime.Subtract(FullTimeCounter);

                var percent = minusTime.TotalSeconds / tTime.TotalSeconds;

                TimeProgress = 1 - percent;
            }
        }

        /// <summary>
        /// Leave-time = flight time − now − driving time − configured buffer. Example: a flight 2 h
        /// from now, 40 min of driving and a BeforeArrivalTime of 20 min gives 60 min. The flight
        /// string is parsed without zone conversion, while now is taken in UTC ticks.
        /// </summary>
        private void SetTotalTime()
        {
            DateTime currentTime = DateTime.Now.ToUniversalTime();

            long leftTime = 0;

            if (_flightStatus.IsArrival)
            {
                // Arrivals use the estimated arrival when present, else the scheduled one; the
                // buffer is BeforeArrivalTime.
                leftTime = DateTime.Parse(GetProperArrivalTime()).Ticks
                         - currentTime.Ticks
                         - _drivingTime.Add(TimeSpan.FromMinutes(_appSettingsService.BeforeArrivalTime)).Ticks;

                FullTimeCounter = TimeSpan.FromTicks(leftTime);
            }
            else
            {
                // Departures use the flight's departureDate rather than the gate times; the buffer
                // is BeforeDepartureTime.
                leftTime = DateTime.Parse(_flightStatus.FlightStatuses[0].departureDate.dateLocal).Ticks
                         - currentTime.Ticks
                         - _drivingTime.Add(TimeSpan.FromMinutes(_appSettingsService.BeforeDepartureTime)).Ticks;

                FullTimeCounter = TimeSpan.FromTicks(leftTime);
            }
        }

        private async Task<bool> SetDrivingTime()
        {
            //get location by GPS
            var positionResult = await _locationService.GetCurrentLocationAsync();

            // Reports a connectivity problem to the user through the toast service, based on the
            // location result, before the position is inspected.
            CheckInternetConnection(positionResult, _toastService);

            var position = positionResult.Result;

            // Without a position, both flags are cleared so any running loop stops.
            // RefreshFlightInfoPage then skips the countdown, the timer and the alarm.
            if (position == null)
            {
                _isNeededTimer = false;
                _isTimerOn = false;

                return false;
            }

            //Get distance, time of driving
            var distanceResult = (_flightStatus.IsArrival) ?
                                  await _distanceService.GetDistanceBetweenTwoPointAsync(position.Latitude, position.Longitude, _arrivalAirpot.latitude, _arrivalAirpot.longitude) :
                                  await _distanceService.GetDistanceBetweenTwoPointAsync(position.Latitude, position.Longitude, _departureAirpot.latitude, _departureAirpot.longitude);

            var rowResult = distanceResult?.Result?.Rows;

            // The result is accepted only with at least one row, at least one element and a
            // positive distance; anything else returns false and keeps the previous driving time.
            var correctResult = rowResult != null;
            correctResult = correctResult && (rowResult?.Count > 0);
            correctResult = correctResult && (rowResult[0].Elements != null);
            correctResult = correctResult && (rowResult[0].Elements?.Count > 0);
            correctResult = correctResult && rowResult[0].Elements[0].Distance?.Value > 0;

            if (correctResult)
            {
                // Duration is read in seconds, so 1800 becomes a driving time of 30 minutes.
                _drivingTime = TimeSpan.FromSeconds(distanceResult.Result.Rows[0].Elements[0].Duration.Value);
                DrivingTimeCounter = _drivingTime;
            }
            else
            {
                return false;
            }

            return true;
        }

        void ChangeStatusBarColor(EAppColorTheme currentTheme)
        {
            _changeStatusBarColorService.ShowStatusBar();

            // Light and None themes both get dark status bar content; any other theme gets light
            // content.
            if (currentTheme == EAppColorTheme.Light || currentTheme == EAppColorTheme.None)
            {
                _changeStatusBarColorService.ChangeToDark();

            }
            else
            {
                _changeStatusBarColorService.ChangeToLight();
            }
        }

        /// <summary>
        /// Does nothing until _flightStatus is set. The airports come from the Appendix when
        /// present and are otherwise fetched by GetAirportInfo. Live data is refreshed before the
        /// display properties are set from it.
        /// </summary>
        private async Task InitInfo()
        {
            if (_flightStatus == null)
            {
                return;
            }

            if (_flightStatus.Appendix == null)
            {
                await GetAirportInfo();
            }
            else
            {
                // Airports already resolved are kept, so later refreshes do not overwrite them
                // from the Appendix.
                if(_departureAirpot == null || _arrivalAirpot == null)
                {
                    _departureAirpot = _flightStatus.Appendix.airports[0];
                    _arrivalAirpot = _flightStatus.Appendix.airports[1];
                }
            }

            await RefreshFlightExInfo();
            

            // Any exception while filling the display is reported to ErrorsTracker and swallowed,
            // so properties set before the failure keep their new values and the rest keep their
            // old ones.
            try
            {
                var flightInfo = _flightStatus.FlightStatuses[0];
                var operationalTimes = flightInfo.operationalTimes;

                if (_flightStatus.IsArrival)
                {
                    TypeInfo = Strings.ArrivalLow;
                }
                else
                {
                    TypeInfo = Strings.DepartureLow;
                }

                FlightNumberInfo = flightInfo.flightNumber;
                AirShortNameFrom = flightInfo.departureAirportFsCode;
                AirShortNameTo = flightInfo.arrivalAirportFsCode;

                AirLongNameFrom = _departureAirpot.name;
                AirLongNameTo = _arrivalAirpot.name;

                // Arrival times are converted with the arrival airport's zone (index 1) and
                // departure times with the departure airport's zone (index 0); a missing time
                // becomes an empty string.
                EtaTime = ConvertToLocalTime(operationalTimes.estimatedGateArrival?.dateLocal, _flightStatus.Appendix.airports[1].timeZoneRegionName);
                StaTime = ConvertToLocalTime(operationalTimes.scheduledGateArrival?.dateLocal, _flightStatus.Appendix.airports[1].timeZoneRegionName);
                StdTime = ConvertToLocalTime(operationalTimes.scheduledGateDeparture?.dateLocal, _flightStatus.Appendix.airports[0].timeZoneRegionName);
                AtdTime = ConvertToLocalTime(operationalTimes.actualGateDeparture?.dateLocal, _flightStatus.Appendix.airports[0].timeZoneRegionName);

                DateFrom = ConvertToLocalTime(flightInfo.departureDate?.dateLocal, _flightStatus.Appendix.airports[0].timeZoneRegionName);
                DateTo = ConvertToLocalTime(flightInfo.arrivalDate?.dateLocal, _flightStatus.Appendix.airports[1].timeZoneRegionName);

                GateOrigin = flightInfo.gate_origin;
                GateDestination = flightInfo.gate_destination;

                // May raise a selection change and so a nested refresh; see OnPropertyChanged.
                RefreshSelectedRadioButton(_flightStatus.IsArrival);

                FlightStatusConverter flightStatusConverter = new FlightStatusConverter();

                FlightStatus = flightStatusConverter.Convert(flightInfo.status, null, null, CultureInfo.InvariantCulture).ToString();
            }
            catch(Exception e)
            {
                ErrorsTracker.TrackError(e, e.Message, null, "SetFlightInfo", "FlightInfoViewModel", 624);
            }
        }

        /// <summary>
        /// Builds an Appendix from two lookups by airport code in the fixed order departure then
        /// arrival, matching the indexes read everywhere else. A failed lookup leaves a null entry.
        /// </summary>
        private async Task GetAirportInfo()
        {
            //for correct refresh of info
            var departureAirpotResult = await _flightsService.GetAirportInfoAsync(_flightStatus.FlightStatuses[0].departureAirportFsCode);
            var arrivalAirpotResult = await _flightsService.GetAirportInfoAsync(_flightStatus.FlightStatuses[0].arrivalAirportFsCode);

            _departureAirpot = departureAirpotResult?.Result;
            _arrivalAirpot = arrivalAirpotResult?.Result;

            _flightStatus.Appendix = new Appendix()
            {
                airports = new List<AirPort>()
                {
                    _departureAirpot,
                    _arrivalAirpot
                }
            };
        }

        /// <summary>
        /// Merges the latest tracking data into the stored flight and saves it back only if it is
        /// still tracked.
        /// </summary>
        private async Task RefreshFlightExInfo()
        {
            AOResult<FlightStatusResponse> trackResult;

            //track
            if (_flightStatus.FlightStatuses[0].ApiType == EApiType.Aware)
            {
                trackResult = await _flightsService.GetFlightStatusByIDAsync(_flightStatus.FlightStatuses[0].flightNumber, _flightStatus.FlightStatuses[0].departureDate.dateLocal);
            }
            else
            {
                trackResult = await _flightsService.GetFlightStatsByIDAsync(_flightStatus.FlightStatuses[0].faFlightID);
            }

            if (trackResult?.Result != null)
            {
                // Only actual departure, estimated arrival, status and faFlightID are copied;
                // scheduled times and dates from the stored track are kept.
                _flightStatus.FlightStatuses[0].operationalTimes.actualGateDeparture = trackResult.Result.FlightStatuses[0].operationalTimes.actualGateDeparture;
                _flightStatus.FlightStatuses[0].operationalTimes.estimatedGateArrival = trackResult.Result.FlightStatuses[0].operationalTimes.estimatedGateArrival;

                //Status
                _flightStatus.FlightStatuses[0].status = trackResult.Result.FlightStatuses[0].status;


                //for correct refresh
               _flightStatus.FlightStatuses[0].faFlightID = trackResult.Result.FlightStatuses[0].faFlightID;
            }

            //flight info
            if (_flightStatus.FlightStatuses[0].ApiType == EApiType.Aware)
            {
                var flightInfoResult = await _flightsService.GetAirlineFlightInfoAsync(_flightStatus?.FlightStatuses[0]?.faFlightID);

                if (flightInfoResult?.Result != null)
                {
                    _flightStatus.FlightStatuses[0].gate_origin = flightInfoResult.Result?.AirlineFlightInfoResult?.gate_orig;
                    _flightStatus.FlightStatuses[0].gate_destination = flightInfoResult.Result?.AirlineFlightInfoResult?.gate_dest;
                }
            }

            // Saving only when a track still exists keeps a refresh from re-adding a flight that
            // the user has just untracked.
            if ((await _trackService.GetTrackAsync<FlightStatusResponse>(_flightStatus.FlightStatuses[0].flightId)) != null)
            {
                await _trackService.SetTrackAsync(_flightStatus.FlightStatuses[0].flightId, _flightStatus);
            }
        }

        /// <summary>
        /// Creates Departure first and Arrival second; each item names an active and an inactive
        /// image for the default, alternative and white variants.
        /// </summary>
        private void InitRadioButton()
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
                Title = Strings.DEPARTURE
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
                Title = Strings.ARRIVAL
            });
        }

        private void RefreshSelectedRadioButton(bool isArrival)
        {
            if (isArrival)
            {
                SelectedAirportRadioButtonItem = EIdNameRadioButtons.Arrival;
            }
            else
            {
                SelectedAirportRadioButtonItem = EIdNameRadioButtons.Departure;
            }
        }

        /// <summary>
        /// Points the countdown at the selected airport and recomputes everything. Because it is
        /// async void, OnPropertyChanged does not wait for it to finish.
        /// </summary>
        private async void ReObtainTimeForLeave()
        {
            if (SelectedAirportRadioButtonItem == EIdNameRadioButtons.Arrival)
            {
                _flightStatus.IsArrival = true;

            }
            else if (SelectedAirportRadioButtonItem == EIdNameRadioButtons.Departure)
            {
                _flightStatus.IsArrival = false;
            }
            await RefreshFlightInfoPage();
        }


        /// <summary>
        /// Returns "" when the time fails to parse, the zone is empty, or the zone service returns
        /// default(DateTime). Colons are removed from the zone name before lookup. On success the
        /// text has the form yyyy/MM/ddTHH:mm:ss.
        /// </summary>
        string ConvertToLocalTime(string dateTime, string timeZone)
        {
            if (DateTime.TryParse(dateTime, out DateTime date) && !string.IsNullOrEmpty(timeZone))
            {
                timeZone = timeZone.Replace(":", "");
                var localTime = _zoneInfoService.GetZoneOffset(date, timeZone);

                if(localTime == default(DateTime))
                {
                    return string.Empty;
                }

                return localTime.ToString("yyyy/MM/ddTHH:mm:ss");
            }

            return string.Empty;
        }

        /// <summary>
        /// Prefers the estimated gate arrival and falls back to the scheduled one when the estimate
        /// is missing or empty.
        /// </summary>
        string GetProperArrivalTime()
        {
            string resultTime;

            if (!string.IsNullOrEmpty(_flightStatus.FlightStatuses[0].operationalTimes?.estimatedGateArrival?.dateLocal))
            {
                resultTime = _flightStatus.FlightStatuses[0].operationalTimes.estimatedGateArrival.dateLocal;
            }
            else
            {
                resultTime = _flightStatus.FlightStatuses[0].operationalTimes.scheduledGateArrival.dateLocal;
            }

            return resultTime;
        }

        #endregion 
    }
}
