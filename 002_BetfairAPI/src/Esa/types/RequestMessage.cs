using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace BetfairAPI.Esa.types
{
    /// <summary>
    /// Base of the messages sent to the stream: "op" names the message and "id" pairs it with the
    /// status reply. Unset fields are left out of the JSON.
    /// </summary>
    [DataContract]
    public class RequestMessage
    {
        public RequestMessage(string Op = null, int? Id = null)
        {
            this.Op = Op;
            this.Id = Id;
        }

        [DataMember(Name = "op", EmitDefaultValue = false)]
        public string Op { get; set; }

        [DataMember(Name = "id", EmitDefaultValue = false)]
        public int? Id { get; set; }

        /// <summary>
        /// One line of JSON holding every field of the actual message type.
        /// </summary>
        public string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
