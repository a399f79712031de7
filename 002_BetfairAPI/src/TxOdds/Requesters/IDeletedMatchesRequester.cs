/*
 * Fetches a DeletedMatches result and exposes TimeStamp and SleepAmount values alongside it.
 */
using BetfairAPI.TxOdds.TxTypes;

namespace BetfairAPI.TxOdds.Requesters
{
    public interface IDeletedMatchesRequester
    {
        int SleepAmount { get; }
        long TimeStamp { get; }
        DeletedMatches getDeletedMatches();
    }
}
