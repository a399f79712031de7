/*
 * Builds the request for one market of one event and defines the market as it comes back. The two
 * ids form the URL path, and the flags and depth go as query parameters. The same Market type is
 * also used for the markets inside event lists, where GetEvent reads its id, name, grading type,
 * winners and start.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MatchbookAPI
{
    /// <summary>
    /// Reads one market of one event, with its runners and, when asked, their prices to the given depth.
    /// </summary>
    public class GetMarket : MatchbookApiClient.MatchbookReadAPICall<GetMarket.Market>
    {
        /// <summary>
        /// Kept only to build the URL; the reply's own ids are in Market.
        /// </summary>
        readonly long EventID;
        readonly long MarketID;

        protected override string FunctionURL
        {
            // Both ids go into the path, so the market must belong to the given event.
            get { return $"events/{EventID}/markets/{MarketID}"; }
        }

        public GetMarket(long eventID, long marketID, bool IncludeRunners, bool IncludePrices, int PriceDepth)
        {
            EventID = eventID;
            MarketID = marketID;
            // Flags go as "True"/"False" through bool.ToString, and the depth is sent even when
            // prices are not asked for.
            AddCallParameter("include-runners", IncludeRunners.ToString());
            AddCallParameter("include-prices", IncludePrices.ToString());
            AddCallParameter("price-depth", PriceDepth.ToString());
        }

        /// <summary>
        /// The runners of a market reply.
        /// </summary>
        public class Response : MatchbookApiClient.MatchbookAPICall<Market>.ResponseData
        {
            [JsonProperty(PropertyName = "runners", NullValueHandling = NullValueHandling.Ignore)]
            public List<GetRunner.Runner> Runners { get; set; }
        }

        /// <summary>
        /// Derives from Response so the runners list comes in the same object as the market fields.
        /// </summary>
        public class Market : Response
        {
            /// <summary>
            /// A JSON null is ignored, leaving Id, EventID and NumberOfWinners at 0, the flags
            /// false and Start at its default.
            /// </summary>
            [JsonProperty(PropertyName = "id", NullValueHandling = NullValueHandling.Ignore)]
            public long Id { get; set; }
            [JsonProperty(PropertyName = "event-id", NullValueHandling = NullValueHandling.Ignore)]
            public long EventID { get; set; }
            [JsonProperty(PropertyName = "name", NullValueHandling = NullValueHandling.Ignore)]
            public string Name { get; set; }
            [JsonProperty(PropertyName = "status", NullValueHandling = NullValueHandling.Ignore)]
            public string Status { get; set; }
            [JsonProperty(PropertyName = "start", NullValueHandling = NullValueHandling.Ignore)]
            public DateTime Start { get; set; }
            [JsonProperty(PropertyName = "in-running-flag", NullValueHandling = NullValueHandling.Ignore)]
            public bool InRunningFlag { get; set; }
            [JsonProperty(PropertyName = "allow-live-betting", NullValueHandling = NullValueHandling.Ignore)]
            public bool AllowLiveBeting { get; set; }
            [JsonProperty(PropertyName = "grading-type", NullValueHandling = NullValueHandling.Ignore)]
            public string GradingType { get; set; }
            [JsonProperty(PropertyName = "number-of-winners", NullValueHandling = NullValueHandling.Ignore)]
            public int NumberOfWinners { get; set; }
            [JsonProperty(PropertyName = "runner-ids", NullValueHandling = NullValueHandling.Ignore)]
            public List<long> RunnerIDs { get; set; }

            /// <summary>
            /// The name shown for the market.
            /// </summary>
            [JsonIgnore]
            public string FullMarketName { get { return Name; } }
        }
    }
}
