/*
 * Response for listCurrentOrders, holding a single CurrentOrderSummaryReport under result rather
 * than a list.
 */
using Newtonsoft.Json;

namespace BetfairAPI.ApiNg_Proxy
{
    using TaskBase;

    public class ListCurrentOrdersResult : BetFairResult
    {
        [JsonProperty(PropertyName = "result", NullValueHandling = NullValueHandling.Ignore)]
        public CurrentOrderSummaryReport Result { get; set; }
    }
}
