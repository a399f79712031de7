using Newtonsoft.Json;

namespace BetfairAPI.ApiNg_Proxy
{
    /// <summary>Request per API to get Application Subscription History using Api-Ng and returning response in JSON format</summary>
    public class ApplicationSubscriptionHistoryRequest : AccountsApiRequest
    {
        /// <summary>Method name of API task</summary>
        [JsonProperty(PropertyName = "method")]
        public string Method = "AccountAPING/v1.0/getApplicationSubscriptionHistory";

        public ApplicationSubscriptionHistoryRequest()
        {
            // The application key header is not sent for this call either.
            sendAppKey = false;
        }
        /// <summary>Param of API task</summary>
        [JsonProperty(PropertyName = "params")]
        public ApplicationSubscriptionHistory Params { get; set; }
    }
}
