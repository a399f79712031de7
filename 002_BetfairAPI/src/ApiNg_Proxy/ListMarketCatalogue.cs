/*
 * Holds the parameters for listMarketCatalogue: a market filter, the projections to include, a
 * sort order, a result cap and a locale. The constructor copies BetfairAPITask.Locale into Locale.
 * Null members other than MaxResults are left out of the JSON.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;
using static BetfairAPI.TaskBase.BetfairAPITask;
using MarketSort = BetfairAPI.SportsBook.MarketSort;

namespace BetfairAPI.ApiNg_Proxy
{
    using TaskBase;

    public class ListMarketCatalogue
    {
        public ListMarketCatalogue()
        {
            Locale = BetfairAPITask.Locale;
        }

        [JsonProperty(PropertyName = "filter", NullValueHandling = NullValueHandling.Ignore)]
        public MarketFilter Filter { get; set; }

        /// <summary>
        /// The projection list is written through MarketProjectionListConverter instead of the
        /// default list handling.
        /// </summary>
        [JsonProperty(PropertyName = "marketProjection", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(MarketProjectionListConverter))]
        public List<MarketProjection> MarketProjection { get; set; }

        [JsonProperty(PropertyName = "sort", NullValueHandling = NullValueHandling.Ignore)]
        public MarketSort? Sort { get; set; }

        /// <summary>
        /// Has no null handling and is a plain int, so it is always sent; leaving it unset sends
        /// maxResults as 0.
        /// </summary>
        [JsonProperty(PropertyName = "maxResults")]
        public int MaxResults { get; set; }

        [JsonProperty(PropertyName = "locale", NullValueHandling = NullValueHandling.Ignore)]
        public string Locale { get; set; }
    }

}
