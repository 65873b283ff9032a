using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace FlightsTracker.Tests
{
    /// <summary>
    /// The flight server stand-in, started once on a free port, and runs of the app through the
    /// start (the Android host stand-in) with a script of screen commands.
    /// </summary>
    public class FlightServerFixture : IDisposable
    {
        readonly Process _server;

        public FlightServerFixture()
        {
            _server = Process.Start(new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "FlightServer.dll"))
            {
                RedirectStandardOutput = true,
                UseShellExecute = false
            });
            var line = _server.StandardOutput.ReadLine();
            Url = line.Substring("listening on ".Length).TrimEnd('/');
            Environment.SetEnvironmentVariable("FLIGHTS_API_URL", Url);
        }

        public string Url { get; }

        /// <summary>
        /// Runs the app with the commands given, in the data folder given (a new one when null), and
        /// returns what the screen showed.
        /// </summary>
        public string RunApp(string dataFolder, params string[] commands)
        {
            return RunAppAt(null, dataFolder, commands);
        }

        /// <summary>As RunApp, with the GPS stand-in at the position given ("lat,lon").</summary>
        public string RunAppAt(string gpsPosition, string dataFolder, params string[] commands)
        {
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "AndroidHost.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false
            };
            start.Environment["FLIGHTS_API_URL"] = Url;
            start.Environment["TZ"] = "UTC";
            start.Environment["XDG_DATA_HOME"] = dataFolder ?? NewDataFolder();
            if (gpsPosition != null)
            {
                start.Environment["GPS_POSITION"] = gpsPosition;
            }
            using (var app = Process.Start(start))
            {
                var output = app.StandardOutput.ReadToEndAsync();
                foreach (var command in commands)
                {
                    app.StandardInput.WriteLine(command);
                }
                app.StandardInput.WriteLine("quit");
                Assert.True(app.WaitForExit(120000), "the app did not quit");
                return output.Result;
            }
        }

        /// <summary>The flight server's timetable, to choose flights by the clock.</summary>
        public static FlightServer.Timetable Timetable { get; } = FlightServer.Timetable.Load(Path.Combine(AppContext.BaseDirectory, "Data"));

        /// <summary>Tomorrow's date (UTC), as the date pickers take it.</summary>
        public static string Tomorrow => DateTime.UtcNow.AddDays(1).ToString("yyyy-MM-dd");

        /// <summary>The commands that find a flight by its number on a date, from the start.</summary>
        public static string[] SearchNumber(string airline, string number, string date)
        {
            return new[] { "tap Search", "pick (date = " + date, "type Airline = " + airline, "type Flight number = " + number, "done" };
        }

        public static string NewDataFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "flightstracker-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>The screen as printed after the last command before quitting.</summary>
        public static string LastScreen(string output)
        {
            var end = output.LastIndexOf("> quit", StringComparison.Ordinal);
            var start = output.LastIndexOf("\n> ", end - 1, StringComparison.Ordinal);
            return output.Substring(start + 1, end - start - 1);
        }

        public void Dispose()
        {
            _server.Kill();
        }
    }

    [CollectionDefinition("app")]
    public class AppCollection : ICollectionFixture<FlightServerFixture>
    {
    }
}
