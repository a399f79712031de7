using System;
using BetfairAPI.DataTypes;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace BetfairAPI.ApiNg_Proxy
{
    /// <summary>
    /// This is the top level result from the API containing JSON RPC Result parameters
    /// </summary>
    public abstract class BetFairResult : BetFairTimestamp
    {
        #region Properties
        /// <summary>
        /// The version of JSON RPC
        /// </summary>
        [JsonProperty(PropertyName = "jsonrpc", NullValueHandling = NullValueHandling.Ignore)]
        public string Jsonrpc { get; set; }

        /// <summary>
        /// The request Id
        /// </summary>
        [JsonProperty(PropertyName = "id", NullValueHandling = NullValueHandling.Ignore)]
        public string Id { get; set; }

        /// <summary>
        /// Error Code with description
        /// </summary>
        [JsonProperty(PropertyName = "error", NullValueHandling = NullValueHandling.Ignore)]
        public BetFairError Error { get; set; }

        /// <summary>
        /// The time the response has been created,i.e. when the request was received
        /// </summary>
        [JsonIgnore]
        [JsonConverter(typeof(IsoDateTimeConverter))]
        public DateTime RequestTime { get; set; }
        /// <summary>
        /// The time the response has been received, if the call failed will be null
        /// </summary>
        [JsonIgnore]
        [JsonConverter(typeof(IsoDateTimeConverter))]
        public DateTime ResponseTime { get; set; }
        /// <summary>
        /// Time stamp returned by API
        /// </summary>
        [JsonIgnore]
        [JsonConverter(typeof(IsoDateTimeConverter))]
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

		/// <summary>
		/// Uses Newtonsoft defaults here, so null Error, Jsonrpc and Id fields are left out of the
		/// output.
		/// </summary>
		public string SerializeObject()
		{
			return JsonConvert.SerializeObject(this);
		}
    }
}
