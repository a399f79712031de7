using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BetfairAPI.Esa.types
{
    /// <summary>
    /// One "ocm" line: the changes to the orders of one or more markets.
    /// </summary>
    [DataContract]
    public class OrderChangeMessage : ChangeMessageBase
    {
        [DataMember(Name = "oc", EmitDefaultValue = false)]
        public List<OrderMarketChange> Oc { get; set; }
    }
}
