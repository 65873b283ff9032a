/*
 * Shows how long the user has before leaving for a tracked flight, counting down on screen.
 * initBody refreshes tracked flights through the shared Singleton and fills the labels. It works
 * out the minutes left before the user's setting buffer and starts a half-second timer.
 * UpdateDrivingTime then subtracts the current driving time, sets an alarm and moves the progress
 * control. OnTimer lowers the count once a minute. A separate fast timer animates the loader until
 * stopLoader sets isLoaded.
 */
using System;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Internals;


namespace FlightsTracker {
	
	public partial class TravelPage : ContentPage {
	
		public TravelPage() {
			this.InitializeComponent();

			this.progressControl.isDisposed = false;

			calcDrivingTimeButton.Clicked += (sender, arg) => {
			    UpdateDrivingTime();
			};

			this.initBody();
		}

		/// <summary>
		/// Remaining minutes at which the progress control is full; UpdateProgressState uses step =
		/// 1/120, so 60 minutes gives 0.5 and 200 minutes is capped at 1.
		/// </summary>
		private int progressIndicatePeriod = 120;
		private double step;
		private ListDataModel traveling;
		private bool isThread = false;
		int timerCounter = 0;
		private bool isLoaded = false;
		private int waitingTime = 0;

		/// <summary>
		/// duration runs from a start point (departure for arrivals, trackedTime otherwise) to the
		/// event; duration1 runs from that start to now. Their difference is minutes left, e.g.
		/// depart 10:00, land 13:00, now 11:30 gives 180 - 90 = 90.
		/// </summary>
		private TimeSpan duration , duration1;

		private async void initBody()
		{
			this.startLoader();

			// When the update returns false, stopLoader is not called, so the loader runs until
			// its own timeout in OnLoader.
			if(await Singleton.sharedInstance().updateTrackedFlights())
			{
				if(Singleton.sharedInstance().travelingFlightInfo != null)
				{
					traveling = Singleton.sharedInstance().travelingFlightInfo;
					flightNumberLabel.Text = traveling.flightNumber;
					airlineLabel.Text = traveling.airlineName;

					DateTime todayDate = DateTime.Now.ToLocalTime();

					if(traveling.isArrival == 1)
					{
						// "---" marks a missing estimated time, so the scheduled time is used
						// instead.
						string arrivalTime = traveling.arrivalETime == "---" ? traveling.arrivalTime : traveling.arrivalETime;
						string departureTime = traveling.departureETime == "---" ? traveling.departureTime : traveling.departureETime;

						 duration = DateTime.Parse(arrivalTime).Subtract(DateTime.Parse(departureTime));
                         duration1 = todayDate.Subtract(DateTime.Parse(departureTime));

						this.statusTimeLabel.Text = "Lands at";
						string _time = Functions.getTimeFormatByString(arrivalTime);
						this.arrivalTimeLabel.Text = _time;
						this.arrivalDateLabel.Text = Functions.getDateFormatByDateString(arrivalTime);
					}
					else
					{
						string departTime = traveling.departureETime == "---" ? traveling.departureTime : traveling.departureETime;
						duration = DateTime.Parse(departTime).Subtract(DateTime.Parse(traveling.trackedTime));
                        duration1 = todayDate.Subtract(DateTime.Parse(traveling.trackedTime));

						this.statusTimeLabel.Text = "Leaves at";
						string _time = Functions.getTimeFormatByString(departTime);
						this.arrivalTimeLabel.Text = _time;
						this.arrivalDateLabel.Text = Functions.getDateFormatByDateString(departTime);
					}

					// A negative difference means the event time has already passed, so no
					// countdown is shown.
					if (Math.Round (duration.TotalMinutes - duration1.TotalMinutes) < 0) {
						this.remindTimeLabel.Text = "---";

						if (traveling.status == "Active" || traveling.status == "In Flight") {
                            this.timeUnitLabel.Text = "Delayed";
						} else {
							this.timeUnitLabel.Text = traveling.status;
						}

					} else {
						int remainMins = 0;
						if(traveling.isArrival == 1)
						{
							// The setting value is subtracted as a buffer in minutes before the
							// event; 90 minutes left with a 30-minute buffer gives 60.
							remainMins = (int)Math.Round(duration.TotalMinutes - duration1.TotalMinutes - Singleton.sharedInstance().setting.arrivalTime);
						}
						else
						{
							remainMins = (int)Math.Round(duration.TotalMinutes - duration1.TotalMinutes - Singleton.sharedInstance().setting.departureTime);
                        }

						if (remainMins < 0) {
							this.remindTimeLabel.Text = "0";
							this.warningLabel.Text = "YOU HAVE MISSED LEAVING TIME.";
						} else {
							this.remindTimeLabel.Text = Functions.getTimeFormatByMins(remainMins);
						}

						// Departures always start the countdown timer; arrivals start it only in
						// one of these three statuses.
						if(traveling.status == "Active" || traveling.status == "In Flight" || traveling.status == "En Route" || traveling.isArrival != 1)
						{
							Device.StartTimer (TimeSpan.FromSeconds (0.5), OnTimer);
						    isThread = true;
                        }
						
					}

			        UpdateDrivingTime ();

				}

                this.stopLoader();
			}
		}
			
