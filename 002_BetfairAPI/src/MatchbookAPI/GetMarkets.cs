/*
 * Builds a read request for the markets of one event, putting the event ID in the request path and
 * sending runner and price inclusion flags with a fixed page size. The reply is read into a list
 * of market records.
 */
using System.Collections.Generic;
using System.Web; 
using static MatchbookAPI.MatchbookApiClient;
using Newtonsoft.Json;
using System.Xml.Serialization;
using Newtonsoft.Json.Converters;

namespace MatchbookAPI
{
    public class GetMarkets : MatchbookReadAPICall<GetMarkets.Markets>
    {
        private readonly long EventID;

        protected override string FunctionURL
        {
            get { return "events/" + EventID.ToString() + "/markets"; }
        }

        public GetMarkets(long eventID, bool IncludeRunners, bool IncludePrices)
        {
            EventID = eventID;
            AddCallParameter("event_id", EventID.ToString());
            AddCallParameter("include-runners", IncludeRunners.ToString());
            AddCallParameter("include-prices", IncludePrices.ToString());
            // Only one page of up to 500 markets is requested, and nothing here asks for further
            // pages.
            AddCallParameter("per-page", "500");
        }
        
        public class Markets : MultiLineResultSet
        {
            [JsonProperty(PropertyName = "markets", NullValueHandling = NullValueHandling.Ignore)]
            public List<GetMarket.Market> MarketList { get; set; }
        }
    }
}
