/*
 * Holds a market's settings from a catalogue response: persistence and BSP flags, scheduled and
 * suspend times, betting type, regulator, base rate and discount flag, plus optional wallet,
 * rules, each-way divisor, line range, race type and price ladder. Members that are not nullable
 * take their type's default when the JSON omits them, and nullable ones stay null.
 * PriceLadderDescription, declared alongside, carries only the ladder type.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Linq;
using MarketBettingType = BetfairAPI.SportsBook.MarketBettingType;

namespace BetfairAPI.ApiNg_Proxy
{
    public class MarketDescription
    {
        //TRUE - if PERSISTENCE is enabled for the market.  Note: Distinct from the exchange supporting persistence.
        [JsonProperty(PropertyName = "persistenceEnabled")]
        public bool PersistenceEnabled { get; set; }

        //TRUE - if the market is a Betfair Starting Price (BSP) enabled market. 
        [JsonProperty(PropertyName = "bspMarket")]
        public bool BspMarket { get; set; }

        //the scheduled start time of the market. For an event this will be the scheduled kick off time..
        [JsonProperty(PropertyName = "marketTime")]
        [JsonConverter(typeof(IsoDateTimeConverter ))]
        public DateTime MarketTime { get; set; }

        /// <summary>
        /// Not nullable, so if suspendTime is missing this reads as DateTime.MinValue rather than
        /// null, unlike SettleTime below.
        /// </summary>
        [JsonProperty(PropertyName = "suspendTime")]
        [JsonConverter(typeof(IsoDateTimeConverter))]
        public DateTime SuspendTime { get; set; }

        /// <summary>
        /// Nullable and skipped when null, so a market with no settlement time is left without one.
        /// </summary>
        [JsonProperty(PropertyName = "settleTime", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(IsoDateTimeConverter))]
        public DateTime? SettleTime { get; set; }

        /// <summary>
        /// Uses the MarketBettingType alias from the SportsBook namespace, not a type of this
        /// namespace.
        /// </summary>
        [JsonProperty(PropertyName = "bettingType")]
        public MarketBettingType BettingType { get; set; }

        [JsonProperty(PropertyName = "turnInPlayEnabled")]
        public bool TurnInPlayEnabled { get; set; }

        [JsonProperty(PropertyName = "marketType")]
        public string MarketType { get; set; }

        [JsonProperty(PropertyName = "regulator")]
        public string Regulator { get; set; }

        /// <summary>
        /// A plain double, so an absent marketBaseRate reads as 0 and cannot be told apart from a
        /// real zero rate.
        /// </summary>
        [JsonProperty(PropertyName = "marketBaseRate")]
        public double MarketBaseRate { get; set; }

        [JsonProperty(PropertyName = "discountAllowed")]
        public bool DiscountAllowed { get; set; }

        [JsonProperty(PropertyName = "wallet", NullValueHandling = NullValueHandling.Ignore)]
        public string Wallet { get; set; }

        [JsonProperty(PropertyName = "rules", NullValueHandling = NullValueHandling.Ignore)]
        public string Rules { get; set; }

        /// <summary>
        /// Nullable, so null means the response did not say, as opposed to false.
        /// </summary>
        [JsonProperty(PropertyName = "rulesHasDate", NullValueHandling = NullValueHandling.Ignore)]
        public bool? RulesHasDate { get; set; }

        [JsonProperty(PropertyName = "eachWayDivisor", NullValueHandling = NullValueHandling.Ignore)]
        public double? EachWayDivisor { get; set; }

        [JsonProperty(PropertyName = "clarifications", NullValueHandling = NullValueHandling.Ignore)]
        public string Clarifications { get; set; }

        /// <summary>
        /// Line-range details, left null when the response carries none.
        /// </summary>
        [JsonProperty(PropertyName = "lineRangeInfo", NullValueHandling = NullValueHandling.Ignore)]
        public MarketLineRangeInfo LineRangeInfo { get; set; }

        [JsonProperty(PropertyName = "raceType", NullValueHandling = NullValueHandling.Ignore)]
        public string RaceType { get; set; }

        [JsonProperty(PropertyName = "priceLadderDescription", NullValueHandling = NullValueHandling.Ignore)]
        public PriceLadderDescription PriceLadderDescription { get; set; }
    }
    /// <summary>
    /// Holds only the price ladder type, reached through MarketDescription.PriceLadderDescription.
    /// </summary>
    public class PriceLadderDescription
    {
        [JsonProperty(PropertyName = "type")]
        public PriceLadderType Type { get; set; }
    }
}
