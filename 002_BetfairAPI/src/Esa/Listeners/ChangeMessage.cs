using System.Collections.Generic;

namespace BetfairAPI.Esa.Listeners
{
    /// <summary>
    /// What a change message is to the caches, whether it came as "mcm" (T is MarketChange) or
    /// "ocm" (T is OrderMarketChange); ChangeMessageFactory builds it.
    /// </summary>
    public class ChangeMessage<T>
    {
        public int Id { get; set; }
        public long? Pt { get; set; }
        public string Clk { get; set; }
        public string InitialClk { get; set; }
        public long? ConflateMs { get; set; }
        public long? HeartbeatMs { get; set; }
        public int? Status { get; set; }
        public List<T> Items { get; set; }

        /// <summary>
        /// NONE for a message that is not split.
        /// </summary>
        public SegmentType SegmentType { get; set; }

        /// <summary>
        /// UPDATE for an ordinary delta, which carries no change type.
        /// </summary>
        public ChangeType ChangeType { get; set; }
    }

    public enum SegmentType
    {
        NONE,
        SEG_START,
        SEG,
        SEG_END
    }

    public enum ChangeType
    {
        UPDATE,
        SUB_IMAGE,
        RESUB_DELTA,
        HEARTBEAT
    }
}
