/*
 * Request for the competition list, plus the shapes of its result. The Url getter picks the
 * Betfair or Paddy Power host from the paddyPower flag fixed at construction. Params is serialized
 * under listCompetitionsRequestParams, and everything else on the base class is left out of the
 * JSON.
 */
using Newtonsoft.Json;

namespace BetfairAPI.SportsBook
{
    public class ListCompetitionsSportRequest : BetFairSportRequest
    {
        public ListCompetitionsSportRequest(bool paddyPower) : base(paddyPower)
        {

        }

        [JsonProperty(PropertyName = "listCompetitionsRequestParams")]
        public BaseFacetRequestParams Params { get; set; }
        [JsonIgnore]
        public override string Url
        {
            get
            {
                // paddyPower is a plain bool, so anything but true means false, and false selects
                // the Betfair host.
                if (paddyPower != true)
                    return "https://sportsbook-api.betfair.com/betting/rest/v1/listCompetitions/";
                else
                    return "https://sportsbook-api.paddypower.com/betting/rest/v1/listCompetitions/";

            }
            // Assignments are discarded, so the host always follows the flag.
            set { }
        }
    }

    public class CompetitionSportResult
    {
        [JsonProperty(PropertyName = "competition", NullValueHandling = NullValueHandling.Ignore)]
        public CompetitionSport Competition { get; set; }
        /// <summary>
        /// Non-nullable, so a missing marketCount leaves this at 0.
        /// </summary>
        [JsonProperty(PropertyName = "marketCount", NullValueHandling = NullValueHandling.Ignore)]
        public int MarketCount { get; set; }
        [JsonProperty(PropertyName = "region", NullValueHandling = NullValueHandling.Ignore)]
        public string Region { get; set; }
    }

    public class CompetitionSport
    {
        [JsonProperty(PropertyName = "id", NullValueHandling = NullValueHandling.Ignore)]
        public string Id { get; set; }
        [JsonProperty(PropertyName = "name", NullValueHandling = NullValueHandling.Ignore)]
        public string Name { get; set; }
    }
}
