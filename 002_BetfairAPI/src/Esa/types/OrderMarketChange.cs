using System.Runtime.Serialization;

namespace BetfairAPI.Esa.types
{
    /// <summary>
    /// The order changes of one market. No order subscription is made, so none of its fields is
    /// read.
    /// </summary>
    [DataContract]
    public class OrderMarketChange
    {
    }
}
