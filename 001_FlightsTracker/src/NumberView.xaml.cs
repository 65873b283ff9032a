/*
 * Looks up a flight by airline code, flight number and date, shows its status and airports, and
 * lets the user save it as a tracked flight. Entry completion, the date picker closing, a radio
 * change and a tap on an airline suggestion all lead to flightSearch. flightSearch validates the
 * input, runs a progress timer and asks the API manager by departure or arrival date. It then
 * stores the result in flightStatus and calls setDataValue, which fills the labels and prepares
 * trackedFlightsInfo. The track button passes that model to saveItem, which rebuilds it with
 * findItem, stores it through dbManager and opens TrackedPage. isLoaded is shared between
 * flightSearch and OnTimer so the timer stops once the request returns.
 */
using Xamarin.Forms;
using System;
using System.Collections.Generic;
using System.Net.Http;

using System.Reactive.Linq;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using SQLite;


using System.Linq;
using System.Reactive.Disposables;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;

namespace FlightsTracker
{
    public partial class NumberView : BaseContentView
    {   
        /// <summary>
        /// Set to false when a search starts and to true when the API call returns; OnTimer reads
        /// it on every tick to hide the progress layout and stop.
        /// </summary>
        bool isLoaded;

        int waitingTime = 0;
     
        /// <summary>
        /// Model that setDataValue fills from the shown track and saveItem stores; its status and
        /// restore times carry over into the model findItem rebuilds.
        /// </summary>
        ListDataModel trackedFlightsInfo;

        /// <summary>
        /// Airline suggestion list shown below the airline entry; it is added to and removed from
        /// parentLayout rather than hidden.
        /// </summary>
        FilterLayout filterLayout;

        /// <summary>
        /// Index 0 is "Departure" and index 1 is "Arrival", matching the values
        /// RadioButtonCheckedChanged tests.
        /// </summary>
        List<string> radioButtonList;

        // Departure is the radio's first, checked item.
        bool IsDepartureSearch = true;

        public NumberView() 
        {
            InitializeComponent();
           
            trackedFlightsInfo = new ListDataModel();

            InitRadioButtons();

            airlineText.TextChanged += OnTextChanged;
           
            airlineText.Completed += (object sender, EventArgs e) =>
            {
                flightSearch();
            };

            numberText.Completed += (object sender, EventArgs e) =>
            {
                flightSearch();
            };

            // PropertyChanging fires before the value changes, so IsFocused still being true here
            // means the picker is about to lose focus, and the search runs with the picked date.
            datePicker.PropertyChanging += (sender, e) =>
            {

                if (e.PropertyName == "IsFocused")
                   
                    if (datePicker.IsFocused)
                    {
                        flightSearch();
                    }
            };
            

            trackedButton.Clicked += (sender, e) =>
            {
                // Active flights are labelled "In Flight" by SetStatusLbl, and the model keeps the
                // unmapped status, so each form is tested; Landed, Cancelled and Unknown flights
                // get the warning.
                if (statusLbl.Text == "Active" || statusLbl.Text == "In Flight" || statusLbl.Text == "En Route" || trackedFlightsInfo.status == "Scheduled") {
                    // At most two flights may be stored, but a flight already stored passes this
                    // check even at the limit.
                    if (Singleton.sharedInstance().dbManager.GetTrack(trackedFlightsInfo.flightId) == null && Singleton.sharedInstance().dbManager.GetAllTracks().Count() >= 2) {
                        Application.Current.MainPage.DisplayAlert("Warning", "You have already tracked two flights.", "OK");
                        return;
                    }
                    saveItem ();
                } else {
                    Application.Current.MainPage.DisplayAlert("Warning", "We can select only active flight.", "OK");
                }
            };

            // flightStatus has no result yet at this point, so this normally just hides bodyGrid.
            setDataValue();


            filterLayout = new FilterLayout();
            filterLayout.OnItemSelected += (sender, e) =>
            {
                // The event hands over the tapped-item args as sender; the item text has the
                // "(IATA) name" form built in OnTextChanged and is turned back into a code here.
                string airline = Functions.getFSCodeByString(((FilterDataModel)((Xamarin.Forms.ItemTappedEventArgs)sender).Item).Text);
                airlineText.Text = airline;
                flightSearch();
                hideFilterLayout();
            };
        }

