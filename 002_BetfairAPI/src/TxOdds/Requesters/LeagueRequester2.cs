/*
 * Same active group fetch as LeagueRequester, but using the ident and password passed to the
 * constructor. Each call makes a new request, and any exception yields null.
 */
using System;
using BetfairAPI.TxOdds.TxTypes;

namespace BetfairAPI.TxOdds.Requesters
{
    public class LeagueRequester2 : BaseRequester
    {
        private TxGroups _groups;
        private string _username;
        private string _password;

        /// <summary>
        /// Unlike the other requesters that take credentials, this one leaves SleepAmount at the
        /// base default of 3.
        /// </summary>
        public LeagueRequester2(string username, string password)
        {
            _username = username;
            _password = password;
        }

        public TxGroups execute(string mGroup)
        {
            try
            {
                var uri = String.Format("https://xml2.txodds.com/feed/groups.php?ident={0}&passwd={1}&active=1&mgstr={2}",_username, _password, mGroup);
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
