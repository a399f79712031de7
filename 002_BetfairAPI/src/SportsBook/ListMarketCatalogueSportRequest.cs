/*
 * Builds the market catalogue request and describes the results it maps back.
 * ListMarketCatalogueSportRequest wraps ListMarketCatalogueRequestParams. In those params,
 * MarketFilterSport narrows which markets are returned, and the projection list names the optional
 * parts of each MarketCatalogueSportResult to ask for: description, runners, event type,
 * competition and event. Null filter fields are left out of the JSON, so only the criteria that
 * are set are sent. MarketTask fills this request with one market id and all five projections,
 * then reads the nested objects of the single result.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BetfairAPI.SportsBook
{
    public class ListMarketCatalogueSportRequest : BetFairSportRequest
    {
        public ListMarketCatalogueSportRequest(bool paddyPower) : base(paddyPower)
        {

        }

        [JsonProperty(PropertyName = "listMarketCatalogueRequestParams")]
        public ListMarketCatalogueRequestParams Params { get; set; }
        [JsonIgnore]
        public override string Url
        {
            get
            {
                // False goes to the Betfair host and true to the Paddy Power host.
                if (paddyPower != true)
                    return "https://sportsbook-api.betfair.com/betting/rest/v1/listMarketCatalogue/";
                else
                    return "https://sportsbook-api.paddypower.com/betting/rest/v1/listMarketCatalogue/";
            }
            // Writes are discarded.
            set { }
        }
    }

    public class ListMarketCatalogueRequestParams
    {
        /// <summary>
        /// Sort defaults to FIRST_TO_START and the cap to 100 results. Both are always written:
        /// MaxResults has no null handling and MarketSort is a non-nullable enum. A caller that
        /// wants other values must overwrite them.
        /// </summary>
        public ListMarketCatalogueRequestParams()
        {
            MarketSort = MarketSort.FIRST_TO_START;
            MaxResults = 100;
        }
        [JsonProperty(PropertyName = "marketFilter", NullValueHandling = NullValueHandling.Ignore)]
        public MarketFilterSport MarketFilter { get; set; }
        /// <summary>
        /// Projection names are plain strings, such as EVENT or RUNNER_DESCRIPTION as MarketTask
        /// sends; a null list is left out.
        /// </summary>
        [JsonProperty(PropertyName = "marketProjections", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> MarketProjections { get; set; }
        [JsonProperty(PropertyName = "marketSort", NullValueHandling = NullValueHandling.Ignore)]
        public MarketSort MarketSort { get; set; }
        [JsonProperty(PropertyName = "maxResults")]
        public int MaxResults { get; set; }
        /// <summary>
        /// Not filled from the static locale default, unlike BaseFacetRequestParams, so it stays
        /// null and is omitted unless set.
        /// </summary>
        [JsonProperty(PropertyName = "locale", NullValueHandling = NullValueHandling.Ignore)]
        public string Locale { get; set; }
    }

    /// <summary>
    /// Every criterion is optional. A null list or flag is dropped from the JSON, but an empty list
    /// is still written as [].
    /// </summary>
    public class MarketFilterSport
    {
        [JsonProperty(PropertyName = "textQuery", NullValueHandling = NullValueHandling.Ignore)]
        public string TextQuery { get; set; }
        [JsonProperty(PropertyName = "eventTypeIds", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> EventTypeIds { get; set; }
        [JsonProperty(PropertyName = "eventIds", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> EventIds { get; set; }
        [JsonProperty(PropertyName = "competitionIds", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> CompetitionIds { get; set; }
        [JsonProperty(PropertyName = "marketIds", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> MarketIds { get; set; }
        [JsonProperty(PropertyName = "venues", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> Venues { get; set; }
        /// <summary>
        /// Nullable, so leaving the flag unset omits the field instead of sending false.
        /// </summary>
        [JsonProperty(PropertyName = "bspOnly", NullValueHandling = NullValueHandling.Ignore)]
        public bool? BspOnly { get; set; }
        [JsonProperty(PropertyName = "turnInPlayEnabled", NullValueHandling = NullValueHandling.Ignore)]
        public bool? TurnInPlayEnabled { get; set; }
        [JsonProperty(PropertyName = "inPlayOnly", NullValueHandling = NullValueHandling.Ignore)]
        public bool? InPlayOnly { get; set; }
        [JsonProperty(PropertyName = "marketBettingTypes", NullValueHandling = NullValueHandling.Ignore)]
        public List<MarketBettingType> MarketBettingTypes { get; set; }
        [JsonProperty(PropertyName = "countryCodes", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> CountryCodes { get; set; }
        [JsonProperty(PropertyName = "marketTypes", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> MarketTypes { get; set; }
        [JsonProperty(PropertyName = "timeRange", NullValueHandling = NullValueHandling.Ignore)]
        public TimeRange TimeRange { get; set; }
    }

    /// <summary>
    /// Either bound may stay null and is then omitted; a set bound is written as an ISO 8601 string
    /// by IsoDateTimeConverter.
    /// </summary>
    public class TimeRange
    {
        [JsonProperty(PropertyName = "from", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(IsoDateTimeConverter))]
        public DateTime? From { get; set; }

        [JsonProperty(PropertyName = "to", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(IsoDateTimeConverter))]
        public DateTime? To { get; set; }
    }

    /// <summary>
    /// MarketId and MarketName are written even when null. MarketTask's mapping expects
    /// Description, Event and EventType to be present; if one is absent, its catch path returns an
    /// API_ERROR response.
    /// </summary>
    public class MarketCatalogueSportResult
    {
        [JsonProperty(PropertyName = "marketId")]
        public string MarketId { get; set; }
        [JsonProperty(PropertyName = "marketName")]
        public string MarketName { get; set; }
        [JsonProperty(PropertyName = "marketStartTime", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.IsoDateTimeConverter))]
        public DateTime? MarketStartTime { get; set; }
        [JsonProperty(PropertyName = "marketDescription", NullValueHandling = NullValueHandling.Ignore)]
        public MarketDescriptionSport Description { get; set; }
        /// <summary>
        /// Feeds MarketTask.getRunners, which drops repeated selectionId and handicap pairs.
        /// </summary>
        [JsonProperty(PropertyName = "runnerCatalogs", NullValueHandling = NullValueHandling.Ignore)]
        public List<RunnerCatalogSport> Runners { get; set; }
        [JsonProperty(PropertyName = "eventType", NullValueHandling = NullValueHandling.Ignore)]
        public EventType EventType { get; set; }
        /// <summary>
        /// Typed as Competition rather than CompetitionSport, though both carry the same id and
        /// name pair.
        /// </summary>
        [JsonProperty(PropertyName = "competition", NullValueHandling = NullValueHandling.Ignore)]
        public Competition Competition { get; set; }
        [JsonProperty(PropertyName = "event", NullValueHandling = NullValueHandling.Ignore)]
        public EventSport Event { get; set; }
    }

    public class Competition
    {
        [JsonProperty(PropertyName = "id", NullValueHandling = NullValueHandling.Ignore)]
        public string Id { get; set; }
        [JsonProperty(PropertyName = "name", NullValueHandling = NullValueHandling.Ignore)]
        public string Name { get; set; }
    }

    public class EventType
    {
        /// <summary>
        /// Nullable int, while competition and event ids are strings; MarketTask takes
        /// GetValueOrDefault, so a missing id becomes 0.
        /// </summary>
        [JsonProperty(PropertyName = "id", NullValueHandling = NullValueHandling.Ignore)]
        public int? Id { get; set; }
        [JsonProperty(PropertyName = "name", NullValueHandling = NullValueHandling.Ignore)]
        public string Name { get; set; }
    }

    public class RunnerCatalogSport
    {
        /// <summary>
        /// SelectionId and Handicap together identify a runner; the display name is read from the
        /// JSON property name.
        /// </summary>
        [JsonProperty(PropertyName = "selectionId")]
        public long SelectionId { get; set; }
        [JsonProperty(PropertyName = "name")]
        public string RunnerName { get; set; }
        [JsonProperty(PropertyName = "handicap")]
        public double Handicap { get; set; }
        [JsonProperty(PropertyName = "sortPriority")]
        public int SortPriority { get; set; }
        [JsonProperty(PropertyName = "runnerResult", NullValueHandling = NullValueHandling.Ignore)]
        public RunnerResult RunnerResult { get; set; }
    }

    public class RunnerResult
    {
        [JsonProperty(PropertyName = "runnerResultType")]
        public string RunnerResultType { get; set; }
    }

    /// <summary>
    /// The DateTime fields are non-nullable, so an absent marketTime or suspendTime stays
    /// DateTime.MinValue; MarketTask copies SuspendTime into the market as it is.
    /// </summary>
    public class MarketDescriptionSport
    {
        [JsonProperty(PropertyName = "bspMarket")]
        public bool BspMarket { get; set; }
        [JsonProperty(PropertyName = "marketTime")]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.IsoDateTimeConverter))]
        public DateTime MarketTime { get; set; }
        [JsonProperty(PropertyName = "suspendTime")]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.IsoDateTimeConverter))]
        public DateTime SuspendTime { get; set; }
        /// <summary>
        /// MarketTask matches this string exactly for ODDS, RANGE and LINE, and treats anything
        /// containing ASIAN or HANDICAP as an Asian market type.
        /// </summary>
        [JsonProperty(PropertyName = "bettingType")]
        public string BettingType { get; set; }
        [JsonProperty(PropertyName = "turnInPlayEnabled")]
        public bool TurnInPlayEnabled { get; set; }
        [JsonProperty(PropertyName = "marketType")]
        public string MarketType { get; set; }
        [JsonProperty(PropertyName = "exchangeMarketId")]
        public string ExchangeMarketId { get; set; }
        [JsonProperty(PropertyName = "betDelay")]
        public int BetDelay { get; set; }
    }
}
