using Newtonsoft.Json;

namespace BetfairAPI.ApiNg_Proxy
{
    /// <summary>Parameters of activateApplicationSubscription</summary>
    public class ActivateApplicationSubscription
    {
        /// <summary>Subscription token</summary>
        [JsonProperty(PropertyName = "subscriptionToken", NullValueHandling = NullValueHandling.Ignore)]
        public string SubscriptionToken { get; set; }
    }
}