        void InitRadioButtons()
        {
            radioButtonList = new List<string>();
            radioButtonList.Add("Departure");
            radioButtonList.Add("Arrival");
            // The index and items are set before the handler is attached, so setting them does not
            // start a search.
            radioButton.SelectedIndex = 0;
            radioButton.ItemsSource = radioButtonList;
            radioButton.CheckedChanged += RadioButtonCheckedChanged;
        }

        /// <summary>
        /// Any index other than 0 or 1 leaves the flag as it was but still searches.
        /// </summary>
        void RadioButtonCheckedChanged(object sender, int e)
        {
            if (e == 0)
            {
                IsDepartureSearch = true;
            }
            else if (e == 1)
            {
                IsDepartureSearch = false;
            }
            flightSearch();
        }

        async void saveItem()
        {
            // DisplayAlert returns true for the accept button, here "Arrival", and false for
            // "Departure".
            if (await Application.Current.MainPage.DisplayAlert("Information", "Select time for flight tracking", "Arrival", "Departure"))
            {
                // flag 1 in findItem takes lat and lon from the arrival airport. findItem rebuilds
                // the model from flightStatus, keeping the status and restore times that
                // setDataValue prepared.
                trackedFlightsInfo = findItem(trackedFlightsInfo.flightId);
                trackedFlightsInfo.isArrival = 1;
            
                if (trackedFlightsInfo.arrivalTime != "---" && trackedFlightsInfo.arrivalTime != "")
                {
                    System.DateTime now = System.DateTime.Now;
                    var afterMins = Functions.getAfterMins(System.DateTime.Parse(trackedFlightsInfo.arrivalTime), Singleton.sharedInstance().setting.arrivalTime);
                }
               

            }
            else
            {
                // Only the departure choice is refused for flights that are no longer scheduled or
                // have left; the arrival choice has no such check.
                if (!checkFlightStatus())
                {
                    await Application.Current.MainPage.DisplayAlert("Warning", "This flight was already departure", "OK");
                    return;
                }
                // Flag 0 makes findItem take lat and lon from the departure airport instead.
                trackedFlightsInfo = findItem(trackedFlightsInfo.flightId, 0);
                trackedFlightsInfo.isArrival = 0;

                if (trackedFlightsInfo.departureTime != "---" && trackedFlightsInfo.departureTime != "")
                {
                    System.DateTime now = System.DateTime.Now;
                    var afterMins = Functions.getAfterMins(System.DateTime.Parse(trackedFlightsInfo.departureTime), Singleton.sharedInstance().setting.departureTime);
                }
                
            }
            // Replaces the raw timestamp findItem set with the form
            // Functions.getDateFormateByFormat produces.
            trackedFlightsInfo.trackedTime = Functions.getDateFormateByFormat(System.DateTime.Now.ToLocalTime().ToString());

            // DateTime.Parse throws if the departure time is "---" or empty.
            DateTime departureTime = DateTime.Parse(trackedFlightsInfo.departureTime);
            TimeSpan span = departureTime.Subtract(System.DateTime.Now);
            
            Singleton.sharedInstance().dbManager.AddTrack(trackedFlightsInfo);
            // After a search that found no stored match, the button is visible and the label
            // hidden, so toggling both shows the "tracked" label instead.
            trackedButton.IsVisible = !trackedButton.IsVisible;
            trackedLabel.IsVisible = !trackedLabel.IsVisible;
            trackFlight();
        
            await Navigation.PushAsync (new TrackedPage());
        }

        /// <summary>
        /// Picks arrival or departure from isArrival (1 or 0); a departure at 15:45 gives "Your
        /// flight departs at 3:45 PM you should leave now" under an en-US culture, since "t" is the
        /// culture's short time pattern.
        /// </summary>
        string GetMessageForNoification()
        {
            string message = string.Empty;
            DateTime time = new DateTime();
            if (Convert.ToBoolean(trackedFlightsInfo.isArrival))
            {
                message = "arrives";
                time = System.DateTime.Parse(trackedFlightsInfo.arrivalTime);
            }
            else
            {
                message = "departs";
                time = System.DateTime.Parse(trackedFlightsInfo.departureTime);
            }

            return "Your flight " + message + " at " + time.ToString("t") + " you should leave now";
        }

