/*
 * Describes a read call that fetches one runner of a market, addressed by event, market and runner
 * ID, and the shape its JSON reply is deserialized into. The constructor stores the three IDs,
 * which the path getter builds into the route, and registers the price options as call parameters.
 * Runner is the reply type named in the base generic type.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MatchbookAPI
{
    public class GetRunner : MatchbookApiClient.MatchbookReadAPICall<GetRunner.Runner>
    {
        /// <summary>
        /// Fixed at construction; the path getter reads them each time it builds the route.
        /// </summary>
        readonly long EventID;
        readonly long MarketID;
        readonly long RunnerID;

        protected override string FunctionURL
        {
            get
            {
                // Example: event 1, market 2, runner 3 give events/1/markets/2/runners/3.
                return $"events/{EventID}/markets/{MarketID}/runners/{RunnerID}";
            }
        }

        public GetRunner(long eventID, long marketID, long runnerID, bool IncludePrices, int PriceDepth)
        {
            this.EventID = eventID;
            this.MarketID = marketID;
            this.RunnerID = runnerID;

            // bool.ToString yields "True" or "False" with a capital letter, so that exact text is
            // stored as the parameter value.
            AddCallParameter("include-prices", IncludePrices.ToString());
            // A depth of 3 is stored as the string "3"; no range check is made here.
            AddCallParameter("price-depth", PriceDepth.ToString());
        }

        /// <summary>
        /// Handicap, EventId, Id and MarketID are non-nullable, so they read as 0 when the reply
        /// omits them or gives null, because NullValueHandling.Ignore skips null values and the
        /// default stays; Volume, Withdrawn and EventParticipantId are nullable, so their absence
        /// stays visible as null.
        /// </summary>
        public class Runner : MatchbookApiClient.MatchbookAPICall<Runner>.ResponseData
        {
            [JsonProperty(PropertyName = "name", NullValueHandling = NullValueHandling.Ignore)]
            public string Name { get; set; }
            [JsonProperty(PropertyName = "status", NullValueHandling = NullValueHandling.Ignore)]
            public string Status { get; set; }
            [JsonProperty(PropertyName = "handicap", NullValueHandling = NullValueHandling.Ignore)]
            public double Handicap { get; set; }
            /// <summary>
            /// Stays null when the reply has no prices key or a null one.
            /// </summary>
            [JsonProperty(PropertyName = "prices", NullValueHandling = NullValueHandling.Ignore)]
            public List<Price> Prices { get; set; }
            [JsonProperty(PropertyName = "event-id", NullValueHandling = NullValueHandling.Ignore)]
            public long EventId { get; set; }
            [JsonProperty(PropertyName = "id", NullValueHandling = NullValueHandling.Ignore)]
            public long Id { get; set; }
            [JsonProperty(PropertyName = "market-id", NullValueHandling = NullValueHandling.Ignore)]
            public long MarketID { get; set; }
            [JsonProperty(PropertyName = "asian-handicap", NullValueHandling = NullValueHandling.Ignore)]
            public string AsianHandicap { get; set; }
            [JsonProperty(PropertyName = "volume", NullValueHandling = NullValueHandling.Ignore)]
            public double? Volume { get; set; }
            [JsonProperty(PropertyName = "withdrawn", NullValueHandling = NullValueHandling.Ignore)]
            public bool? Withdrawn { get; set; }
            [JsonProperty(PropertyName = "event-participant-id", NullValueHandling = NullValueHandling.Ignore)]
            public long? EventParticipantId { get; set; }

            /// <summary>
            /// One priced level of the runner; Odds and DecimalOdds are separate fields, and
            /// AvailableAmount reads 0 when missing.
            /// </summary>
            public class Price
            {
                [JsonProperty(PropertyName = "currency", NullValueHandling = NullValueHandling.Ignore)]
                public string Currency { get; set; }
                [JsonProperty(PropertyName = "odds", NullValueHandling = NullValueHandling.Ignore)]
                public double Odds { get; set; }
                [JsonProperty(PropertyName = "side", NullValueHandling = NullValueHandling.Ignore)]
                public string Side { get; set; }
                [JsonProperty(PropertyName = "available-amount", NullValueHandling = NullValueHandling.Ignore)]
                public double AvailableAmount { get; set; }
                [JsonProperty(PropertyName = "odds-type", NullValueHandling = NullValueHandling.Ignore)]
                public string OddsType { get; set; }
                [JsonProperty(PropertyName = "decimal-odds", NullValueHandling = NullValueHandling.Ignore)]
                public double DecimalOdds { get; set; }
                [JsonProperty(PropertyName = "exchange-type", NullValueHandling = NullValueHandling.Ignore)]
                public string ExchangeType { get; set; }
            }
        }
    }
}
