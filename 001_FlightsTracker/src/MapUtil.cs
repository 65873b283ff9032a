/*
 * Data classes for one distance and duration result: each measure pairs a display text with an
 * integer value, alongside a status string.
 */
using Newtonsoft.Json.Linq;
using System.Net.Http;
using Newtonsoft.Json;
using Akavache;
using System.Reactive.Linq;

namespace FlightsTracker {
    public class MapElements {
        public Distance distance { get; set; }
        public Duration duration { get; set; }
        public string status { get; set; }
    }


    public class Distance {
        public string text { get; set; }
        public int value { get; set; }
    }

    public class Duration {
        public string text { get; set; }
        public int value { get; set; }
    }
}
