/*
 * Request for the event list, plus the event shapes it returns; EventSport is also nested inside
 * market catalogue results. Params go under listEventsRequestParams, and the host follows the
 * paddyPower flag.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace BetfairAPI.SportsBook
{
    public class ListEventsSportRequest : BetFairSportRequest
    {
        public ListEventsSportRequest(bool paddyPower) : base(paddyPower)
        {

        }

        [JsonProperty(PropertyName = "listEventsRequestParams")]
        public BaseFacetRequestParams Params { get; set; }
        [JsonIgnore]
        public override string Url
        {
            get
            {
                // False selects the Betfair host and true the Paddy Power host; both URLs end in
                // listEvents/.
                if (paddyPower != true)
                    return "https://sportsbook-api.betfair.com/betting/rest/v1/listEvents/";
                else
                    return "https://sportsbook-api.paddypower.com/betting/rest/v1/listEvents/";
            }
            // The assigned value is ignored.
            set { }
        }
    }

    public class EventSportResult
    {
        [JsonProperty(PropertyName = "event", NullValueHandling = NullValueHandling.Ignore)]
        public EventSport Event { get; set; }
        /// <summary>
        /// Non-nullable, so a missing marketCount reads as 0.
        /// </summary>
        [JsonProperty(PropertyName = "marketCount", NullValueHandling = NullValueHandling.Ignore)]
        public int MarketCount { get; set; }
    }

    public class EventSport
    {
        [JsonProperty(PropertyName = "id", NullValueHandling = NullValueHandling.Ignore)]
        public string Id { get; set; }
        [JsonProperty(PropertyName = "name", NullValueHandling = NullValueHandling.Ignore)]
        public string Name { get; set; }
        /// <summary>
        /// MarketTask turns this into a three-letter region code through RegionInfo.
        /// </summary>
        [JsonProperty(PropertyName = "countryCode", NullValueHandling = NullValueHandling.Ignore)]
        public string CountryCode { get; set; }
        [JsonProperty(PropertyName = "timezone", NullValueHandling = NullValueHandling.Ignore)]
        public string Timezone { get; set; }
        [JsonProperty(PropertyName = "venue", NullValueHandling = NullValueHandling.Ignore)]
        public string Venue { get; set; }
        /// <summary>
        /// IsoDateTimeConverter reads the ISO 8601 string; a null or absent openDate leaves this
        /// null.
        /// </summary>
        [JsonProperty(PropertyName = "openDate", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.IsoDateTimeConverter))]
        public DateTime? OpenDate { get; set; }
        /// <summary>
        /// Kept as a string, whereas EventType.Id is an int?.
        /// </summary>
        [JsonProperty(PropertyName = "competitionId", NullValueHandling = NullValueHandling.Ignore)]
        public string CompetitionId { get; set; }
    }

}
