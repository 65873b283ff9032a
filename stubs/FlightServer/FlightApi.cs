// Part of the stand-in for the flight web APIs (see Program.cs): the answers to the FlightStats,
// FlightXML2 and Distance Matrix requests the app makes, computed from the timetable.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;

namespace FlightServer
{
    /// <summary>
    /// Answers the paths the app asks for, under the host it asked (FLIGHTS_API_URL/HOST/PATH).
    /// </summary>
    public class FlightApi
    {
        const string FlightStatus = "/api.flightstats.com/flex/flightstatus/rest/v2/json/flight/status/";
        const string FlightXml = "/flightxml.flightaware.com/json/FlightXML2/";
        const string DistanceMatrix = "/maps.googleapis.com/maps/api/distancematrix/json";
        const double RoadSpeedMetresPerSecond = 60 / 3.6;

        readonly Timetable _timetable;

        public FlightApi(Timetable timetable)
        {
            _timetable = timetable;
        }

        public (int Status, string Body) Handle(string path, NameValueCollection query, DateTime now)
        {
            try
            {
                object answer = null;
                if (path.StartsWith(FlightStatus))
                {
                    answer = FlightStats(path.Substring(FlightStatus.Length).Split('/'), now);
                }
                else if (path.StartsWith(FlightXml))
                {
                    answer = FlightXmlCall(path.Substring(FlightXml.Length), query, now);
                }
                else if (path == DistanceMatrix)
                {
                    answer = Distance(query["origins"], query["destinations"]);
                }
                return answer == null ? (404, "{\"error\":\"not found\"}") : (200, JsonConvert.SerializeObject(answer));
            }
            catch (FormatException e)
            {
                return (400, JsonConvert.SerializeObject(new { error = e.Message }));
            }
        }

        #region FlightStats

        object FlightStats(string[] parts, DateTime now)
        {
            if (parts.Length == 1)
            {
                var occurrence = _timetable.ById(int.Parse(parts[0]));
                return occurrence == null ? null : new
                {
                    flightStatus = StatusOf(occurrence, now),
                    appendix = Appendix(new[] { occurrence }),
                    request = new { flightId = parts[0] }
                };
            }
            // {airline}/{flight}/dep|arr/{y}/{m}/{d}
            var airline = parts[0].ToUpperInvariant();
            var number = parts[1];
            var date = new DateTime(int.Parse(parts[3]), int.Parse(parts[4]), int.Parse(parts[5]));
            var isDeparture = parts[2] == "dep";
            var found = _timetable.Flights
                .Where(f => (f.Airline == airline && f.Number == number) || f.Codeshares.Contains((airline, number)))
                .SelectMany(f => new[] { -1, 0 }.Select(d => _timetable.On(f, date.AddDays(d))))
                .Where(o => (isDeparture ? o.DepartureLocal : o.ArrivalLocal).Date == date)
                .ToList();
            return new { flightStatuses = found.Select(o => StatusOf(o, now)), appendix = Appendix(found) };
        }

        object StatusOf(Occurrence o, DateTime now)
        {
            var status = o.Status(now);
            var departure = Date(o.DepartureUtc, o.DepartureLocal);
            var arrival = Date(o.ArrivalUtc, o.ArrivalLocal);
            // Estimated departure and arrival always equal the scheduled ones, so no flight is
            // ever delayed or early, unlike the live times FlightStats reports.
            return new
            {
                flightId = o.FlightId,
                carrierFsCode = o.Flight.Airline,
                flightNumber = o.Flight.Number,
                departureAirportFsCode = o.Flight.Origin,
                arrivalAirportFsCode = o.Flight.Destination,
                departureDate = departure,
                arrivalDate = arrival,
                status,
                operationalTimes = new
                {
                    scheduledGateDeparture = departure,
                    estimatedGateDeparture = departure,
                    actualGateDeparture = status == "S" ? null : departure,
                    scheduledGateArrival = arrival,
                    estimatedGateArrival = arrival,
                    actualGateArrival = status == "L" ? arrival : null
                },
                airportResources = new { departureGate = o.Flight.DepartureGate, arrivalGate = o.Flight.ArrivalGate },
                codeshares = o.Flight.Codeshares.Select(c => new { fsCode = c.Airline, flightNumber = c.Number })
            };
        }

