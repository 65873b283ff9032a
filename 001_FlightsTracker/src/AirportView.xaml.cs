/*
 * Searches flights at an airport for a chosen date and hour, shows them in a list, and lets the
 * user track up to two of them with an alarm. Typing in the airport entry queries the local
 * database for matching airports and shows a suggestion list under the entry. A search, triggered
 * by the entry, date, time or a suggestion, resets the carrier picker, starts a progress timer and
 * calls the arrival or departure status API. setDataValue turns the returned tracks into list
 * rows, fills the carrier picker on its first pass, and sets isLoaded, which stops the timer.
 * Ticking a row's checkbox stores the flight as a track and sets an alarm through saveItem;
 * unticking deletes it and cancels the alarm.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.ObjectModel;

namespace FlightsTracker
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AirportView : BaseContentView
	{
        /// <summary>
        /// Set false when a search starts and true once rows are built or an error is shown;
        /// OnTimer stops on true, and setDataValue adds carriers to the picker only while it is
        /// false.
        /// </summary>
        bool isLoaded = false;
        /// <summary>
        /// Counts OnTimer ticks since the current wait began; reset to zero when loading ends or
        /// the limit is hit.
        /// </summary>
        int waitingTime;
        /// <summary>
        /// Maps each carrier code shown in the picker to the same code; cleared at each new search.
        /// </summary>
        Dictionary<string, string> filterData;
        ListView listView;
        
        /// <summary>
        /// Counted in the two-track limit in the checkbox handler.
        /// </summary>
        List<ListDataModel> selectedTracks;
        /// <summary>
        /// Rows currently bound to the list, rebuilt from scratch on every setDataValue call.
        /// </summary>
        ObservableCollection<ListDataModel> veggies;
        /// <summary>
        /// Carrier code the rows are filtered by; null means all carriers.
        /// </summary>
        string filterFSCode;
        /// <summary>
        /// Suggestion list that is added to and removed from parentLayout as the airport text
        /// changes.
        /// </summary>
        FilterLayout filterLayout;
        /// <summary>
        /// Chooses between the arrival and departure status API in flightSearch.
        /// </summary>
        bool isArrival = true;
        public AirportView()
		{
			InitializeComponent ();

            // Both collections are created before any handler can run, since setDataValue and the
            // checkbox handler use them.
            filterData = new Dictionary<string, string>();
            selectedTracks = new List<ListDataModel>();
      
            //initialize filter data
            filterPicker.Items.Add("ALL");
            // "ALL" is always the picker's first entry; flightSearch puts it back after clearing.
            filterPicker.BackgroundColor = Color.Transparent;
            filterPicker.SelectedIndexChanged += (object sender, EventArgs e) =>
            {
                // SelectedIndex is -1 when nothing is selected, for example after the items are
                // cleared, so that case rebuilds nothing.
                if (filterPicker.SelectedIndex != -1)
                {
                    if (filterPicker.Items.Count < 1)
                        return;
                    string fsCodeString = filterPicker.Items[filterPicker.SelectedIndex];
                    if (fsCodeString == "ALL")
                    {
                        filterFSCode = null;
                    }
                    else
                    {
                        // Any entry other than "ALL" was added by setDataValue together with its
                        // filterData key, so the lookup finds it.
                        filterFSCode = filterData[fsCodeString];
                    }
                    filterLabel.Text = filterFSCode;
                    // Rebuilds the rows from the flight data already loaded, without a new
                    // request.
                    setDataValue();
                }
            };
            airportText.Completed += (sender, e) => {
                flightSearch();
            };
            airportText.TextChanged += OnTextChanged;
            // Only a change of the Time property starts a search; other property changes of the
            // picker are ignored.
            timePicker.PropertyChanged += (sender, e) =>
            {
                if(e.PropertyName == TimePicker.TimeProperty.PropertyName)
                {
                    flightSearch();
                }
            };
            datePicker.DateSelected += (sender, e) => {
                flightSearch();
            };

            //Show flight list
            listView = new ListView
            {
                BackgroundColor = Color.FromHex("#fff"),
            };

            // Matches the 40-unit row height? No, 50 is the list row height; the suggestion list
            // uses 40 per row separately.
            listView.RowHeight = 50;
            // Clearing the selection on every tap keeps rows from staying highlighted, since the
            // checkbox is the only action on a row.
            listView.ItemTapped += (sender, e) => {
                ((ListView)sender).SelectedItem = null;
            };
            //set Custom Cell
            listView.ItemTemplate = new DataTemplate(() =>
            {
                CustomCell cell = new CustomCell();
                // Element 5 of the custom cell is cast to a CheckBox; the handler below is
                // attached once per created cell.
                CheckBox checkBox = (CheckBox)cell.getElement(5);
                checkBox.OnChecked += async (object sender, EventArgs e) =>
                {
                    // The binding context is read when the box changes, so it is the row the cell
                    // shows at that moment.
                    ListDataModel item = (ListDataModel)cell.BindingContext;
                    // Only these three statuses, as set by setDataValue, can be tracked; Landed,
                    // Canceled and Unkown go to the warning below.
                    if (item.status == "Active" || item.status == "En Route" || item.status == "Scheduled")
                    {
                        if (checkBox.isChecked == 1)
                        {
                            // A flight that is already stored skips the limit check, so re-ticking
                            // a tracked flight is not refused.
                            if (Singleton.sharedInstance().dbManager.GetTrack(item.flightId) == null)
                            {
                                List<ListDataModel> trackData = (List<ListDataModel>)Singleton.sharedInstance().dbManager.GetAllTracks();
                                // With two stored tracks, a third tick is undone and a warning
                                // shown, so at most two flights are tracked.
                                if (selectedTracks.Count >= 2 || trackData.Count >= 2)
                                {
                                    checkBox.setCheck(0);
                                    await Application.Current.MainPage.DisplayAlert("Warning", "You have already tracked two flights.", "OK");
                                    return;
                                }
                            }

                            //save flight
                            if (!(await saveItem(item)))
                            {
                                // saveItem returns false when a departure track is refused, so the
                                // box is unticked to match the store.
                                checkBox.setCheck(0);
                            }
                        }

                        else
                        {

                            // The flight id is parsed as an int here and in saveItem, so the alarm
                            // cancelled is the one saveItem set for this flight.
                            Singleton.sharedInstance().dbManager.DeleteTrack(Int32.Parse(item.flightId));
                            var alarmNotification = DependencyService.Get<AlarmNotification>();
                            alarmNotification.cancelAlarm(Int32.Parse(item.flightId));
                            // Lets other views refresh after a track is removed.
                            Singleton.sharedInstance().ReloadFlightInfo();
                        }

                    }
                    else
                    {
                        // The box is unticked after the alert, so a row that cannot be tracked
                        // never stays checked.
                        await Application.Current.MainPage.DisplayAlert("Warning", "We can't track the flights which has been already landed or cancelled and unknown.", "OK");
                        checkBox.setCheck(0);
                    }
                };
                return cell;
            });
            listLayout.Children.Add(listView);
            //Filter Layout
            filterLayout = new FilterLayout();
            // The tapped suggestion's text, such as "(ABC) Name", is turned into an airport code
            // for the entry before searching.
            filterLayout.OnItemSelected += (object sender, EventArgs e) =>
            {
                FilterDataModel selectedItem = (FilterDataModel)((ItemTappedEventArgs)sender).Item;
                string str = selectedItem.Text;
                string codeStr = Functions.getFSCodeByString(str);
                // Setting the text raises OnTextChanged, which can show the suggestions again, so
                // the list is hidden again after the search starts.
                airportText.Text = codeStr;
                flightSearch();
                hideFilterLayout();
            };
        }
        /// <summary>
        /// Fills and places the suggestion list for the current entry text, or removes it when the
        /// text is empty or nothing matches.
        /// </summary>
        void OnTextChanged(object sender, EventArgs e)
        {
            Entry entry = (Entry)sender;
            string txt = entry.Text;
            if (txt.Length < 1 || txt == "")
            {
                hideFilterLayout();
                //hide Filter List
                
                return;
            }
            //get filter data by text changed
            List<AirPort> airportData = (List<AirPort>)Singleton.sharedInstance().dbManager.FilterAirport(txt);
            // Each suggestion reads "(code) name", the form the suggestion handler turns back into
            // a code.
            List<FilterDataModel> source = new List<FilterDataModel>();
            foreach(AirPort item in airportData)
            {

                source.Add(new FilterDataModel() { Text = "(" + item.fs + ") " + item.name });
            }
            if (source.Count > 0)
            {
                filterLayout.setData(source);
                double x = 0, y = 0, height = 0;
                x = airportText.X;
                y = airportText.Y;
                // Each suggestion gets 40 units, capped at 200: 3 matches give 120, 7 matches give
                // 280 and are capped to 200.
                height = source.Count * 40 > 200 ? 200 : source.Count * 40;
                
                // Removing first keeps filterLayout from being added to parentLayout twice.
                hideFilterLayout();
                // Placed 5 units below the entry and inset 5 units, spanning the parent width less
                // 10.
                parentLayout.Children.Add(filterLayout,
                Constraint.Constant(x + 5),
                Constraint.Constant(y + airportText.Height + 5),
                Constraint.RelativeToParent((parent) => { return parent.Width - 10; }),
                Constraint.RelativeToParent((parent) => { return height; })
                 );
                return;
            }
            hideFilterLayout();
        }
        void hideFilterLayout()
        {
            // Removes only when the list is currently a child, so it can be called any number of
            // times.
            if(filterLayout != null && parentLayout.Children.IndexOf(filterLayout) != -1)
                parentLayout.Children.Remove(filterLayout);
        }
        /// <summary>
        /// this function call when you select the track option
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        async Task<bool> saveItem(ListDataModel item)
        {
            //Select Arrival or Departure
            bool isArrival = await Application.Current.MainPage.DisplayAlert("Information", "Select time for flight tracking", "Arrival", "Departure");
            // Stays 0 when the chosen time is "---" or empty, and is then passed as is to
            // setAlarm.
            int fireMins = 0;
            // findItem rebuilds the row as Scheduled, so the row's own status is kept for the track.
            var status = item.status;
            if (isArrival)
            {
                // findItem rebuilds the row from the loaded tracks, taking coordinates from the
                // arrival airport here and from the departure airport when called with 0.
                item = findItem(item.flightId);
                item.isArrival = 1;
                if (item.arrivalTime != "---" && item.arrivalTime != "")
                {
                    DateTime dateTime = DateTime.Now;
                    dateTime = System.DateTime.Parse(item.arrivalTime);
                    fireMins = Functions.getAfterMins(dateTime, Singleton.sharedInstance().setting.arrivalTime);
                }

            }
            else
            {
                // Departure tracking is refused unless the row is Scheduled and its departure time
                // is still ahead.
                if (!checkFlightStatus(item))
                {
                    await Application.Current.MainPage.DisplayAlert("Warning", "This flight was already departure", "OK");
                    return false;
                }
                item = findItem(item.flightId, 0);
                item.isArrival = 0;
                if (item.departureTime != "---" && item.departureTime != "")
                {
                    DateTime dateTime = DateTime.Now;
                    dateTime = System.DateTime.Parse(item.departureTime);
                    fireMins = Functions.getAfterMins(dateTime, Singleton.sharedInstance().setting.departureTime);
                }

            }
            // The tracked time is the moment of saving, overriding the time findItem put in.
            item.trackedTime = Functions.getDateFormateByFormat(DateTime.Now.ToLocalTime().ToString());
            item.status = status;

            //set alarm
            DateTime estimatedTime = System.DateTime.Parse(isArrival ? item.arrivalTime : item.departureTime);

            // The minutes in the message are counted from now to the arrival or departure time,
            // whichever was chosen.
            TimeSpan time = estimatedTime.Subtract(System.DateTime.Now);

            // The alarm id is the flight id, so unticking can cancel it; fireMins comes from the
            // chosen time and the user's arrival or departure setting.
            var alarmNotification = DependencyService.Get<AlarmNotification>();
            alarmNotification.setAlarm(Int32.Parse(item.flightId), fireMins, "Flight " + item.flightId + " will be landed/departed in " + Functions.getTimeFormatByMins((int)time.TotalMinutes) + " minutes.");

            // The track is stored only after the alarm is set; every path reaching here returns
            // true.
            Singleton.sharedInstance().dbManager.AddTrack(item);
            return true;
        }
        /// <summary>
        /// this function hecks flight status
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        bool checkFlightStatus(ListDataModel item)
        {
            // The status checked is the row's mapped status, so only rows whose raw status was "S"
            // pass.
            if (item.status != "Scheduled")
                return false;
            // The time must be in exactly the form yyyy-MM-ddTHH:mm:ss; any other form makes
            // ParseExact throw.
            DateTime estimatedTime = System.DateTime.ParseExact(item.departureTime, "yyyy-MM-dd'T'HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeUniversal | System.Globalization.DateTimeStyles.AdjustToUniversal);
            if (estimatedTime < DateTime.Now.ToLocalTime())
                return false;
            return true;

        }
        /// <summary>
        /// Select ListDataModel with flightID 
        /// </summary>
        /// <param name="flightID"></param>
        /// <returns></returns>
        ListDataModel findItem(string flightID, int flag = 1)
        {
            // Filled from the airports list by code; if several match, the last one wins.
            AirPort airport = null;
            foreach (FlightTrack flight in flightStatus.tracks)
            {
                string fsCode = "";
                // flag 1, the default, uses the arrival airport code; any other value uses the
                // departure airport code.
                if (flag == 1)
                {
                    fsCode = flight.arrivalAirportFsCode;

                }
                else
                {
                    fsCode = flight.departureAirportFsCode;
                }
                // The first track with this id is turned into a row; the airport code was chosen
                // above for each track before the id check.
                if (flight.flightId == flightID)
                {
                    foreach (AirPort airportInfo in flightStatus.appendex.airports)
                    {
                        if (airportInfo.fs == fsCode)
                        {
                            airport = airportInfo;
                        }

                    }
                    // Built the same way as in setDataValue, except the status is always
                    // "Scheduled" and coordinates come from the chosen airport.
                    ListDataModel item = new ListDataModel()
                    {
                        flightId = flight.flightId,
                        airlineImageURL = "",
                        airlineName = findFSCode(flight, flight.flightNumber) == null ? flight.carrierFsCode : findFSCode(flight, flight.flightNumber),
                        flightNumber = flight.flightNumber, 
                        departureTime = flight.departureDate.dateLocal,
                        departureSTime = flight.operationalTimes.scheduledGateDeparture != null ?flight.operationalTimes.scheduledGateDeparture.dateLocal.ToString() : "---",
                        departureETime = flight.operationalTimes.estimatedGateDeparture != null ? flight.operationalTimes.estimatedGateDeparture.dateLocal.ToString() : "---",
                        arrivalTime = flight.arrivalDate.dateLocal,
                        arrivalSTime = flight.operationalTimes.scheduledGateArrival != null ? flight.operationalTimes.scheduledGateArrival.dateLocal.ToString() : "---",
                        arrivalETime = flight.operationalTimes.estimatedGateArrival != null ? flight.operationalTimes.estimatedGateArrival.dateLocal.ToString() : "---",
                        trackedTime = DateTime.Now.ToLocalTime().ToString(),
                        lat = airport.latitude,
                        lon = airport.longitude,
                        status = "Scheduled"
                    };
                    return item;
                }
            }

            // Returned when no loaded track has this id.
            return null;
        }
        //this function is called every 20 milisec
        //This function is for progress control
        bool OnTimer()
        {
            // Returning false from a Device.StartTimer callback stops the timer, so loading hides
            // the bar and ends the ticks.
            if (isLoaded)
            {
                progressLayout.IsVisible = false;
                waitingTime = 0;
                return false;
            }
            else
                progressLayout.IsVisible = true;
            // Adds 0.01 per tick, so the bar fills in 100 ticks, about 2 seconds at 20 ms, and
            // then starts again from 0.
            double progress = progressControl.Progress + 0.01;
            if (progress > 1.0)
                progress = 0.0;
            //check limit time
            waitingTime++;
            // 6000 ticks at 20 ms is about 120 seconds before the connection warning is shown and
            // the timer stops.
            if(waitingTime > 6000)
            {
                waitingTime = 0;
                Application.Current.MainPage.DisplayAlert("Warning", "Please check your internet connection.", "OK");
                progressLayout.IsVisible = false;
                return false;
            }
            progressControl.Progress = progress;

            return true;

        }
        /// <summary>
        /// True when the code is already a key in filterData, which keeps duplicate carriers out of
        /// the picker.
        /// </summary>
        bool checkFsCode(string fs)
        {
            foreach(var key in filterData.Keys)
            {
                if (key == fs)
                    return true;
            }
            return false;
        }
        //set Flight Data 
        void setDataValue()
        {
            // A new collection each time, so rows from an earlier search or filter are dropped.
            veggies = new ObservableCollection<ListDataModel>();
            if (flightStatus == null)
                return;
            foreach (var f in flightStatus.tracks)
            {
                // The picker is filled only on the first pass after a search; later calls from the
                // picker leave its items alone.
                if (!isLoaded)
                {
                    if (!checkFsCode(f.carrierFsCode))
                    {
                        filterData.Add(f.carrierFsCode, f.carrierFsCode);
                        filterPicker.Items.Add(f.carrierFsCode);
                        
                    }
                }
                string status = "";
                // Maps the one-letter status to the text used by the checkbox handler; any other
                // letter becomes "Unkown".
                if(f.status == "S")
                {
                    status = "Scheduled";
                }else if(f.status == "A")
                {
                    status = "Active";
                }else if(f.status == "E")
                {
                    status = "En Route";
                }else if(f.status == "L")
                {
                    status = "Landed";
                }else if(f.status == "C")
                {
                    status = "Canceled";
                }
                else
                {
                    status = "Unkown";
                }
                AirPort airport = null;
                foreach (var a in flightStatus.appendex.airports)
                {
                    // Matches the typed text as entered or in upper case, so a lower-case code
                    // still finds its airport.
                    if (a.fs == airportText.Text || a.fs == airportText.Text.ToUpper())
                    {
                        airport = a;
                    }
                }
                // The carrier filter applies only when the typed airport was found in the results.
                // Otherwise every flight is listed, at 0,0 when the airport was not found;
                // tracking takes the coordinates again from findItem.
                if (filterFSCode != null && airport != null)
                {
                   // Rows of other carriers are skipped, so a filter can leave the list empty.
                   if(filterFSCode == f.carrierFsCode)
                        veggies.Add(new ListDataModel()
                        {
                            flightId = f.flightId,
                            airlineImageURL = "",
                            airlineName = findFSCode(f, f.flightNumber) == null ? f.carrierFsCode : findFSCode(f, f.flightNumber),
                            flightNumber = f.flightNumber,
                            departureTime = f.departureDate.dateLocal,
                            departureSTime = f.operationalTimes.scheduledGateDeparture != null ? f.operationalTimes.scheduledGateDeparture.dateLocal.ToString() : "---",
                            departureETime = f.operationalTimes.estimatedGateDeparture != null ? f.operationalTimes.estimatedGateDeparture.dateLocal.ToString() : "---",
                            arrivalTime = f.arrivalDate.dateLocal,
                            arrivalSTime = f.operationalTimes.scheduledGateArrival != null ? f.operationalTimes.scheduledGateArrival.dateLocal.ToString() : "---",
                            arrivalETime = f.operationalTimes.estimatedGateArrival != null ? f.operationalTimes.estimatedGateArrival.dateLocal.ToString() : "---",
                            trackedTime = DateTime.Now.ToLocalTime().ToString(),
                            lat = airport.latitude,
                            lon = airport.longitude,
                            status = status
                        });
                }
                else
                    veggies.Add(new ListDataModel()
                    {
                        flightId = f.flightId,
                        airlineImageURL = "",
                        airlineName = findFSCode(f, f.flightNumber) == null ? f.carrierFsCode : findFSCode(f, f.flightNumber),
                        flightNumber = f.flightNumber,
                        departureTime = f.departureDate.dateLocal,
                        departureSTime = f.operationalTimes.scheduledGateDeparture != null ? f.operationalTimes.scheduledGateDeparture.dateLocal.ToString() : "---",
                        departureETime = f.operationalTimes.estimatedGateDeparture != null ? f.operationalTimes.estimatedGateDeparture.dateLocal.ToString() : "---",
                        arrivalTime = f.arrivalDate.dateLocal,
                        arrivalSTime = f.operationalTimes.scheduledGateArrival != null ? f.operationalTimes.scheduledGateArrival.dateLocal.ToString() : "---",
                        arrivalETime = f.operationalTimes.estimatedGateArrival != null ? f.operationalTimes.estimatedGateArrival.dateLocal.ToString() : "---",
                        trackedTime = DateTime.Now.ToLocalTime().ToString(),
                        lat = airport?.latitude ?? 0,
                        lon = airport?.longitude ?? 0,
                        status = status
                    });


            }
            // isLoaded is set last, after the rows are bound, which is what ends the progress
            // timer.
            listView.ItemsSource = veggies;
            isLoaded = true;

        }
        /// <summary>
        /// Returns the codeshare code whose flight number equals the given number, or null when
        /// there are no codeshares or none match; the caller then falls back to the carrier code.
        /// </summary>
        string findFSCode(FlightTrack track, string flightNumber)
        {
            if (track == null || track.codeshares == null)
                return null;
            
            foreach(var code in track.codeshares)
            {
                if (code.flightNumber == flightNumber)
                    return code.fscode;
            }
            return null;
        }
        /// <summary>
        /// A search needs a non-empty airport code; the date and hour always have values.
        /// </summary>
        bool checkInputValues()
        {
            if ((airportText.Text == null || airportText.Text == "") )
                return false;

            return true;
        }
        /// <summary>
        /// async void, so it is run by the entry, picker and suggestion handlers without being
        /// awaited.
        /// </summary>
        async void flightSearch()
        {
            //check filter layout
            hideFilterLayout();
            if (checkInputValues())
            {
                isLoaded = false;
                // Ticks every 20 ms until isLoaded turns true or the 6000-tick limit is reached.
                Device.StartTimer(TimeSpan.FromSeconds(0.02), OnTimer);

                // The carrier filter is reset before the request, so setDataValue rebuilds the
                // picker from the new results.
                filterData.Clear();
                filterPicker.Items.Clear();
                filterPicker.Items.Add("ALL");
                filterFSCode = null;
                object flightInfo = null;
                if (isArrival)
                {
                    // Only the year, month, day and hour of the pickers are sent; minutes are
                    // ignored.
                    flightInfo = await Singleton.sharedInstance().apiManager.getAirportStatusByArrivalDate(airportText.Text, datePicker.Date.Year, datePicker.Date.Month, datePicker.Date.Day, timePicker.Time.Hours);
                }
                else
                {
                    flightInfo = await Singleton.sharedInstance().apiManager.getAirportStatusByDepartureDate(airportText.Text, datePicker.Date.Year, datePicker.Date.Month, datePicker.Date.Day, timePicker.Time.Hours);
                }

                // Anything other than a FlightStatus is treated as an error, and its text is shown
                // as the warning.
                if (flightInfo is FlightStatus)
                {
                    flightStatus = (FlightStatus)flightInfo;
                    setDataValue();
                }
                else
                {
                    //error message
                    await Application.Current.MainPage.DisplayAlert("Warning", flightInfo.ToString(), "OK");
                    // Set here too, so the progress timer stops when the request fails.
                    isLoaded = true;
                }
            }
        }
        /// <summary>
        /// Only calls the base implementation.
        /// </summary>
        public override void trackFlight()
        {
            base.trackFlight();
        }
        /// <summary>
        /// Only calls the base implementation.
        /// </summary>
        public override void travelTimer()
        {
            base.travelTimer();
        }
	}
}
