/*
 * Same incremental polling for deleted offers as DeletedOffersRequester, but with the ident and
 * password passed to the constructor.
 */
using System;
using BetfairAPI.TxOdds.TxTypes;

namespace BetfairAPI.TxOdds.Requesters
{
    public class DeletedOffersRequester2 : BaseRequester, IDeletedOffersRequester
    {
        private string _username;
        private string _password;

        public DeletedOffersRequester2(string username, string password)
        {
            _username = username;
            _password = password;
            // Replaces the base default of 3 with zero until the first download sets a size-based
            // wait.
            SleepAmount = 0;
        }

        public DeletedBetOffers getDeletedOffers()
        {
            DeletedBetOffers offers = null;

            try
            {
                var uri = String.Format("https://xml2.txodds.com/feed/deleted_boids.php?ident={0}&passwd={1}", _username, _password);
                // While TimeStamp is 0 the full list is requested; each reply's Timestamp becomes
                // the last value for the next call, and a parse failure leaves it unchanged.
                if (TimeStamp > 0) uri += "&last=" + TimeStamp.ToString();
                offers = TxXmlLoader<DeletedBetOffers>.load(getData(uri));
                if (offers != null) TimeStamp = Int64.Parse(offers.Timestamp);
            }
            catch (Exception)
            {
            }

            return offers;
        }
    }
}
