/*
 * Returns all sport IDs as a list or sports as a TxSports object, and exposes a SleepAmount value.
 */
using System.Collections.Generic;
using BetfairAPI.TxOdds.TxTypes;

namespace BetfairAPI.TxOdds.Requesters
{
    public interface ISportRequester
    {
        int SleepAmount { get; }
        List<long> getAllSports();
        TxSports getSports();
    }
}
