/*
 * JSON-RPC request and result types for the updateOrders betting call. UpdateOrders carries one
 * market id, its list of UpdateInstruction items and an optional customer reference. The request
 * sets a 15000 timeout and names the method, and the result wraps an UpdateExecutionReport.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace BetfairAPI.ApiNg_Proxy
{
    public class UpdateOrders
    {
        [JsonProperty(PropertyName = "marketId")]
        public string MarketId { get; set; }

        [JsonProperty(PropertyName = "instructions")]
        public List<UpdateInstruction> Instructions { get; set; }

        [JsonProperty(PropertyName = "customerRef", NullValueHandling = NullValueHandling.Ignore)]
        public string CustomerRef { get; set; }
    }

    public class UpdateOrdersRequest : BettingApiRequest
    {
        public UpdateOrdersRequest()
        {
            Timeout = 15000;
        }

        [JsonProperty(PropertyName = "method")]
        public string Method = "SportsAPING/v1.0/updateOrders";

        [JsonProperty(PropertyName = "params")]
        public UpdateOrders Params { get; set; }
    }

    public class UpdateOrdersResult : BetFairResult
    {
        [JsonProperty(PropertyName = "result", NullValueHandling = NullValueHandling.Ignore)]
        public UpdateExecutionReport Result { get; set; }
    }
}
