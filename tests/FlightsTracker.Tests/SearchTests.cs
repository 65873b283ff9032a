/*
 * Tests drive the search tab through the app's screen commands, each test in a fresh app process
 * started by the fixture. Most runs pass no data folder, so each starts with new saved state. The
 * count-down test reuses one folder across two runs. Results are read either from LastScreen or by
 * splitting the output at the "\n> " prompts. In that split, screens[^1] holds quit and
 * screens[^2] the screen after the last real command.
 */
using System;
using System.Linq;
using Xunit;
using static FlightsTracker.Tests.FlightServerFixture;

namespace FlightsTracker.Tests
{
    /// <summary>The search tab, run from the start on the text screen.</summary>
    [Collection("app")]
    public class SearchTests
    {
        readonly FlightServerFixture _app;

        public SearchTests(FlightServerFixture app)
        {
            _app = app;
        }

        [Fact]
        public void FlightNumberSearchShowsTheFlightInTheTrackCard()
        {
            // SearchNumber supplies tap Search, the date pick, the airline, the number and done.
            var screen = LastScreen(_app.RunApp(null, SearchNumber("AA", "1", Tomorrow)));

            Assert.Contains("AA1", screen);
            Assert.Contains("John F. Kennedy International Airport", screen);
            Assert.Contains("Los Angeles International Airport", screen);
            Assert.Contains("8:00 AM", screen);
            Assert.Contains("[Track flight]", screen);
        }

        [Fact]
        public void UnknownFlightNumberShowsTheNotFoundState()
        {
            var screen = LastScreen(_app.RunApp(null, SearchNumber("AA", "999", Tomorrow)));

            Assert.Contains("(image error_no_flights_found)", screen);
            Assert.DoesNotContain("[Track flight]", screen);
        }

        [Fact]
        public void TypingPartOfANameSuggestsFromTheShippedListsAndPickingFillsTheCode()
        {
            // "Amer" and "Frank" are parts of names, so matches must come from the suggestion
            // lists; tapping a row puts its code in the field.
            var output = _app.RunApp(null, "tap Search", "type Airline = Amer", "tap (AA) American Airlines", "tap Route", "type From = Frank");

            Assert.Contains("row: (AA) American Airlines", output);
            Assert.Contains("<Airline: AA>", output);
            Assert.Contains("row: (FRA) Frankfurt Airport", LastScreen(output));
        }

        [Fact]
        public void TrackingFromTheCardShowsAToastAndListsTheFlightOnMain()
        {
            var output = _app.RunApp(null, SearchNumber("AA", "1", Tomorrow).Concat(new[] { "tap Track flight", "tap Flights" }).ToArray());

            Assert.Contains("[toast] Flight number AA1: The flight is now tracked.", output);
            Assert.Contains("Tracked flights: 1", LastScreen(output));
            Assert.Contains("row: Flight number | AA1 |", LastScreen(output));
        }

        [Fact]
        public void TheFreeAppTracksOnlyOneFlight()
        {
            // After AA1 is tracked, only the number changes to 3 with AA kept. Tracking that
            // second flight must raise the alert.
            var output = _app.RunApp(null, SearchNumber("AA", "1", Tomorrow)
                .Concat(new[] { "tap Track flight", "type Flight number = 3", "done", "tap Track flight" }).ToArray());

            Assert.Contains("[alert] Sorry: The free app tracks one flight", LastScreen(output));
        }

        [Fact]
        public void RouteSearchListsOnlyThatRoutesFlightsAndNoneShowsTheEmptyState()
        {
            var output = _app.RunApp(null, "tap Search", "tap Route", "type From = JFK", "type To = SFO", "done");
            var found = LastScreen(output);

            Assert.Contains("Flights found: 3", found);
            Assert.Contains("| UA1917 |", found);
            Assert.Contains("| B6415 |", found);
            // Only rows count here, and every row must name the San Francisco airport.
            Assert.All(found.Split('\n').Where(l => l.Contains("row:")), row => Assert.Contains("San Francisco International Airport", row));

            // A separate app run, for a route the timetable has no flights on.
            var none = LastScreen(_app.RunApp(null, "tap Search", "tap Route", "type From = SEA", "type To = MIA", "done"));
            Assert.Contains("Flights found: 0", none);
            Assert.Contains("(image error_no_flights_found)", none);
        }

