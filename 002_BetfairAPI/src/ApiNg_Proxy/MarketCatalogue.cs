/*
 * Holds one market from a catalogue response: its id and name, optional start time, description
 * and runners, and the event type, competition and event it belongs to. Optional parts stay null
 * when the response omits them. It implements IComparable, so sorting a list of catalogues orders
 * it by market name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;

namespace BetfairAPI.ApiNg_Proxy
{
    public class MarketCatalogue : IComparable<MarketCatalogue>
    {
        [JsonProperty(PropertyName = "marketId")]
        public string MarketId { get; set; }

        [JsonProperty(PropertyName = "marketName")]
        public string MarketName { get; set; }

        [JsonProperty(PropertyName = "marketStartTime", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(IsoDateTimeConverter))]
        public DateTime? MarketStartTime { get; set; }

        [JsonProperty(PropertyName = "description", NullValueHandling = NullValueHandling.Ignore)]
        public MarketDescription Description { get; set; }

        [JsonProperty(PropertyName = "runners", NullValueHandling = NullValueHandling.Ignore)]
        public List<RunnerCatalog> Runners { get; set; }

        [JsonProperty(PropertyName = "eventType", NullValueHandling = NullValueHandling.Ignore)]
        public EventType EventType { get; set; }

        [JsonProperty(PropertyName = "competition", NullValueHandling = NullValueHandling.Ignore)]
        public Competition Competition { get; set; }

        [JsonProperty(PropertyName = "event", NullValueHandling = NullValueHandling.Ignore)]
        public Event Event { get; set; }

        /// <summary>
        /// Compares by MarketName with string.CompareTo, which uses the current culture. A null
        /// name sorts before any non-null name, and two null names compare equal. For example, a
        /// null name against "Match Odds" returns -1, so the unnamed market comes first. The other
        /// catalogue must not be null, because its MarketName is read directly.
        /// </summary>
        public int CompareTo(MarketCatalogue other)
        {
            if (MarketName == null && other.MarketName == null)
            {
                return 0;
            }
            if (MarketName == null)
            {
                return -1;
            }
            if (other.MarketName == null)
            {
                return 1;
            }
            return MarketName.CompareTo(other.MarketName);
        }
    }
}
