using Newtonsoft.Json;

namespace BetfairAPI.ApiNg_Proxy
{
    /// <summary>
    /// This is the error in JSON RPC
    /// </summary>
    public class BetFairError
    {
        #region Properties

        /// <summary>
        /// The Error Code Number
        /// </summary>
        [JsonProperty(PropertyName = "code", NullValueHandling = NullValueHandling.Ignore)]
        public string Code { get; set; }

        /// <summary>
        /// The Error code description
        /// </summary>
        [JsonProperty(PropertyName = "message", NullValueHandling = NullValueHandling.Ignore)]
        public string Message { get; set; }

        /// <summary>
        /// More info Data and Exception About:
        /// Errors which are usually caused by invalid entries in the parameter section of the request(TYPE: JsonRpcError)
        /// Serious backend errors which are due to wrong requests or backend failures(TYPE: APINGException)
        /// Authentication and authorization problems like wrong credentials or missing application keys(TYPE:AccountApiNgException)
        /// </summary>
        [JsonProperty(PropertyName = "data", NullValueHandling = NullValueHandling.Ignore)]
        public BetFairErrorData Data { get; set; }

        #endregion
        /// <summary>
        /// Null parts come out as empty strings, and the text ends with a CRLF, so entries appended
        /// one after another stay on separate lines.
        /// </summary>
        public override string ToString()
        {
            string Message_Data = Message == null ? "" : Message;
            string CodeMessage = Code == null ? "" : Code; 
            string DataMessage = ""; 
            DataMessage = Data == null ? "" : Data.ToString();
            return "Code : " + CodeMessage + " , Message : " + Message_Data + " , Data : " + DataMessage +"\r\n";
        }
    }
}
