/*
 * End-to-end tests that drive the app through the shared fixture with scripted commands and check
 * the text of the screens it prints. Most tests split the output on "\n> " and read chunks counted
 * back from the end, where, going by the asserts, ^2 is the screen left by the last command, ^3
 * the one before it, and so on. Tests that must see state carried between runs pass the same data
 * folder to two RunApp calls.
 */
using System;
using System.Globalization;
using System.Linq;
using Xunit;
using static FlightsTracker.Tests.FlightServerFixture;

namespace FlightsTracker.Tests
{
    /// <summary>The tracked-flights tab, flight details, alarms and sharing, from the start.</summary>
    [Collection("app")]
    public class TrackedFlightsTests
    {
        /// <summary>
        /// One fixture is shared by every test in the "app" collection, so all tests run against
        /// the same flight server.
        /// </summary>
        readonly FlightServerFixture _app;

        public TrackedFlightsTests(FlightServerFixture app)
        {
            _app = app;
        }

        /// <summary>
        /// Builds the fixture's search-by-number commands, then tracks the result, switches to the
        /// Flights tab and opens its row, so "AA", "1" ends with "tap AA1".
        /// </summary>
        static string[] TrackAndOpen(string airline, string number, string date)
        {
            return SearchNumber(airline, number, date).Concat(new[] { "tap Track flight", "tap Flights", "tap " + airline + number }).ToArray();
        }

        [Fact]
        public void TheStartShowsTheTabsAndAnEmptyTrackedList()
        {
            var screen = _app.RunApp(null);

            Assert.Contains("tabs: [Flights]  Search  Settings", screen);
            Assert.Contains("Tracked flights: 0", screen);
            Assert.Contains("(image illustration_no_flights_tracked)", screen);
        }

        [Fact]
        public void DetailsShowTimesInEachAirportsZoneAndGatesAndBackReturns()
        {
            var output = _app.RunApp(null, TrackAndOpen("AA", "1", Tomorrow).Concat(new[] { "tap arrow_back" }).ToArray());
            // screens[^4] is the list after "tap Flights", ^3 the details after "tap AA1", and ^2
            // the list again after "tap arrow_back".
            var screens = output.Split("\n> ");

            Assert.Contains("row: Flight number | AA1 | John F. Kennedy International Airport", screens[^4]);
            Assert.Contains("8:00 AM | - | 11:20 AM", screens[^4]);
            var details = screens[^3];
            Assert.Contains("==== FlightInfoView ====", details);
            // The details page keeps its own status bar: the main page leaving the screen runs
            // its disappearing handler, not its appearing one.
            Assert.Contains("status bar: light", details);
            Assert.Contains("Scheduled", details);
            Assert.Contains("STD 8:00 AM", details);
            Assert.Contains("STA 11:20 AM", details);
            Assert.Contains("Gate B22", details);
            Assert.Contains("Gate 41A", details);
            Assert.Contains("Time to leave for the departure", details);
            Assert.Contains("[alarm] 2", details);
            Assert.Contains("Tracked flights: 1", screens[^2]);
        }

        [Fact]
        public void SwitchingToArrivalRecomputesTheTimeToLeaveAndEverySecondRefreshShowsAnAd()
        {
            var screens = _app.RunApp(null, TrackAndOpen("AA", "1", Tomorrow).Concat(new[] { "tap ARRIVAL", "answer close", "tap Refresh" }).ToArray()).Split("\n> ");

            // ^5 is the details page as first opened, with no ad. ^4 follows "tap ARRIVAL", whose
            // refresh is the second one and so shows the ad. ^3 follows "answer close", and ^2
            // follows "tap Refresh", which is the third refresh and shows none.
            Assert.DoesNotContain("[video ad]", screens[^5]);
            Assert.Contains("Driving 21", screens[^5]);
            Assert.Contains("Time to leave for the arrival", screens[^4]);
            Assert.Contains("Driving 65h", screens[^4]);
            Assert.Contains("[video ad]", screens[^4]);
            Assert.DoesNotContain("[video ad]", screens[^2]);
        }

        [Fact]
        public void AFlightFoundByRouteTakesItsDetailsFromFlightAware()
        {
            var screen = LastScreen(_app.RunApp(null, "tap Search", "tap Route", "type From = JFK", "type To = LAX", "done",
                "tap B623", "tap Track flight", "tap Flights", "tap B623"));

            Assert.Contains("STD 2:30 PM", screen);
            Assert.Contains("ETA 6:05 PM", screen);
            Assert.Contains("Gate C5", screen);
            Assert.Contains("Gate 35", screen);
        }

