/*
 * Request envelope that pairs the listCurrentOrders method path with its ListCurrentOrders
 * parameters, and sets its own timeout.
 */
using Newtonsoft.Json;

namespace BetfairAPI.ApiNg_Proxy
{
    using TaskBase;

    public class ListCurrentOrdersRequest : BettingApiRequest
    {
        public ListCurrentOrdersRequest()
        {
            // Replaces the base request's Timeout with 5000 for every current-orders call.
            Timeout = 5000;
        }
        [JsonProperty(PropertyName = "method")]
        public string Method = "SportsAPING/v1.0/listCurrentOrders";
        [JsonProperty(PropertyName = "params")]
        public ListCurrentOrders Params{ get; set; }
    }
}
