using Newtonsoft.Json;

namespace BetfairAPI.ApiNg_Proxy
{
    /// <summary>Request per API to get the Vendor Client Id using Api-Ng and returning response in JSON format</summary>
    public class VendorClientIdRequest : AccountsApiRequest
    {
        /// <summary>Method name of API task</summary>
        [JsonProperty(PropertyName = "method")]
        public string Method = "AccountAPING/v1.0/getVendorClientId";

        public VendorClientIdRequest()
        {
            sendAppKey = false;
        }
        /// <summary>Param of API task, always empty</summary>
        [JsonProperty(PropertyName = "params")]
        public EmptyParam Params
        {
            get
            {
                // A new empty object is returned on every read, so params is always serialized as
                // {}.
                return new EmptyParam();
            }
            set
            {
            }
        }
    }
}
