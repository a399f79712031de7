/*
 * Matched betting contracts: a roll-up filter control, and an offer row that pairs a bookmaker
 * back price with an exchange lay price and carries a settable rating. A third contract describes
 * an odds source that executes a filter and exposes its snapshot.
 */
using System;

namespace FenleVio.Controls.MatchedBetting
{
    public interface IMatchedBettingFilterControl
    {
        bool RolledUp { get; set; }
    }

    public interface MatchedItem
    {
        DateTime Date { get; }
        string Name { get; }
        string Selection { get; }
        string Type { get; }
        decimal Rating { get; set; }
        string Bookmaker { get; }
        decimal Back { get; }
        string Exchange { get; }
        decimal Lay { get; }
        decimal Available { get; }
    }

    public interface OddsMatcherApi
    {
        MatchedItemsSnap Snap { get; }
        FilterData getFilterData();
        void execute(FilterData filter);
    }
}
