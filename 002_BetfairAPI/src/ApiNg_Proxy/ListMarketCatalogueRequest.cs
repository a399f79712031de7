/*
 * Request envelope that pairs the listMarketCatalogue method path with its ListMarketCatalogue
 * parameters.
 */
using Newtonsoft.Json;

namespace BetfairAPI.ApiNg_Proxy
{
    using TaskBase;

    public class ListMarketCatalogueRequest : BettingApiRequest
    {
        [JsonProperty(PropertyName = "method")]
        public string Method = "SportsAPING/v1.0/listMarketCatalogue";

        [JsonProperty(PropertyName = "params")]
        public ListMarketCatalogue Params { get; set; }

        /// <summary>
        /// Sets no timeout, so Timeout keeps whatever value BettingApiRequest gives it.
        /// </summary>
        public ListMarketCatalogueRequest()
        {
        }

        /// <summary>
        /// Lets the caller set the timeout for this catalogue request.
        /// </summary>
        public ListMarketCatalogueRequest(int timeout)
        {
            Timeout = timeout;
        }
    }
}
