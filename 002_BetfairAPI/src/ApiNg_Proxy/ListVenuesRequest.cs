/*
 * Request envelope that pairs the listVenues method path with its parameters; the remaining fields
 * come from BettingApiRequest.
 */
using Newtonsoft.Json;

namespace BetfairAPI.ApiNg_Proxy
{
    using TaskBase;

    public class ListVenuesRequest : BettingApiRequest
    {
        [JsonProperty(PropertyName = "method")]
        public string Method = "SportsAPING/v1.0/listVenues";
        [JsonProperty(PropertyName = "params")]
        public ListVenues Params { get; set; }
    }
}
