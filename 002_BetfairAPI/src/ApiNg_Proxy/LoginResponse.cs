using System;
using Newtonsoft.Json;

namespace BetfairAPI.ApiNg_Proxy
{
    /// <summary>
    /// Response of the login call
    /// </summary>
    public class LoginResponse : BetFairTimestamp
    {
        #region Properties

        /// <summary>
        /// Session token
        /// </summary>
        [JsonProperty(PropertyName = "token")]
        public string Token { get; set; }

        /// <summary>
        /// Product
        /// </summary>
        [JsonProperty(PropertyName = "product")]
        public string Product { get; set; }

        /// <summary>
        /// Login status
        /// </summary>
        [JsonProperty(PropertyName = "status")]
        public string Status { get; set; }

        /// <summary>
        /// Login error
        /// </summary>
        [JsonProperty(PropertyName = "error")]
        public string Error { get; set; }

        /// <summary>
        /// Last login date
        /// </summary>
        [JsonProperty(PropertyName = "lastLoginDate", NullValueHandling = NullValueHandling.Ignore)]
        public string LastLoginDate { get; set; }

        /// <summary>
        /// The time the request was sent
        /// </summary>
        [JsonIgnore]
        public DateTime RequestTime { get; set; }

        /// <summary>
        /// The time the response has been received
        /// </summary>
        [JsonIgnore]
        public DateTime ResponseTime { get; set; }

        /// <summary>
        /// Time stamp returned by API
        /// </summary>
        [JsonIgnore]
        public DateTime BetfairTime { get; set; }

        /// <summary>
        /// TimeSpan between when it was sent and the latency time it took to respond
        /// </summary>
        [JsonIgnore]
        public TimeSpan BetFairTimeSpan { get; set; }

        /// <summary>
        /// Betfair Cloudflare hit identification number
        /// </summary>
        [JsonIgnore]
        public string Cloudflare { get; set; }

        #endregion
    }
}
