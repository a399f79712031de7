/*
 * Contract for a TxOdds client: execute runs under a cancellation source, getSnap returns
 * MatchSnap entries in a concurrent map keyed by long, and setters supply excluded country,
 * main-group and group IDs and user info.
 */
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Threading;
using BetfairAPI.TxOdds.Cache;

namespace BetfairAPI.TxOdds.Client
{
    public interface IClient
    {
        void execute(CancellationTokenSource cancellationToken);
        ConcurrentDictionary<long, MatchSnap> getSnap();
        void SetExcludedCountries(List<long> ExcludedCountries);
        void SetExcludedMainGroups(List<long> ExcludedMainGroups);
        void SetExcludedGroups(List<long> ExcludedGroups);
        void SetUsers(List<TxOddsUserInfo> userInfos);
    }
}
