/*
 * Stands in for a live client. It loads match data from OddsRequesterMock for a fixed list of
 * sport ids into a TxOddsCache, publishes the cache's snapshot, raises TxOddsEngine.Updated, and
 * then blocks until cancelled. The exclusion and user setters do nothing.
 */
using BetfairAPI.TxOdds.Cache;
using BetfairAPI.TxOdds.Requesters;
using BetfairAPI.TxOdds.TxTypes;
using Newtonsoft.Json;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace BetfairAPI.TxOdds.Client
{
    public class ClientMock : IClient
  {
    TxOddsCache cache = new TxOddsCache();

    private ConcurrentDictionary<long, MatchSnap> snap;
    public void execute(System.Threading.CancellationTokenSource cancellationTokenSource)
    {
      // Cleared first so that a restart by ClientManager begins from an empty cache.
      cache.clearCache();

      // first load up all the matches
      string marketsourceid = "0,1";
      List<string> snapshots = new List<string> { "0,6" };
      List<long> sportids = new List<long> {1,2,3,4,5,6,8,13,14,16,18,19,20};

      foreach (long sportid in sportids)
      {
        foreach (string snapshotid in snapshots)
        {
          IOddsRequester orm = new OddsRequesterMock(sportid, marketsourceid, snapshotid);
          Matches m = orm.getMatches();

          // A null or empty match list is skipped and never reaches the cache.
          if (m.Match != null && m.Match.Count > 0)
          {
            cache.OnMatchesChange(m);
          }
        }
      }

      // Until this line runs, getSnap returns null.
      snap = cache.Snap;

      TxOddsEngine.Updated.TriggerEvent();
      // Blocking here keeps the task Running until Stop cancels the source; returning ends the
      // task and starts ClientManager's continuation.
      cancellationTokenSource.Token.WaitHandle.WaitOne();

    }

    public ConcurrentDictionary<long, MatchSnap> getSnap()
    {
      return snap;
    }

    public void SetExcludedCountries(List<long> ExcludedCountries)
    {
    }

    public void SetExcludedMainGroups(List<long> ExcludedMainGroups)
    {
    }

    public void SetExcludedGroups(List<long> ExcludedGroups)
    {
    }

    public void SetUsers(List<TxOddsUserInfo> userInfos)
    {
    }
  }
}
