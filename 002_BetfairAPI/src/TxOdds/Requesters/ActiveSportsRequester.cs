/*
 * Asks the feed for its active main groups and reduces them to a list of distinct sport IDs, in
 * the order each ID first appears. Null means the download, the parse or anything else failed; an
 * empty list means the feed answered with no groups.
 */
using System;
using System.Collections.Generic;
using BetfairAPI.TxOdds.TxTypes;

namespace BetfairAPI.TxOdds.Requesters
{
    public class ActiveSportsRequester : BaseRequester, IActiveSportsRequester
    {
        public List<Int64> getActiveSports()
        {
            var sportIds = new List<Int64>();

            try
            {
                var uri = String.Format("https://xml2.txodds.com/feed/mgroups.php?ident={0}&passwd={1}&active=1", TxOddsEngine.IDENT, TxOddsEngine.PASSWORD);
                var data = getData(uri);
                if (data == null) return null;
                var mgs = TxXmlLoader<TxMainGroups>.load(data);
                if (mgs == null) return null;
                if (mgs.MGroups != null && mgs.MGroups.Count > 0)
                {
                    foreach (var mg in mgs.MGroups)
                    {
                        // Many groups share one sport, so an ID is added only the first time it is
                        // seen.
                        if (!sportIds.Contains(mg.SportId))
                        {
                            sportIds.Add(mg.SportId);
                        }
                    }
                }
            }
            catch (Exception)
            {
                sportIds = null;
            }

            return sportIds;
        }
    }
}
