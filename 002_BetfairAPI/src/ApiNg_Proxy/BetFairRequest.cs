using System;
using BetfairAPI.DataTypes;
using Newtonsoft.Json;

namespace BetfairAPI.ApiNg_Proxy
{
    /// <summary>
    /// API request parameters
    /// </summary>
    public abstract class BetFairRequest
    {
        #region Properties ignored in serialization

        /// <summary>
        /// Send Accept-Encoding header
        /// </summary>
        [JsonIgnore]
        public bool sendAccept;

        /// <summary>
        /// The URL
        /// </summary>
        [JsonIgnore]
        public abstract string Url { get; set; }

        /// <summary>
        /// Send Application Key Header
        /// </summary>
        [JsonIgnore]
        public bool sendAppKey = true;

        /// <summary>
        /// Mime type is combination of Content Type and Post set to true otherwise set to false
        /// </summary>
        [JsonIgnore]
        public bool jsonContentType = true;

        /// <summary>
        /// Time out for the API call
        /// </summary>
        [JsonIgnore]
        public int Timeout = 5000;

        /// <summary>
        /// Should we keep the communication alive
        /// </summary>
        [JsonIgnore]
        public bool KeepAlive = true;

        /// <summary>
        /// Reqeust Method i.e. GET or POST
        /// </summary>
        [JsonIgnore]
        public string UrlMethod = "POST";

        #endregion
        #region Properties Serialized

        /// <summary>
        /// JSON RPC Version No.
        /// </summary>
        [JsonProperty(PropertyName = "jsonrpc")]
        public string Jsonrpc = "2.0";

        /// <summary>
        /// JSON RPC Id - 1 is used as default
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public int Id = 1;

        #endregion
        #region Methods

        /// <summary>
        /// Serialize Json
        /// </summary>
        /// <returns></returns>
        public virtual string SerializeObject()
        {
            // Serializes the runtime type, so subclass fields such as method and params are
            // included, and fields marked JsonIgnore are left out.
            return JsonConvert.SerializeObject(this);
        }

        #endregion
    }
}
