/*
 * Fetches a DeletedBetOffers result and exposes TimeStamp and SleepAmount values alongside it.
 */
using BetfairAPI.TxOdds.TxTypes;

namespace BetfairAPI.TxOdds.Requesters
{
    public interface IDeletedOffersRequester
    {
        int SleepAmount { get; }
        long TimeStamp { get; }
        DeletedBetOffers getDeletedOffers();
    }
}
