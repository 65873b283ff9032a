// Part of the stand-in for the flight web APIs (see Program.cs): the timetable in Data/, and
// each flight's times on a given day, in its airports' zones.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace FlightServer
{
    public class Airline
    {
        public string Fs, Iata, Name;
    }

    public class Airport
    {
        public string Fs, Iata, Name, TimeZone;
        public double Latitude, Longitude;
        public TimeZoneInfo Zone => TimeZoneInfo.FindSystemTimeZoneById(TimeZone);
    }

    public class Flight
    {
        public int Index;
        public string Airline, Number, Origin, Destination, DepartureGate, ArrivalGate;
        public TimeSpan Departs;
        public int Minutes;
        public List<(string Airline, string Number)> Codeshares = new List<(string, string)>();

        public string Ident => Airline + Number;
    }

    /// <summary>One flight of the timetable on one day, with its times and its status at a moment.</summary>
    public class Occurrence
    {
        public static readonly DateTime Day0 = new DateTime(2020, 1, 1);

        public Flight Flight;
        public DateTime LocalDate;
        public DateTime DepartureUtc, ArrivalUtc, DepartureLocal, ArrivalLocal;

        /// <summary>Parses as an int: the day since 2020-01-01 and the flight's place in the timetable.</summary>
        public int FlightId => (int)(LocalDate - Day0).TotalDays * 1000 + Flight.Index;

        public string FaFlightId => Flight.Ident + "-" + Epoch(DepartureUtc);

        public string Status(DateTime now) => now < DepartureUtc ? "S" : now < ArrivalUtc ? "A" : "L";

        public static long Epoch(DateTime utc) => (long)(utc - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
    }

    public class Timetable
    {
        public List<Airline> Airlines;
        public List<Airport> Airports;
        public List<Flight> Flights;

        public static Timetable Load(string folder)
        {
            return new Timetable
            {
                Airlines = Rows(folder, "airlines.tsv").Select(r => new Airline { Fs = r[0], Iata = r[1], Name = r[2] }).ToList(),
                Airports = Rows(folder, "airports.tsv").Select(r => new Airport
                {
                    Fs = r[0], Iata = r[1], Name = r[2],
                    Latitude = double.Parse(r[3], CultureInfo.InvariantCulture),
                    Longitude = double.Parse(r[4], CultureInfo.InvariantCulture),
                    TimeZone = r[5]
                }).ToList(),
                Flights = Rows(folder, "flights.tsv").Select((r, i) => new Flight
                {
                    Index = i, Airline = r[0], Number = r[1], Origin = r[2], Destination = r[3],
                    Departs = TimeSpan.Parse(r[4], CultureInfo.InvariantCulture), Minutes = int.Parse(r[5]),
                    DepartureGate = r[6], ArrivalGate = r[7],
                    Codeshares = r.Length > 8 ? r[8].Split(';', StringSplitOptions.RemoveEmptyEntries).Select(c => (c.Substring(0, 2), c.Substring(2))).ToList() : new List<(string, string)>()
                }).ToList()
            };
        }

        static IEnumerable<string[]> Rows(string folder, string file)
        {
            return File.ReadLines(Path.Combine(folder, file)).Skip(1).Where(l => l.Trim().Length > 0).Select(l => l.Split('\t'));
        }

        public Airport Airport(string code) => Airports.FirstOrDefault(a => string.Equals(a.Fs, code, StringComparison.OrdinalIgnoreCase) || string.Equals(a.Iata, code, StringComparison.OrdinalIgnoreCase));

        /// <summary>The flight on the day it leaves its origin, in the origin's local time.</summary>
        public Occurrence On(Flight flight, DateTime localDate)
        {
            var origin = Airport(flight.Origin);
            var destination = Airport(flight.Destination);
            var departureUtc = TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(localDate.Date + flight.Departs, DateTimeKind.Unspecified), origin.Zone);
            var arrivalUtc = departureUtc.AddMinutes(flight.Minutes);
            return new Occurrence
            {
                Flight = flight,
                LocalDate = localDate.Date,
                DepartureUtc = departureUtc,
                ArrivalUtc = arrivalUtc,
                DepartureLocal = TimeZoneInfo.ConvertTimeFromUtc(departureUtc, origin.Zone),
                ArrivalLocal = TimeZoneInfo.ConvertTimeFromUtc(arrivalUtc, destination.Zone)
            };
        }

        /// <summary>Every flight leaving between two moments (UTC), in departure order.</summary>
        public IEnumerable<Occurrence> Between(DateTime fromUtc, DateTime toUtc)
        {
            return Days(fromUtc, toUtc).Where(o => o.DepartureUtc >= fromUtc && o.DepartureUtc <= toUtc).OrderBy(o => o.DepartureUtc);
        }

        IEnumerable<Occurrence> Days(DateTime fromUtc, DateTime toUtc)
        {
            for (var day = fromUtc.Date.AddDays(-1); day <= toUtc.Date.AddDays(1); day = day.AddDays(1))
            {
                foreach (var flight in Flights)
                {
                    yield return On(flight, day);
                }
            }
        }

        public Occurrence ById(int flightId)
        {
            var index = flightId % 1000;
            return index < Flights.Count ? On(Flights[index], Occurrence.Day0.AddDays(flightId / 1000)) : null;
        }
    }
}
