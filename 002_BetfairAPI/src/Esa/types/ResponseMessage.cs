using System.Runtime.Serialization;

namespace BetfairAPI.Esa.types
{
    /// <summary>
    /// Base of the messages the server sends; "op" tells which kind the line holds
    /// ("connection", "status", "mcm" or "ocm") and "id" is the id of the request it answers.
    /// </summary>
    [DataContract]
    public class ResponseMessage
    {
        [DataMember(Name = "op", EmitDefaultValue = false)]
        public string Op { get; set; }

        [DataMember(Name = "id", EmitDefaultValue = false)]
        public int? Id { get; set; }
    }
}
