/*
 * Describes a PUT write call that changes one existing offer, addressed by its ID, with a body of
 * odds type, exchange type, odds, stake and side, typed to return GetOffer.Offer. The class has no
 * access modifier, so it is internal to its assembly.
 */
using Newtonsoft.Json;

namespace MatchbookAPI
{
    class PutOffer : MatchbookApiClient.MatchbookWriteAPICall<PutOffer.PutOfferRequest, GetOffer.Offer>
    {
        readonly long OfferID;

        protected override string FunctionURL
        {
            get
            {
                // Offer ID 42 gives v2/offers/42.
                return "v2/offers/" + OfferID.ToString();
            }
        }

        /// <summary>
        /// Only the ID is kept here; the body goes to the base.
        /// </summary>
        public PutOffer(long offerID, PutOfferRequest Request) : base(CallTypes.PUT, Request)
        {
            OfferID = offerID;
        }

        public class PutOfferRequest
        {
            [JsonProperty(PropertyName = "odds-type", NullValueHandling = NullValueHandling.Ignore)]
            public string OddsType { get; set; }
            [JsonProperty(PropertyName = "exchange-type", NullValueHandling = NullValueHandling.Ignore)]
            public string ExchangeType { get; set; }
            /// <summary>
            /// Odds and Stake are always written, even when 0, because only null values are
            /// skipped.
            /// </summary>
            [JsonProperty(PropertyName = "odds", NullValueHandling = NullValueHandling.Ignore)]
            public double Odds { get; set; }
            [JsonProperty(PropertyName = "stake", NullValueHandling = NullValueHandling.Ignore)]
            public double Stake { get; set; }
            [JsonProperty(PropertyName = "side", NullValueHandling = NullValueHandling.Ignore)]
            public string Side { get; set; }

            public PutOfferRequest(string oddsType, string exchangeType, double odds, double stake, string side)
            {
                this.OddsType = oddsType;
                this.ExchangeType = exchangeType;
                this.Odds = odds;
                this.Stake = stake;
                this.Side = side;
            }
        }

    }
}
