using System.Runtime.Serialization;

namespace BetfairAPI.Esa.types
{
    /// <summary>
    /// Sent by the server once a connection opens.
    /// </summary>
    [DataContract]
    public class ConnectionMessage : ResponseMessage
    {
        [DataMember(Name = "connectionId", EmitDefaultValue = false)]
        public string ConnectionId { get; set; }
    }
}
