using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static FlightsTracker.Tests.FlightServerFixture;

namespace FlightsTracker.Tests
{
    /// <summary>The settings tab and its pages, from the start.</summary>
    [Collection("app")]
    public class SettingsTests
    {
        readonly FlightServerFixture _app;

        public SettingsTests(FlightServerFixture app)
        {
            _app = app;
        }

        [Fact]
        public void EachRowOpensItsPageAndBackReturns()
        {
            var rows = new[]
            {
                ("Preferences", "Be at the airport before arrival"),
                ("Push notifications", "Glass"),
                ("About us", "Flight Track and Timer finds your flight"),
                ("Help", "Find a flight by its number"),
                ("Contact us", "<Title: >"),
                ("Colour scheme", "Original")
            };
            // Each row adds a tap and a back after the first tap Settings. So row i opens at
            // screens[2 + 2i] and returns at screens[3 + 2i]; for example, Preferences is at 2 and
            // 3.
            var screens = _app.RunApp(null, new[] { "tap Settings" }.Concat(rows.SelectMany(r => new[] { "tap " + r.Item1, "back" })).ToArray()).Split("\n> ");

            for (var i = 0; i < rows.Length; i++)
            {
                Assert.Contains(rows[i].Item2, screens[2 + 2 * i]);
                Assert.Contains("==== Settings ====", screens[3 + 2 * i]);
            }
        }

        static int LeaveInMinutes(string screen)
        {
            // The hours group is optional. "Leave in 1h 5" gives 65 and "Leave in 40" gives 40.
            var match = Regex.Match(screen, @"Leave in (?:(\d+)h )?(\d+)");
            return (match.Groups[1].Success ? int.Parse(match.Groups[1].Value) * 60 : 0) + int.Parse(match.Groups[2].Value);
        }

        [Fact]
        public void PickedMinutesAreSavedOnBackKeptAfterRestartAndUsedForTheTimeToLeave()
        {
            var data = NewDataFolder();
            var screens = _app.RunApp(data, SearchNumber("AA", "1", Tomorrow).Concat(new[]
            {
                "tap Track flight", "tap Flights", "tap AA1", "tap arrow_back",
                "tap Settings", "tap Preferences", "pick (picker : 30 = 45", "pick (picker : 60 = 90", "tap arrow_back",
                "tap Flights", "tap AA1"
            }).ToArray()).Split("\n> ");

            // screens[8] is the first tap AA1, after the five search commands, Track flight and
            // Flights. The shift of about 30 minutes is the size of the 60 to 90 change. The 29 to
            // 31 range allows for a minute turning between the screens.
            Assert.InRange(LeaveInMinutes(screens[8]) - LeaveInMinutes(screens[^2]), 29, 31);
            var preferences = LastScreen(_app.RunApp(data, "tap Settings", "tap Preferences"));
            Assert.Contains("(picker : 45)", preferences);
            Assert.Contains("(picker : 90)", preferences);
        }

        [Fact]
        public void DisablingAdsOpensThePurchaseWhichTheUnpaidStoreRefusesAndRestoreFindsNothing()
        {
            // Screens 3 to 6 follow the toggle, Unlock, back and Restore purchases in that order.
            var screens = _app.RunApp(null, "tap Settings", "tap Preferences", "toggle Disable ads", "tap Unlock", "back", "tap Restore purchases").Split("\n> ");

            Assert.Contains("==== InAppPurchasePopUpView ====", screens[3]);
            Assert.Contains("[billing] purchase of disable_ad: not paid", screens[4]);
            Assert.Contains("(switch off)", screens[5]);
            Assert.Contains("[alert] No purchases were found to restore.", screens[6]);
        }

        [Fact]
        public void SoundsUnlockBySharingAndTheChosenOneIsSavedAndUsedByTheNextAlarm()
        {
            var data = NewDataFolder();
            // Space is locked at first, so tapping it opens sharing (screens[3]). After the share,
            // tapping it plays the sound (6), leaving stops it (7) and reopening shows it checked
            // (8).
            var screens = _app.RunApp(data, "tap Settings", "tap Push notifications", "tap Space", "tap Share to Facebook", "answer share",
                "tap Space", "tap arrow_back", "tap Push notifications").Split("\n> ");

            Assert.Contains("==== SharingView ====", screens[3]);
            Assert.Contains("[sound] playing Space", screens[6]);
            Assert.Contains("[sound] stopped Space", screens[7]);
            Assert.Matches(@"Space\n\s+\d+\. \(image checkmark\)", screens[8]);

            var flight = Timetable.Flights.First(f => f.Ident == "AA1" && f.Origin == "JFK");
            var departure = Timetable.On(flight, DateTime.ParseExact(Tomorrow, "yyyy-MM-dd", null)).DepartureUtc;
            // Puts the position due south of JFK, at 111194.93 m per degree, and at a distance
            // whose drive at 60 km/h (60/3.6 m/s) plus 60.75 minutes fills the time left until
            // departure. The time to leave therefore falls at about the moment the flight is
            // opened.
            var latitude = 40.6413 - (departure - DateTime.UtcNow - TimeSpan.FromMinutes(60.75)).TotalSeconds * (60 / 3.6) / 111194.93;
            var alarm = _app.RunAppAt(latitude.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",-73.7781", data,
                SearchNumber("AA", "1", Tomorrow).Concat(new[] { "tap Track flight", "tap Flights", "tap AA1" }).ToArray());
            Assert.Contains("(sound: Space)", alarm);
        }

        [Fact]
        public void AColourSchemeAppliesAtOnceIsSavedOnBackAndReappliedAfterRestart()
        {
            var data = NewDataFolder();
            // screens[2] is the colour scheme page and screens[3] follows the back after Dark was
            // chosen.
            var screens = _app.RunApp(data, "tap Settings", "tap Colour scheme", "tap Dark", "tap arrow_back").Split("\n> ");

            Assert.Contains("status bar: dark", screens[2]);
            Assert.Contains("(image dark_arrow_back)", screens[3]);
            Assert.Contains("status bar: light", screens[3]);
            // A run with no commands still shows the dark image, so the scheme was saved and
            // applied again at start.
            Assert.Contains("(image dark_illustration_no_flights_tracked)", _app.RunApp(data));
        }

        [Fact]
        public void ContactUsMailsTheMessageAndAsksForEveryField()
        {
            // The first Send has empty fields and gives the alert, which answer ok closes. The
            // second Send, with all fields filled, must produce the mail.
            var screens = _app.RunApp(null, "tap Settings", "tap Contact us", "tap Send", "answer ok",
                "type Title = Late flight", "type Name = Ann", "type editor = AA1 was late", "tap Send").Split("\n> ");

            Assert.Contains("[alert] Sorry: Please enter all fields.", screens[3]);
            Assert.Contains("[mail] to support@flightstracker.example, subject \"Late flight\": From: Ann\nAA1 was late", screens[^2]);
        }
    }
}
