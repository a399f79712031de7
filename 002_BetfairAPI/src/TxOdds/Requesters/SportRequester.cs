using System;
using System.Collections.Generic;
using BetfairAPI.TxOdds.TxTypes;

namespace BetfairAPI.TxOdds.Requesters
{
    /// <summary>
    /// The feed's sport list, with the engine credentials; null when the request fails.
    /// </summary>
    public class SportRequester : BaseRequester, ISportRequester
    {
        public TxSports getSports()
        {
            try
            {
                var uri = String.Format("https://xml2.txodds.com/feed/sports.php?ident={0}&passwd={1}", TxOddsEngine.IDENT, TxOddsEngine.PASSWORD);
                return TxXmlLoader<TxSports>.load(getData(uri));
            }
            catch (Exception)
            {
                return null;
            }
        }

        public List<long> getAllSports()
        {
            TxSports sports = getSports();
            return sports == null ? null : sports.Sports.ConvertAll(s => s.Id);
        }
    }
}
