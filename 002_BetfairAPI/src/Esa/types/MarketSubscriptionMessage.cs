using System.Runtime.Serialization;

namespace BetfairAPI.Esa.types
{
    /// <summary>
    /// Subscribes the connection to the markets of the filter, replacing any earlier market
    /// subscription; the data filter says which price fields the server sends.
    /// </summary>
    [DataContract]
    public class MarketSubscriptionMessage : RequestMessage
    {
        [DataMember(Name = "marketFilter", EmitDefaultValue = false)]
        public MarketFilter MarketFilter { get; set; }

        [DataMember(Name = "marketDataFilter", EmitDefaultValue = false)]
        public MarketDataFilter MarketDataFilter { get; set; }

        [DataMember(Name = "segmentationEnabled", EmitDefaultValue = false)]
        public bool? SegmentationEnabled { get; set; }

        /// <summary>
        /// The server sends a heartbeat change message after this many milliseconds without
        /// other data.
        /// </summary>
        [DataMember(Name = "heartbeatMs", EmitDefaultValue = false)]
        public long? HeartbeatMs { get; set; }
    }
}
