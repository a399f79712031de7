using Newtonsoft.Json;

namespace BetfairAPI.ApiNg_Proxy
{
    /// <summary>JSON objects is used to exchange data between machines, One of which is this class and the other is ActivateApplicationSubscriptionResult class which contains Market Base Resuts and Result Parameters after the API request-response</summary>
    public class ActivateApplicationSubscriptionResult : BetFairResult
    {
        /// <summary>The results of ActivateApplicationSubscription</summary>
        public ActivateApplicationSubscriptionResult()
        {
        }

        /// <summary>it is the only returned result parameters of activateApplicationSubscription request API.</summary>
        [JsonProperty(PropertyName = "result", NullValueHandling = NullValueHandling.Ignore)]
        public string Result { get; set; }
    }
}
