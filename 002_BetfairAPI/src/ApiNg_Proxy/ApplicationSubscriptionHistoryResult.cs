using Newtonsoft.Json;
using System.Collections.Generic;

namespace BetfairAPI.ApiNg_Proxy
{
    /// <summary>JSON objects is used to exchange data between machines, One of which is this class and the other is ApplicationSubscriptionHistoryResult class which contains Market Base Resuts and Result Parameters after the API request-response</summary>
    public class ApplicationSubscriptionHistoryResult : BetFairResult
    {
        /// <summary>The results of ApplicationSubscriptionHistory</summary>
        public ApplicationSubscriptionHistoryResult()
        {
        }

        /// <summary>it is the only returned result parameters of getApplicationSubscriptionHistory request API.</summary>
        [JsonProperty(PropertyName = "result", NullValueHandling = NullValueHandling.Ignore)]
        public List<SubscriptionHistory> Result { get; set; }
    }
}
