/*
 * A MarketFilter that also carries a coupon id, name and exchange flag for CouponFinder.
 */
using Newtonsoft.Json;

namespace BetfairAPI.ApiNg_Proxy
{
    public class CouponFilter : MarketFilter
    {
        public int CouponId;
        public string CouponName;
        public bool ukExchange;
    }
}
