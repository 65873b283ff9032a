/*
 * Hosts a flight search screen with three tabs (number, route, airport) above a body area that
 * shows one search view at a time, and a track button that starts tracking from that view. The
 * constructor wires the buttons and calls loadBody, which sets currentView from selectedTabIndex.
 * The track handler and OnAppearing both act on currentView. On appearing, the page also records
 * the top of the navigation stack in the shared singleton and refreshes a number search view.
 */
using System;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Plugin.Permissions.Abstractions;
using Plugin.Permissions;
using Acr.UserDialogs;
using System.Net.Http;

using Xamarin.Forms;

namespace FlightsTracker
{
    public partial class SearchPage : ContentPage
    {
        /// <summary>
        /// Chooses which view loadBody builds: 0 is number, 1 is route, 2 is airport; any other
        /// value leaves the body empty.
        /// </summary>
        private int selectedTabIndex = 0;
        /// <summary>
        /// Set by every loadBody call with index 0 to 2; the track button and OnAppearing act on
        /// it.
        /// </summary>
        private BaseContentView currentView;

        public SearchPage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);

            this.numberButton.Clicked += (object sender, EventArgs e) =>
            {
                // Setting the index and then rebuilding creates a new NumberView, so anything
                // entered in the old one is discarded.
                this.selectedTabIndex = 0;
                this.loadBody();
            };

            this.routeButton.Clicked += (object sender, EventArgs e) =>
            {
                this.DisplayAlert("Warning", "This feature is Coming Soon.", "OK");
            };

            this.airportButton.Clicked += (object sender, EventArgs e) =>
            {
                this.DisplayAlert("Warning", "This feature is Coming Soon.", "OK");
            };

            // The menu and home images share one recognizer, so a tap on either pops this page.
            TapGestureRecognizer menuClickGesture = new TapGestureRecognizer();
            menuClickGesture.Tapped += OnMenuButtonClicked;
            this.menuButton.GestureRecognizers.Add( menuClickGesture);
            this.homeButton.GestureRecognizers.Add(menuClickGesture);

            this.trackButton.Clicked += OnTrackButtonClicked;

            this.loadBody();
        }

        private void OnMenuButtonClicked(object sender, EventArgs e)
        {
            this.Navigation.PopAsync(true);
        }

        private void loadBody()
        {
            // Resets all three tab backgrounds so only the chosen tab is highlighted after the
            // switch below.
            this.numberLayout.BackgroundColor = Color.FromHex("#494481");

            this.routeLayout.BackgroundColor = Color.FromHex("#494481");

            this.airportLayout.BackgroundColor = Color.FromHex("#494481");

            // Clearing first keeps exactly one search view in the body.
            this.bodyLayout.Children.Clear();

            switch (this.selectedTabIndex) {
                case 0:
                    this.currentView = new NumberView();
                    this.bodyLayout.Children.Add(this.currentView);
                    this.numberLayout.BackgroundColor = Color.FromHex("#F4C911");
                    break;
                case 1:
                    this.currentView = new RouteView();
                    this.bodyLayout.Children.Add(this.currentView);
                    this.routeLayout.BackgroundColor = Color.FromHex("#F4C911");
                    break;
                case 2:
                    this.currentView = new AirportView();
                    this.bodyLayout.Children.Add(this.currentView);
                    this.airportLayout.BackgroundColor = Color.FromHex("#F4C911");
                    break;
            }
            
        }

        /// <summary>
        /// Animates the layout over 300 ms, keeping its size: with distance 100 it moves to y =
        /// -100 when shown, and back to y = 44 when hidden.
        /// </summary>
        public void searchLayoutVisible(StackLayout layout, bool isShow, int distance)
        {
            if (isShow)
            {
                var currentLayoutBounds = layout.Bounds;
                var bounds = new Rectangle(new Point(new Size(0, -distance)), currentLayoutBounds.Size);
                layout.LayoutTo(bounds, 300, Easing.Linear);
            } else {
                var currentLayoutBounds = layout.Bounds;
                var bounds = new Rectangle(new Point(new Size(0, 44)), currentLayoutBounds.Size);
                layout.LayoutTo(bounds, 300, Easing.Linear);
            }
        }

        private void OnTrackButtonClicked(object sender, EventArgs e)
        {
            // The search view records the flight before TrackedPage is pushed to show it.
            this.currentView.trackFlight();

            this.Navigation.PushAsync(new TrackedPage());
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The last entry in the navigation stack is the page now on top.
            Singleton.sharedInstance().currentPage = this.Navigation.NavigationStack[this.Navigation.NavigationStack.Count - 1];

            if (this.currentView is NumberView) {
                var flightSearchView = this.currentView as NumberView;
                flightSearchView.UpdateFlightSearch();
            }
        }
    }
}
