/*
 * Requests offers, optionally filtered by market, interval and status, one page at a time, and
 * GetAllOffers joins the pages into one result. It calls the first constructor with a growing
 * offset until the reported total is reached or a page comes back empty. It then stores the
 * gathered count in PerPage and adds the market to Cache.DualCallMarkets or removes it, depending
 * on whether more than 250 offers came back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using static MatchbookAPI.MatchbookApiClient;
using Newtonsoft.Json;
using System.Xml.Serialization;
using Newtonsoft.Json.Converters;

namespace MatchbookAPI
{
    public class GetOffers : MatchbookReadAPICall<GetOffers.Offers>
    {
        /// <summary>
        /// Holds the page size this request was built with, which is separate from the PerPage
        /// value on the response.
        /// </summary>
        public readonly short PerPage;

        protected override string FunctionURL
        {
            get { return "offers/"; }
        }

        public GetOffers(long MarketID, int Interval, string status, short perPage, int offset)
        {
            PerPage = perPage;

            // A zero MarketID, a non-positive Interval or an empty status each leaves its filter
            // out of the query, while per-page and offset are always sent.
            if (MarketID != 0)
            {
                AddCallParameter("market-ids", MarketID.ToString());
            }
            if (Interval > 0)
            {
                AddCallParameter("interval", Interval.ToString());
            }
            if (status != "")
            {
                AddCallParameter("status", status.ToString());
            }
            AddCallParameter("per-page", perPage.ToString());
            AddCallParameter("offset", offset.ToString());
        }
        /// <summary>
        /// This overload sends only the market filter and the page size, with no interval, status
        /// or offset parameter.
        /// </summary>
        public GetOffers(long MarketID, short perPage)
        {
            PerPage = perPage;

            if (MarketID != 0)
            {
                AddCallParameter("market-ids", MarketID.ToString());
            }
            
            AddCallParameter("per-page", perPage.ToString());
        }

        public static GetOffers.Offers GetAllOffers(long MarketID, int Interval, string status)
        {
            short PerPage = 500;
            int offset = 0;
            GetOffers.Offers Result = new GetOffers(MarketID, Interval, status, PerPage, offset).CallAPI();
            // If the first page fails, it is returned unchanged with its Errors set, before any
            // paging starts.
            if (Result.Errors != null)
            {
                return Result;
            }
            // Keeps requesting pages until the collected count reaches the reported total or a page
            // comes back empty. Each
            // page's offset is the number already gathered, so with 500 per page and a total of
            // 1200 the calls start at 0, 500 and 1000.
            while (Result.Total > Result.OfferList.Count)
            {
                GetOffers.Offers NextResult;
                NextResult = new GetOffers(MarketID, Interval, status, PerPage, Result.OfferList.Count).CallAPI();
                // A failure on a later page throws away the offers gathered so far: the result
                // carries that page's errors, a null OfferList and a PerPage of 0.
                if (NextResult.Errors != null)
                {
                    Result.Errors = NextResult.Errors;
                    Result.OfferList = null; 
                    Result.PerPage = 0;
                    return Result;
                }
                if (NextResult.OfferList == null || NextResult.OfferList.Count == 0)
                {
                    break;
                }
                // update the offers on the previous result and repeat.
                Result.OfferList.AddRange(NextResult.OfferList);
            }
            // PerPage is overwritten with the total gathered, so a merged result of 600 offers
            // reports 600 rather than the 500 used per request.
            Result.PerPage = Result.OfferList.Count;
            // With 251 or more offers the market is added to DualCallMarkets, and the Contains
            // check keeps it from being added twice. With 250 or fewer it is removed.
            if (Result.OfferList.Count > 250)
            {

                // need a double call now
                if (!Cache.DualCallMarkets.Contains(MarketID))
                    Cache.DualCallMarkets.Add(MarketID);
            }
            else
            {
                Cache.DualCallMarkets.Remove(MarketID);
            }

            return Result;
        }

        // Response Format
        public class Offers : MultiLineResultSet
        {
            [JsonProperty(PropertyName = "currency", NullValueHandling = NullValueHandling.Ignore)]
            public string Currency { get; set; }
            [JsonProperty(PropertyName = "balance", NullValueHandling = NullValueHandling.Ignore)]
            public double Balance { get; set; }
            [JsonProperty(PropertyName = "exposure", NullValueHandling = NullValueHandling.Ignore)]
            public double Exposure { get; set; }
            [JsonProperty(PropertyName = "offers", NullValueHandling = NullValueHandling.Ignore)]
            public List<GetOffer.Offer> OfferList { get; set; }
            [JsonProperty(PropertyName = "language", NullValueHandling = NullValueHandling.Ignore)]
            public string Language { get; set; }
        }
    }
}
