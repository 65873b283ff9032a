/*
 * AirlineInfoStruct wraps one AirlineInfoResult, which holds a flight's details as plain settable
 * properties: gate, terminal and baggage-claim strings, codeshare identifiers, and integer seat
 * counts for each cabin.
 */
using System;
namespace FlightsTracker.Models
{
	public class AirlineInfoStruct
	{
		public AirlineInfoResult AirlineFlightInfoResult { get; set; }
	}

	public class AirlineInfoResult
	{
        public String bag_claim { get; set; }
        /// <summary>
        /// Reference properties stay null until something assigns them, while the int seat counts
        /// start at zero.
        /// </summary>
        public String[] codeshares { get; set; }
        public String faFlightID { get; set; }
        public String gate_dest { get; set; }
        public String gate_orig { get; set; }
        public String ident { get; set; }
        public String meal_service { get; set; }
        public int seats_cabin_business { get; set; }
        public int seats_cabin_coach { get; set; }
        public int seats_cabin_first { get; set; }
        public String tailnumber { get; set; }
        public String terminal_dest { get; set; }
        public String terminal_orig { get; set; }
	}
}
