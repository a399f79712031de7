using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BetfairAPI.Esa
{
    /// <summary>
    /// The markets a stream subscription covers. It lives in BetfairAPI.Esa, not in Esa.types,
    /// so that the stream files, which also use BetfairAPI.ApiNg_Proxy with the API-NG
    /// MarketFilter, find this one first.
    /// </summary>
    [DataContract]
    public class MarketFilter
    {
        [DataMember(Name = "marketIds", EmitDefaultValue = false)]
        public List<string> MarketIds { get; set; }
    }
}
