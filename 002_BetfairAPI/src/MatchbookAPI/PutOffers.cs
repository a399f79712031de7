/*
 * Describes a PUT write call to v2/offers that changes several existing offers in one body, typed
 * to return GetOffers.Offers. Odds type and exchange type are given once per batch; each Offer
 * names the offer ID, new odds, stake, runner and side.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using BetfairAPI.Betfair.Sports.Exchange;

namespace MatchbookAPI
{
    public class PutOffers : MatchbookApiClient.MatchbookWriteAPICall<PutOffers.PutOffersRequest, GetOffers.Offers>
    {
        protected override string FunctionURL
        {
            get
            {
                return "v2/offers";
            }
        }

        public PutOffers(PutOffersRequest Request) : base(CallTypes.PUT, Request) { }

        public class PutOffersRequest
        {
            [JsonProperty(PropertyName = "odds-type", NullValueHandling = NullValueHandling.Ignore)]
            public string OddsType { get; set; }

            [JsonProperty(PropertyName = "exchange-type", NullValueHandling = NullValueHandling.Ignore)]
            public string ExchangeType { get; set; }

            [JsonProperty(PropertyName = "offers", NullValueHandling = NullValueHandling.Ignore)]
            public List<Offer> Offers { get; set; }

            /// <summary>
            /// Keeps the caller's list reference as given; unlike PostOffersRequest there is no
            /// single-offer constructor.
            /// </summary>
            public PutOffersRequest(string oddsType, string exchangeType, List<Offer> offers)
            {
                OddsType = oddsType;
                ExchangeType = exchangeType;
                Offers = offers;
            }

            public class Offer
            {
                /// <summary>
                /// Written as id even when 0, since value types are never skipped as null.
                /// </summary>
                [JsonProperty(PropertyName = "id", NullValueHandling = NullValueHandling.Ignore)]
                public long ID { get; set; }
                [JsonProperty(PropertyName = "odds", NullValueHandling = NullValueHandling.Ignore)]
                public double Odds { get; set; }
                [JsonProperty(PropertyName = "stake", NullValueHandling = NullValueHandling.Ignore)]
                public double Stake { get; set; }
                [JsonProperty(PropertyName = "runner-id", NullValueHandling = NullValueHandling.Ignore)]
                public long RunnerID { get; set; }
                [JsonProperty(PropertyName = "side", NullValueHandling = NullValueHandling.Ignore)]
                public string Side { get; set; }

                /// <summary>
                /// Side is derived from betType, so this constructor can only produce back or lay.
                /// </summary>
                public Offer(long id, double odds, double stake, long runnerID, BetTypeEnum betType)
                {
                    ID = id;
                    Odds = odds;
                    Stake = stake;
                    RunnerID = runnerID;
                    // BetTypeEnum.B gives "back"; every other value gives "lay".
                    Side = (betType == BetTypeEnum.B) ? "back" : "lay"; 
                }
            }
        }

    }
}
