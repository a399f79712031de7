using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using static BetfairAPI.TaskBase.BetfairAPITask;

namespace BetfairAPI.ApiNg_Proxy
{
    using TaskBase;

    /// <summary>
    /// MarketIds has no NullValueHandling. Under default serializer settings, a null list is sent
    /// as "marketIds": null instead of being left out, so set it before sending. MatchedSince goes
    /// out as an ISO 8601 string through IsoDateTimeConverter. Every other member is left out when
    /// null.
    /// </summary>
    public class ListMarketBook
    {
        public ListMarketBook()
        {
            // Copies the shared locale once, so later changes to BetfairAPITask.Locale do not
            // reach this instance.
            Locale = BetfairAPITask.Locale;
        }

        //Unique identifier for the market 
        [JsonProperty(PropertyName = "marketIds")]
        public List<string> MarketIds { get; set; }

        //The projection of price data you want to receive in the response 
        [JsonProperty(PropertyName = "priceProjection", NullValueHandling = NullValueHandling.Ignore)]
        public PriceProjection PriceProjection { get; set; }

        //Optionally restricts the results to the specified order status 
        [JsonProperty(PropertyName = "orderProjection", NullValueHandling = NullValueHandling.Ignore)]
        public OrderProjection? OrderProjection { get; set; }

        //Optionally enhances the matched and remaining sizes of the orders by returning the strategy matches and volumes 
        [JsonProperty(PropertyName = "matchProjection", NullValueHandling = NullValueHandling.Ignore)]
        public MatchProjection? MatchProjection { get; set; }

        //Optionally restricts the prices/orders returned to only those in the provided currency 
        [JsonProperty(PropertyName = "currencyCode", NullValueHandling = NullValueHandling.Ignore)]
        public string CurrencyCode { get; set; }

        //A string representing one of the supported Locales. for example - <c>en</c>
        [JsonProperty(PropertyName = "locale", NullValueHandling = NullValueHandling.Ignore)]
        public string Locale { get; set; }

        //Optionally returns best price matches made on or after the specified date 
        [JsonProperty(PropertyName = "matchedSince", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(IsoDateTimeConverter))]
        public DateTime? MatchedSince { get; set; }


        //Optionally restricts the results to the specified bet IDs
        [JsonProperty(PropertyName = "betIds", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> BetIds { get; set; }

    }
}
