/*
 * Converts market and order change messages from the stream protocol into the generic
 * ChangeMessage form that listeners work with. Each overload copies the shared header fields (id,
 * publish time, clocks, conflation and heartbeat intervals, status) and attaches the message's
 * change list as Items. It then translates the message's own segment-type and change-type enums
 * into the shared SegmentType and ChangeType values. The two overloads follow the same steps, so a
 * change to one mapping normally needs the same change in the other.
 */
using BetfairAPI.Esa.Listeners;
using BetfairAPI.Esa.types;

namespace BetfairAPI.Esa.Protocal
{
    public class ChangeMessageFactory
    {
        /// <summary>
        /// Builds the generic form of a market change message; the market change list Mc becomes
        /// Items, and segment and change type are set only when the incoming values are present and
        /// recognised.
        /// </summary>
        public static ChangeMessage<MarketChange> ToChangeMessage(MarketChangeMessage message)
        {
            ChangeMessage<MarketChange> changeMessage = new ChangeMessage<MarketChange>
            {
                Id = message.Id.Value,
                Pt = message.Pt,
                Clk = message.Clk,
                InitialClk = message.InitialClk,
                ConflateMs = message.ConflateMs,
                HeartbeatMs = message.HeartbeatMs,
                Status = message.Status,
                Items = message.Mc
            };

            // A null segment type leaves the result's SegmentType at its default, as does any enum
            // value not listed below; for example SEGSTART becomes SEG_START.
            if (message.SegmentType != null)
            {
                switch (message.SegmentType)
                {
                    case MarketChangeMessage.SegmentTypeEnum.SEGSTART:
                        changeMessage.SegmentType = SegmentType.SEG_START;
                        break;
                    case MarketChangeMessage.SegmentTypeEnum.SEGEND:
                        changeMessage.SegmentType = SegmentType.SEG_END;
                        break;
                    case MarketChangeMessage.SegmentTypeEnum.SEG:
                        changeMessage.SegmentType = SegmentType.SEG;
                        break;
                }
            }

            // When Ct is null, ChangeType keeps its default rather than being set to any of the
            // three values below.
            if (message.Ct != null)
            {
                switch (message.Ct)
                {
                    case MarketChangeMessage.CtEnum.HEARTBEAT:
                        changeMessage.ChangeType = ChangeType.HEARTBEAT;
                        break;
                    case MarketChangeMessage.CtEnum.RESUBDELTA:
                        changeMessage.ChangeType = ChangeType.RESUB_DELTA;
                        break;
                    case MarketChangeMessage.CtEnum.SUBIMAGE:
                        changeMessage.ChangeType = ChangeType.SUB_IMAGE;
                        break;
                }
            }

            return changeMessage;
        }

        /// <summary>
        /// Order counterpart of the market overload: the same header copy and enum mapping, but the
        /// order change list Oc becomes Items.
        /// </summary>
        public static ChangeMessage<OrderMarketChange> ToChangeMessage(OrderChangeMessage message)
        {
            ChangeMessage<OrderMarketChange> changeMessage = new ChangeMessage<OrderMarketChange>
            {
                Id = message.Id.Value,
                Pt = message.Pt,
                Clk = message.Clk,
                InitialClk = message.InitialClk,
                ConflateMs = message.ConflateMs,
                HeartbeatMs = message.HeartbeatMs,
                Status = message.Status,
                Items = message.Oc
            };

            if (message.SegmentType != null)
            {
                switch (message.SegmentType)
                {
                    case OrderChangeMessage.SegmentTypeEnum.SEGSTART:
                        changeMessage.SegmentType = SegmentType.SEG_START;
                        break;
                    case OrderChangeMessage.SegmentTypeEnum.SEGEND:
                        changeMessage.SegmentType = SegmentType.SEG_END;
                        break;
                    case OrderChangeMessage.SegmentTypeEnum.SEG:
                        changeMessage.SegmentType = SegmentType.SEG;
                        break;
                }
            }

            if (message.Ct != null)
            {
                switch (message.Ct)
                {
                    case OrderChangeMessage.CtEnum.HEARTBEAT:
                        changeMessage.ChangeType = ChangeType.HEARTBEAT;
                        break;
                    case OrderChangeMessage.CtEnum.RESUBDELTA:
                        changeMessage.ChangeType = ChangeType.RESUB_DELTA;
                        break;
                    case OrderChangeMessage.CtEnum.SUBIMAGE:
                        changeMessage.ChangeType = ChangeType.SUB_IMAGE;
                        break;
                }
            }

            return changeMessage;
        }
    }
}
