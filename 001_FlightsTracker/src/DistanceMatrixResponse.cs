/*
 * Models a distance-matrix JSON reply for deserialization with Newtonsoft.Json. The top level
 * holds the origin and destination address arrays, an overall status and a list of rows. Each row
 * holds a list of elements, and each element pairs a distance and a duration with its own status.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace FlightsTracker
{
    public class DistanceMatrixResponse
    {
        [JsonProperty("destination_addresses")]
        public string[] Destination_Addresses { get; set; }

        [JsonProperty("origin_addresses")]
        public string[] Origin_Addresses { get; set; }

        /// <summary>
        /// Rows and their Elements form a grid, so one result is read as Rows[i].Elements[j].
        /// </summary>
        [JsonProperty("rows")]
        public IList<ElementRows> Rows { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        public class ElementRows
        {
            [JsonProperty("elements")]
            public IList<Elements> Elements { get; set; }
        }

        public class Elements
        {
            [JsonProperty("distance")]
            public Distance Distance { get; set; }

            [JsonProperty("duration")]
            public Duration Duration { get; set; }

            /// <summary>
            /// This is the per-element status, separate from the top-level Status above.
            /// </summary>
            [JsonProperty("status")]
            public string Status { get; set; }
        }

        public class Distance
        {
            [JsonProperty("text")]
            public string Text { get; set; }

            /// <summary>
            /// Value is the numeric form and Text the display form; both are read as given, with no
            /// conversion here.
            /// </summary>
            [JsonProperty("value")]
            public int Value { get; set; }
        }

        public class Duration
        {
            [JsonProperty("text")]
            public string Text { get; set; }

            [JsonProperty("value")]
            public int Value { get; set; }
        }
    }
}
