using Newtonsoft.Json;

namespace BetfairAPI.ApiNg_Proxy
{
    /// <summary>Request per API to activate Application Subscription using Api-Ng and returning response in JSON format</summary>
    public class ActivateApplicationSubscriptionRequest : AccountsApiRequest
    {
        /// <summary>Method name of API task</summary>
        [JsonProperty(PropertyName = "method")]
        public string Method = "AccountAPING/v1.0/activateApplicationSubscription";

        public ActivateApplicationSubscriptionRequest()
        {
            // The application key header is turned off for this call.
            sendAppKey = false;
        }
        /// <summary>Param of API task</summary>
        [JsonProperty(PropertyName = "params")]
        public ActivateApplicationSubscription Params { get; set; }
    }
}
