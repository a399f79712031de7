/*
 * Request envelope that pairs the listCountries method path with its parameters; the other fields
 * come from BettingApiRequest.
 */
using Newtonsoft.Json;

namespace BetfairAPI.ApiNg_Proxy
{
    using TaskBase;

    public class ListCountriesRequest : BettingApiRequest
    {
        [JsonProperty(PropertyName = "method")]
        public string Method = "SportsAPING/v1.0/listCountries";

        [JsonProperty(PropertyName = "params")]
        public ListCountries Params { get; set; }
    }
}
