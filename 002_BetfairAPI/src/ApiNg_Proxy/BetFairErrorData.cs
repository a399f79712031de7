using BetfairAPI.DataTypes;
using Newtonsoft.Json;

namespace BetfairAPI.ApiNg_Proxy
{
    /// <summary>
    /// This object holds the Backend Error messages
    /// </summary>
    public class BetFairErrorData
    {
        #region Properties
        /// <summary>
        /// Only for Betting API It contains the Exception name. Currently these are only "APINGException" and "ActionNotAllowedException".
        /// Should not used to catch special exceptions
        /// </summary>
        [JsonProperty(PropertyName = "exceptionname", NullValueHandling = NullValueHandling.Ignore)]
        public string Exceptionname { get; set; }
        /// <summary>
        /// Only for Betting API , Serious backend errors which are due to wrong requests or backend failures
        /// </summary>
        [JsonProperty(PropertyName = "APINGException", NullValueHandling = NullValueHandling.Ignore)]
        public APINGException Apingexception { get; set; }

        /// <summary>
        /// Only for Account API, Authentication and authorization problems like wrong credentials or missing application keys
        /// </summary>
        [JsonProperty(PropertyName = "AccountAPINGException", NullValueHandling = NullValueHandling.Ignore)]
        public APINGException AccountAPINGException { get; set; }

        #endregion
        /// <summary>
        /// If both exceptions are present only Apingexception is used, and if neither is present
        /// the result is an empty string.
        /// </summary>
        public override string ToString()
        {
            string res = "";
            if(Apingexception != null)
            {
                res = Apingexception.ToString();
            }
            else if(AccountAPINGException != null)
            {
                res = AccountAPINGException.ToString();
            }
            return res;
        }
    }
}
