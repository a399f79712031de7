/*
 * A venue name with an optional market count, which is omitted from JSON when null.
 */
using Newtonsoft.Json;

namespace BetfairAPI.ApiNg_Proxy
{
    public class VenueResult
    {
        [JsonProperty(PropertyName = "venue")]
        public string Venue { get; set; }

        [JsonProperty(PropertyName = "marketCount", NullValueHandling = NullValueHandling.Ignore)]
        public int? MarketCount { get; set; }
    }
}
