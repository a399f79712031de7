/*
 * Describes a read call for every runner of one market, taking the same price options as GetRunner
 * and reusing GetRunner.Runner as the element type, so single and list replies give the same
 * runner shape.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MatchbookAPI
{
    public class GetRunners : MatchbookApiClient.MatchbookReadAPICall<GetRunners.Runners>
    {
        readonly long EventID;
        readonly long MarketID;

        /// <summary>
        /// Ends with a slash: event 1, market 2 give events/1/markets/2/runners/.
        /// </summary>
        protected override string FunctionURL { get { return $"events/{EventID}/markets/{MarketID}/runners/"; } }

        public GetRunners(long eventID, long marketID, bool IncludePrices, int PriceDepth)
        {
            this.EventID = eventID;
            this.MarketID = marketID;

            AddCallParameter("include-prices", IncludePrices.ToString());
            AddCallParameter("price-depth", PriceDepth.ToString());
        }

        public class Runners : MatchbookApiClient.MatchbookAPICall<Runners>.MultiLineResultSet
        {
            [JsonProperty(PropertyName = "runners", NullValueHandling = NullValueHandling.Ignore)]
            public List<GetRunner.Runner> RunnerList { get; set; }
        }
    }
}