        [Fact]
        public void EachSwapSearchesTheReversedRouteAgain()
        {
            var output = _app.RunApp(null, "tap Search", "tap Route", "type From = JFK", "type To = LAX", "done", "tap Swap", "tap Swap");
            // Each swap searches again. Starting from 10, done leaves 9, the first swap 8
            // (screens[^3]) and the second 7 (screens[^2]).
            var screens = output.Split("\n> ");

            Assert.Contains("<From: LAX>", screens[^3]);
            Assert.Contains("Flights found: 3", screens[^3]);
            Assert.Contains("Free searches left: 8", screens[^3]);
            Assert.Contains("<From: JFK>", screens[^2]);
            Assert.Contains("Flights found: 6", screens[^2]);
            Assert.Contains("Free searches left: 7", screens[^2]);
        }

        [Fact]
        public void AirportSearchListsTheDeparturesAroundThePickedTime()
        {
            // The 18:00 pick bounds the results. AA1 and AF7 leave JFK outside that window, so
            // they are absent.
            var screen = LastScreen(_app.RunApp(null, "tap Search", "tap Airport", "pick (date = " + Tomorrow, "pick (time = 18:00", "type Airport = JFK", "done"));

            Assert.Contains("Flights found: 5", screen);
            Assert.Contains("| DL420 |", screen);
            Assert.Contains("| LH401 |", screen);
            Assert.DoesNotContain("| AA1 |", screen);
            Assert.DoesNotContain("| AF7 |", screen);
        }

        [Fact]
        public void TappingAResultOpensTheTrackPopupAndTracksIt()
        {
            var output = _app.RunApp(null, "tap Search", "tap Route", "type From = JFK", "type To = LAX", "done", "tap B623", "tap Track flight");

            Assert.Contains("==== PopUpView ====", output);
            Assert.Contains("[toast] Flight number B623: The flight is now tracked.", LastScreen(output));
        }

        [Fact]
        public void FreeSearchesCountDownAndTheCountIsKeptAfterARestart()
        {
            // Both runs share this folder, so the second must see the 9 the first left.
            var data = NewDataFolder();
            _app.RunApp(data, SearchNumber("AA", "1", Tomorrow));

            Assert.Contains("Free searches left: 9", LastScreen(_app.RunApp(data, "tap Search")));
        }

        [Fact]
        public void AtZeroASearchAsksForAVideoAndOnlyAWatchedOneGivesTenMore()
        {
            // Done plus ten swaps makes eleven searches. The count reaches 0 after the ninth swap,
            // so the tenth swap asks for a video.
            var commands = new[] { "tap Search", "tap Route", "type From = JFK", "type To = LAX", "done" }
                .Concat(Enumerable.Repeat("tap Swap", 10))
                .Concat(new[] { "answer watch", "answer close", "tap Get more", "answer watch", "answer watch" }).ToArray();
            var screens = _app.RunApp(null, commands).Split("\n> ");

            // Counting back from screens[^2]: ^7 is the tenth swap, ^6 the first answer watch, ^5
            // the close, ^4 Get more, and ^3 and ^2 the two final answers.
            Assert.Contains("[confirm] No free searches left", screens[^7]);
            Assert.Contains("[video ad]", screens[^6]);
            // A video closed early leaves the count at 0; only the later watched one raises it to
            // 10.
            Assert.Contains("No free searches left (0)", screens[^5]);
            Assert.Contains("Free searches left: 10", screens[^2]);
        }
    }
}
