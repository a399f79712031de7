/*
 * Fetches a single offer by its ID and describes the JSON reply as an Offer object. The ID goes
 * only into the request path, so the constructor adds no parameters. Json.NET fills the Offer and
 * its nested MatchedBet list by their hyphenated property names, then runs the OnDeserialized
 * hook, which rewrites TempID before the caller sees it. MatchedAmount then works over that filled
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web; 
using static MatchbookAPI.MatchbookApiClient;
using Newtonsoft.Json;
using System.Xml.Serialization;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace MatchbookAPI
{
    public class GetOffer : MatchbookReadAPICall<GetOffer.Offer>
    {
        private readonly long OfferID;

        protected override string FunctionURL
        {
            // With offerID 42 the path is offers/42, so the path segment picks the offer, unlike
            // GetOffers, which filters through query parameters.
            get { return "offers/" + OfferID.ToString(); }
        }

        public GetOffer(long offerID)
        {
            OfferID = offerID;
        }
        
        /// <summary>
        /// Every property ignores JSON nulls, so a null in the reply leaves the property at its
        /// default, for example 0 for Odds or false for KeepInPlay. Without this, reading a null
        /// into a value-type field would fail.
        /// </summary>
        public class Offer : ResponseData
        {
            [JsonProperty(PropertyName = "id", NullValueHandling = NullValueHandling.Ignore)]
            public long ID { get; set; }

            /// <summary>
            /// CreatedAt is a non-nullable DateTime, so a missing or null created-at leaves it at
            /// DateTime.MinValue.
            /// </summary>
            [JsonProperty(PropertyName = "created-at", NullValueHandling = NullValueHandling.Ignore)]
            public DateTime CreatedAt { get; set; }

            [JsonProperty(PropertyName = "event-id", NullValueHandling = NullValueHandling.Ignore)]
            public long EventID { get; set; }

            [JsonProperty(PropertyName = "event-name", NullValueHandling = NullValueHandling.Ignore)]
            public string EventName { get; set; }

            [JsonProperty(PropertyName = "market-id", NullValueHandling = NullValueHandling.Ignore)]
            public long MarketID { get; set; }

            [JsonProperty(PropertyName = "market-name", NullValueHandling = NullValueHandling.Ignore)]
            public string MarketName { get; set; }

            [JsonProperty(PropertyName = "runner-id", NullValueHandling = NullValueHandling.Ignore)]
            public long RunnerID { get; set; }

            [JsonProperty(PropertyName = "runner-name", NullValueHandling = NullValueHandling.Ignore)]
            public string RunnerName { get; set; }

            [JsonProperty(PropertyName = "temp-id", NullValueHandling = NullValueHandling.Ignore)]
            public string TempID { get; set; }

            /// <summary>
            /// Odds is kept alongside DecimalOdds and OddsType with no conversion between them
            /// here, so each holds whatever the reply sent.
            /// </summary>
            [JsonProperty(PropertyName = "odds", NullValueHandling = NullValueHandling.Ignore)]
            public double Odds { get; set; }

            [JsonProperty(PropertyName = "odds-type", NullValueHandling = NullValueHandling.Ignore)]
            public string OddsType { get; set; }

            [JsonProperty(PropertyName = "decimal-odds", NullValueHandling = NullValueHandling.Ignore)]
            public double DecimalOdds { get; set; }

            [JsonProperty(PropertyName = "potential-profit", NullValueHandling = NullValueHandling.Ignore)]
            public double PotentialProfit { get; set; }

            [JsonProperty(PropertyName = "potential-liability", NullValueHandling = NullValueHandling.Ignore)]
            public double PotentialLiability { get; set; }

            [JsonProperty(PropertyName = "side", NullValueHandling = NullValueHandling.Ignore)]
            public string Side { get; set; }

            [JsonProperty(PropertyName = "stake", NullValueHandling = NullValueHandling.Ignore)]
            public double Stake { get; set; }

            [JsonProperty(PropertyName = "remaining", NullValueHandling = NullValueHandling.Ignore)]
            public double Remaining { get; set; }

            [JsonProperty(PropertyName = "currency", NullValueHandling = NullValueHandling.Ignore)]
            public string Currency { get; set; }


            [JsonProperty(PropertyName = "exchange-type", NullValueHandling = NullValueHandling.Ignore)]
            public string ExchangeType { get; set; }


            [JsonProperty(PropertyName = "status", NullValueHandling = NullValueHandling.Ignore)]
            public string Status { get; set; }


            [JsonProperty(PropertyName = "keep-in-play", NullValueHandling = NullValueHandling.Ignore)]
            public bool KeepInPlay { get; set; }


            /// <summary>
            /// Stays null when the reply omits the list or sends null, which is why MatchedAmount
            /// checks for null before looping.
            /// </summary>
            [JsonProperty(PropertyName = "matched-bets", NullValueHandling = NullValueHandling.Ignore)]
            public List<MatchedBet> MatchedBets { get; set; }


            [JsonProperty(PropertyName = "remaining-potential-profit", NullValueHandling = NullValueHandling.Ignore)]
            public double RemainingPotentialProfit { get; set; }

            [JsonProperty(PropertyName = "remaining-potential-liability", NullValueHandling = NullValueHandling.Ignore)]
            public double RemainingPotentialLiability { get; set; }

            /// <summary>
            /// Adds up the Stake of each matched bet and returns 0 when the list is null or empty.
            /// With matched stakes of 2.5 and 7.5 the result is 10. It is worked out again on each
            /// call and does not use the offer's own Stake or Remaining.
            /// </summary>
            public double MatchedAmount()
            {
                double Amount = 0;
                if (MatchedBets != null)
                {
                    foreach (var bet in MatchedBets)
                    {
                        Amount += bet.Stake;
                    }
                }
                return Amount;
            }

            /// <summary>
            /// One entry of matched-bets, read with the same null-ignoring rules as the offer.
            /// </summary>
            public class MatchedBet
            {
                [JsonProperty(PropertyName = "id", NullValueHandling = NullValueHandling.Ignore)]
                public long ID { get; set; }

                [JsonProperty(PropertyName = "odds", NullValueHandling = NullValueHandling.Ignore)]
                public double Odds { get; set; }

                [JsonProperty(PropertyName = "odds-type", NullValueHandling = NullValueHandling.Ignore)]
                public string OddsType { get; set; }

                [JsonProperty(PropertyName = "decimal-odds", NullValueHandling = NullValueHandling.Ignore)]
                public double DecimalOdds { get; set; }

                [JsonProperty(PropertyName = "stake", NullValueHandling = NullValueHandling.Ignore)]
                public double Stake { get; set; }

                [JsonProperty(PropertyName = "commission", NullValueHandling = NullValueHandling.Ignore)]
                public double Commission { get; set; }

                [JsonProperty(PropertyName = "currency", NullValueHandling = NullValueHandling.Ignore)]
                public string Currency { get; set; }

                [JsonProperty(PropertyName = "created-at", NullValueHandling = NullValueHandling.Ignore)]
                public DateTime CreatedAt { get; set; }
            }
            /// <summary>
            /// Runs once Json.NET has filled the object and strips every dot from TempID, so 12.34
            /// becomes 1234. A null TempID or one without dots is left as it is, so after
            /// deserialization TempID never holds a dot.
            /// </summary>
            [OnDeserialized]
            internal void OnDeserializedMethod(StreamingContext context)
            {
                if (this.TempID != null && this.TempID.Contains("."))
                {
                    this.TempID = this.TempID.Replace(".", "");
                }
            }
        }
    }
}