        [Fact]
        public void AFlightTrackedForItsArrivalOpensWithArrivalSelected()
        {
            // ARRIVAL is chosen on the search page before the date and number, so the tracked
            // flight is stored on its arrival side.
            var commands = new[] { "tap Search", "tap ARRIVAL", "pick (date = " + Tomorrow, "type Airline = AA", "type Flight number = 1", "done", "tap Track flight", "tap Flights", "tap AA1" };
            var screen = LastScreen(_app.RunApp(null, commands));

            Assert.Contains("(image plane_arrival_active)", screen);
            Assert.Contains("Time to leave for the arrival", screen);
        }

        [Fact]
        public void UntrackRemovesTheFlightAndCancelsItsAlarm()
        {
            var screen = LastScreen(_app.RunApp(null, TrackAndOpen("AA", "1", Tomorrow).Concat(new[] { "tap Untrack" }).ToArray()));

            Assert.Contains("Tracked flights: 0", screen);
            Assert.Contains("cancelled", screen);
            Assert.Contains("[toast] Flight number AA1: The flight is no longer tracked.", screen);
        }

        [Fact]
        public void TheAlarmFiresWhenItIsTimeToLeaveAndShowsAgainOnResume()
        {
            // The phone is placed south of the airport so that the drive there leaves 45 seconds
            // before the time to leave (an hour before departure, the default).
            var flight = Timetable.Flights.First(f => f.Ident == "AA1" && f.Origin == "JFK");
            var departure = Timetable.On(flight, DateTime.ParseExact(Tomorrow, "yyyy-MM-dd", CultureInfo.InvariantCulture)).DepartureUtc;
            var driving = departure - DateTime.UtcNow - TimeSpan.FromMinutes(60) - TimeSpan.FromSeconds(45);
            // Moves the phone south by the distance covered at 60 km/h (60 / 3.6 m/s) over the
            // driving time, at 111194.93 metres per degree of latitude. A one-hour drive is 3600 ×
            // 16.667 = 60000 m, or about 0.54°, giving about 40.10.
            var latitude = 40.6413 - driving.TotalSeconds * (60 / 3.6) / 111194.93;
            // The invariant culture keeps '.' as the decimal point, so the comma only separates
            // latitude from longitude.
            var gps = latitude.ToString(CultureInfo.InvariantCulture) + ",-73.7781";

            var output = _app.RunAppAt(gps, null, TrackAndOpen("AA", "1", Tomorrow).Concat(new[] { "background" }).ToArray());

            Assert.Contains("[notification] Your flight departs at 8:00 AM. \nIt is time to leave for the airport. (sound: Glass)", output);
            Assert.Contains("[alert] Your flight departs at 8:00 AM", LastScreen(output));
        }

        [Fact]
        public void TheMinuteRefreshUpdatesTheStatusOfAFlightInTheAir()
        {
            var now = DateTime.UtcNow;
            // The flight departed more than a minute ago and lands more than ten minutes from now,
            // so it stays in the air through the 62-second wait. First throws if no such flight is
            // in the last 20 hours.
            var flying = Timetable.Between(now.AddHours(-20), now)
                .First(o => o.DepartureUtc < now.AddMinutes(-1) && o.ArrivalUtc > now.AddMinutes(10));
            var commands = SearchNumber(flying.Flight.Airline, flying.Flight.Number, flying.LocalDate.ToString("yyyy-MM-dd"))
                .Concat(new[] { "tap Track flight", "tap Flights", "wait 62", "tap Search", "tap Flights" }).ToArray();
            var screens = _app.RunApp(null, commands).Split("\n> ");

            // ^5 is the list right after tracking, and ^2 is the list redrawn by leaving and
            // returning to the tab after the wait.
            Assert.Contains("| Active |", screens[^5]);
            Assert.Contains("| En Route |", screens[^2]);
        }

        [Fact]
        public void AFlightThatLandedMoreThanThreeHoursAgoOffersSharingUntilItIsDone()
        {
            // A fresh folder lets the second run below see only what this test's first run saved.
            var data = NewDataFolder();
            var landed = DateTime.UtcNow.AddDays(-2).ToString("yyyy-MM-dd");
            var screens = _app.RunApp(data, SearchNumber("AA", "1", landed)
                .Concat(new[] { "tap Track flight", "tap Flights", "tap Share to Facebook", "answer cancel", "tap Share to Facebook", "answer share" }).ToArray()).Split("\n> ");

            // ^6 is the sharing page shown on opening Flights, and ^5 and ^4 are the first share
            // and its cancel. ^3 is the second share, and ^2 is the Flights tab once sharing is
            // accepted.
            Assert.Contains("==== SharingView ====", screens[^6]);
            Assert.Contains("[share]", screens[^5]);
            Assert.Contains("[share]", screens[^3]);
            Assert.Contains("==== Flights ====", screens[^2]);
            // A second run on the same folder no longer offers sharing, so the finished share was
            // saved.
            Assert.DoesNotContain("SharingView", _app.RunApp(data, "tap Search", "tap Flights"));
        }
    }
}
