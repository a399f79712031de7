/*
 * The same marker strings CouponData holds privately, exposed here as public constants: market
 * line start, coupon line start, runner line start and the ending.
 */
namespace BetfairAPI.ApiNg_Proxy
{
    public class LoadCouponData : CouponDataConverter
    {
        public const string MarketIdentifier = "\nvar oM = p.m_M";

        public const string CouponIdentifier = "\nvar oCM = p.m_C";

        // Note: lowercase 'p'
        public const string RunnerIdentifier = "\np.m_R";

        public const string Ending = ";\nif ";
    }
}
