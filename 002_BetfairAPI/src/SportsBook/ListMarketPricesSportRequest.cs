/*
 * Request for market prices by market id, with an optional list of response filters. The host
 * comes from the paddyPower flag and the params go under listMarketPricesRequestParams.
 * ListMarketPricesResult wraps the returned MarketDetails list.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BetfairAPI.SportsBook
{
    public class ListMarketPricesSportRequest : BetFairSportRequest
    {
        public ListMarketPricesSportRequest(bool paddyPower) : base(paddyPower)
        {

        }

        [JsonProperty(PropertyName = "listMarketPricesRequestParams")]
        public ListMarketPricesRequestParams Params { get; set; }
        [JsonIgnore]
        public override string Url
        {
            get
            {
                if (paddyPower != true)
                    return "https://sportsbook-api.betfair.com/betting/rest/v1/listMarketPrices/";
                else
                    return "https://sportsbook-api.paddypower.com/betting/rest/v1/listMarketPrices/";
            }
            // Assigned values are ignored.
            set { }
        }
    }
    public class ListMarketPricesRequestParams
    {
        /// <summary>
        /// Both lists are omitted when null, so leaving ResponseFilters unset sends no filter
        /// field.
        /// </summary>
        [JsonProperty(PropertyName = "marketIds", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> MarketIds { get; set; }
        [JsonProperty(PropertyName = "responseFilters", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> ResponseFilters { get; set; }
    }
    public class ListMarketPricesResult
    {
        /// <summary>
        /// Stays null when the response has no marketDetails array.
        /// </summary>
        [JsonProperty(PropertyName = "marketDetails", NullValueHandling = NullValueHandling.Ignore)]
        public List<MarketDetails> MarketDetails { get; set; }
    }
}
