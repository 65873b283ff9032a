/*
 * Runs a route search screen in which the user enters departure and arrival airport codes and a
 * date, then tracks up to two of the flights found. Typing in either entry shows airport
 * suggestions from the local database. Finishing an entry, picking a suggestion or picking a date
 * runs flightSearch, which starts the OnTimer progress loop, awaits apiManager and hands the
 * resulting flightStatus to setDataValue to build the list rows. Each row's checkbox either tracks
 * a flight through saveItem, which stores it and sets an alarm, or deletes the track and cancels
 * its alarm. isLoaded is the only link between the awaiting search and the timer.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Runtime.CompilerServices;
using Plugin.Messaging;
using System.Globalization;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

namespace FlightsTracker
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class RouteView : BaseContentView
    {
        /// <summary>
        /// Chooses which apiManager route query flightSearch sends: by arrival date when true, by
        /// departure date when false.
        /// </summary>
        bool isArrival = true;
        /// <summary>
        /// Holds "departure" or "arrival" for the entry whose text changed last, so a picked
        /// suggestion is written back into that entry.
        /// </summary>
        string eventSourceName = "";
        /// <summary>
        /// Is false while a search awaits its response and true once it returns; OnTimer stops on
        /// the first tick that sees true.
        /// </summary>
        bool isLoaded = false;

        /// <summary>
        /// Counts OnTimer ticks of 0.02 s, so its limit of 6000 ticks is about 120 seconds.
        /// </summary>
        int waitingTime = 0;

        /// <summary>
        /// Counted together with the stored tracks against the limit of two tracked flights.
        /// </summary>
        List<ListDataModel> selectedTracks;
        ListView listView;
        /// <summary>
        /// Holds the rows of the latest search; setDataValue builds a new collection on each
        /// search.
        /// </summary>
        ObservableCollection<ListDataModel> veggies;

        /// <summary>
        /// A single suggestion view, reused: it is added to parentLayout when suggestions exist and
        /// removed otherwise.
        /// </summary>
        FilterLayout filterLayout;

        public RouteView ()
        {
            InitializeComponent ();

            // Completed fires when the user confirms the entry, so a search runs only on finished
            // input, not on every keystroke.
            departureText.Completed += (o, e) => flightSearch();
            departureText.TextChanged += OnTextChanged;

            arrivalText.Completed += (o, e) => flightSearch();
            arrivalText.TextChanged += OnTextChanged;

            // DateSelected fires once the new date is stored, so the search reads it.
            datePicker.DateSelected += (o, e) => {
                flightSearch();
            };

            selectedTracks = new List<ListDataModel>();

            listView = new ListView {
                BackgroundColor = Color.FromHex("#fff"),
                RowHeight = 50
            };

            // Clears the selection at once, so tapping a row leaves no highlight; tracking is
            // driven by the checkbox alone.
            listView.ItemTapped += (o, e) => {
                ((ListView)o).SelectedItem = null;       
            };

            listView.ItemTemplate = new DataTemplate (() => {
                CustomCell cell = new CustomCell ();
                // The element at index 5 of CustomCell is cast to CheckBox; the handler below
                // relies on that cast.
                CheckBox element = (CheckBox)cell.getElement(5);

                element.OnChecked += async (sender, e) => {
                    ListDataModel _item = cell.BindingContext as ListDataModel;

                    // Only these three statuses can be tracked; any other status, such as "Landed"
                    // from setDataValue, shows a warning and unchecks the box.
                    if ((_item.status == "Active" || _item.status == "En Route" || _item.status == "Scheduled")) {
                        if (element.isChecked == 1){
                            // The limit is checked only for flights not yet stored. For example,
                            // with two tracks stored, checking a third flight shows the warning
                            // and unchecks it, while re-checking a stored flight goes straight to
                            // saveItem.
                            if (Singleton.sharedInstance().dbManager.GetTrack(_item.flightId) == null) {
                                List<ListDataModel> AllItems = Singleton.sharedInstance().dbManager.GetAllTracks() as List<ListDataModel>;

                                if (selectedTracks.Count >= 2 || AllItems.Count >= 2) {
                                    element.setCheck(0);
                                    await App.Current.MainPage.DisplayAlert("Warning", "You have already tracked two flights.", "OK");   
                                    return;
                                }
                            }

                            // saveItem returns false when the user chose departure for a flight
                            // that has already left, and the box is then unchecked.
                            var result = await saveItem(_item);

                            if (!result) {
                                element.setCheck(0);
                            }
                        }else {
                            // flightId is parsed as an int and used both as the track key and as
                            // the alarm id, matching the id that saveItem gives setAlarm.
                            Singleton.sharedInstance().dbManager.DeleteTrack(int.Parse(_item.flightId) );
                            DependencyService.Get<AlarmNotification>().cancelAlarm(int.Parse(_item.flightId) );
                            
                            Singleton.sharedInstance().ReloadFlightInfo();                    
                        }
                    }else {
                        await App.Current.MainPage.DisplayAlert("Warning", "We can select only active flights.", "OK");   
                        element.setCheck(0);
                    }
                };

                return cell; 
            });

            listLayout.Children.Add(listView);

            filterLayout = new FilterLayout();
            filterLayout.OnItemSelected += (sender, e) => {
                // The sender here is the ItemTappedEventArgs, and its Item is the FilterDataModel
                // that was tapped.
                var _value = ((FilterDataModel)((ItemTappedEventArgs)sender).Item).Text;

                // The text has the form "(" + fs + ") " + name, as OnTextChanged built it, and is
                // turned back into a code.
                var _FSCode = Functions.getFSCodeByString(_value);

                if (eventSourceName == "departure") {
                  // Setting Text fires OnTextChanged, which may show the suggestions again;
                  // flightSearch and hideFilterLayout below remove them.
                  departureText.Text = _FSCode;
                }else {
                  arrivalText.Text = _FSCode;
                }

                flightSearch();

                hideFilterLayout();
            };
        }

        public override void trackFlight()
        {
            base.trackFlight();
        }

        public override void travelTimer()
        {
            base.travelTimer();
        }

        /// <summary>
        /// Returns the fscode of the first codeshare whose flightNumber equals the given one, or
        /// null when there is no track, no codeshares or no match; callers then use carrierFsCode
        /// as the airline name.
        /// </summary>
        private string findFSCode(FlightTrack track, string flightNumber)
        {
            if (track == null || track.codeshares == null)
            {
                return null;
            }

            foreach (var obj in track.codeshares)
            {

                if (obj.flightNumber == flightNumber)
                {
                    return obj.fscode;
                }
            }

            return null;
        }

        /// <summary>
        /// The Equals check records which entry changed, so the filter's OnItemSelected handler
        /// knows where to write the chosen code.
        /// </summary>
        void OnTextChanged(object sender, EventArgs e)
        {
            if (((Entry)sender).Equals(departureText)) {
                eventSourceName = "departure";
            }else {
                eventSourceName = "arrival";
            }

            var _text = ((Entry)sender).Text;

            // Clearing an entry hides the suggestions and queries nothing.
            if (_text.Length < 1 || _text == "") {
                hideFilterLayout();     
                return;
            }

            var resultList = Singleton.sharedInstance().dbManager.FilterAirport(_text) as List<AirPort>;
            var _items = new List<FilterDataModel>();

            foreach (var obj in resultList) {
                _items.Add(new FilterDataModel{ Text = "(" + obj.fs + ") " + obj.name });
            }

            if (_items.Count > 0) {

                var _X = 0.0;
                var _Y = 0.0;
                var _H = 0.0;

                _X = ((Entry)sender).X;
                _Y = ((Entry)sender).Y;

                // Gives 40 units per suggestion, capped at 200: three results give 120, while
                // seven would give 280 and are cut to 200.
                _H = _items.Count * 40 > 200 ? 200 : _items.Count * 40;

                // Removing the view first keeps the Add below from placing the same filterLayout
                // in parentLayout twice.
                hideFilterLayout();

                // add filter view in relative layout.
                parentLayout.Children.Add(filterLayout, Constraint.Constant(_X + 5), Constraint.Constant(_Y + ((Entry)sender).Height + 5), Constraint.RelativeToParent(parent=> parent.Width-10), Constraint.RelativeToParent(parent => _H));

                filterLayout.setData(_items);
            }else {
                hideFilterLayout();
            }
        }

        /// <summary>
        /// Removes the view only when parentLayout contains it, so callers may call this whether or
        /// not suggestions are showing.
        /// </summary>
        private void hideFilterLayout()
        {
            if (filterLayout != null && parentLayout.Children.IndexOf(filterLayout) != -1)
            {
                parentLayout.Children.Remove(filterLayout);
            }
        }

        async Task<bool> saveItem(ListDataModel item)
        {
            // DisplayAlert with two buttons returns true for the first one, "Arrival", and false
            // for "Departure".
            var result = await App.Current.MainPage.DisplayAlert("Information", "Select time for flight tracking", "Arrival", "Departure");

            int fireMins = 0;

            if (result == true) {
                // The row is rebuilt from flightStatus; flag 1 takes its coordinates from the
                // arrival airport instead of the entered text.
                item = findItem(item.flightId, 1);

                item.isArrival = 1;

                // If the time is "---" or empty, fireMins stays 0.
                if (item.arrivalTime != "---" && item.arrivalTime != "") {
                    var time = DateTime.Now;
                    time = DateTime.Parse(item.arrivalTime);

                    fireMins = Functions.getAfterMins(time, Singleton.sharedInstance().setting.arrivalTime);
                }
            }else {
                // The check for a departure that has already passed runs only when the departure
                // is to be tracked.
                if (checkFlightStatus(item)){
                    await App.Current.MainPage.DisplayAlert("Warning", "This flight was already departure", "OK");
                    
                    return false;
                }

                // Flag 0 takes the coordinates from the departure airport.
                item = findItem(item.flightId, 0);

                item.isArrival = 0;

                if (item.departureTime != "---" && item.departureTime != "") {
                    var time = DateTime.Now;
                    time = DateTime.Parse(item.departureTime);

                    fireMins = Functions.getAfterMins(time, Singleton.sharedInstance().setting.departureTime);
                }
            }

            // save tracked date in local database
            item.trackedTime = Functions.getDateFormateByFormat(DateTime.Now.ToLocalTime().ToString());


            // set alarming: the minutes in the message count to the tracked arrival or
            // departure, and to none when that time is missing.
            TimeSpan difference = DateTime.TryParse(item.isArrival == 1 ? item.arrivalTime : item.departureTime, out DateTime trackedEventTime) ? trackedEventTime.Subtract(DateTime.Now) : TimeSpan.Zero;

            // The alarm id is the numeric flightId, the same id the uncheck path cancels. If the
            // tracked time is 90 minutes ahead, difference.TotalMinutes is 90 and that value is
            // formatted for the message.
            DependencyService.Get<AlarmNotification>().setAlarm(int.Parse(item.flightId), fireMins, "Flight " + item.flightId + " will be landed/departed in " + Functions.getTimeFormatByMins((int)difference.TotalMinutes) + " minutes.");

            // The track is stored only after the alarm is set; on the departed-flight path above
            // nothing is stored.
            Singleton.sharedInstance().dbManager.AddTrack(item);

            return true;
        }

        /// <summary>
        /// Returns true, meaning the departure has passed, only for a Scheduled flight whose
        /// departureTime is earlier than now. departureTime must match the exact pattern, or
        /// ParseExact throws a FormatException.
        /// </summary>
        private bool checkFlightStatus(ListDataModel item)
        {
            /****
             *  if you track the flight that departure time was over, we will not allow you to track to that one.
             * */

            if (item.status != "Scheduled") {
                return false;
            }

           if (DateTime.ParseExact(item.departureTime, "yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal) >= DateTime.Now.ToLocalTime()){
                return false;
            }

            return true;
        }

        /// <summary>
        /// Finds the track with the given flightId in flightStatus and builds a row with status
        /// "Scheduled". The airport matching the arrival code (flag 1) or the departure code (flag
        /// 0) supplies lat and lon. Returns null when no track has that id.
        /// </summary>
        private ListDataModel findItem(string flightID, int flag = 1)
        {
            AirPort employee = null;

            foreach (var obj in flightStatus.tracks) {
                string code = "";
                if (flag == 1) {
                    code = obj.arrivalAirportFsCode;
                }else {
                    code = obj.departureAirportFsCode;
                }

                if (obj.flightId == flightID) {
                    // Every airport is checked without a break, so when several share the code,
                    // the last one wins.
                    foreach (var c_obj in flightStatus.appendex.airports) {
                        if (c_obj.fs == code) {
                            employee = c_obj;
                        }
                    }   

                    // Set Data for selected List Item
                    return new ListDataModel{
                        flightId = obj.flightId, 
                        airlineImageURL = "",
                        airlineName = findFSCode(obj, obj.flightNumber) == null ? obj.carrierFsCode : findFSCode(obj, obj.flightNumber), 
                        flightNumber = obj.flightNumber, 
                        departureTime = obj.departureDate.dateLocal, 
                        departureSTime = obj.operationalTimes.scheduledGateDeparture != null ? obj.operationalTimes.scheduledGateDeparture.dateLocal.ToString() : "---",
                        departureETime = obj.operationalTimes.estimatedGateDeparture != null ? obj.operationalTimes.estimatedGateDeparture.dateLocal.ToString() : "---",
                        arrivalTime = obj.arrivalDate.dateLocal,
                        arrivalSTime = obj.operationalTimes.scheduledGateArrival != null ? obj.operationalTimes.scheduledGateArrival.dateLocal.ToString() : "---", 
                        arrivalETime = obj.operationalTimes.estimatedGateArrival != null ? obj.operationalTimes.estimatedGateArrival.dateLocal.ToString() : "---", 
                        trackedTime = DateTime.Now.ToLocalTime().ToString(),
                        lat = employee.latitude, 
                        lon = employee.longitude, 
                        status = "Scheduled"
                    }; 
                }
            }

            return null;
        }

        /// <summary>
        /// Device.StartTimer calls this every 0.02 s until it returns false. Progress rises by 0.01
        /// per tick and wraps to 0 after passing 1, so one sweep takes about 2 seconds.
        /// </summary>
        bool OnTimer() {
            if (isLoaded == true) {
                progressLayout.IsVisible = false;
                waitingTime = 0;
                return false;
            }

            progressLayout.IsVisible = true;
            var _progress = progressControl.Progress + 0.01;

            if (_progress > 1) {
                _progress = 0;

            }
            waitingTime ++;

            // The counter is reset on timeout and when a search ends, so the next search gets its
            // own full 6000 ticks.
            if (waitingTime > 6000) {
                waitingTime = 0;
                // The alert is not awaited; the timer stops at once while the alert stays on
                // screen.
                App.Current.MainPage.DisplayAlert("Warning", "Please check your internet connection.", "OK");       
                progressLayout.IsVisible = false;

                return false;
            }

            progressControl.Progress = _progress;

            return true;
        }

        private void setDataValue() {
            // Without a search result, the previous rows stay in the list.
            if (flightStatus == null) {
                return;
            }

            this.veggies = new ObservableCollection<ListDataModel> ();

            foreach (var obj in flightStatus.tracks) {
                string t_status = "";
                // Single-letter status codes map to labels, and every code other than S, A or E
                // shows as "Landed".
                if (obj.status == "S") {
                    t_status = "Scheduled";
                }else if (obj.status == "A") {
                    t_status = "Active";
                }else if (obj.status == "E") {
                    t_status = "En Route";
                }else {
                    t_status = "Landed";
                }

                AirPort employee = null;

                foreach (var c_obj in flightStatus.appendex.airports) {
                    // Coordinates always come from the arrival airport typed in, matched exactly
                    // or in upper case; 0,0 when it is not among the airports, as tracking takes
                    // them again from findItem.
                    if (c_obj.fs == arrivalText.Text || c_obj.fs == arrivalText.Text.ToUpper()) {
                        employee = c_obj;
                    }
                }   

                this.veggies.Add(new ListDataModel{
                        flightId = obj.flightId == null ? "" : obj.flightId, 
                        airlineImageURL = "",
                        airlineName = findFSCode(obj, obj.flightNumber) == null ? obj.carrierFsCode : findFSCode(obj, obj.flightNumber), 
                        flightNumber = obj.flightNumber, 
                        departureTime = obj.departureDate.dateLocal, 
                        departureSTime = obj.operationalTimes.scheduledGateDeparture != null ? obj.operationalTimes.scheduledGateDeparture.dateLocal.ToString() : "---",
                        departureETime = obj.operationalTimes.estimatedGateDeparture != null ? obj.operationalTimes.estimatedGateDeparture.dateLocal.ToString() : "---",
                        arrivalTime = obj.arrivalDate.dateLocal,
                        arrivalSTime = obj.operationalTimes.scheduledGateArrival != null ? obj.operationalTimes.scheduledGateArrival.dateLocal.ToString() : "---", 
                        arrivalETime = obj.operationalTimes.estimatedGateArrival != null ? obj.operationalTimes.estimatedGateArrival.dateLocal.ToString() : "---", 
                        trackedTime = DateTime.Now.ToLocalTime().ToString(),
                        lat = employee?.latitude ?? 0, 
                        lon = employee?.longitude ?? 0, 
                        status = t_status
                }); 
            }

            // A new collection replaces the old rows, so the checkbox states of earlier rows are
            // not carried over.
            listView.ItemsSource = veggies;
        }

        /// <summary>
        /// Both entries must be non-empty; the codes are not checked against the airport table.
        /// </summary>
        bool checkInputValues() {
            if (departureText.Text == null || departureText.Text == "") {
                return false;
            }

            if (arrivalText.Text == null || arrivalText.Text == "") {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs after edits, suggestion picks and date changes. The progress timer starts before
        /// the await, and isLoaded is set again after it whatever the response was.
        /// </summary>
        private async void flightSearch() {
            hideFilterLayout();

            if (checkInputValues() == false) {
                return;
            }

            var _response = new object();

            isLoaded = false;

            // Each search starts its own timer; all of them stop once isLoaded becomes true.
            Device.StartTimer (TimeSpan.FromSeconds(0.02), OnTimer);

            if (isArrival) {
                // The date is passed as separate year, month and day from the picker; the time of
                // day is not used.
                _response = await Singleton.sharedInstance().apiManager.getRouteStatusByArrivalDate(departureText.Text, arrivalText.Text, datePicker.Date.Year, datePicker.Date.Month, datePicker.Date.Day);
            }else {
                _response = await Singleton.sharedInstance().apiManager.getRouteStatusByDepartureDate(departureText.Text, arrivalText.Text, datePicker.Date.Year, datePicker.Date.Month, datePicker.Date.Day);
            }

            isLoaded = true;

            // When the response is not a FlightStatus, flightStatus and the list keep their
            // earlier values.
            if (_response is FlightStatus) {
                flightStatus = (FlightStatus)_response;
                setDataValue();
            }
        }
    }
}
