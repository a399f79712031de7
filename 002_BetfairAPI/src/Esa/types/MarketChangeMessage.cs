using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BetfairAPI.Esa.types
{
    /// <summary>
    /// One "mcm" line: the changes to one or more subscribed markets.
    /// </summary>
    [DataContract]
    public class MarketChangeMessage : ChangeMessageBase
    {
        [DataMember(Name = "mc", EmitDefaultValue = false)]
        public List<MarketChange> Mc { get; set; }
    }
}
