/*
 * Shows the flight tracked in the Singleton and counts down the minutes until the user should
 * leave for the airport. OnAppearing works out the minutes left before landing or departure, minus
 * a buffer from the settings. UpdateDrivingTime then subtracts the driving time from the current
 * location, sets an alarm and fills the progress control. A 500 ms timer, gated by isThread and a
 * generation number, lowers the countdown once a minute and fetches the driving time again.
 * OnDisappearing clears isThread so the timer stops, and the shared fields duration and duration1
 * must be set by OnAppearing before UpdateDrivingTime uses them.
 */
using Rg.Plugins.Popup.Extensions;
using System;
using System.Linq;
using Xamarin.Forms;

namespace FlightsTracker
{
	public partial class HomePage : ContentPage
	{
		/// <summary>
		/// Used twice: the timer acts every 120 ticks of 500 ms, which is once a minute, and the
		/// progress bar is full at 120 remaining minutes.
		/// </summary>
		private int progressIndicatePeriod = 120;
		private double step;
		private Label label;
		private ListDataModel traveling;
		/// <summary>
		/// While false, OnTimer returns false and the running timer stops.
		/// </summary>
		private bool isThread = false;
		private int timerCounter = 0;
		private int timerGeneration = 0;
		/// <summary>
		/// duration is the whole span the countdown covers (tracking to departure, or takeoff to
		/// landing), and duration1 is how much of it has passed, so their difference is the minutes
		/// still to go.
		/// </summary>
		private TimeSpan duration, duration1;
		public HomePage ()
		{
			InitializeComponent ();
			progressControl.isDisposed = false;
			NavigationPage.SetHasNavigationBar (this, false);
			TapGestureRecognizer gesture = new TapGestureRecognizer ();
			gesture.Tapped += OnMenuButtonClicked;
			menuButton.GestureRecognizers.Add (gesture);
			calcDrivingTimeButton.Clicked += (object sender, EventArgs e) => {
				UpdateDrivingTime ();
			};
			trackButton.Clicked += (object sender, EventArgs e) => {
				Application.Current.MainPage.Navigation.PushAsync ( new SearchPage ());
			};
		}
		bool OnTimer(){
			if(isThread){
				timerCounter++;
				if(timerCounter >= progressIndicatePeriod){
					// "---" means no countdown is shown, so the timer ends here.
					if(remindTimeLabel.Text == "---"){
						return false;
					}
					// The countdown is kept only in the label text, so it is read back from the
					// label and lowered by one minute.
					int remindTime = Functions.getMinsByFormatedTime (remindTimeLabel.Text) - 1;
					if (remindTime > 0) {
						remindTimeLabel.Text = Functions.getTimeFormatByMins (remindTime);
					} else {
						remindTimeLabel.Text = "0";
						warningLabel.Text = "YOU HAVE MISSED LEAVING TIME.";
					}
					DateTime now = DateTime.Now.ToLocalTime ();
					// duration1 is counted as OnAppearing does: since departure for an arrival,
					// since tracking otherwise. Once that time has passed, the driving time is
					// fetched again, so the countdown keeps the current traffic and location.
					if (traveling.isArrival == 1) {
						duration1 = now.Subtract (DateTime.Parse (traveling.departureETime == "---" ? traveling.departureTime : traveling.departureETime));
					} else {
						duration1 = now.Subtract (DateTime.Parse (traveling.trackedTime));
					}
					if (duration1.TotalMinutes > 0) {
						UpdateDrivingTime ();		
					}
					// Resets the counter so the next update is another 120 ticks away.
					timerCounter = 0;
					// UpdateProgressState sets CurValue, but UpdateDrivingTime is async, so the
					// value read here may still come from the previous fetch.
					if (progressControl.CurValue <= 0) {
						isThread = false;
						return false;
					}
				}
				return true;
			}else{
				return false;
			}
		}
		void OnMenuButtonClicked(object sender, EventArgs e){
			Navigation.PushPopupAsync (new MenuView ());
		}
		protected override void OnAppearing ()
		{
			base.OnAppearing ();
			progressControl.isDisposed = false;
			Singleton.sharedInstance ().currentPage = Navigation.NavigationStack.FirstOrDefault ();
			if (Singleton.sharedInstance ().travelingFlightInfo != null) {
				traveling = Singleton.sharedInstance ().travelingFlightInfo;
				flightNumberLabel.Text = traveling.flightNumber;
				airlineLabel.Text = traveling.airlineName;
				DateTime now = DateTime.Now.ToLocalTime ();
				if (traveling.isArrival == 1) {
					string arrivalTimeString = traveling.arrivalETime == "---" ? traveling.arrivalTime : traveling.arrivalETime;
					string departureTimeString = traveling.departureETime == "---" ? traveling.departureTime : traveling.departureETime;
					// For an arrival the estimated times are used unless they are "---", so
					// duration is the flight time and duration1 is the time since takeoff.
					duration = DateTime.Parse (arrivalTimeString).Subtract (DateTime.Parse (departureTimeString));
					duration1 = now.Subtract (DateTime.Parse (departureTimeString));
					statusTimeLabel.Text = "Lands at";
					string arriveTimeString = Functions.getTimeFormatByString (arrivalTimeString);
					arrivalTimeLabel.Text = arriveTimeString;
					arrivalDateLabel.Text = Functions.getDateFormatByDateString (arrivalTimeString);;
				} else {
					string departureTimeString = traveling.departureETime == "---" ? traveling.departureTime : traveling.departureETime;
					// For example, tracked at 10:00, leaving at 13:00 and now 10:30 gives a
					// duration of 180 and a duration1 of 30.
					duration = DateTime.Parse (departureTimeString).Subtract (DateTime.Parse (traveling.trackedTime));
					duration1 = now.Subtract (DateTime.Parse (traveling.trackedTime));
					statusTimeLabel.Text = "Leaves at";
					string departTimeString = Functions.getTimeFormatByString (departureTimeString);
					arrivalTimeLabel.Text = departTimeString;
					arrivalDateLabel.Text = Functions.getDateFormatByDateString (departureTimeString);;
				}
				// A negative difference means the event time has passed, so the flight status is
				// shown instead of a countdown.
				if (Math.Round (duration.TotalMinutes - duration1.TotalMinutes) < 0) {
					remindTimeLabel.Text = "---";
					if (traveling.status == "Active" || traveling.status == "In Flight") {
						timeUnitLabel.Text = "Delayed";
					} else {
						timeUnitLabel.Text = traveling.status;
					}
				} else {
					int remainingMins = 0;
					if (traveling.isArrival == 1) {
						remainingMins = (int)Math.Round (duration.TotalMinutes - duration1.TotalMinutes - Singleton.sharedInstance ().setting.arrivalTime);
					} else {
						// Subtracts the buffer minutes from the settings; in the example above,
						// 180 − 30 − 90 = 60.
						remainingMins = (int)Math.Round (duration.TotalMinutes - duration1.TotalMinutes - Singleton.sharedInstance ().setting.departureTime);
					}
					if (remainingMins < 0) {
						remindTimeLabel.Text = "0";
						warningLabel.Text = "YOU HAVE MISSED LEAVING TIME.";
					} else {
						remindTimeLabel.Text = Functions.getTimeFormatByMins (remainingMins);
					}
					// Departures always start the timer, but arrivals only while the flight is in
					// the air. Each appearance starts another timer, and the one of an earlier
					// appearance stops on its next tick.
					if (traveling.status == "Active" || traveling.status == "In Flight" || traveling.status == "En Route" || traveling.isArrival != 1) {
						var generation = ++timerGeneration;
						Device.StartTimer (new TimeSpan (0, 0, 0, 0, 500), () => generation == timerGeneration && OnTimer ());
						isThread = true;
					}
				}
				// Called after the labels are set, so once it completes, its driving-time result
				// replaces the countdown shown above.
				UpdateDrivingTime ();
				// Removes the "No Flights Tracked" placeholder left by an earlier appearance.
				if (label != null) {
					bodyLayout.Children.Remove (label);
					label = null;
				}
				bodyGrid.IsVisible = true;
			} else {
				SetNoFlightsTracked ();
			}
		}
		void SetNoFlightsTracked(){
			bodyGrid.IsVisible = false;
			// The null check keeps repeated calls from adding a second placeholder.
			if (label == null) {
				label = new Label (){ VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, FontSize = 30, FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center, Text = "No Flights Tracked"};
				bodyLayout.Children.Add (label);
			}
		}
		/// <summary>
		/// Reads traveling, duration and duration1, so OnAppearing must set them first. Because the
		/// method is async void, callers don't wait for it and don't receive its exceptions.
		/// </summary>
		async void UpdateDrivingTime(){
			double myLon = await Singleton.sharedInstance ().locationManager.getLongitude ();
			double myLat = await Singleton.sharedInstance ().locationManager.getLatitude ();
			object drivingTime = await Singleton.sharedInstance ().apiManager.getDistanceBetweenTwoPoint (myLat,myLon, traveling.lat, traveling.lon, "driving");
			int remainingMins = 0;
			if (drivingTime is MapElements) {
				MapElements mapElements = (MapElements)drivingTime;
				if (mapElements.duration != null) {
					needTimeLabel.Text = mapElements.duration.text;
					// duration.value is divided by 60 with integer division to give whole minutes;
					// for example, 1800 becomes 30.
					int minsFromTimeZone = mapElements.duration.value / 60;
					if (traveling.isArrival == 1) {
						remainingMins = (int)Math.Round (duration.TotalMinutes - duration1.TotalMinutes - Singleton.sharedInstance ().setting.arrivalTime);
					} else {
						remainingMins = (int)Math.Round (duration.TotalMinutes - duration1.TotalMinutes - Singleton.sharedInstance ().setting.departureTime);
					}
					// With 60 minutes left and a 30-minute drive, the countdown becomes 30 and the
					// alarm is set 30 minutes ahead under the flight id. A drive of 60 minutes or
					// more shows the late warning and sets progress to 0 instead.
					if (remainingMins > minsFromTimeZone) {
						remainingMins = remainingMins - minsFromTimeZone;
						remindTimeLabel.Text = Functions.getTimeFormatByMins (remainingMins);
						string message = GetMessageForNoification ();
						DependencyService.Get<AlarmNotification> ().setAlarm (Int32.Parse (traveling.flightId), remainingMins, message);
					} else {
						warningLabel.Text = "YOU'RE RUNNING LATE!!";
						remindTimeLabel.Text = "---";
						remainingMins = 0;
					}
					UpdateProgressState (remainingMins);
				}
			} else {
				needTimeLabel.Text = "---";
			}
		}
		string GetMessageForNoification(){
			string message = string.Empty;
			DateTime timeWillShow = new DateTime ();
			// Any nonzero isArrival counts as an arrival. The message uses the scheduled time, not
			// the estimated one, in short time format.
			if (Convert.ToBoolean (traveling.isArrival)) {
				message = "arrives";
				timeWillShow = DateTime.Parse (traveling.arrivalTime);
			} else {
				message = "departs";
				timeWillShow = DateTime.Parse (traveling.departureTime);
			}
			return "Your flight " + message + " at " + timeWillShow.ToString ("t") + " you should leave now";
		}
		public void UpdateProgressState(int remainingTime){
			// CurValue is the remaining minutes divided by 120, capped at 1; for example, 60
			// minutes gives 0.5 and 200 gives 1.
			step = 1.0 / progressIndicatePeriod;
			if (step * remainingTime > 1) {
				progressControl.CurValue = 1;
			} else {
				progressControl.CurValue = step * remainingTime;
			}
		}
		protected override void OnDisappearing ()
		{
			progressControl.isDisposed = true;
			// The timer sees this flag and stops on its next tick.
			isThread = false;
			base.OnDisappearing ();
		}
	}
}
