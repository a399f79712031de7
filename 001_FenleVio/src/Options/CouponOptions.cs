using System.Collections.Generic;

using BetfairAPI.ApiNg_Proxy;

namespace FenleVio.Options
{
    /// <summary>
    /// The coupons offered in the navigator: each filter names a coupon and the markets it holds,
    /// under the event types listed in its EventTypeIds.
    /// </summary>
    public class CouponOptions : ObjectOptions<CouponOptions>
    {
        public List<CouponFilter> CouponFilters = new List<CouponFilter>();

        protected override CouponOptions NewObjectOptions()
        {
            return new CouponOptions();
        }

        protected override void SetObject(object obj)
        {
            CouponOptions options = obj as CouponOptions;
            CouponFilters.Clear();
            CouponFilters.AddRange(options.CouponFilters);
        }

        /// <summary>
        /// The saved coupons, or where none are saved yet, the plainest one: soccer's matches, their
        /// match odds (the coupon's rows are drawn with the draw between the two teams).
        /// </summary>
        public static CouponOptions Load()
        {
            CouponOptions defaults = new CouponOptions();
            defaults.CouponFilters.Add(new CouponFilter { CouponId = 1, CouponName = "Soccer Matches", ukExchange = true, EventTypeIds = new List<string> { "1" }, MarketTypeCodes = new List<string> { "MATCH_ODDS" } });
            return LoadCoreOptions(defaults);
        }

        /// <summary>
        /// The coupon filters of an event type.
        /// </summary>
        public List<CouponFilter> GetAllFilters(long eventTypeId)
        {
            return CouponFilters.FindAll(filter => filter != null && filter.EventTypeIds != null && filter.EventTypeIds.Contains(eventTypeId.ToString()));
        }

        /// <summary>
        /// The coupon filters of an event type whose exchange flag is the one given.
        /// </summary>
        public List<CouponFilter> GetFilters(long eventTypeId, bool ukExchange)
        {
            return GetAllFilters(eventTypeId).FindAll(filter => filter.ukExchange == ukExchange);
        }
    }
}
