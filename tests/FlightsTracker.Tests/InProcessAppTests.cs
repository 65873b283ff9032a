using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AndroidHost;
using FlightsTracker.Enum;
using FlightsTracker.Models;
using FlightsTracker.Services;
using Xamarin.InAppBilling;
using Xunit;
using static FlightsTracker.Tests.FlightServerFixture;

namespace FlightsTracker.Tests
{
    /// <summary>
    /// The app started in this process as the start does (once: Android starts one app a
    /// process), for what a test must reach inside it: the store set to paid by the test, and the
    /// services the app's container joins, against the flight server stand-in.
    /// </summary>
    [Collection("app")]
    public class InProcessAppTests
    {
        /// <summary>
        /// Static because xUnit builds a new instance of the class for each test, and the app must
        /// start only once per process.
        /// </summary>
        static TextScreen _screen;

        public InProcessAppTests(FlightServerFixture app)
        {
            if (_screen == null)
            {
                // Set before Program.Start so the app started here gets its own empty data folder.
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", NewDataFolder());
                // Program.Start may replace this thread's synchronization context. Putting the
                // saved one back keeps the test's own awaits on xUnit's context.
                var context = SynchronizationContext.Current;
                _screen = Program.Start();
                SynchronizationContext.SetSynchronizationContext(context);
            }
        }

        static T Resolve<T>() => FlightsTracker.App.Resolve<T>();

        [Fact]
        public async Task AStoreThatAnswersPaidTurnsTheAdsOffAndRestoreFindsThePurchase()
        {
            // Must come before the purchase so the store answers paid when Unlock is tapped.
            BillingHandler.SetPaidForTest(Constants.InAppP_DisableAd);
            _screen.Run("tap Settings");
            _screen.Run("tap Preferences");
            // Turning the switch on opens the purchase popup rather than turning ads off directly.
            Assert.Contains("InAppPurchasePopUpView", _screen.Run("toggle Disable ads"));
            var preferences = _screen.Run("tap Unlock");

            Assert.Contains("==== PreferencesView ====", preferences);
            Assert.DoesNotContain("Disable ads", preferences);
            Assert.True(Resolve<IAppSettingsService>().IsAdDisabled);
            var restored = await Resolve<IInAppBillingService>().RestorePurchasesAsync(new[] { Constants.InAppP_DisableAd });
            Assert.Contains(restored.Result, p => p.Id == Constants.InAppP_DisableAd);
            // The screen is shared, so the test leaves Preferences for the next test.
            _screen.Run("tap arrow_back");
        }

        [Fact]
        public async Task TheTrackStoreRefusesAFourthFlight()
        {
            var tracks = Resolve<ITrackService>();
            // Tracks left by earlier tests in this shared app would fill the store, so it is
            // emptied first and again at the end.
            await tracks.DeleteAllTracksAsync<FlightStatusResponse>();
            for (var i = 1; i <= 3; i++)
            {
                Assert.Equal(EAddingTrackStatus.Success, await tracks.AddTrackAsync(i.ToString(), new FlightStatusResponse()));
            }

            // The fourth add is refused with MaxThree and stores nothing, so the count stays at 3.
            Assert.Equal(EAddingTrackStatus.MaxThree, await tracks.AddTrackAsync("4", new FlightStatusResponse()));
            Assert.Equal(3, (await tracks.GetAllTracksAsync<FlightStatusResponse>()).Count());
            await tracks.DeleteAllTracksAsync<FlightStatusResponse>();
        }

        [Fact]
        public async Task FlightStatsFindsAFlightByNumberOrCodeshareOnItsDateAndReportsAnUnknownOne()
        {
            var date = DateTime.UtcNow.AddDays(1);
            var flights = Resolve<IFlightsService>();
            // The expected departure comes from the timetable entry for AA1 leaving JFK, placed on
            // tomorrow's date.
            var expected = Timetable.On(Timetable.Flights.First(f => f.Ident == "AA1" && f.Origin == "JFK"), date.Date);

            var found = await flights.GetFlightStatsByDepartureDateAsync("AA", 1, date.Year, date.Month, date.Day);
            var track = found.Result.FlightStatuses.Single();
            Assert.Equal("AA1", track.flightNumber);
            Assert.Equal(expected.FlightId.ToString(), track.flightId);
            Assert.Equal(expected.DepartureUtc.ToString("yyyy-MM-ddTHH:mm:ss.fff"), track.departureDate.dateLocal);
            Assert.Equal("America/Los_Angeles", track.ArrivalAirport.timeZoneRegionName);

            // A codeshare number is found and reported under that number, BA6401, not the
            // operating one.
            var codeshare = await flights.GetFlightStatsByDepartureDateAsync("BA", 6401, date.Year, date.Month, date.Day);
            Assert.Equal("BA6401", codeshare.Result.FlightStatuses.Single().flightNumber);
            // An unknown number shows up as IsSuccess false rather than as an exception.
            Assert.False((await flights.GetFlightStatsByDepartureDateAsync("AA", 999, date.Year, date.Month, date.Day)).IsSuccess);

            // Looks up the same flight through the older singleton API manager, by the flightId
            // the newer service returned.
            var byId = (FlightStatus)await Singleton.sharedInstance().apiManager.getFlightStatusByID(track.flightId);
            Assert.Equal("AA", byId.tracks[0].carrierFsCode);
            Assert.Equal("S", byId.tracks[0].status);
        }

