using BetfairAPI.DataTypes;
using Newtonsoft.Json;

namespace BetfairAPI.ApiNg_Proxy
{
    /// <summary>
    /// Serious backend errors which are due to wrong requests or backend failures
    /// </summary>
    public class APINGException
    {
        #region Properties

        /// <summary>
        /// Human readable error description
        /// </summary>
        [JsonProperty(PropertyName = "errorDetails", NullValueHandling = NullValueHandling.Ignore)]
        public string ErrorDetails { get; set; }

        /// <summary>
        /// One of the APING errors, see Error Codes
        /// </summary>
        [JsonProperty(PropertyName = "errorCode", NullValueHandling = NullValueHandling.Ignore)]
        public ErrorCode? ErrorCode { get; set; }

        /// <summary>
        /// Request UUID for tracking on Betfair backend
        /// </summary>
        [JsonProperty(PropertyName = "requestUUID", NullValueHandling = NullValueHandling.Ignore)]
        public string RequestUUID { get; set; }

        #endregion
        public override string ToString()
        {
            string ErrorDetails_Local = ErrorDetails == null ? "" : ErrorDetails;
            // For a nullable enum this gives the enum name, or an empty string when it has no
            // value.
            string ErrorCode_Local = ErrorCode != null ? ErrorCode.ToString() : "";
            string RequestUUID_Local = RequestUUID == null ? "" : RequestUUID;
            return "errorDetails : " + ErrorDetails_Local + ", errorCode : " + ErrorCode_Local + ", requestUUID : " + RequestUUID_Local;
        }
    }
}
