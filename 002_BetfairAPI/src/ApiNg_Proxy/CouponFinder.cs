/*
 * Builds coupons by running one listMarketCatalogue call through ApiNgService per CouponFilter.
 * Each call asks for event, runner description and start time, with up to 1000 markets per filter.
 * Each returned market becomes a CouponData, and the filter's coupon id and name become the
 * CouponLink. Filters whose call fails or returns nothing produce no coupon at all.
 */
using BetfairAPI.Betfair.Sports.Global;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace BetfairAPI.ApiNg_Proxy
{
    public class CouponFinder : CouponDataConverter
    {

        /// <summary>
        /// The event type id is passed unchanged into every CouponLinkX. A null filter list yields
        /// an empty result rather than an exception.
        /// </summary>
        public List<CouponLinkX> FindCoupons(long eventTypeID, List<CouponFilter> Couponfilterts)
        {

            List<CouponLinkX> coupons = new List<CouponLinkX>();
            if (Couponfilterts == null) { return coupons; }
            foreach (CouponFilter filter in Couponfilterts)
            {
                List<CouponData> marketCatalogues = GetCouponData(filter);
                if (marketCatalogues.Count > 0)
                { // There is no point in storing coupons with no relevant data.
                    CouponLinkX cx = new CouponLinkX(
                        new CouponLink()
                        {
                            couponId = filter.CouponId,
                            couponName = filter.CouponName
                        },
                        eventTypeID,
                        marketCatalogues,
                        filter.ukExchange

                        );
                    coupons.Add(cx);
                }

            }
            return coupons;

        }

        /// <summary>
        /// Any exception from the request or from building CouponData is swallowed. The list is
        /// returned as it stood, so a failure partway through the results gives a partial list, and
        /// an early failure gives an empty one.
        /// </summary>
        private List<CouponData> GetCouponData(CouponFilter filter)
        {
            List<CouponData> CouponData = new List<CouponData>();
            try
            {
                ListMarketCatalogueRequest request = new ListMarketCatalogueRequest();
                ListMarketCatalogue catalogue = new ListMarketCatalogue();
                catalogue.MarketProjection = new List<MarketProjection>();
                catalogue.MarketProjection.Add(MarketProjection.EVENT);
                catalogue.MarketProjection.Add(MarketProjection.RUNNER_DESCRIPTION);
                catalogue.MarketProjection.Add(MarketProjection.MARKET_START_TIME);
                catalogue.Filter = filter;
                catalogue.MaxResults = 1000;
                request.Params = catalogue;
                var response = ApiNgService.Instance.MakeCall<ListMarketCatalogueResult>(request);
                if (response.Result != null && response.Result.Count > 0)
                {
                    int counter = 0;
                    foreach (MarketCatalogue md in response.Result)
                    {
                        // A filter whose TurnInPlayEnabled is unset is treated as false for every
                        // market it returns.
                        CouponData cd = new CouponData(md, filter.TurnInPlayEnabled.GetValueOrDefault(false));
                        counter++;
                        CouponData.Add(cd);
                    }
                }
            }
            catch (Exception)
            {

            }
            return CouponData;
        }
    }
}
