/*
 * Returns the IDs of active sports as longs and exposes a SleepAmount value.
 */
using System.Collections.Generic;

namespace BetfairAPI.TxOdds.Requesters
{
    public interface IActiveSportsRequester
    {
        int SleepAmount { get; }
        List<long> getActiveSports();
    }
}
