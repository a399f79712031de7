/*
 * Polls for deleted matches incrementally: the first call asks for the full list, and each later
 * call sends the timestamp from the previous reply.
 */
using System;
using BetfairAPI.TxOdds.TxTypes;

namespace BetfairAPI.TxOdds.Requesters
{
    public class DeletedMatchesRequester : BaseRequester, IDeletedMatchesRequester
    {
        public DeletedMatches getDeletedMatches()
        {
            DeletedMatches matches = null;

            try
            {
                var uri = String.Format("https://xml2.txodds.com/feed/deleted_peids.php?ident={0}&passwd={1}", TxOddsEngine.IDENT, TxOddsEngine.PASSWORD);
                if (TimeStamp > 0) uri += "&last=" + TimeStamp.ToString();
                matches = TxXmlLoader<DeletedMatches>.load(getData(uri));
                // If the timestamp fails to parse, the exception is swallowed and the parsed
                // matches are still returned, but TimeStamp keeps its old value.
                if (matches != null) TimeStamp = Int64.Parse(matches.Timestamp);
            }
            catch (Exception)
            {
            }

            return matches;
        }

    }
}
