/*
 * Tree node types for the My Markets branch; the market summary variant clears any children left
 * by the base constructor.
 */
using FenleVio.Controls;
using BetfairAPI.Betfair.Sports.Global;

using BetfairAPIImplementations;
using FenleVio.CoreDataTypes;

namespace FenleVio.Controls
{
    public class MyMarketsEventTypeNode : EventsTreeNode
    {
        public MyMarketsEventTypeNode()
        {

        }
    }

    public class MyMarketsMarketSummaryNode : MarketSummaryNode
    {
        public MyMarketsMarketSummaryNode(MarketData MarketData)
            :base(MarketData)
        {
            Nodes.Clear();
        }
    }
}
