/*
 * Describes a POST write call to v2/offers that submits one or more new offers in a single request
 * body, typed to return GetOffers.Offers. PostOffersRequest carries the odds type and exchange
 * type once for the whole batch, and each Offer holds its own odds, stake, side, runner and temp
 * ID.
 */
using System.Collections.Generic;
using BetfairAPI.Betfair.Sports.Exchange;
using Newtonsoft.Json;

namespace MatchbookAPI
{
    public class PostOffers : MatchbookApiClient.MatchbookWriteAPICall<PostOffers.PostOffersRequest, GetOffers.Offers>
    {
        protected override string FunctionURL
        {
            get
            {
                return "v2/offers";
            }
        }
        

        public PostOffers(PostOffersRequest request) : base(CallTypes.POST, request) { }

        public class PostOffersRequest
        {
            [JsonProperty(PropertyName = "odds-type", NullValueHandling = NullValueHandling.Ignore)]
            public string OddsType { get; set; }

            [JsonProperty(PropertyName = "exchange-type", NullValueHandling = NullValueHandling.Ignore)]
            public string ExchangeType { get; set; }

            [JsonProperty(PropertyName = "offers", NullValueHandling = NullValueHandling.Ignore)]
            public List<Offer> Offers { get; set; }

            /// <summary>
            /// Stores the caller's list itself, not a copy, so later changes to it show in the
            /// request.
            /// </summary>
            public PostOffersRequest(string oddsType, string exchangeType, List<Offer> offers)
            {
                OddsType = oddsType;
                ExchangeType = exchangeType;
                Offers = offers;
            }

            /// <summary>
            /// Wraps a single offer in a new one-item list, so the body still carries an offers
            /// array.
            /// </summary>
            public PostOffersRequest(string oddsType, string exchangeType, Offer offer)
            {
                OddsType = oddsType;
                ExchangeType = exchangeType;
                Offers = new List<Offer>();
                Offers.Add(offer);
            }

            public class Offer
            {
                /// <summary>
                /// Odds, Stake, RunnerId, KeepInPlay and TempId are value types and are never null,
                /// so NullValueHandling.Ignore never drops them; only a null Side is left out of
                /// the body.
                /// </summary>
                [JsonProperty(PropertyName = "odds", NullValueHandling = NullValueHandling.Ignore)]
                public double Odds { get; set; }

                [JsonProperty(PropertyName = "stake", NullValueHandling = NullValueHandling.Ignore)]
                public double Stake { get; set; }

                [JsonProperty(PropertyName = "side", NullValueHandling = NullValueHandling.Ignore)]
                public string Side { get; set; }

                [JsonProperty(PropertyName = "runner-id", NullValueHandling = NullValueHandling.Ignore)]
                public long RunnerId { get; set; }

                [JsonProperty(PropertyName = "keep-in-play", NullValueHandling = NullValueHandling.Ignore)]
                public bool KeepInPlay { get; set; }

                /// <summary>
                /// Caller-chosen integer, written into the body as temp-id with each offer.
                /// </summary>
                [JsonProperty(PropertyName = "temp-id", NullValueHandling = NullValueHandling.Ignore)]
                public int TempId { get; set; }

                public Offer(double odds, double stake, string side, long runnerId, bool keepInPlay, int tempId)
                {
                    Odds = odds;
                    Stake = stake;
                    Side = side;
                    RunnerId = runnerId;
                    KeepInPlay = keepInPlay;
                    TempId = tempId;
                }
            }
        }
    }
}
