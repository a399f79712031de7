/*
 * Request and response types for the navigation menu call, which fetches Betfair's market tree by
 * GET for a given locale. LeftHandMarketRequest picks the host from
 * BetfairExchangeManager.EndPoint each time Url is read, with the locale as a path segment.
 * LeftHandMarketNode is one node of the returned tree, with nested Children of the same type. Its
 * JsonIgnore timing and Cloudflare fields are never read from the JSON.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

using BetfairAPI.DataTypes;

namespace BetfairAPI.ApiNg_Proxy
{
    public class LeftHandMarketRequest : BetFairRequest
    {
        [JsonIgnore]
        private string locale;

        public LeftHandMarketRequest(string locale)
        {
            this.locale = locale;

            UrlMethod = "GET";

            // These values go into the WebClientDelegate that ApiNgService builds from the
            // request's properties.
            Timeout = 30000;
            KeepAlive = false;
        }

        [JsonIgnore]
        public override string Url
        {
            get
            {
                // NewZealand and Brasil get their own hosts; every other endpoint uses the
                // international host.
                switch (BetfairExchangeManager.EndPoint)
                {
                    case BetfairEndPoint.NewZealand:
                        return "https://api.betfair.com.au/exchange/betting/rest/v1/" + locale + "/navigation/menu.json";

                    case BetfairEndPoint.Brasil:
                        return "https://api.betfair.bet.br/exchange/betting/rest/v1/" + locale + "/navigation/menu.json";

                    default:
                        // Worldwide International
                        return "https://api.betfair.com/exchange/betting/rest/v1/" + locale + "/navigation/menu.json";
                }
            }
            // Assignments are discarded, so Url always follows the endpoint current at the time of
            // reading.
            set { }
        }
    }

    public class LeftHandMarketNode : BetFairTimestamp
    {
        [JsonProperty(PropertyName = "exchangeId", NullValueHandling = NullValueHandling.Ignore)]
        public string ExchangeId { get; set; }

        [JsonProperty(PropertyName = "id", NullValueHandling = NullValueHandling.Ignore)]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "name", NullValueHandling = NullValueHandling.Ignore)]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "startTime", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(IsoDateTimeConverter))]
        public DateTime? StartTime { get; set; }

        /// <summary>
        /// Non-nullable, so a node without marketStartTime keeps DateTime.MinValue, unlike
        /// StartTime, which stays null.
        /// </summary>
        [JsonProperty(PropertyName = "marketStartTime", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(IsoDateTimeConverter))]
        public DateTime MarketStartTime { get; set; }

        [JsonProperty(PropertyName = "type", NullValueHandling = NullValueHandling.Ignore)]
        public string Type { get; set; }

        [JsonProperty(PropertyName = "venue", NullValueHandling = NullValueHandling.Ignore)]
        public string Venue { get; set; }

        /// <summary>
        /// With Populate, a property missing from the JSON is set to its DefaultValue when
        /// deserializing: a node lacking marketStatus reads "ACTIVE" and one lacking
        /// numberofRunners reads "0". All these counts stay strings.
        /// </summary>
        [DefaultValue("O")]
        [JsonProperty(PropertyName = "marketType", DefaultValueHandling = DefaultValueHandling.Populate)]
        public string MarketType { get; set; }

        [DefaultValue("ACTIVE")]
        [JsonProperty(PropertyName = "marketStatus", DefaultValueHandling = DefaultValueHandling.Populate)]
        public string MarketStatus { get; set; }

        [DefaultValue("1")]
        [JsonProperty(PropertyName = "numberofWinners", DefaultValueHandling = DefaultValueHandling.Populate)]
        public string NumberofWinners { get; set; }

        [DefaultValue("0")]
        [JsonProperty(PropertyName = "numberofRunners", DefaultValueHandling = DefaultValueHandling.Populate)]
        public string NumberofRunners { get; set; }

        /// <summary>
        /// Ignore leaves CountryCode out of serialized JSON while it holds null, the default for a
        /// string.
        /// </summary>
        [JsonProperty(PropertyName = "countryCode", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string CountryCode { get; set; }

        [DefaultValue("O")]
        [JsonProperty(PropertyName = "bettingType", DefaultValueHandling = DefaultValueHandling.Populate)]
        public string BettingType { get; set; }

        /// <summary>
        /// Stays null when the JSON has no children member; the tree is walked by recursing through
        /// this list.
        /// </summary>
        [JsonProperty(PropertyName = "children", NullValueHandling = NullValueHandling.Ignore)]
        public List<LeftHandMarketNode> Children { get; set; }

        [JsonIgnore]
        public DateTime RequestTime { get; set; }

        [JsonIgnore]
        public DateTime ResponseTime { get; set; }

        [JsonIgnore]
        public DateTime BetfairTime { get; set; }

        [JsonIgnore]
        public TimeSpan BetFairTimeSpan { get; set; }

        [JsonIgnore]
        public string Cloudflare { get; set; }
    }
}
