/*
 * Request envelope that pairs the listEventTypes method path with its parameters; the remaining
 * fields come from BettingApiRequest.
 */
using Newtonsoft.Json;

namespace BetfairAPI.ApiNg_Proxy
{
    using TaskBase;

    public class ListEventTypesRequest : BettingApiRequest
    {
        [JsonProperty(PropertyName = "method")]
        public string Method = "SportsAPING/v1.0/listEventTypes";

        [JsonProperty(PropertyName = "params")]
        public ListEventTypes Params { get; set; }
    }
}