        [Fact]
        public async Task FlightAwareListsOnlyTheRoutesOrTheAirportWindowsFlights()
        {
            var day = DateTime.UtcNow.Date.AddDays(1);
            var flights = Resolve<IFlightsService>();

            var route = (await flights.GetRouteStatusByDepartureDateAsync("JFK", "SFO", null, day)).Result.FlightStatuses;
            // Both sides are sorted, so the order the service lists the flights in does not
            // matter.
            Assert.Equal(new[] { "B6415", "UA1917", "LH7601" }.OrderBy(x => x), route.Select(t => t.flightNumber).OrderBy(x => x));
            Assert.All(route, t => Assert.Equal(("JFK", "SFO"), (t.departureAirportFsCode, t.arrivalAirportFsCode)));

            // Asks for a 180 minute window around 18:00 tomorrow. Every departure must then lie
            // between 15:00 and 21:00.
            var picked = day.AddHours(18);
            var airport = (await flights.GetAirportStatusByDepartureDateAsync("JFK", null, picked, 180)).Result.FlightStatuses;
            Assert.NotEmpty(airport);
            Assert.All(airport, t =>
            {
                Assert.Equal("JFK", t.departureAirportFsCode);
                Assert.InRange(DateTime.Parse(t.departureDate.dateLocal), picked.AddHours(-3), picked.AddHours(3));
            });
            var arrivals = (await flights.GetAirportStatusByArrivalDateAsync("LHR", null, day.AddHours(23), 180)).Result.FlightStatuses;
            Assert.NotEmpty(arrivals);
            Assert.All(arrivals, t => Assert.Equal("LHR", t.arrivalAirportFsCode));
        }

        [Fact]
        public void ARefreshWithAPositionRestartsTheMinuteCountdownAfterOneWithout()
        {
            // "none" holds only while the flight is searched, tracked and opened. The finally
            // clears it so the Refresh that follows finds a position.
            Environment.SetEnvironmentVariable("GPS_POSITION", "none");
            try
            {
                foreach (var command in SearchNumber("AA", "1", Tomorrow).Concat(new[] { "tap Track flight", "tap Flights", "tap AA1" }))
                {
                    _screen.Run(command);
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("GPS_POSITION", null);
            }
            _screen.Run("tap Refresh");
            _screen.Run("answer close");

            // Exactly one line may contain "Leave in", or Single throws.
            string LeaveIn(string screen) => screen.Split('\n').Single(l => l.Contains("Leave in"));
            var before = LeaveIn(_screen.Run("wait 1"));
            // The 61-second wait crosses at least one minute boundary, so a running countdown must
            // show a different value.
            var after = LeaveIn(_screen.Run("wait 61"));
            _screen.Run("tap Untrack");

            Assert.NotEqual(before, after);
        }

        [Theory]
        [InlineData(typeof(HomePage))]
        [InlineData(typeof(SearchPage))]
        [InlineData(typeof(TrackedPage))]
        [InlineData(typeof(TravelPage))]
        [InlineData(typeof(SettingPage))]
        [InlineData(typeof(HelpPage))]
        [InlineData(typeof(ContactUs))]
        [InlineData(typeof(MenuView))]
        [InlineData(typeof(NumberView))]
        [InlineData(typeof(RouteView))]
        [InlineData(typeof(AirportView))]
        [InlineData(typeof(CustomCell))]
        public void TheOlderPagesXamlLoads(Type page)
        {
            // These pages are joined to nothing; some fail after their XAML has loaded, on
            // services the app never registers with DependencyService.
            Exception error = null;
            // Pages are built on the main looper and Settle lets the posted work run. Activator
            // wraps a constructor's exception in a TargetInvocationException, hence the
            // InnerException checked below.
            Android.OS.Looper.MainLooper.Post(() => error = Record.Exception(() => Activator.CreateInstance(page)));
            _screen.Settle();

            // Passes when nothing failed, or when the failure came after InitializeComponent had
            // finished.
            Assert.DoesNotContain("InitializeComponent", error?.InnerException?.StackTrace ?? "");
        }

        [Fact]
        public async Task TheDistanceMatrixDrivesTheDistanceBetweenTwoCoordinates()
        {
            var result = await Resolve<IDistanceService>().GetDistanceBetweenTwoPointAsync(40.6413, -73.7781, 33.9416, -118.4085);

            var element = result.Result.Rows[0].Elements[0];
            Assert.InRange(element.Distance.Value, 3_960_000, 3_990_000);
            // At 60 km/h the seconds are metres × 3.6 / 60. For example, 3,975,000 m gives 238,500
            // s, allowed ±1.
            Assert.InRange(element.Duration.Value, element.Distance.Value * 3.6 / 60 - 1, element.Distance.Value * 3.6 / 60 + 1);

            // The older APIManager path, on a phone whose culture writes a decimal comma.
            var culture = CultureInfo.CurrentCulture;
            // German culture writes 40,6413, so any coordinate text formatted with the current
            // culture would change.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var old = await Singleton.sharedInstance().apiManager.getDistanceBetweenTwoPoint(40.6413, -73.7781, 33.9416, -118.4085);
                // The older path must report the same metres as the distance service.
                Assert.Equal(element.Distance.Value, Assert.IsType<MapElements>(old).distance.value);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