        /// <summary>
        /// True only for a Scheduled flight whose departure is still ahead; any other status
        /// returns false before the time is parsed.
        /// </summary>
        bool checkFlightStatus()
        {
            if (trackedFlightsInfo.status != "Scheduled")   //Landed, Cancelled
            {
                return false;
            }
            // ParseExact accepts only this exact pattern, so a time with fractional seconds or an
            // offset throws FormatException.
            if (System.DateTime.ParseExact(trackedFlightsInfo.departureTime, "yyyy-MM-dd'T'HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeUniversal | System.Globalization.DateTimeStyles.AdjustToUniversal) < System.DateTime.Now.ToLocalTime())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns a model for the track in flightStatus whose flightId matches, with coordinates
        /// from the arrival airport (flag 1) or the departure airport (flag 0); returns null when
        /// no track matches.
        /// </summary>
        ListDataModel findItem(string flightID, int flag = 1)
        {
            AirPort item = null;

            foreach (var track in flightStatus.tracks)
            {
                string airportCode = "";
                if (flag == 1)
                {
                    airportCode = track.arrivalAirportFsCode;
                }
                else
                {
                    airportCode = track.departureAirportFsCode;
                }
                if (track.flightId == flightID)
                {
                    // The loop does not stop at the first hit, so if the same code appears twice
                    // the last airport wins.
                    foreach (var airPort in flightStatus.appendex.airports)
                    {
                        if (airPort.fs == airportCode)
                        {
                            item = airPort;
                        }
                    }

                    return new ListDataModel {
                        flightId = track.flightId,
                        airlineName = findFSCode(track, track.flightNumber) == null ? track.carrierFsCode : findFSCode(track, track.flightNumber),
                        airlineImageURL = "",
                        flightNumber = track.flightNumber,
                        departureTime = track.departureDate.dateLocal,
                        arrivalTime = track.arrivalDate.dateLocal,
                        trackedTime = System.DateTime.Now.ToLocalTime().ToString(),
                        lat = item.latitude,
                        lon = item.longitude,
                        // The status and the times for restore come from what setDataValue
                        // prepared.
                        status = trackedFlightsInfo.status,
                        departureSTime = trackedFlightsInfo.departureSTime,
                        departureETime = trackedFlightsInfo.departureETime,
                        arrivalSTime = trackedFlightsInfo.arrivalSTime,
                        arrivalETime = trackedFlightsInfo.arrivalETime
                    };
                }
            }

            return null;
           
        }

        /// <summary>
        /// Returns the fscode of the first codeshare whose flight number equals the given one, or
        /// null when there are no codeshares or none match.
        /// </summary>
        string findFSCode(FlightTrack track, string flightNumber)
        {
            if (track == null || track.codeshares == null)
            {
                return null;
            }
            foreach (var codeshare in track.codeshares)
            {
                if (codeshare.flightNumber == flightNumber)
                {
                    return codeshare.fscode;
                }
            }
            return null;
        }

        /// <summary>
        /// Timer callback for Device.StartTimer: returning true schedules another tick and false
        /// stops the timer.
        /// </summary>
        bool OnTimer()
        {
            if (isLoaded)
            {
                progressLayout.IsVisible = false;
                waitingTime = 0;
                return false;
            }

            progressLayout.IsVisible = true;
            // Calculate the new progress value
            double progress = progressControl.Progress + 0.01;
            // The progress grows by 0.01 per tick and wraps to 0 once it passes 1, so one sweep
            // takes about 100 ticks, roughly two seconds at 0.02 s.
            if (progress > 1)
            {
                progress = 0;
            }

            // waitingTime counts ticks, so 6000 ticks at 0.02 s is about 120 seconds before the
            // connection warning. It is reset to 0 here and when a search finishes.
            waitingTime++;
            if (waitingTime > 6000)
            {
                waitingTime = 0;
                // The warning only stops the spinner; the pending request keeps running, and
                // flightSearch still applies its result when it returns.
                Application.Current.MainPage.DisplayAlert("Warning", "Please check your internet connection.", "OK");
                progressLayout.IsVisible = false;
                return false;
            }
            // Set the new value
            progressControl.Progress = progress;
            return true;
        }

        /// <summary>
        /// Public way to re-run the search with the current inputs, skipped while either entry is
        /// empty.
        /// </summary>
        public void UpdateFlightSearch()
        {
            if (!string.IsNullOrEmpty(airlineText.Text) && !string.IsNullOrEmpty(numberText.Text))
            {
                flightSearch();
            }
            
        }

        /// <summary>
        /// Fills the view from flightStatus and prepares trackedFlightsInfo. It shows the first
        /// track whose status is not "L", falling back to the first track, so tracks [L, A] show
        /// the second. It hides bodyGrid and returns when there is no result or no track.
        /// </summary>
        void setDataValue()
        {
            if (flightStatus == null)
            {
                bodyGrid.IsVisible = false;
                return;
            }
            FlightTrack flightTrack = null;
            if (flightStatus.tracks != null && flightStatus.tracks.Count > 0)
            {
                foreach (var track in flightStatus.tracks){
                   
                    if (track.status != "L")
                    {
                        flightTrack = track;
                        break;
                    }
                }
                if (flightTrack == null)
                {
                    flightTrack = flightStatus.tracks[0];
                }
                bodyGrid.IsVisible = true;
            }
            else
            {
                bodyGrid.IsVisible = false;
                return;
            }


            AirPort departurePort = null;
            AirPort arrivalPort = null;

            // Like findItem, these loops keep the last airport with a matching code.
            foreach (var item in flightStatus.appendex.airports)
            {
                if (item.fs == flightTrack.departureAirportFsCode)
                {
                    departurePort = item;
                }
            }
            foreach (var item in flightStatus.appendex.airports)
            {
                if (item.fs == flightTrack.arrivalAirportFsCode)
                {
                    arrivalPort = item;
                }
            }

            string ATDTime = "";
            string ATATime = "";

            string flightStatusString = "";

            // Single-letter status codes are mapped to display text. ATDTime holds the actual or
            // best-known departure time. "---" marks a time that is not known.
            if (flightTrack.status == "E")
            {
                flightStatusString = "En Route";
                ATDTime = flightTrack.operationalTimes.actualGateDeparture == null ? "" : flightTrack.operationalTimes.actualGateDeparture.dateLocal;
            }
            else if (flightTrack.status == "S")
            {
                flightStatusString = "Scheduled";
                ATDTime = "---";
            }
            else if (flightTrack.status == "L")
            {
                flightStatusString = "Landed";
                ATDTime = flightTrack.operationalTimes.actualGateDeparture == null ? "" : flightTrack.operationalTimes.actualGateDeparture.dateLocal;
            }
            else if (flightTrack.status == "A")
            {
                flightStatusString = "Active";
                ATDTime = flightTrack.departureDate.dateLocal;
            }
            else if (flightTrack.status == "C")
            {
                flightStatusString = "Cancelled";
                ATDTime = "---";
            }
            else
            {
                flightStatusString = "Unknown";
                ATDTime = "---";
            }

            // En Route and Active flights use the estimated gate arrival, Scheduled shows "---",
            // and Landed, Cancelled or unknown flights use the arrival date.
            if (flightTrack.status == "E" || flightTrack.status == "A")
            {
                ATATime = flightTrack.operationalTimes.estimatedGateArrival?.dateLocal ?? "---";
            }
            else if (flightTrack.status == "S")
            {
                ATATime = "---";
            }
            else
            {
                ATATime = flightTrack.arrivalDate.dateLocal;
            }
            SetStatusLbl(flightStatusString);


            departureFScode.Text = flightTrack.departureAirportFsCode;
            departureAirportName.Text = departurePort.name;
            arrivalFScode.Text = flightTrack.arrivalAirportFsCode;
            arrivalAirportName.Text = arrivalPort.name;

            departureSTDTime.Text = Functions.getTimeFormatByString(flightTrack.operationalTimes.scheduledGateDeparture.dateLocal);
            arrivalSTDTime.Text = Functions.getTimeFormatByString(flightTrack.operationalTimes.scheduledGateArrival.dateLocal);

            departureATDTime.Text = Functions.getTimeFormatByString(ATDTime);
            arrivalATDTime.Text = Functions.getTimeFormatByString(ATATime);


            // The labels above have already been set, so only the stored times fall back to the
            // schedule; for example, a Scheduled flight's "---" becomes its scheduled gate
            // departure, which saveItem can parse.
            if (ATDTime == "" || ATDTime == "---")
            {
                ATDTime = flightTrack.operationalTimes.scheduledGateDeparture.dateLocal;
            }
            if (ATATime == "" || ATATime == "---")
            {
                ATATime = flightTrack.operationalTimes.scheduledGateArrival.dateLocal;
            }

            trackedFlightsInfo.flightId = flightTrack.flightId;
            
            // Holds the text typed into the airline entry, not the track's carrier code.
            trackedFlightsInfo.airlineName = airlineText.Text;
            trackedFlightsInfo.departureTime = ATDTime;
            trackedFlightsInfo.arrivalTime = ATATime;

            // added 2017-05-10 for Restore state
            trackedFlightsInfo.departureSTime = flightTrack.operationalTimes.scheduledGateDeparture == null ? "---" : flightTrack.operationalTimes.scheduledGateDeparture.dateLocal;
            // Each restore time becomes "---" when the API leaves it out; findItem copies all four
            // unchanged into the model saveItem stores.
            trackedFlightsInfo.departureETime = flightTrack.operationalTimes.estimatedGateDeparture == null ? "---" : flightTrack.operationalTimes.estimatedGateDeparture.dateLocal;
 
            trackedFlightsInfo.arrivalSTime = flightTrack.operationalTimes.scheduledGateArrival == null ? "---" : flightTrack.operationalTimes.scheduledGateArrival.dateLocal;
            trackedFlightsInfo.arrivalETime = flightTrack.operationalTimes.estimatedGateArrival == null ? "---" : flightTrack.operationalTimes.estimatedGateArrival.dateLocal;



            trackedFlightsInfo.trackedTime = System.DateTime.Now.ToLocalTime().ToString();
            trackedFlightsInfo.flightNumber = flightTrack.flightNumber;
            // The mapped text such as "Active" is kept, not the "In Flight" shown in statusLbl.
            trackedFlightsInfo.status = flightStatusString;
            // Arrival-airport coordinates by default; saveItem's findItem call can replace them
            // with the departure airport's.
            trackedFlightsInfo.lat = arrivalPort.latitude;
            trackedFlightsInfo.lon = arrivalPort.longitude;
        }

        /// <summary>
        /// En Route, Scheduled and Active (shown as "In Flight") are green; every other status,
        /// such as Landed, Cancelled or Unknown, is red with its own text.
        /// </summary>
        void SetStatusLbl(string status)
        {
            switch(status)
            {
                case "En Route":
                    statusLbl.TextColor = Color.Green;
                   
                    statusLbl.Text = status;
                    break;
                case "Scheduled":
                    statusLbl.TextColor = Color.Green;
                    statusLbl.Text = status;
                    break;
                case "In Flight":
                case "Active":
                    statusLbl.TextColor = Color.Green;
                    statusLbl.Text = "In Flight";
                    break;
                default:
                    statusLbl.TextColor = Color.Red;
                    statusLbl.Text = status;
                    break;

            }
        }
        /// <summary>
        /// Requires a non-empty airline and a flight number that int.TryParse accepts, so "123"
        /// passes and "12A" fails; flightSearch's Int32.Parse then accepts the same text.
        /// </summary>
        bool checkInputValues()
        {
            if (airlineText.Text == null || airlineText.Text == "")
            {
                return false;
            } 
            if (numberText.Text == null || numberText.Text == "") {
                return false;
            }
            
            if (!numberText.Text.Equals("")) {
                int flightNumber = 0;
                if (!int.TryParse(numberText.Text, out flightNumber))
                {
                    return false;
                }
            } else {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Rebuilds the suggestion list for each keystroke; an empty entry only removes the list.
        /// </summary>
        void OnTextChanged(object sender, System.EventArgs e)
        {
            string searchValue = ((Entry)sender).Text;
            if(searchValue.Length < 1 || searchValue == ""){
                hideFilterLayout ();
                return;
            }


            List<Airline> filterlist = Singleton.sharedInstance().dbManager.FilterAirline(searchValue).ToList();

            List<FilterDataModel> filterList = new List<FilterDataModel>();

            foreach(Airline row in filterlist){
                // The "(IATA) name" text is what the OnItemSelected handler converts back into a
                // code.
                filterList.Add(new FilterDataModel {Text = "(" + row.iata + ") " + row.name});
            }

            if (filterList.Count > 0)
            {
                double x = 0;
                double y = 0;
                double height = 0;

                x = airlineText.X;
                y = airlineText.Y;
                // Each row is given 40 units, capped at 200: three matches give 120 and seven give
                // 200.
                height = filterList.Count * 40 > 200 ? 200 : filterList.Count * 40;

                // Removing first keeps a single instance of filterLayout in parentLayout before it
                // is added again at the new position.
                hideFilterLayout();
                // Places the list 5 units below the entry, as wide as the parent minus 10, with
                // the height computed above.
                parentLayout.Children.Add(filterLayout,
                    Constraint.Constant(x + 5),
                    Constraint.Constant(y + airlineText.Height + 5),
                    Constraint.RelativeToParent((parent) =>
                    {
                        return parent.Width - 10;
                    }),
                    Constraint.RelativeToParent((parent) =>
                    {
                        return height;
                    }));
                filterLayout.setData(filterList);
            }
            else
            {
                hideFilterLayout();
            }
        }

        /// <summary>
        /// Does nothing when the list is not created yet or not in parentLayout.
        /// </summary>
        void hideFilterLayout()
        {
            if (filterLayout != null && parentLayout.Children.IndexOf(filterLayout) != -1)
            {
                parentLayout.Children.Remove(filterLayout);
            }
        }

        /// <summary>
        /// Hides the suggestions first, then stops without a request when the input fails
        /// checkInputValues.
        /// </summary>
        async void flightSearch()
        {
            hideFilterLayout ();

            Object status = null;

            if (!checkInputValues()) {
                return;
            }
            isLoaded = false;
            // The timer starts before the await so the progress layout shows while the request
            // runs.
            Device.StartTimer(TimeSpan.FromSeconds(0.02), OnTimer);
            if (IsDepartureSearch)
            {
                status = await Singleton.sharedInstance().apiManager.getFlightStatusByDepartureDate(airlineText.Text, Int32.Parse(numberText.Text), datePicker.Date.Year, datePicker.Date.Month, datePicker.Date.Day);
            }
            else
            {
                status = await Singleton.sharedInstance().apiManager.getFlightStatusByArrivalDate(airlineText.Text, Int32.Parse(numberText.Text), datePicker.Date.Year, datePicker.Date.Month, datePicker.Date.Day);
            }

            // Set before the result is handled so the next timer tick hides the progress layout
            // whatever the outcome.
            isLoaded = true;
            if (status is FlightStatus){
                flightStatus = (FlightStatus)status;
                setDataValue();

                var allTracks = Singleton.sharedInstance().dbManager.GetAllTracks();

                if (allTracks.Count() == 0)
                {
                    trackedButton.IsVisible = true;
                    trackedLabel.IsVisible = false;
                }
                // Compares every stored track with the first track of the result; a match on
                // flight number and carrier code shows the "tracked" label and stops, otherwise
                // the button stays visible.
                foreach (var tracked in allTracks)
                {

                    // With no tracks in the result, the button and label keep their previous
                    // visibility.
                    if (flightStatus.tracks.Count > 0) //2017-06-12 due to error when add already Arrived flight.
                    {
                        var track = flightStatus.tracks.First();
                        if (tracked.flightNumber != null && tracked.flightNumber == track.flightNumber && tracked.airlineName != null && tracked.airlineName == track.carrierFsCode)
                        {
                            trackedButton.IsVisible = false;
                            trackedLabel.IsVisible = true;
                            break;
                        }
                        else
                        {
                            trackedButton.IsVisible = true;
                            trackedLabel.IsVisible = false;
                        }
                    }
                }
            }
            else {
                // Any result that is not a FlightStatus is shown to the user as its string form.
                await Application.Current.MainPage.DisplayAlert("Warning", status.ToString(), "OK");
            }
        }

        public override void trackFlight()
        {
            // Delegates to the BaseContentView implementation; saveItem calls it right after the
            // track is stored.
            base.trackFlight();
        }

        public override void travelTimer()
        {
            base.travelTimer();
        }
    }
}
