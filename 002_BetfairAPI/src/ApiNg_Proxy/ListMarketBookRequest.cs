/*
 * Request envelope that pairs the listMarketBook method path with its ListMarketBook parameters
 * and sets a per-request timeout.
 */
using Newtonsoft.Json;

namespace BetfairAPI.ApiNg_Proxy
{
    using TaskBase;

    public class ListMarketBookRequest : BettingApiRequest
    {
        [JsonProperty(PropertyName = "method")]
        public string Method = "SportsAPING/v1.0/listMarketBook";

        [JsonProperty(PropertyName = "params")]
        public ListMarketBook Params { get; set; }

        public ListMarketBookRequest()
        {
            // The parameterless form fixes Timeout at 2000.
            Timeout = 2000;
        }

        /// <summary>
        /// Lets the caller pick the timeout in place of the 2000 default.
        /// </summary>
        public ListMarketBookRequest(int timeout)
        {
            Timeout = timeout;
        }

    }
}
