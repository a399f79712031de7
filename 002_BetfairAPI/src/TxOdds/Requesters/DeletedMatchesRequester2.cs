/*
 * Same incremental polling for deleted matches as DeletedMatchesRequester, but with the ident and
 * password passed to the constructor.
 */
using System;
using BetfairAPI.TxOdds.TxTypes;

namespace BetfairAPI.TxOdds.Requesters
{
    public class DeletedMatchesRequester2 : BaseRequester, IDeletedMatchesRequester
    {
        private string _username;
        private string _password;

        public DeletedMatchesRequester2(string username, string password)
        {
            _username = username;
            _password = password;
            // Replaces the base default of 3 with zero until the first download sets a size-based
            // wait.
            SleepAmount = 0;
        }

        public DeletedMatches getDeletedMatches()
        {
            DeletedMatches matches = null;

            try
            {
                var uri = String.Format("https://xml2.txodds.com/feed/deleted_peids.php?ident={0}&passwd={1}", _username, _password);
                // While TimeStamp is 0 the full list is requested; each reply's Timestamp becomes
                // the last value for the next call, and a parse failure leaves it unchanged.
                if (TimeStamp > 0) uri += "&last=" + TimeStamp.ToString();
                matches = TxXmlLoader<DeletedMatches>.load(getData(uri));
                if (matches != null) TimeStamp = Int64.Parse(matches.Timestamp);
            }
            catch (Exception)
            {
            }

            return matches;
        }

    }
}