		private async void OnToolbarItemClicked (object sender, EventArgs args) {
			await Application.Current.MainPage.Navigation.PopToRootAsync();
		}

		private async void UpdateDrivingTime() {

			if (traveling == null) {
				return;
			}
		
			double myLat = await Singleton.sharedInstance().locationManager.getLatitude();
			double myLong = await Singleton.sharedInstance().locationManager.getLongitude();

			int minsForDrive = 0;

			Object results = await Singleton.sharedInstance().apiManager.getDistanceBetweenTwoPoint (myLat, myLong, traveling.lat, traveling.lon, "driving");

			if (results is MapElements) {
				MapElements mapElements = (MapElements)results;

				if (mapElements.duration != null) {
					needTimeLabel.Text = mapElements.duration.text;
					// The API value is in seconds, and integer division truncates, so 1830 seconds
					// becomes 30 minutes.
					int driveMins = mapElements.duration.value / 60; //mins

					int remindMins = 0;
					if(traveling.isArrival == 1)
					{
						remindMins = (int)Math.Round(duration.TotalMinutes - duration1.TotalMinutes - Singleton.sharedInstance().setting.arrivalTime);
					}
					else
					{
						remindMins = (int)Math.Round(duration.TotalMinutes - duration1.TotalMinutes - Singleton.sharedInstance().setting.departureTime);
                    }

					// The time before leaving is the buffered remainder minus the drive, e.g. 60 -
					// 30 = 30. The alarm is keyed by the numeric flight id.
					if (remindMins > driveMins) {
						minsForDrive = remindMins - driveMins;
						remindTimeLabel.Text = Functions.getTimeFormatByMins(minsForDrive);
						string message = this.GetMessageForNoification();
						DependencyService.Get<AlarmNotification>().setAlarm(int.Parse(traveling.flightId),minsForDrive,message);
 					}
					else
					{
                        this.warningLabel.Text = "YOU CAN'T ARRIVE WITHIN " + Functions.getTimeFormatByMins(remindMins);
                        remindTimeLabel.Text = "---";
						minsForDrive = 0;
					}

					// Gets 0 when the drive is too long, which empties the progress control and
					// lets OnTimer stop.
					UpdateProgressState(minsForDrive);
				}
			} else {
				needTimeLabel.Text = "---";
			}


		}

		private string GetMessageForNoification()
        {
			string goingStatus = string.Empty;
			DateTime dateTime = new DateTime();

			// Any nonzero isArrival counts as an arrival here. The estimated time is used unless
			// it is "---", as for the countdown.
			if (Convert.ToBoolean(this.traveling.isArrival))
			{
				goingStatus = "arrives";
				dateTime = DateTime.Parse(this.traveling.arrivalETime == "---" ? this.traveling.arrivalTime : this.traveling.arrivalETime);
			}
			else
			{
				goingStatus = "departs";
				dateTime = DateTime.Parse(this.traveling.departureETime == "---" ? this.traveling.departureTime : this.traveling.departureETime);
			}

			// "t" is the short time pattern of the current culture.
			return "Your flight " + goingStatus + " at " + dateTime.ToString("t") + " you should leave now";
		}

