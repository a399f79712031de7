/*
 * Target types that Json.NET fills from a market-information reply: an optional markets list whose
 * items carry an id, a full classifier name and a blurb.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Web;

namespace BetfairAPI.Betdaq_Proxy.UI
{
    public class BetdaqMarketInfoResponse
    {
        [JsonProperty(PropertyName = "markets", NullValueHandling = NullValueHandling.Ignore)]
        public List<market> Markets { get; set; }
    }

    public class market
    {
        /// <summary>
        /// Nullable, so a reply that omits marketId or sends null leaves it null rather than 0.
        /// </summary>
        [JsonProperty(PropertyName = "marketId", NullValueHandling = NullValueHandling.Ignore)]
        public int? MarketId { get; set; }

        [JsonProperty(PropertyName = "eventClassifierFullName", NullValueHandling = NullValueHandling.Ignore)]
        public string EventClassifierFullName { get; set; }

        [JsonProperty(PropertyName = "blurb", NullValueHandling = NullValueHandling.Ignore)]
        public string Blurb { get; set; }

    }

}
