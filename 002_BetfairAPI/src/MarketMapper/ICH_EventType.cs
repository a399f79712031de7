using System.Collections.Generic;

namespace BetfairAPI.MarketMapper
{
    /// <summary>
    /// An event type (sport) of one source's hierarchy before mapping.
    /// </summary>
    public interface ICH_EventType
    {
        long EventTypeID { get; set; }

        List<ITextDescription> getNames();
        List<ICH_Event> getEvents();
    }
}
