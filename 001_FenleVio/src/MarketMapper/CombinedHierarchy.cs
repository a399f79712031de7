using BetfairAPI.MarketMapper;
using FenleVio.Options;
using System.Collections.Generic;

namespace MarketMapper
{
    public class CombinedHierarchy : ObjectOptions<CombinedHierarchy>
    {
        protected override CombinedHierarchy NewObjectOptions()
        {
            return new CombinedHierarchy();
        }

        protected override void SetObject(object obj)
        {
            var src = obj as CombinedHierarchy;
            // Shares the source's list rather than copying it, so later edits to either object
            // show in both.
            EventTypes = src.EventTypes;
        }

        public List<CH_EventType> EventTypes = new List<CH_EventType>();

        /// <summary>
        /// Returns the first event type with a matching id, or null when none matches.
        /// </summary>
        public CH_EventType getEventType(long eventTypeID)
        {
            return EventTypes.Find(p => p.EventTypeID == eventTypeID);
        }

    }
}
