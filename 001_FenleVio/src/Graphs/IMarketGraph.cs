/*
 * Contract for a market graph bound to a market and a selection, with options, a holder, data
 * refresh, disposal and mouse enter and leave events.
 */
using System;

namespace FenleVio.Graphs
{
    public interface IMarketGraph
    {
        FenleVio.CoreDataTypes.Selection BFSelection { get; set; }
        FenleVio.CoreDataTypes.Market BFMarket { get; set; }
        MarketGraphOptionsBase options { get; }
        string Name { get; }
        GraphHolder GraphHolder { get; set; }
        void UpdateData();
        void Dispose();
        event EventHandler MouseEnter;
        event EventHandler MouseLeave;
    }
}
