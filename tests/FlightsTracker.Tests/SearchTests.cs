using System;
using Xunit;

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
            var date = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd");
            var screen = FlightServerFixture.LastScreen(_app.RunApp(null,
                "tap Search", "pick (date = " + date, "type Airline = AA", "type Flight number = 1"));

            Assert.Contains("AA1", screen);
            Assert.Contains("John F. Kennedy International Airport", screen);
            Assert.Contains("Los Angeles International Airport", screen);
            Assert.Contains("8:00 AM", screen);
            Assert.Contains("[Track flight]", screen);
        }
    }
}
