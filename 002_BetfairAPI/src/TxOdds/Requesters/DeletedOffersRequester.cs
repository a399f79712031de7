/*
 * Polls for deleted bet offers incrementally: the first call asks for the full list, and each
 * later call sends the timestamp from the previous reply.
 */
using System;
using BetfairAPI.TxOdds.TxTypes;

namespace BetfairAPI.TxOdds.Requesters
{
    public class DeletedOffersRequester : BaseRequester, IDeletedOffersRequester
    {
        public DeletedBetOffers getDeletedOffers()
        {
            DeletedBetOffers offers = null;

            try
            {
                var uri = String.Format("https://xml2.txodds.com/feed/deleted_boids.php?ident={0}&passwd={1}", TxOddsEngine.IDENT, TxOddsEngine.PASSWORD);
                if (TimeStamp > 0) uri += "&last=" + TimeStamp.ToString();
                offers = TxXmlLoader<DeletedBetOffers>.load(getData(uri));
                // If the timestamp fails to parse, the exception is swallowed and the parsed
                // offers are still returned, but TimeStamp keeps its old value.
                if (offers != null) TimeStamp = Int64.Parse(offers.Timestamp);
            }
            catch (Exception)
            {
            }

            return offers;
        }
    }
}
