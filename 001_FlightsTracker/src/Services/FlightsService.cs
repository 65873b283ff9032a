/*
 * Looks up flights, routes and airports through two web APIs: FlightStats status calls that carry
 * their keys in the query string, and FlightAware FlightXML calls that send a Basic header built
 * once in the constructor. The public methods return AOResult values and turn exceptions from
 * their remote calls into errors with a method-specific code. FlightStats answers are reshaped by
 * GetModifiedFlightStatusResponse into a single-track response, while FlightXML schedules and
 * flight records are mapped by GetFlightTrack and GetFlightTrackEx. Both mappers call
 * GetAirportInfoAsync for each airport, which reads the local track store first and writes back
 * what it fetches.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using System.Linq;

using FlightsTracker.Models;

namespace FlightsTracker.Services
{
  public class FlightsService : IFlightsService
  {
    private IRestService _restService;
    /// <summary>
    /// The single Authorization entry sent with FlightXML requests; FlightStats requests pass null
    /// headers instead.
    /// </summary>
    private Dictionary<string, string> _autorizationHeaders;
    /// <summary>
    /// Local store that GetAirportInfoAsync uses as an airport cache keyed by airport code.
    /// </summary>
    private ITrackService _trackService;

    public FlightsService(IRestService restService, ITrackService trackservice)
    {
      _restService = restService;

      // Basic authentication carries base64 of the UTF-8 text "user:key", so the header is
      // computed once here and the same dictionary is reused by every FlightXML call.
      var base64Credentials = Convert.ToBase64String(Encoding.UTF8.GetBytes("demo_user" +
        ":" + "YOUR_FLIGHTAWARE_API_KEY"));

      _autorizationHeaders = new Dictionary<string, string>();
      _autorizationHeaders.Add("Authorization", string.Format("Basic {0}", base64Credentials));

      _trackService = trackservice;
    }

    #region IFlightsService impl

    /// <summary>
    /// Fetches one flight by its FlightStats id with an uncached GET and wraps the single
    /// FlightStatus in a list so it can pass through the same reshaping as the date-based queries.
    /// </summary>
    public async Task<AOResult<FlightStatusResponse>> GetFlightStatsByIDAsync(string flightId)
    {
      var res = new AOResult<FlightStatusResponse>();

      try
      {
        var endPoint = "https://api.flightstats.com/flex/flightstatus/rest/v2/json/flight/status/" + Uri.EscapeDataString(flightId) +
          "?appId=YOUR_FLIGHTSTATS_APP_ID&appKey=YOUR_FLIGHTSTATS_APP_KEY";

        var flightStatsResponse = await _restService.GetAsync<FlightStatusByIDResponse>(endPoint, null);

        var result = new FlightStatusResponse
        {
          Appendix = flightStatsResponse.Appendix,
          FlightStatuses = new List<FlightTrack> { flightStatsResponse.FlightStatus },
          Request = flightStatsResponse.Request
        };

        // GetModifiedFlightStatusResponse returns null when there is no first status, which the
        // branch below reports under its own error code.
        var modified_response = GetModifiedFlightStatusResponse(result);
        // A response without a flight status is reported as an error, not as an empty success.
        if (modified_response == null)
        {
          res.SetError("GetFlightStatsByIDAsync_no_status", "The response holds no flight status.");
        }
        else
        {
          res.SetSuccess(modified_response);
        }
      }
      catch (Exception e)
      {
        res.SetError("GetFlightStatsByIDAsync_exception", e.Message, e);
      }

      return res;
    }

    /// <summary>
    /// Queries FlightStats by carrier code, flight number and local departure day; the year, month
    /// and day go into the path as plain integers and utc=false asks for local dates.
    /// </summary>
    public async Task<AOResult<FlightStatusResponse>> GetFlightStatsByDepartureDateAsync(string airline, int flight,
      int year, int month, int day)
    {
      var res = new AOResult<FlightStatusResponse>();

      try
      {
        var endPoint = "https://api.flightstats.com/flex/flightstatus/rest/v2/json/flight/status/" + Uri.EscapeDataString(airline) + "/" + flight +
          "/dep/" + year + "/" + month + "/" + day +
          "?appId=YOUR_FLIGHTSTATS_APP_ID&appKey=YOUR_FLIGHTSTATS_APP_KEY&utc=false";
        
        // The cached GET means repeating the same carrier, number and day can be answered without
        // a new request.
        var flightStats = await _restService.GetAsyncWithCashe<FlightStatusResponse>(endPoint, null);
        var changed_response = GetModifiedFlightStatusResponse(flightStats);
        
        // A response with no status makes changed_response null, and the dereference throws; the
        // catch below then reports it under the exception code.
        var trackEx = changed_response.FlightStatuses.FirstOrDefault();
        // Replaces the combined carrier-plus-number with the code-share whose number equals the
        // requested one, so a search for a partner's number shows that partner's code.
        trackEx.flightNumber = GetActualCodeShare(trackEx, flight.ToString());
        
        res.SetSuccess(changed_response);
      }
      catch (Exception e)
      {
        res.SetError("GetFlightStatusByDepartureDateAsync_exception", e.Message, e);
      }

      return res;
    }

    /// <summary>
    /// Same as the departure-date query but with the "/arr/" path segment, so the day is matched
    /// against arrival.
    /// </summary>
    public async Task<AOResult<FlightStatusResponse>> GetFlightStatsByArrivalDateAsync(string airline,
        int flight, int year, int month, int day)
    {
      var res = new AOResult<FlightStatusResponse>();

      try
      {
        var endPoint = "https://api.flightstats.com/flex/flightstatus/rest/v2/json/flight/status/" + Uri.EscapeDataString(airline) + "/" + flight +
          "/arr/" + year + "/" + month + "/" + day +
          "?appId=YOUR_FLIGHTSTATS_APP_ID&appKey=YOUR_FLIGHTSTATS_APP_KEY&utc=false";
        
        var flightStats = await _restService.GetAsyncWithCashe<FlightStatusResponse>(endPoint, null);
        var flightStatusResponse = GetModifiedFlightStatusResponse(flightStats);
        
        var trackEx = flightStatusResponse.FlightStatuses.FirstOrDefault();
        trackEx.flightNumber = GetActualCodeShare(trackEx, flight.ToString());

        res.SetSuccess(flightStatusResponse);
      }
      catch (Exception e)
      {
        res.SetError("GetFlightStatusByArrivalDateAsync_exception", e.Message, e);
      }

      return res;
    }

    /// <summary>
    /// Fetches FlightXML AirlineFlightInfo for a FlightAware flight id with an uncached,
    /// authenticated GET and returns the deserialized struct unchanged.
    /// </summary>
    public async Task<AOResult<AirlineInfoStruct>> GetAirlineFlightInfoAsync(string faFlightID)
    {
      var res = new AOResult<AirlineInfoStruct>();

      try
      {
        string endPoint = "https://flightxml.flightaware.com/json/FlightXML2/AirlineFlightInfo?faFlightID=" + Uri.EscapeDataString(faFlightID);
        AirlineInfoStruct airlineInfo = await _restService.GetAsync<AirlineInfoStruct>(endPoint, _autorizationHeaders);

        res.SetSuccess(airlineInfo);
      }
      catch (Exception e)
      {
        res.SetError("GetAirlineFlightInfoAsync_exception", e.Message, e);
      }

      return res;
    }

    /// <summary>
    /// Returns airport details, trying the local track store before FlightXML AirportInfo; a stored
    /// hit returns at once without a network call.
    /// </summary>
    public async Task<AOResult<AirPort>> GetAirportInfoAsync(string airportCode)
    {
      var res = new AOResult<AirPort>();
      
      //local db
      AirPort airPort = null; 

      // This lookup sits outside the try below, so an exception from the store reaches the caller
      // instead of becoming an error result.
      airPort = await _trackService.GetTrackAsync<AirPort>(airportCode);

      if(airPort != null)
      {
				res.SetSuccess(airPort);
				return res;
			}

			
      //end local db
      
      
      
      //cloud
      try
      {
        string endPoint = "https://flightxml.flightaware.com/json/FlightXML2/AirportInfo?airportCode=" + Uri.EscapeDataString(airportCode);
        
		    // GetAirportFromResult fills only name, coordinates and time zone; callers set fs
		    // themselves.
		    var airport = GetAirportFromResult(
          await _restService.GetAsyncWithCashe<AirportInfoStruct>(endPoint, _autorizationHeaders));

        if (airport != null)
        {
          // Stores the fetched airport under the requested code so the next lookup for that code
          // is served locally.
          await _trackService.SetTrackAsync<AirPort>(airportCode,  airport);
        }

		    res.SetSuccess(airport);
      }
      catch (Exception e)
      {
        res.SetError("GetAirportInfoAsync_exception", e.Message, e);
      }
	    //end cloud

      return res;
    }

    /// <summary>
    /// Fetches one FlightXML FlightInfoEx record for an ident at a departure time, sent as
    /// "ident@epochSeconds" with howMany=1.
    /// </summary>
    public async Task<AOResult<FlightStatusResponse>> GetFlightStatusByIDAsync(string ident, string departureTime)
    {
      var res = new AOResult<FlightStatusResponse>();

      try
      {
        // DateTime.Parse uses the current culture, and the result is not converted to UTC before
        // ToUnixtime, so its clock time is treated as UTC.
        var departure = DateTime.Parse(departureTime);
        var epoch = ToUnixtime(departure);

        string endPoint = "https://flightxml.flightaware.com/json/FlightXML2/FlightInfoEx?ident=" + Uri.EscapeDataString(ident) + "@" + epoch + "&howMany=1";
        ArrayFlightInfoExStruct flightTrack = await _restService.GetAsyncWithCashe<ArrayFlightInfoExStruct>(endPoint, _autorizationHeaders);

        // Only the first returned flight is used; an empty Flights array throws and is reported
        // through the catch.
        FlightTrack trackEx = await GetFlightTrackEx(flightTrack.FlightInfoExResult.Flights[0]);

        List<FlightTrack> tracks = new List<FlightTrack>();
        tracks.Add(trackEx);

        FlightStatusResponse result = GetFlightStatusResponse(tracks);

        res.SetSuccess(result);

      }
      catch (Exception e)
      {
        res.SetError("GetFlightStatusByIDAsync_exception", e.Message, e);
      }

      return res;
    }

    /// <summary>
    /// Finds one flight's FlightXML schedule for the 24-hour UTC window that starts at the given
    /// date and maps only the first entry.
    /// </summary>
    public async Task<AOResult<FlightStatusResponse>> GetFlightStatusByDepartureDateAsync(string airline, int flight,
      DateTime date)
    {
      var res = new AOResult<FlightStatusResponse>();

      try
      {
        // ToUnixtime measures from a UTC epoch and DateTime subtraction ignores Kind, so the date
        // has to be converted to UTC first or the window shifts by the local offset.
        date = date.ToUniversalTime();
        long startDate = ToUnixtime(date);

        // For a start of 1000000 seconds the end becomes 1086400, a window of 86400 seconds.
        date += TimeSpan.FromHours(24);

        var endDate = ToUnixtime(date);

        airline = airline.ToUpper();

        string endPoint = "https://flightxml.flightaware.com/json/FlightXML2/AirlineFlightSchedules?startDate=" + startDate +
          "&endDate=" + endDate + "&airline=" + Uri.EscapeDataString(airline) + "&flightno=" + flight;

        var flightSchedule =
          await _restService.GetAsyncWithCashe<ArrayOfAirlineFlightScheduleStruct>(endPoint, _autorizationHeaders);

        List<FlightTrack> flightTracks = new List<FlightTrack>();

        // Data[0] throws when no schedule matched, which ends up as an error result rather than an
        // empty list.
        FlightTrack track = await GetFlightTrack(flightSchedule.AirlineFlightSchedulesResult.Data[0], airline);
        flightTracks.Add(track);

        FlightStatusResponse result = GetFlightStatusResponse(flightTracks);

        res.SetSuccess(result);
      }
      catch (Exception e)
      {
        res.SetError("GetFlightStatusByDepartureDateAsync_exception", e.Message, e);
      }

      return res;
    }

    /// <summary>
    /// Finds the schedule whose arrival falls on the given day by asking for a wider span and then
    /// filtering locally.
    /// </summary>
    public async Task<AOResult<FlightStatusResponse>> GetFlightStatusByArrivalDateAsync(string airline, int flight,
      DateTime date)
    {
      var res = new AOResult<FlightStatusResponse>();

      try
      {
        date = date.ToUniversalTime();

        // The query runs from 24 hours before to 48 hours after the date; with the date at T
        // seconds that is T-86400 to T+172800, so flights that depart the previous day but arrive
        // on the day are included.
        long startDate = ToUnixtime(date - TimeSpan.FromHours(24));

        long endDate = ToUnixtime(date + TimeSpan.FromHours(48));

        airline = airline.ToUpper();

        string endPoint = "https://flightxml.flightaware.com/json/FlightXML2/AirlineFlightSchedules?startDate=" + startDate +
          "&endDate=" + endDate + "&airline=" + Uri.EscapeDataString(airline) + "&flightno=" + flight;

        var flightSchedule =
          await _restService.GetAsyncWithCashe<ArrayOfAirlineFlightScheduleStruct>(endPoint, _autorizationHeaders);

        FlightTrack targetTrack = null;

        List<FlightTrack> flightTracks = new List<FlightTrack>();

        foreach (var flightSchedeleStruct in flightSchedule.AirlineFlightSchedulesResult.Data)
        {
          // Keeps only an arrival inside [T, T+86400]; the first match ends the loop, and if none
          // matches the response has an empty FlightStatuses list.
          if (flightSchedeleStruct.ArrivalTime >= ToUnixtime(date)
              && flightSchedeleStruct.ArrivalTime <= ToUnixtime(date + TimeSpan.FromHours(24)))
          {
            targetTrack = await GetFlightTrack(flightSchedeleStruct, airline);
            flightTracks.Add(targetTrack);
            break;
          }
        }

        FlightStatusResponse result = GetFlightStatusResponse(flightTracks);

        res.SetSuccess(result);
      }
      catch (Exception e)
      {
        res.SetError("GetFlightStatusByArrivalDateAsync_exception", e.Message, e);
      }

      return res;
    }

    /// <summary>
    /// Lists up to howMany scheduled flights from departureA to arrivalA in the 24-hour UTC window
    /// starting at date, one track per distinct flight number.
    /// </summary>
    public async Task<AOResult<FlightStatusResponse>> GetRouteStatusByDepartureDateAsync(string departureA, string arrivalA,
      string airline, DateTime date, int howMany = 15)
    {
      var res = new AOResult<FlightStatusResponse>();

      try
      {
        date = date.ToUniversalTime();

        var startDate = ToUnixtime(date);
        var endDate = ToUnixtime(date + TimeSpan.FromHours(24));

        departureA = departureA.ToUpper();
        arrivalA = arrivalA.ToUpper();

        // A null airline becomes an empty string, which sends an empty airline parameter and makes
        // GetCorrectFlightNumber return each schedule's Ident unchanged.
        if (airline != null)
        {
          airline = airline.ToUpper();
        }
        else
        {
          airline = "";
        }

        string endPoint = "https://flightxml.flightaware.com/json/FlightXML2/AirlineFlightSchedules?startDate=" + startDate +
          "&endDate=" + endDate + "&origin=" + Uri.EscapeDataString(departureA) + "&destination=" + Uri.EscapeDataString(arrivalA) +
          "&airline=" + Uri.EscapeDataString(airline) + "&howMany=" + howMany;

        var flightSchedule =
          await _restService.GetAsyncWithCashe<ArrayOfAirlineFlightScheduleStruct>(endPoint, _autorizationHeaders);

        List<FlightTrack> flightTracks = new List<FlightTrack>();

        foreach (var schedele in flightSchedule.AirlineFlightSchedulesResult.Data)
        {
          // Each GetFlightTrack call awaits two airport lookups, so a long result list costs up to
          // two store or network round trips per schedule.
          var track =  await GetFlightTrack(schedele, airline);

          // Duplicate flight numbers keep only the first track met, so the order of the returned
          // schedules decides which one survives.
          if (!IsFlightExist(flightTracks, track.flightNumber))
          {
            flightTracks.Add(track);
          }

        }

        FlightStatusResponse result = GetFlightStatusResponse(flightTracks);

        res.SetSuccess(result);
      }
      catch (Exception e)
      {
        res.SetError("GetRouteStatusByDepartureDateAsync_exception", e.Message, e);
      }

      return res;
    }

    /// <summary>
    /// Builds the same route list over the same 24-hour window starting at date, mapped and
    /// de-duplicated as in the departure version.
    /// </summary>
    public async Task<AOResult<FlightStatusResponse>> GetRouteStatusByArrivalDateAsync(string departureA, string arrivalA,
      string airline, DateTime date, int howMany = 15)
    {
      var res = new AOResult<FlightStatusResponse>();

      try
      {
        date = date.ToUniversalTime();

        var startDate = ToUnixtime(date);
        var endDate = ToUnixtime(date + TimeSpan.FromHours(24));

        departureA = departureA.ToUpper();
        arrivalA = arrivalA.ToUpper();

        if (airline != null)
        {
          airline = airline.ToUpper();
        }
        else
        {
          airline = "";
        }

        string endPoint = "https://flightxml.flightaware.com/json/FlightXML2/AirlineFlightSchedules?startDate=" + startDate +
          "&endDate=" + endDate + "&origin=" + Uri.EscapeDataString(departureA) + "&destination=" + Uri.EscapeDataString(arrivalA) +
          "&airline=" + Uri.EscapeDataString(airline) + "&howMany=" + howMany;

        var flightSchedule =
          await _restService.GetAsyncWithCashe<ArrayOfAirlineFlightScheduleStruct>(endPoint, _autorizationHeaders);

        List<FlightTrack> flightTracks = new List<FlightTrack>();

        foreach (var schedele in flightSchedule.AirlineFlightSchedulesResult.Data)
        {
          var track = await GetFlightTrack(schedele, airline);

          if (!IsFlightExist(flightTracks, track.flightNumber))
          {
            flightTracks.Add(track);
          }

        }

        FlightStatusResponse result = GetFlightStatusResponse(flightTracks);

        res.SetSuccess(result);
      }
      catch (Exception e)
      {
        res.SetError("GetRouteStatusByArrivalDateAsync_exception", e.Message, e);
      }

      return res;
    }

    /// <summary>
    /// Lists flights leaving departureA within minutesInterval minutes either side of date; with 30
    /// minutes the window spans 1800 seconds before to 1800 seconds after.
    /// </summary>
    public async Task<AOResult<FlightStatusResponse>> GetAirportStatusByDepartureDateAsync(string departureA, string airline,
      DateTime date, int minutesInterval, int howMany = 15)
    {
      AOResult<FlightStatusResponse> res = new AOResult<FlightStatusResponse>();

      try
      {
        date = date.ToUniversalTime();

        var startDate = ToUnixtime(date.Subtract(TimeSpan.FromMinutes(minutesInterval)));
        var endDate = ToUnixtime(date.Add(TimeSpan.FromMinutes(minutesInterval)));

        departureA = departureA.ToUpper();

        if (airline != null)
        {
          airline = airline.ToUpper();
        }
        else
        {
          airline = "";
        }

        string endPoint = "https://flightxml.flightaware.com/json/FlightXML2/AirlineFlightSchedules?startDate=" + startDate +
          "&endDate=" + endDate + "&origin=" + Uri.EscapeDataString(departureA) + "&airline=" + Uri.EscapeDataString(airline) +
          "&howMany=" + howMany;

        var flightSchedule =
          await _restService.GetAsyncWithCashe<ArrayOfAirlineFlightScheduleStruct>(endPoint, _autorizationHeaders);

        List<FlightTrack> flightTracks = new List<FlightTrack>();

        foreach (var schedele in flightSchedule.AirlineFlightSchedulesResult.Data)
        {
          var track = await GetFlightTrack(schedele, airline);

          if (!IsFlightExist(flightTracks, track.flightNumber))
          {
            flightTracks.Add(track);
          }

        }

        FlightStatusResponse result = GetFlightStatusResponse(flightTracks);

        res.SetSuccess(result);
      }
      catch (Exception e)
      {
        res.SetError("GetAirportStatusByDepartureDateAsync_exception", e.Message, e);
      }

      return res;
    }

    /// <summary>
    /// Lists flights arriving at the airport given in departureA, which is sent as the destination
    /// parameter, within minutesInterval minutes either side of date.
    /// </summary>
    public async Task<AOResult<FlightStatusResponse>> GetAirportStatusByArrivalDateAsync(string departureA, string airline,
      DateTime date, int minutesInterval, int howMany = 15)
    {
      var res = new AOResult<FlightStatusResponse>();

      try
      {
        date = date.ToUniversalTime();

        var startDate = ToUnixtime(date.Subtract(TimeSpan.FromMinutes(minutesInterval)));
        var endDate = ToUnixtime(date.Add(TimeSpan.FromMinutes(minutesInterval)));

        departureA = departureA.ToUpper();

        if (airline != null)
        {
          airline = airline.ToUpper();
        }
        else
        {
          airline = "";
        }

        string endPoint = "https://flightxml.flightaware.com/json/FlightXML2/AirlineFlightSchedules?startDate=" + startDate +
          "&endDate=" + endDate + "&destination=" + Uri.EscapeDataString(departureA) + "&airline=" + Uri.EscapeDataString(airline) +
          "&howMany=" + howMany;

        var flightSchedule =
          await _restService.GetAsyncWithCashe<ArrayOfAirlineFlightScheduleStruct>(endPoint, _autorizationHeaders);

        List<FlightTrack> flightTracks = new List<FlightTrack>();

        foreach (var schedele in flightSchedule.AirlineFlightSchedulesResult.Data)
        {
          var track = await GetFlightTrack(schedele, airline);

          if (!IsFlightExist(flightTracks, track.flightNumber))
          {
            flightTracks.Add(track);
          }

        }

        FlightStatusResponse result = GetFlightStatusResponse(flightTracks);

        res.SetSuccess(result);
      }
      catch (Exception e)
      {
        res.SetError("GetAirportStatusByArrivalDateAsync_exception", e.Message, e);
      }

      return res;
    }

    /// <summary>
    /// Sends FlightXML SetMaximumResultSize with the requested size and returns the integer the
    /// service answers with.
    /// </summary>
    public async Task<AOResult<int>> SetMaximumResultSize(int maxSize)
    {
      var res = new AOResult<int>();

      try
      {
        string endPoint = "https://flightxml.flightaware.com/json/FlightXML2/SetMaximumResultSize?max_size=" + maxSize;
        var count = await _restService.GetAsync<int>(endPoint, _autorizationHeaders);

        res.SetSuccess(count);
      }
      catch (Exception e)
      {
        res.SetError("SetMaximumResultSize", e.Message, e);
      }
      return res;
    }

    #endregion

    #region private methods

    /// <summary>
    /// Converts seconds since the UTC epoch to a UTC DateTime; 0 yields the epoch itself, which
    /// GetStringFromDateTime treats as an empty time.
    /// </summary>
    private DateTime FromUnixTime(long unixTime)
    {
      var epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
      return epoch.AddSeconds(unixTime);
    }

    /// <summary>
    /// The cast drops fractional seconds; one hour and a half second past the epoch gives 3600.
    /// </summary>
    private long ToUnixtime(DateTime date)
    {
      long unixTime = (long)(date -
                        new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc))
          .TotalSeconds;

      return unixTime;
    }

    /// <summary>
    /// Builds a local-style "year-month-dayThh:mm:ss.000" text from the parts of the DateTime,
    /// zero-padding the month.
    /// </summary>
    private string GetStringFromDateTime(DateTime date)
    {
      // Any year of 1970 is read as an unset timestamp, so a zero time from the API becomes a null
      // dateLocal.
      if (date.Year == 1970)
        return null; //if empty DateTime

      var dd = date.Year.ToString();
      dd += "-";

      if (date.Month < 10)
        dd += "0";
      dd += date.Month.ToString();
      dd += "-";
      dd += date.Day.ToString();
      dd += "T";
      // TimeOfDay formats as hh:mm:ss, with fractional seconds appended when present.
      dd += date.TimeOfDay;
      dd += ".000";

      return dd;
    }

    /// <summary>
    /// Wraps tracks in a response whose FlightStatuses list is always created, so an empty input
    /// gives an empty list rather than a null one.
    /// </summary>
    private FlightStatusResponse GetFlightStatusResponse(IList<FlightTrack> flightTracks)
    {
      FlightStatusResponse flightStatusResponse = new FlightStatusResponse();

      flightStatusResponse.FlightStatuses = new List<FlightTrack>();

      if (flightTracks != null && flightTracks.Count == 0)
      {
        return flightStatusResponse;
      }

      flightStatusResponse.FlightStatuses.AddRange(flightTracks);

      return flightStatusResponse;
    }

    /// <summary>
    /// Maps one FlightXML schedule entry to a FlightTrack, using the schedule's origin and
    /// destination codes and its departure and arrival times for dates, status and scheduled gate
    /// times.
    /// </summary>
    private async Task<FlightTrack> GetFlightTrack(AirlineFlightScheduleStruct airlineFlightScheduleStruct,
      string requestAirline)
    {
      FlightTrack flightTrack = new FlightTrack();

      flightTrack.arrivalAirportFsCode = airlineFlightScheduleStruct.Destination;
      flightTrack.arrivalDate = new DateObj
      {
        dateLocal = GetStringFromDateTime(FromUnixTime(airlineFlightScheduleStruct.ArrivalTime))
      };

      flightTrack.departureAirportFsCode = airlineFlightScheduleStruct.Origin;
      flightTrack.departureDate = new DateObj
      {
        dateLocal = GetStringFromDateTime(FromUnixTime(airlineFlightScheduleStruct.DepartureTime))
      };

      // The chosen ident feeds GetFlightIDFromIdent, so flightId follows whichever ident
      // GetCorrectFlightNumber picked.
      flightTrack.flightNumber = GetCorrectFlightNumber(airlineFlightScheduleStruct, requestAirline);
      flightTrack.flightId = GetFlightIDFromIdent(flightTrack.flightNumber);
      flightTrack.status = GetFlightStatus(FromUnixTime(airlineFlightScheduleStruct.DepartureTime), FromUnixTime(airlineFlightScheduleStruct.ArrivalTime));

      // Airport details come back without fs, so it is filled in from the code below; on a failed
      // lookup the airport stays unset.
      var departureAirpotResult = await GetAirportInfoAsync(flightTrack.departureAirportFsCode);
      var arrivalAirportResult = await GetAirportInfoAsync(flightTrack.arrivalAirportFsCode);

      if (departureAirpotResult.IsSuccess)
      {
        flightTrack.DepartureAirport = departureAirpotResult.Result;

        flightTrack.DepartureAirport.fs = flightTrack.departureAirportFsCode;
      }

      if (arrivalAirportResult.IsSuccess)
      {
        flightTrack.ArrivalAirport = arrivalAirportResult.Result;

        flightTrack.ArrivalAirport.fs = flightTrack.arrivalAirportFsCode;
      }

      flightTrack.operationalTimes = new OPTimes()
      {
        scheduledGateDeparture = new DateObj()
        { dateLocal = GetStringFromDateTime(FromUnixTime(airlineFlightScheduleStruct.DepartureTime)) },
		scheduledGateArrival = new DateObj()
		{ dateLocal = GetStringFromDateTime(FromUnixTime(airlineFlightScheduleStruct.ArrivalTime)) }
      };

      return flightTrack;
    }

    /// <summary>
    /// Maps a FlightXML FlightInfoEx record to a FlightTrack, using the actual arrival for
    /// arrivalDate but the estimated arrival for status and the gate estimate.
    /// </summary>
    private async Task<FlightTrack> GetFlightTrackEx(FlightExStruct flightTrackEx)
    {
      FlightTrack flightTrack = new FlightTrack();

      flightTrack.faFlightID = flightTrackEx.faFlightID;

      flightTrack.arrivalAirportFsCode = flightTrackEx.destination;
      // When the flight has not landed the actual arrival time is zero, which FromUnixTime turns
      // into 1970 and GetStringFromDateTime into a null dateLocal.
      flightTrack.arrivalDate = new DateObj
      {
        dateLocal = GetStringFromDateTime(FromUnixTime(flightTrackEx.actualarrivaltime))
      };

      flightTrack.departureAirportFsCode = flightTrackEx.origin;
      flightTrack.departureDate = new DateObj
      {
        dateLocal = GetStringFromDateTime(FromUnixTime(flightTrackEx.filed_departuretime))
      };

      flightTrack.flightNumber = flightTrackEx.ident;
      flightTrack.flightId = GetFlightIDFromIdent(flightTrack.flightNumber);
      // Status compares the filed departure and the estimated arrival with the current UTC time.
      flightTrack.status = GetFlightStatus(FromUnixTime(flightTrackEx.filed_departuretime), FromUnixTime(flightTrackEx.estimatedarrivaltime));

      var departureAirpotResult = await GetAirportInfoAsync(flightTrack.departureAirportFsCode);
      var arrivalAirportResult = await GetAirportInfoAsync(flightTrack.arrivalAirportFsCode);

      if (departureAirpotResult.IsSuccess)
      {
        flightTrack.DepartureAirport = departureAirpotResult.Result;
        flightTrack.DepartureAirport.fs = flightTrack.departureAirportFsCode;
      }

      if (arrivalAirportResult.IsSuccess)
      {
        flightTrack.ArrivalAirport = arrivalAirportResult.Result;
        flightTrack.ArrivalAirport.fs = flightTrack.arrivalAirportFsCode;
      }

      flightTrack.operationalTimes = new OPTimes()
      {
        scheduledGateDeparture = new DateObj()
        { dateLocal = GetStringFromDateTime(FromUnixTime(flightTrackEx.filed_departuretime)) },
		estimatedGateArrival = new DateObj()
		{ dateLocal = GetStringFromDateTime(FromUnixTime(flightTrackEx.estimatedarrivaltime + (long)TimeSpan.FromMinutes(10).TotalSeconds)) }
      };

      return flightTrack;
    }

    /// <summary>
    /// Rebuilds a FlightStatus response as a single FlightTrack tagged with the Stats API type,
    /// taking only the first status and ignoring any others; returns null when there is none.
    /// </summary>
    private FlightStatusResponse GetModifiedFlightStatusResponse(FlightStatusResponse response)
    {
			if (response?.FlightStatuses?.FirstOrDefault() == null)
			{
        return null;
			}

			var firstTrack = response.FlightStatuses.FirstOrDefault();
			var flights = new List<FlightTrack>();

			var fTrack = new FlightTrack
			{
				codeshares = firstTrack.codeshares,
				ApiType = Enums.EApiType.Stats,
				faFlightID = firstTrack.flightId,
				arrivalAirportFsCode = firstTrack.arrivalAirportFsCode,
				arrivalDate = new DateObj
				{
					dateLocal = firstTrack.arrivalDate.dateUtc.Replace("Z", string.Empty)
				},
				departureAirportFsCode = firstTrack.departureAirportFsCode,
				departureDate = new DateObj
				{
					dateLocal = firstTrack.departureDate.dateUtc.Replace("Z", string.Empty)
				},
				flightNumber = firstTrack.carrierFsCode + firstTrack.flightNumber,
				flightId = firstTrack.flightId,
				status = firstTrack.status,
				gate_origin = firstTrack.airportResources?.departureGate,
				gate_destination = firstTrack.airportResources?.arrivalGate,
				DepartureAirport = GetDepartureAirport(response),
				ArrivalAirport = GetArrivalAirport(response),
				operationalTimes = new OPTimes
				{
					actualGateDeparture = new DateObj
					{
						dateLocal = firstTrack?.operationalTimes?.actualGateDeparture?.dateUtc?.Replace("Z", string.Empty)
					},
					scheduledGateDeparture = new DateObj
					{
						dateLocal = firstTrack?.operationalTimes?.scheduledGateDeparture?.dateUtc?.Replace("Z", string.Empty)
					},
					scheduledGateArrival = new DateObj
					{
						dateLocal = firstTrack?.operationalTimes?.scheduledGateArrival?.dateUtc?.Replace("Z", string.Empty)
					},
					estimatedGateArrival = new DateObj
					{
						dateLocal = firstTrack?.operationalTimes?.estimatedGateArrival?.dateUtc?.Replace("Z", string.Empty)
					}
				}
			};

			// GetDepartureAirport and GetArrivalAirport return a new AirPort when nothing matches,
			// so these assignments always have an object to write to.
			fTrack.DepartureAirport.fs = fTrack.departureAirportFsCode;
			fTrack.DepartureAirport.timeZoneRegionName = fTrack.DepartureAirport.timeZoneRegionName;
			fTrack.ArrivalAirport.fs = fTrack.arrivalAirportFsCode;
			fTrack.ArrivalAirport.timeZoneRegionName = fTrack.ArrivalAirport.timeZoneRegionName;

			flights.Add(fTrack);

			// The rebuilt appendix holds just the two airports of the kept track.
			var decoratedResponse = new FlightStatusResponse
			{
				FlightStatuses = flights,
				Appendix = new Appendix
				{
					airports = new List<AirPort> { fTrack.DepartureAirport, fTrack.ArrivalAirport }
				}
			};

			return decoratedResponse;
    }

    /// <summary>
    /// Starts with carrier code plus flight number and switches to a code-share's fscode plus
    /// number when that code-share's number equals searchNumber; with searchNumber "100" and a
    /// code-share of fscode "XX", number "100", the result is "XX100".
    /// </summary>
    private string GetActualCodeShare(FlightTrack flightTrack, string searchNumber)
    {
      string result = flightTrack.carrierFsCode + flightTrack.flightNumber;

      if (flightTrack.codeshares?.Count > 0)
      {
        // The loop does not stop at a match, so if several code-shares share the number the last
        // one wins.
        foreach (var codeShare in flightTrack.codeshares)
        {
          if (searchNumber == codeShare.flightNumber)
          {
            result = codeShare.fscode + codeShare.flightNumber;
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Linear scan by flight number; an empty or null list means no match.
    /// </summary>
    private bool IsFlightExist(List<FlightTrack> flights, string ident)
    {
      if (flights == null || flights.Count < 1)
      {
        return false;
      }

      foreach (var flight in flights)
      {
        if (flight.flightNumber == ident)
        {
          return true;
        }
      }

      return false;
    }



    /// <summary>
    /// Turns an ident into a numeric id text by appending each digit as itself and every other
    /// character as its char code, stopping before the text would no longer parse as an Int32.
    /// </summary>
    private string GetFlightIDFromIdent(string ident)
    {
      string result = "";

      char[] charArray = ident.ToCharArray();

      foreach (char c in charArray)
      {
        int val = 0;
        string temp = result;

        // For "AA12" the steps are "65", "6565", "65651", "656512"; an empty ident returns an
        // empty string.
        if (Int32.TryParse(c.ToString(), out val))
        {
          temp += val.ToString();
        }
        else
        {
          temp += (int)c;
        }

        // Once the joined text exceeds Int32 range the loop breaks and the last text that still
        // parsed is kept.
        if (Int32.TryParse(temp, out val))
        {
          result = temp;
        }
        else
        {
          break;
        }


      }

      return result;
    }

    /// <summary>
    /// Copies name, coordinates and time zone from the AirportInfo result; a missing
    /// AirportInfoResult throws into GetAirportInfoAsync's catch.
    /// </summary>
    private AirPort GetAirportFromResult(AirportInfoStruct airportResult)
    {
      AirPort airPort = new AirPort
      {
        name = airportResult.AirportInfoResult.name,
        longitude = airportResult.AirportInfoResult.longitude,
        latitude = airportResult.AirportInfoResult.latitude,
        timeZoneRegionName = airportResult.AirportInfoResult.timezone
      };

      return airPort;
    }

    /// <summary>
    /// Returns "S" when departure is still ahead of now, "E" when now lies strictly between
    /// departure and arrival, "L" when arrival has passed, and "Unknown" when now equals either
    /// boundary.
    /// </summary>
    private string GetFlightStatus(DateTime departureDate, DateTime arrivalDate)
    {
      string result = "Unknown";
      // The times passed in come from FromUnixTime and are UTC, so now is taken in UTC to compare
      // like with like.
      DateTime now = DateTime.Now.ToUniversalTime();

      if (departureDate > now)
      {
        result = "S";
      }
      else if (departureDate < now && now < arrivalDate)
      {
        result = "E";
      }
      else if (now > arrivalDate)
      {
        result = "L";
      }

      return result;
    }

    /// <summary>
    /// Picks the ident that belongs to the requested airline: Ident if it contains the code,
    /// otherwise Actual_Ident if that does, otherwise Ident; with "AA", Ident "BA123" and
    /// Actual_Ident "AA456" the result is "AA456".
    /// </summary>
    private string GetCorrectFlightNumber(AirlineFlightScheduleStruct airlineFlightScheduleStruct, string requestAirline)
    {
      if (string.IsNullOrEmpty(requestAirline)) {
				return airlineFlightScheduleStruct.Ident;
			}
      if (!string.IsNullOrEmpty(airlineFlightScheduleStruct.Ident) && airlineFlightScheduleStruct.Ident.Contains(requestAirline))
      {
        return airlineFlightScheduleStruct.Ident;
      }
      if (!string.IsNullOrEmpty(airlineFlightScheduleStruct.Actual_Ident) && airlineFlightScheduleStruct.Actual_Ident.Contains(requestAirline))
      {
        return airlineFlightScheduleStruct.Actual_Ident;
      }

      return airlineFlightScheduleStruct.Ident;
    }

    /// <summary>
    /// Returns the appendix airport whose fs equals the first status's arrival code, the last match
    /// if several, or a new empty AirPort if none.
    /// </summary>
    private AirPort GetArrivalAirport(FlightStatusResponse flightStatus)
    {
      var flight = flightStatus.FlightStatuses[0];
      var airports = flightStatus.Appendix.airports;
      AirPort airport = new AirPort();

      foreach (var port in airports)
      {
        if (port.fs == flight.arrivalAirportFsCode)
        {
          airport = port;
        }
      }

      return airport;
    }

    /// <summary>
    /// Same search as GetArrivalAirport but keyed on the departure code.
    /// </summary>
    private AirPort GetDepartureAirport(FlightStatusResponse flightStatus)
    {
      var flight = flightStatus.FlightStatuses[0];
      var airports = flightStatus.Appendix.airports;
      AirPort airport = new AirPort();

      foreach (var port in airports)
      {
        if (port.fs == flight.departureAirportFsCode)
        {
          airport = port;
        }
      }

      return airport;
    }

    #endregion
  }
}
