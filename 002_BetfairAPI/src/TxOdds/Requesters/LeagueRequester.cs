/*
 * Fetches the active groups under the main groups named in the mGroup string, making a new request
 * on each call and returning null on any exception.
 */
using System;
using BetfairAPI.TxOdds.TxTypes;

namespace BetfairAPI.TxOdds.Requesters
{
    public class LeagueRequester : BaseRequester
    {
        private TxGroups _groups;

        public TxGroups execute(string mGroup)
        {
            try
            {
                // mGroup goes into the query exactly as passed.
                var uri = String.Format("https://xml2.txodds.com/feed/groups.php?ident={0}&passwd={1}&active=1&mgstr={2}", TxOddsEngine.IDENT, TxOddsEngine.PASSWORD, mGroup);
                var data = getData(uri);
                _groups = TxXmlLoader<TxGroups>.load(data);
                return _groups;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
