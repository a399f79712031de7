/*
 * Request for the event-type list, plus BaseFacetRequestParams, which the competition and event
 * requests also use. As in the other sportsbook requests, the host comes from the paddyPower flag.
 */
using Newtonsoft.Json;

namespace BetfairAPI.SportsBook
{
    public class BaseFacetRequestParams
    {
        public BaseFacetRequestParams()
        {
            // Copies the static locale at construction, so a later change to that static does not
            // reach params built earlier. A null filter or locale is omitted from the JSON.
            Locale = BetfairAPI.TaskBase.BetfairAPITask.Locale;
        }

        [JsonProperty(PropertyName = "marketFilter", NullValueHandling = NullValueHandling.Ignore)]
        public MarketFilterSport filter { get; set; }
        [JsonProperty(PropertyName = "locale", NullValueHandling = NullValueHandling.Ignore)]
        public string Locale { get; set; }
    }


    public class ListEventTypesSportRequest : BetFairSportRequest
    {
        public ListEventTypesSportRequest(bool paddyPower) : base(paddyPower)
        {

        }

        [JsonProperty(PropertyName = "listEventTypesRequestParams")]
        public BaseFacetRequestParams Params { get; set; }
        [JsonIgnore]
        public override string Url
        {
            get
            {
                if (paddyPower != true)
                    return "https://sportsbook-api.betfair.com/betting/rest/v1/listEventTypes/";
                else
                    return "https://sportsbook-api.paddypower.com/betting/rest/v1/listEventTypes/";

            }
            // Writes to Url are dropped.
            set { }
        }
    }

    public class EventTypeResult
    {
        [JsonProperty(PropertyName = "eventType", NullValueHandling = NullValueHandling.Ignore)]
        public EventType EventType { get; set; }
        /// <summary>
        /// Nullable, unlike MarketCount on the competition and event results, so an absent count
        /// stays null instead of becoming 0.
        /// </summary>
        [JsonProperty(PropertyName = "marketCount", NullValueHandling = NullValueHandling.Ignore)]
        public int? MarketCount { get; set; }
    }
}
