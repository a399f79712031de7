/*
 * Same one-time bookmaker fetch as BookieRequester, but it uses the ident and password given to
 * the constructor instead of the engine-wide values.
 */
using System;
using BetfairAPI.TxOdds.TxTypes;

namespace BetfairAPI.TxOdds.Requesters
{
    public class BookieRequester2 : BaseRequester
    {
        private TxBookmakers _bookmakers;
        private string _username;
        private string _password;

        public BookieRequester2(string username, string password)
        {
            _username = username;
            _password = password;
            // Zero until the first download replaces it with a size-based wait.
            SleepAmount = 0;
        }

        public TxBookmakers execute()
        {
            // Once a list has loaded, later calls make no request; a null load leaves the cache
            // empty, so the next call tries again.
            if (_bookmakers != null) return _bookmakers;
            try
            {
                var uri = String.Format("https://xml2.txodds.com/feed/books.php?ident={0}&passwd={1}&active=1", _username, _password);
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