		bool OnTimer ()
		{
			if (isThread) {
				timerCounter++;
			
				// 120 ticks of 0.5 seconds make roughly one minute between countdown updates.
				if (timerCounter >= 120) {

					if (remindTimeLabel.Text == "---") {
						return false;
					}

					// The count is read back from the label text rather than kept in a field, then
					// lowered by one minute.
					int remindMins = Functions.getMinsByFormatedTime (remindTimeLabel.Text) - 1;

					if (remindMins > 0) {
						remindTimeLabel.Text = Functions.getTimeFormatByMins (remindMins);
					} else {
						remindTimeLabel.Text = "0";
						this.warningLabel.Text = "YOU HAVE MISSED LEAVING TIME.";
					}

					DateTime todayDate = DateTime.Now.ToLocalTime();
					if(traveling.isArrival == 1)
					{
					 	// Like initBody, the arrival branch measures from the departure time.
					 	string arrivalTime = traveling.departureETime == "---" ? traveling.departureTime : traveling.departureETime;
                        duration1 = todayDate.Subtract(DateTime.Parse(arrivalTime));
					}
					else
					{
                        duration1 = todayDate.Subtract(DateTime.Parse(traveling.trackedTime));
                    }

					// The drive time is refreshed only once the start point is in the past.
					if (duration1.TotalMinutes > 0) {
						UpdateDrivingTime ();
   					}

					timerCounter = 0;

					// An empty progress control ends the countdown and stops this timer.
					if(progressControl.CurValue <= 0)
					{
						isThread = false;
						return false;
					}

				}

				return true;
			}
			// Returning false stops Device.StartTimer; OnDisappearing relies on this by clearing
			// isThread.
			return false;

		}


		public void startLoader()
		{
			isLoaded = false;
			waitingTime = 0;
			// Ticks every 0.02 seconds, so the 6000-tick limit in OnLoader is about 120 seconds.
			Device.StartTimer(TimeSpan.FromSeconds(0.02),OnLoader);
		}

		public void stopLoader()
		{
			isLoaded = true;
		}

		public void UpdateProgressState (int remainingTime)
		{
			step = 1.0  / progressIndicatePeriod;

			// Caps the fill at 1 once remaining minutes exceed progressIndicatePeriod.
			if (step * remainingTime > 1) {
				progressControl.CurValue = 1;
				return;
			}

			progressControl.CurValue = step * remainingTime;
		}

		bool OnLoader()
		{
			if (!this.progressLayout.IsVisible) {
				this.progressLayout.IsVisible = true;
			}

			// The bar loops: once it passes 1 it restarts from 0.
			var temp = this.loadProgressControl.Progress + 0.01;
			if (temp > 1) {
				temp = 0;
			}
                
			waitingTime ++;

			// Past the limit the user is alerted and the loader hides itself, even though isLoaded
			// is still false.
			if (waitingTime > 6000) {
				Application.Current.MainPage.DisplayAlert("Warning","Please check your internet connection.","OK");
				this.progressLayout.IsVisible = false;
				return false;
			}

            this.loadProgressControl.Progress = temp;

			// Checked after the progress step, so one more increment is drawn before the loader
			// hides.
			if(isLoaded)
			{
				this.progressLayout.IsVisible = false;
				return false;
			}

			return true;
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			this.progressControl.isDisposed = false;

            // Reloads only after the previous load finished, so a load still in progress isn't
            // started a second time.
            if (isLoaded) {
				initBody ();
			}
		}
		protected override void OnDisappearing()
		{
            // Clearing isThread makes the next OnTimer tick return false, ending the countdown
            // timer.
            this.progressControl.isDisposed = true;
			isThread = false;

			base.OnDisappearing();
		}
	}
}
