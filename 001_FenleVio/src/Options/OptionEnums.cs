/*
 * Option lists for how a stake amount is interpreted and which colour palette the interface uses;
 * both number their members from 0 in declared order.
 */
namespace FenleVio.Options
{
    public enum StakingTypeEnum
    {
        Stake,
        Liability,
        Tick_Profit,
        Book_Profit,
        Payout,
        Exposure
    }

    public enum StandardPallettesEnum
    {
        Blue,
        Yellow,
        Grey,
        Red,
        Purple,
        Green,
        Orange,
        BetRaider,
        Bet_Devil,
        Betfair_2013,
        Matchbook_2014
    }
}
