/*
 * Fetches a Matches result, exposing TimeStamp and SleepAmount like the deleted-item requesters.
 */
using BetfairAPI.TxOdds.TxTypes;

namespace BetfairAPI.TxOdds.Requesters
{
    public interface IOddsRequester
    {
        int SleepAmount { get; }
        long TimeStamp { get; }
        Matches getMatches();
    }
}
