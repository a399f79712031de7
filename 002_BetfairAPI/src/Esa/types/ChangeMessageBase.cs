using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace BetfairAPI.Esa.types
{
    /// <summary>
    /// What a change line ("mcm" for markets, "ocm" for orders) holds besides its changes. Ct is
    /// SUB_IMAGE for the image that follows a subscription, RESUB_DELTA after a resubscription,
    /// HEARTBEAT for an empty keep-alive, and absent for an ordinary delta. A large image comes in
    /// segments, SEG_START ... SEG ... SEG_END.
    /// </summary>
    [DataContract]
    public abstract class ChangeMessageBase : ResponseMessage
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public enum CtEnum
        {
            [EnumMember(Value = "SUB_IMAGE")] SUBIMAGE,
            [EnumMember(Value = "RESUB_DELTA")] RESUBDELTA,
            [EnumMember(Value = "HEARTBEAT")] HEARTBEAT
        }

        [JsonConverter(typeof(StringEnumConverter))]
        public enum SegmentTypeEnum
        {
            [EnumMember(Value = "SEG_START")] SEGSTART,
            [EnumMember(Value = "SEG")] SEG,
            [EnumMember(Value = "SEG_END")] SEGEND
        }

        [DataMember(Name = "ct", EmitDefaultValue = false)]
        public CtEnum? Ct { get; set; }

        [DataMember(Name = "segmentType", EmitDefaultValue = false)]
        public SegmentTypeEnum? SegmentType { get; set; }

        [DataMember(Name = "clk", EmitDefaultValue = false)]
        public string Clk { get; set; }

        [DataMember(Name = "initialClk", EmitDefaultValue = false)]
        public string InitialClk { get; set; }

        /// <summary>
        /// Publish time, in milliseconds since 1970-01-01 UTC.
        /// </summary>
        [DataMember(Name = "pt", EmitDefaultValue = false)]
        public long? Pt { get; set; }

        [DataMember(Name = "conflateMs", EmitDefaultValue = false)]
        public long? ConflateMs { get; set; }

        [DataMember(Name = "heartbeatMs", EmitDefaultValue = false)]
        public long? HeartbeatMs { get; set; }

        /// <summary>
        /// Set (503) while the server's own data is stale; absent otherwise.
        /// </summary>
        [DataMember(Name = "status", EmitDefaultValue = false)]
        public int? Status { get; set; }
    }
}
