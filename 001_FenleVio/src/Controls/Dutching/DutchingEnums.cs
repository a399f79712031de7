/*
 * Option sets for the dutching and multi-bet tools: the tool mode, whether bet tools are off,
 * global or live, the price condition direction, the way stakes are totalled, and when a bet
 * fires.
 */
namespace FenleVio.Controls.Dutching
{
    public enum BetToolsOptionsEnum
    {
        OFF,
        CURRENT_GLOBAL,
        LIVE
    }

    public enum MultiBetModeEnum
    {
        DUTCH_BOOK,
        MULTI_BET,
        STOP_ENTRY
    }

    public enum MultiBetPendingEnum
    {
        GREATER_THAN_OR_EQUAL_CONDITION,
        LESS_THAN_OR_EQUAL_CONDITION
    }

    public enum MultiBetStakingEnum
    {
        TOTAL_STAKE,
        TOTAL_LIABILITY,
        MINIMUM_STAKE
    }

    public enum MultiBetTimingEnum
    {
        NOW,
        TODAY,
        TOMORROW,
        PRE_OFF,
        POST_OFF
    }
}
