/*
 * Downloads the active country list each time execute is called; no result is reused, so every
 * call makes a fresh request. Any exception raised while building the query, fetching or parsing
 * yields null.
 */
using System;
using BetfairAPI.TxOdds.TxTypes;

namespace BetfairAPI.TxOdds.Requesters
{
    public class CountryRequester : BaseRequester
    {
        private TxCountries _txCountries;

        public TxCountries execute()
        {
            try
            {
                var uri = String.Format("https://xml2.txodds.com/feed/countries.php?ident={0}&passwd={1}&active=1", TxOddsEngine.IDENT, TxOddsEngine.PASSWORD);
                var data = getData(uri);
                _txCountries = TxXmlLoader<TxCountries>.load(data);
                return _txCountries;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
