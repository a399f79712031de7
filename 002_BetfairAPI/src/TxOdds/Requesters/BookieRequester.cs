/*
 * Fetches the active bookmaker list on the first call and hands back that same object on every
 * later call.
 */
using System;
using BetfairAPI.TxOdds.TxTypes;

namespace BetfairAPI.TxOdds.Requesters
{
    public class BookieRequester : BaseRequester
    {
        private TxBookmakers _bookmakers;

        public BookieRequester()
        {
            // Zero until the first download replaces it with a size-based wait.
            SleepAmount = 0;
        }

        public TxBookmakers execute()
        {
            // Only a non-null result is kept, so a failed or empty load is tried again on the next
            // call.
            if (_bookmakers != null) return _bookmakers;
            try
            {
                var uri = String.Format("https://xml2.txodds.com/feed/books.php?ident={0}&passwd={1}&active=1", TxOddsEngine.IDENT, TxOddsEngine.PASSWORD);
                var data = getData(uri);
                _bookmakers = TxXmlLoader<TxBookmakers>.load(data);
                return _bookmakers;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
