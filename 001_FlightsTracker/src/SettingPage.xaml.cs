/*
 * Lets the user choose how many minutes before a tracked flight's arrival or departure its alarm
 * fires, saves that choice through the shared singleton's database manager, and reschedules the
 * alarms of every tracked flight. It also handles in-app purchases: buying ad removal or restoring
 * purchases sets flags on IAppSettingsService, saves them, and hides the remove-ads button's
 * container. The constructor fills the pickers, attaches their handlers, and then shows the stored
 * values and wires the purchase buttons.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FlightsTracker
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingPage : ContentPage
    {
        public SettingPage()
        {
            InitializeComponent();

            // The pickers get their fixed list of minute strings here, because the handlers below
            // look up the chosen item by SelectedIndex in that list.
            initTrevalTimePicker();

            // PropertyChanged is raised for any property of the picker, not only SelectedIndex, so
            // this handler can run many times; the -1 check skips runs with no selection, and
            // every run with a selection saves the settings and reschedules all alarms.
            arrivalTimePicker.PropertyChanged += delegate
            {
                if (arrivalTimePicker.SelectedIndex != -1)
                {
                    var time = arrivalTimePicker.Items[arrivalTimePicker.SelectedIndex];
                    // Items only hold numbers built by initTrevalTimePicker, so parsing succeeds;
                    // choosing "45" stores 45 minutes.
                    Singleton.sharedInstance().setting.arrivalTime = Int32.Parse(time);
                    Singleton.sharedInstance().dbManager.SetSettings(Singleton.sharedInstance().setting);
                    arrivalTimeLabel.Text = time;

                    reSetAlarams();
                }
            };

            departureTimePicker.PropertyChanged += delegate
            {
                if (departureTimePicker.SelectedIndex != -1)
                {
                    var time = departureTimePicker.Items[departureTimePicker.SelectedIndex];
                    Singleton.sharedInstance().setting.departureTime = Int32.Parse(time);
                    Singleton.sharedInstance().dbManager.SetSettings(Singleton.sharedInstance().setting);
                    departureTimeLabel.Text = time;

                    reSetAlarams();
                }
            };

            initBody();
        }

        void initTrevalTimePicker()
        {
            arrivalTimePicker.Items.Clear();
            // Arrival offsets are 0, 15, 30, 45 and 60 minutes, five entries.
            for (var mins = 0; mins <= 60; mins+=15)
            {
                arrivalTimePicker.Items.Add(mins + "");
            }

            departureTimePicker.Items.Clear();
            // Departure offsets run from 30 to 180 minutes in steps of 30, six entries.
            for (var mins = 30; mins <= 180; mins += 30)
            {
                departureTimePicker.Items.Add(mins + "");
            }
        }

        void initBody()
        {
            // A stored value of zero is shown as an empty label rather than "0".
            if (Singleton.sharedInstance().setting.arrivalTime == 0)
            {
                arrivalTimeLabel.Text = "";
            }
            else
            {
                arrivalTimeLabel.Text = "" + Singleton.sharedInstance().setting.arrivalTime;
            }

            if (Singleton.sharedInstance().setting.departureTime == 0)
            {
                departureTimeLabel.Text = "";
            }
            else
            {
                departureTimeLabel.Text = "" + Singleton.sharedInstance().setting.departureTime;
            }

            // Button handlers are attached here, once per page instance, since the constructor is
            // the only caller.
            _removeAddsBtn.Clicked += OnRemoveAddsBtnClicked;
            UpdateRemoveAddsVisibility();

            _restorePurchases.Clicked += OnRestorePurchasesBtnClicked;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

        }


        async void OnRemoveAddsBtnClicked(object sender, EventArgs e)
        {
            var result = await Singleton.sharedInstance().BillingService.BuyProductAsync(Constants.InAppP_DisableAd);
            // Settings change only on a successful purchase; on failure the button stays as it
            // was.
            if (result.IsSuccess)
            {
                var settings = DependencyService.Get<IAppSettingsService>();
                settings.IsAdDisabled = true;

                await settings.SaveAsync();

                UpdateRemoveAddsVisibility();
            }
        }

        void UpdateRemoveAddsVisibility()
        {
            var settings = DependencyService.Get<IAppSettingsService>();

            // The button's parent view is hidden and disabled, not the button itself, so
            // everything in that container disappears together.
            var view = _removeAddsBtn.Parent as View;
            view.IsEnabled = !settings.IsAdDisabled;
            view.IsVisible = !settings.IsAdDisabled;
        }

        async void OnRestorePurchasesBtnClicked(object sender, EventArgs e)
        {
            // Both product ids are asked for; each one found in the result turns its flag on, and
            // flags are only ever set to true here, never cleared.
            var purchasesResult = await Singleton.sharedInstance().BillingService.RestorePurchasesAsync(new string[] { Constants.InAppP_DisableAd, Constants.InAppP_UnlockTravelPage });
            if (purchasesResult.IsSuccess)
            {
                var settings = DependencyService.Get<IAppSettingsService>();

                if (purchasesResult.Result.Any(x => x.Id == Constants.InAppP_DisableAd))
                {
                    settings.IsAdDisabled = true;
                }

                if (purchasesResult.Result.Any(x => x.Id == Constants.InAppP_UnlockTravelPage))
                {
                    settings.IsTavelPageEnabled = true;
                }

                await settings.SaveAsync();

                // Only the ad-removal view is refreshed here; the travel page flag is just saved.
                UpdateRemoveAddsVisibility();
            }
        }

        void reSetAlarams()
        {
            var listOfData = Singleton.sharedInstance().dbManager.GetAllTracks();
            foreach (var one in listOfData)
            {
                // The old alarm is cancelled by the numeric flight id, the same id used when
                // setting the new one below.
                DependencyService.Get<AlarmNotification>().cancelAlarm(Int32.Parse(one.flightId));

                // Arrival flights use the arrival offset and departure flights use the departure
                // offset, and the alarm is set again with it; an empty time leaves that flight
                // without an alarm.
                if (one.isArrival == 1)
                {
                    if ((one.arrivalTime != null) && (one.arrivalTime != ""))
                    {
                        // The flight time and the chosen offset in minutes are passed to
                        // Functions.getAfterMins, and its result goes to setAlarm as the firing
                        // time.
                        var fireMins = Functions.getAfterMins(DateTime.Parse(one.arrivalTime), Singleton.sharedInstance().setting.arrivalTime);
                        DependencyService.Get<AlarmNotification>().setAlarm(Int32.Parse(one.flightId), fireMins, GetMessageForNoification(one));
                    }
                }
                else
                {
                    if ((one.departureTime != null) && (one.departureTime != ""))
                    {
                        var fireMins = Functions.getAfterMins(DateTime.Parse(one.departureTime), Singleton.sharedInstance().setting.departureTime);
                        DependencyService.Get<AlarmNotification>().setAlarm(Int32.Parse(one.flightId), fireMins, GetMessageForNoification(one));
                    }
                }

                var subtractedTime = DateTime.TryParse(one.departureTime, out DateTime departureTime) ? departureTime.Subtract(DateTime.Now) : TimeSpan.Zero;
            }
        }

        string GetMessageForNoification(ListDataModel trackedFlightsInfo)
        {
            var str_arr = string.Empty;
            var time = DateTime.MinValue;

            // Convert.ToBoolean treats any nonzero int as true, so here every nonzero isArrival
            // counts as arrival, while reSetAlarams tests for exactly 1.
            if (Convert.ToBoolean(trackedFlightsInfo.isArrival))
            {
                str_arr = "arrives";
                time = DateTime.Parse(trackedFlightsInfo.arrivalTime);
            }
            else
            {
                str_arr = "departs";
                time = DateTime.Parse(trackedFlightsInfo.departureTime);
            }

            // "t" is the short time pattern of the current culture, giving for example "Your
            // flight departs at 3:45 PM you should leave now".
            return "Your flight " + str_arr + " at " + time.ToString("t") + " you should leave now";
        }
    }
}
