/*
 * Shows the user's tracked flights as a list and reloads them each time the page appears. loadBody
 * starts a timer-driven progress bar, waits for the shared singleton to update tracked flights,
 * fills the list from the database and then stops the bar. Tapping a row opens the travel page,
 * which first requires an in-app purchase. Unchecking a row's checkbox deletes that track and
 * cancels its alarm. OnLoader and the loader methods share isLoaded and waitingTime to decide when
 * the timer ends.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Acr.UserDialogs;
using Plugin.Geolocator;
using Plugin.Messaging;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FlightsTracker
{
    public partial class TrackedPage : ContentPage
    {
        ListView listView;
        /// <summary>
        /// Bound to the list and replaced with a new instance on every load, so the checkbox
        /// handlers remove items from whichever collection is current.
        /// </summary>
        ObservableCollection<ListDataModel> veggies;

        /// <summary>
        /// OnLoader reads isLoaded to stop the timer, and waitingTime counts its ticks toward the
        /// timeout.
        /// </summary>
        bool isLoaded = false;
        int waitingTime = 0;

        public TrackedPage()
        {
            InitializeComponent();

            // Initializing of List
            listView = new ListView
            {
                BackgroundColor = Color.FromHex("#fff"),
            };
            listView.RowHeight = 50;

            listView.ItemTapped += async (sender, e) => {
                
                IAppSettingsService settings = DependencyService.Get<IAppSettingsService>();

                // If the user buys the unlock here, the flag is set and saved, so the check below
                // lets this same tap go on to the travel page.
                if (!settings.IsTavelPageEnabled)
                {
                    bool isPurchase = await UserDialogs.Instance.ConfirmAsync("Sorry, this function locked. Do you want unlock it?", null, "Unlock", "Cancel");
                    if (isPurchase == true)
                    {
                        AOResult result = await Singleton.sharedInstance().BillingService.BuyProductAsync(Constants.InAppP_UnlockTravelPage);
                        if (result.IsSuccess)
                        {
                            settings.IsTavelPageEnabled = true;
                            await settings.SaveAsync();

                        }
                    }
                }

                if (settings.IsTavelPageEnabled)
                {
                    ListDataModel item = (ListDataModel)e.Item;

                    // Records the tapped flight as the active track before the travel page is
                    // pushed.
                    Singleton.sharedInstance().dbManager.SetActiveTrack(item.flightId);

                    await Navigation.PushAsync(new TravelPage());
                }
            };

            listView.ItemTemplate = new DataTemplate(() => {
                CustomCell cell = new CustomCell ();

                // Every row's checkbox starts checked, so unchecking it (isChecked becomes 0) is
                // how a row is deleted.
                CheckBox checkBox = (CheckBox)cell.getElement (5);

                checkBox.setCheck (1);
                checkBox.OnChecked += (sender, e) => {
                    ListDataModel buttonData = (ListDataModel)cell.BindingContext;
                    if (checkBox.isChecked == 0)
                    {
                        // flightId is stored as a string and parsed to an int for both the
                        // database delete and the alarm cancel.
                        Singleton.sharedInstance().dbManager.DeleteTrack(int.Parse(buttonData.flightId));
                        veggies.Remove(buttonData);
                        
                        DependencyService.Get<AlarmNotification>().cancelAlarm(int.Parse(buttonData.flightId));
                        listView.ItemsSource = veggies;
                        Singleton.sharedInstance().ReloadFlightInfo();
                    }
                };
                return cell;
            });

            listLayout.Children.Add (listView);

            //show ad banner
            if (DependencyService.Get<IAppSettingsService>().IsAdDisabled == false) {
                DependencyService.Get<IAdService> ().ShowAsync ();
            }
        }

        void OnToolbarItemClicked(object sender, EventArgs args)
        {
            Navigation.PopToRootAsync(true);
        }

        public void startLoader()
        {
            isLoaded = false;
            waitingTime = 0;

            // The timer fires every 0.02 s and keeps running while OnLoader returns true.
            Device.StartTimer(TimeSpan.FromSeconds(.02), OnLoader);
        }

        public void stopLoader()
        {
            isLoaded = true;
        }

        #region PUBLIC FUNCTION

        bool OnLoader()
        {
            if (!progressLayout.IsVisible) {
                progressLayout.IsVisible = true;
            }
            // The bar advances 0.01 per tick and wraps to 0 once it passes 1, so one sweep takes
            // about 100 ticks, or 2 s.
            double progress = progressControl.Progress + 0.01;

            if (progress > 1d) {
                progress = 0;
            }

            waitingTime++;

            // 6000 ticks at 0.02 s each is about 120 s. At that point the warning is shown and the
            // timer stops, whether or not loading has finished.
            if (waitingTime > 6000) {
                Application.Current.MainPage.DisplayAlert ("Warning", "Please check your internet connection.", "OK");

                progressLayout.IsVisible = false;

                return false;
            }

            progressControl.Progress = progress;

            if (isLoaded) {
                progressLayout.IsVisible = false;
            }

            // Once stopLoader sets isLoaded, this tick hides the bar and returns false, which ends
            // the timer.
            return !isLoaded;
        }

        async void loadBody()
        {
            startLoader();

            bool isSucced = await Singleton.sharedInstance ().updateTrackedFlights();

            // If the update fails, this empty collection is bound and the list shows no rows.
            veggies = new ObservableCollection<ListDataModel>();

            if (isSucced==true)
            {
                foreach (var data in Singleton.sharedInstance().dbManager.GetAllTracks())
                {
                    // Tracks without a flight number are left out of the list.
                    if (data.flightNumber != null)
                    {
                        // Tracks with isArrival set to 1 show their scheduled and estimated
                        // arrival times in the two display fields. All other tracks show their
                        // departure times there.
                        if (data.isArrival == 1)
                        {
                            data.departureTime = data.arrivalSTime;
                            data.arrivalTime = data.arrivalETime;
                        }
                        else
                        {
                            data.departureTime = data.departureSTime;
                            data.arrivalTime = data.departureETime;
                        }

                        veggies.Add(data);
                    }
                }
            }

            listView.ItemsSource = veggies;

            stopLoader();
        }

        void OnTravelButtonClicked(object sender, EventArgs e)
        {

            // Navigation is refused until the singleton holds a travelling flight.
            if (Singleton.sharedInstance().travelingFlightInfo == null)
            {
                this.DisplayAlert("Warning", "You didn't select a flight.", "OK");

                return;
            }

            Navigation.PushAsync(new TravelPage());
        }

        #endregion

        #region VIEW BINDER

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // loadBody is async void and not awaited, so the list reloads on every appearance
            // while this method returns at once.
            loadBody();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        #endregion
    }
}
