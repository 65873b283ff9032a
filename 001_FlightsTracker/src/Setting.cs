/*
 * One settings record: an integer id and three integer time values.
 */
namespace FlightsTracker {
    public class Setting {
        public int id { get; set; }
        public int notifyTime { get; set; }
        public int arrivalTime { get; set; }
        public int departureTime { get; set; }
    }

}
