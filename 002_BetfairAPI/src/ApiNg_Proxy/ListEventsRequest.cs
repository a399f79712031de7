/*
 * Request envelope that pairs the listEvents method path with its parameters; the remaining fields
 * come from BettingApiRequest.
 */
using Newtonsoft.Json;

namespace BetfairAPI.ApiNg_Proxy
{
    using TaskBase;

    public class ListEventsRequest : BettingApiRequest
    {
        [JsonProperty(PropertyName = "method")]
        public string Method = "SportsAPING/v1.0/listEvents";
        [JsonProperty(PropertyName = "params")]
        public ListEvents Params { get; set; }
    }
}
