/*
 * Contract that turns one market identifier into a list of MarketIdentifier values, a type reached
 * through CH_Market, and returns a list of bookmaker strings.
 */
using System.Collections.Generic;
using static BetfairAPI.MarketMapper.CH_Market;

namespace BetfairAPI.MarketMapper
{
    public interface IHierarchManager
    {
        List<MarketIdentifier> processMarketIdentifier(IMarketIdentifier txMarketIdentifier);
        List<string> getBookieList();
    }
}
