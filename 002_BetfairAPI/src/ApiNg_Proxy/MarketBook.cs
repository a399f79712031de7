using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BetfairAPI.ApiNg_Proxy
{
    /// <summary>
    /// One market's state as returned by listMarketBook. Almost every value type here is nullable,
    /// so a field the response leaves out reads as null, not 0 or false. For example, a response
    /// without betDelay gives a null BetDelay, so use BetDelay ?? 0 where a number is needed.
    /// marketId and isMarketDataDelayed have no NullValueHandling, so under default settings they
    /// are written as null when unset instead of being left out.
    /// </summary>
    public class MarketBook
    {
        //Unique identifier for the market 
        [JsonProperty(PropertyName = "marketId")]
        public string marketId { get; set; }

        //True if the data returned by listMarketBook will be delayed by 60 seconds. Defaults to false.
        [JsonProperty(PropertyName = "isMarketDataDelayed")]
        public bool? IsMarketDataDelayed { get; set; }

        //OPEN, SUSPENDED, CLOSED. Excludes CLOSED markets older than 48h. 
        [JsonProperty(PropertyName = "status", NullValueHandling = NullValueHandling.Ignore)]
        public MarketStatus? Status { get; set; }

        //The number of seconds that bet placement or cancellation requests wait before being processed, defaults to zero.
        [JsonProperty(PropertyName = "betDelay", NullValueHandling = NullValueHandling.Ignore)]
        public int? BetDelay { get; set; }

        //Whether or not the market has been reconciled by the BSP implementation. If there are no bsp prices on the market then this value will always be set to false. 
        [JsonProperty(PropertyName = "bspReconciled", NullValueHandling = NullValueHandling.Ignore)]
        public bool? BspReconciled { get; set; }

        /// <summary>
        /// Nullable like the other flags; stays null when the response leaves out complete.
        /// </summary>
        [JsonProperty(PropertyName = "complete", NullValueHandling = NullValueHandling.Ignore)]
        public bool? Complete { get; set; }

        //Whether or not the market is in play. If the market has started this will be set to true.
        [JsonProperty(PropertyName = "inplay", NullValueHandling = NullValueHandling.Ignore)]
        public bool? Inplay { get; set; }

        //The number of selections that could be settled as winners. 
        [JsonProperty(PropertyName = "numberOfWinners", NullValueHandling = NullValueHandling.Ignore)]
        public int? NumberOfWinners { get; set; }

        //The number of runners in the market.
        [JsonProperty(PropertyName = "numberOfRunners", NullValueHandling = NullValueHandling.Ignore)]
        public int? NumberOfRunners { get; set; }

        //The number of runners that are currently active.
        [JsonProperty(PropertyName = "numberOfActiveRunners", NullValueHandling = NullValueHandling.Ignore)]
        public string NumberOfActiveRunners { get; set; }

        //The most recent time an order was executed.
        [JsonProperty(PropertyName = "lastMatchTime", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(IsoDateTimeConverter))]
        public DateTime? LastMatchTime { get; set; }

        //Total amount matched.
        [JsonProperty(PropertyName = "totalMatched", NullValueHandling = NullValueHandling.Ignore)]
        public double? TotalMatched { get; set; }

        //Total available liquidity on the exchange.
        [JsonProperty(PropertyName = "totalAvailable", NullValueHandling = NullValueHandling.Ignore)]
        public double? TotalAvailable { get; set; }

        //True if cross matching is enabled for this market. 
        [JsonProperty(PropertyName = "crossMatching", NullValueHandling = NullValueHandling.Ignore)]
        public bool? CrossMatching { get; set; }

        // True if runners in the market can be voided.
        [JsonProperty(PropertyName = "runnersVoidable", NullValueHandling = NullValueHandling.Ignore)]
        public bool? RunnersVoidable { get; set; }

        //The version of this market.
        [JsonProperty(PropertyName = "version", NullValueHandling = NullValueHandling.Ignore)]
        public long? Version { get; set; }

        //Collection of Runner objects.
        [JsonProperty(PropertyName = "runners", NullValueHandling = NullValueHandling.Ignore)]
        public List<Runner> Runners { get; set; }

        //This is Race Specific Data. The keyLine is the market prices and favouritism. It relates to the feed updates that are generated from the KeyLineMarket and KeyLineSelection objects.
        //Only published when marketCategories includes RACE_CARD.
        [JsonProperty(PropertyName = "keyLineDescription", NullValueHandling = NullValueHandling.Ignore)]
        public KeyLineDescription KeyLineDescription { get; set; }
    }
}
