/*
 * A base class shared by CouponFinder and LoadCouponData, giving a helper that reduces a list of
 * CouponData to their market ids in the same order.
 */
using System.Collections.Generic;

namespace BetfairAPI.ApiNg_Proxy
{
    public abstract class CouponDataConverter
    {
        protected List<string> convertCouponData(List<CouponData> CouponData)
        {
            List<string> strings = new List<string>();
            foreach (CouponData cd in CouponData)
            {
                strings.Add(cd.MarketId);
            }
            return strings;
        }
    }
}
