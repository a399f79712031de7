using System.Collections.Generic;

namespace BetfairAPI.MarketMapper
{
    /// <summary>
    /// An event of one source's hierarchy before mapping; it may hold sub-events as well as markets.
    /// </summary>
    public interface ICH_Event
    {
        long EventID { get; set; }

        List<ITextDescription> getNames();
        List<ICH_Event> getEvents();
        List<ICH_Market> getMarkets();
    }
}
