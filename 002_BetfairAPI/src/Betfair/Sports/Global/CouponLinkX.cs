using System.Collections.Generic;
using BetfairAPI.ApiNg_Proxy;

namespace BetfairAPI.Betfair.Sports.Global
{
    /// <summary>
    /// A coupon link with the event type it belongs to, the markets found for it and whether it
    /// is on the UK exchange.
    /// </summary>
    public class CouponLinkX : CouponLink
    {
        public List<CouponData> CouponData { get; set; }
        public long EventTypeId { get; set; }
        public bool UkExchange { get; set; }

        public CouponLinkX(CouponLink couponLink, long eventTypeId, List<CouponData> couponData, bool ukExchange)
        {
            couponId = couponLink.couponId;
            couponName = couponLink.couponName;
            EventTypeId = eventTypeId;
            CouponData = couponData;
            UkExchange = ukExchange;
        }
    }
}
