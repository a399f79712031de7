/*
 * Contracts for pending bet lists. Each bet row can be positioned, sized, laid out and cleaned up,
 * and reports its kind and whether it was cancelled. The panel exposes its per-market groups,
 * layout manager and display options.
 */
using System.Collections.Generic;

namespace FenleVio.Controls.PendingBets
{
    public interface BetControlView
    {
        int Top { get; set; }
        int Height { get; set; }
        PendingBetTypeEnum PendingBetType { get; }
        bool Cancelled { get; }
        void DoLayout();
        void CleanUp();
    }

    /// <summary>
    /// Kinds of pending bet: timed triggers, price conditions, tick offset and market suspension.
    /// </summary>
    public enum PendingBetTypeEnum
    {
        NOW_TIME,
        PRE_OFF_TIME,
        POST_OFF_TIME,
        TODAY_TIME,
        TOMORROW_TIME,
        LESS_THAN_OR_EQUAL_CONDITION,
        GREATER_THAN_OR_EQUAL_CONDITION,
        TICK_OFFSET,
        MARKET_SUSPEND
    }

    public interface PendingBetsPanelView
    {
        List<MarketBets.MarketBets> MarketBetsList { get; }
        LayoutManager LayoutManager { get; }
        PendingBetsControlObjects.PendingBetsControl.PendingBetsControlDisplayOptions DisplayOptions { get; }
    }
}
