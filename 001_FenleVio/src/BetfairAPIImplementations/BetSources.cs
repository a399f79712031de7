/*
 * Declares two enums that label where a bet cancellation or a bet placement came from. Sources
 * include ladder and in-running clicks, timed or conditional multi-bets, stop loss and hedge
 * shortcuts. Neither enum sets explicit values, so members are numbered from 0 in declared order,
 * and inserting a member renumbers every later one.
 */
namespace BetfairAPIImplementations
{
    public enum CancelBetsSource
    {
        FILL_OR_KILL,
        BET_CONTROL_CLICK,
        LADDER_CLICK,
        INRUNNING_CLICK
    }

    /// <summary>
    /// Holds 35 members, so values run from MULTIBET_TRICKLE at 0 to MATCHED_BETTING_CLICK at 34.
    /// </summary>
    public enum PlaceBetSource
    {
        MULTIBET_TRICKLE,
        MULTIBET_TIMED_BET,
        MULTIBET_TIMED_BET_NOW,
        MULTIBET_PLACE_BET_NOW,
        MULTIBET_CONDITION_MET,
        INRUNNING_HEDGE_CLICK,
        INRUNNING_CLICK,
        INRUNNING_BOOK_PROFIT_CLICK,
        LADDER_PROFIT_LOSS_COLUMN_CLICK,
        LADDER_BET_COLUMN_CLICK,
        LADDER_STAKE_COLUMN_CLICK,
        LADDER_STAKE_COLUMN_MENU_CLICK,
        LADDER_STAKE_COLUMN_HEDGE_MENU_CLICK,
        LADDER_STAKE_COLUMN_NET_MENU_CLICK,
        LADDER_STAKE_COLUMN_NET_MINUS_MENU_CLICK,
        LADDER_HEADER_BOOK_PROFIT_CLICK,
        LADDERS_HEDGE_MARKET,
        SELECTION_CONTROL_CLICK,
        SELECTION_CONTROL_ONE_CLICK,
        MARKET_CONTROL_BOOK_PROFIT_LOSS_CLICK,
        MARKET_CONTROL_HEDGE_ALL,
        TICK_OFFSET,
        STOP_LOSS,
        MARKET_STATUS_CONTROL_CLICK,
        PLACE_BET_CONTROL,
        PLACE_SP_BET_CONTROL,
        OCO_ENRTY_BET,
        OCO_EXIT_BET,
        LADDER_AND_STAKES_HEDGE_SHORTCUT,
        LADDER_AND_STAKES_HEDGE_MARKET_SHORTCUT,
        PARALLEL_MARKET_BET,
        LADDER_COLUMN_RANDOM_STAKE_BET,
        SUSPENDED_MARKET_BET,
        CRAZY_PSYCHO_LADDER_STAKE_COLUMN_CLICK,
        MATCHED_BETTING_CLICK
    }
}
