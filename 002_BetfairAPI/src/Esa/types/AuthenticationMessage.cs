using System.Runtime.Serialization;

namespace BetfairAPI.Esa.types
{
    /// <summary>
    /// The first request on a connection: the application key and the session token of the
    /// logged-in user.
    /// </summary>
    [DataContract]
    public class AuthenticationMessage : RequestMessage
    {
        [DataMember(Name = "appKey", EmitDefaultValue = false)]
        public string AppKey { get; set; }

        [DataMember(Name = "session", EmitDefaultValue = false)]
        public string Session { get; set; }
    }
}