        static object Date(DateTime utc, DateTime local) => new
        {
            dateUtc = utc.ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture) + "Z",
            dateLocal = local.ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture)
        };

        object Appendix(IEnumerable<Occurrence> occurrences)
        {
            var flights = occurrences.Select(o => o.Flight).ToList();
            return new
            {
                airlines = _timetable.Airlines.Where(a => flights.Any(f => f.Airline == a.Fs)).Select(a => new { fs = a.Fs, iata = a.Iata, name = a.Name }),
                airports = _timetable.Airports.Where(a => flights.Any(f => f.Origin == a.Fs || f.Destination == a.Fs)).Select(a => new
                {
                    fs = a.Fs, iata = a.Iata, name = a.Name, latitude = a.Latitude, longitude = a.Longitude, timeZoneRegionName = a.TimeZone
                })
            };
        }

        #endregion

        #region FlightXML2

        object FlightXmlCall(string call, NameValueCollection query, DateTime now)
        {
            switch (call)
            {
                case "AirlineFlightSchedules":
                    return Schedules(query);
                case "FlightInfoEx":
                    return FlightInfo(query["ident"]);
                case "AirportInfo":
                    var airport = _timetable.Airport(query["airportCode"] ?? "");
                    return airport == null ? null : new
                    {
                        AirportInfoResult = new { code = airport.Fs, name = airport.Name, location = airport.Name, latitude = airport.Latitude, longitude = airport.Longitude, timezone = airport.TimeZone }
                    };
                case "AirlineFlightInfo":
                    var occurrence = ByFaFlightId(query["faFlightID"] ?? "");
                    return occurrence == null ? null : new
                    {
                        AirlineFlightInfoResult = new
                        {
                            faFlightID = occurrence.FaFlightId,
                            ident = occurrence.Flight.Ident,
                            gate_orig = occurrence.Flight.DepartureGate,
                            gate_dest = occurrence.Flight.ArrivalGate,
                            codeshares = occurrence.Flight.Codeshares.Select(c => c.Airline + c.Number)
                        }
                    };
                case "SetMaximumResultSize":
                    return int.Parse(query["max_size"]);
            }
            return null;
        }

        /// <summary>Each flight, and each of its codeshares, leaving in the window and passing the filters given.</summary>
        object Schedules(NameValueCollection query)
        {
            var from = FromEpoch(long.Parse(query["startDate"]));
            var to = FromEpoch(long.Parse(query["endDate"]));
            var airline = query["airline"] ?? "";
            var flightNumber = query["flightno"];
            var origin = query["origin"];
            var destination = query["destination"];
            var howMany = int.TryParse(query["howMany"], out var count) ? count : 15;
            var data = _timetable.Between(from, to)
                .Where(o => string.IsNullOrEmpty(origin) || string.Equals(o.Flight.Origin, origin, StringComparison.OrdinalIgnoreCase))
                .Where(o => string.IsNullOrEmpty(destination) || string.Equals(o.Flight.Destination, destination, StringComparison.OrdinalIgnoreCase))
                .SelectMany(o => new[] { (Airline: o.Flight.Airline, Number: o.Flight.Number, Actual: ""), }
                    .Concat(o.Flight.Codeshares.Select(c => (c.Airline, c.Number, Actual: o.Flight.Ident)))
                    .Select(ident => (o, ident)))
                .Where(x => airline == "" || x.ident.Airline == airline)
                .Where(x => string.IsNullOrEmpty(flightNumber) || x.ident.Number == flightNumber)
                .Take(howMany)
                .Select(x => new
                {
                    ident = x.ident.Airline + x.ident.Number,
                    actual_ident = x.ident.Actual,
                    departuretime = Occurrence.Epoch(x.o.DepartureUtc),
                    arrivaltime = Occurrence.Epoch(x.o.ArrivalUtc),
                    origin = x.o.Flight.Origin,
                    destination = x.o.Flight.Destination
                });
            // next_offset is always -1 and no offset in the query is read, so every match up to
            // howMany comes in one page rather than through FlightXML2's paging.
            return new { AirlineFlightSchedulesResult = new { next_offset = -1, data } };
        }

        /// <summary>The flight named "IDENT@EPOCH": that ident leaving at that moment.</summary>
        object FlightInfo(string identAtEpoch)
        {
            var parts = (identAtEpoch ?? "").Split('@');
            var departure = FromEpoch(long.Parse(parts[1]));
            var occurrence = _timetable.Between(departure.AddMinutes(-1), departure.AddMinutes(1)).FirstOrDefault(o => o.Flight.Ident == parts[0]);
            if (occurrence == null)
            {
                return null;
            }
            var landed = occurrence.Status(DateTime.UtcNow) == "L";
            return new
            {
                FlightInfoExResult = new
                {
                    next_offset = -1,
                    flights = new[]
                    {
                        new
                        {
                            faFlightID = occurrence.FaFlightId,
                            ident = occurrence.Flight.Ident,
                            origin = occurrence.Flight.Origin,
                            destination = occurrence.Flight.Destination,
                            filed_departuretime = Occurrence.Epoch(occurrence.DepartureUtc),
                            estimatedarrivaltime = Occurrence.Epoch(occurrence.ArrivalUtc),
                            actualarrivaltime = landed ? Occurrence.Epoch(occurrence.ArrivalUtc) : 0
                        }
                    }
                }
            };
        }

        Occurrence ByFaFlightId(string faFlightId)
        {
            var dash = faFlightId.LastIndexOf('-');
            if (dash < 0)
            {
                return int.TryParse(faFlightId, out var flightId) ? _timetable.ById(flightId) : null;
            }
            var departure = FromEpoch(long.Parse(faFlightId.Substring(dash + 1)));
            return _timetable.Between(departure, departure).FirstOrDefault(o => o.Flight.Ident == faFlightId.Substring(0, dash));
        }

        static DateTime FromEpoch(long seconds) => new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(seconds);

        #endregion

        #region Distance Matrix

        /// <summary>The distance on the globe between "lat,lon" pairs, driven at a fixed road speed.</summary>
        static object Distance(string origins, string destinations)
        {
            // Only the first two comma-separated numbers of each side are read, as one
            // latitude,longitude pair. The Distance Matrix service itself also takes several
            // places separated by "|" and takes addresses, which here make double.Parse throw and
            // give a 400.
            var a = origins.Split(',').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray();
            var b = destinations.Split(',').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray();
            double Rad(double degrees) => degrees * Math.PI / 180;
            var h = Math.Pow(Math.Sin(Rad(b[0] - a[0]) / 2), 2) + Math.Cos(Rad(a[0])) * Math.Cos(Rad(b[0])) * Math.Pow(Math.Sin(Rad(b[1] - a[1]) / 2), 2);
            // The result is the haversine great-circle distance on a 6371 km sphere, driven at a
            // fixed 60 km/h rather than along the roads that Google routes over. For example,
            // 100000 m gives 100000 / 16.67 = 6000 s, printed as "100 mins".
            var metres = (int)Math.Round(2 * 6371000 * Math.Asin(Math.Sqrt(h)));
            var seconds = (int)Math.Round(metres / RoadSpeedMetresPerSecond);
            return new
            {
                destination_addresses = new[] { destinations },
                origin_addresses = new[] { origins },
                rows = new[]
                {
                    new
                    {
                        elements = new[]
                        {
                            new
                            {
                                distance = new { text = (metres / 1609.344).ToString("0.0", CultureInfo.InvariantCulture) + " mi", value = metres },
                                duration = new { text = (seconds / 60) + " mins", value = seconds },
                                status = "OK"
                            }
                        }
                    }
                },
                status = "OK"
            };
        }

        #endregion
    }
}
