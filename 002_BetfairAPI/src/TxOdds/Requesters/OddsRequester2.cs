/*
 * Same incremental odds polling as OddsRequester, but with credentials from the constructor and
 * the sport passed as a string.
 */
using System;
using BetfairAPI.TxOdds.TxTypes;

namespace BetfairAPI.TxOdds.Requesters
{
    public class OddsRequester2 : BaseRequester, IOddsRequester
    {
        private string _username;
        private string _password;
        private string _sport;
        private string _oddsType;
        private string _day;
        private string _mGroup;
        private string _group;
        private string _bookies;

        public OddsRequester2(string username, string password, string sport, string oddsType, string day, string mGroup, string group, string bookies, long timeStamp)
        {
            _username = username;
            _password = password;
            _sport = sport;
            _oddsType = oddsType;
            _day = day;
            _mGroup = mGroup;
            _group = group;
            _bookies = bookies;
            // SleepAmount keeps the base default of 3 until the first download.
            this.TimeStamp = timeStamp;
        }

        public Matches getMatches()
        {
            Matches matches = null;

            try
            {
                var uri = String.Format("https://xml2.txodds.com/feed/odds/xml.php?ident={0}&passwd={1}&all_odds=2", _username, _password);
                // Only null leaves the sport out; an empty string still appends spid with no
                // value.
                if (_sport != null) uri += string.Format("&spid={0}", _sport);
                if (_oddsType != null) uri += string.Format("&ot={0}", _oddsType);
                if (_day != null) uri += string.Format("&days={0}", _day);
                if (_mGroup != null) uri += string.Format("&mgstr={0}", _mGroup);
                if (_group != null) uri += string.Format("&pgid={0}", _group);
                if (_bookies != null) uri += string.Format("&bid={0}", _bookies);

                // A nonzero TimeStamp, from the constructor or the previous reply, is sent as
                // last, and the reply's Timestamp then replaces it.
                if (TimeStamp != 0) uri += string.Format("&last={0}", TimeStamp);


                matches = TxXmlLoader<Matches>.load(getData(uri));

                if (matches != null)
                {
                    TimeStamp = Int64.Parse(matches.Timestamp);
                    // If Match is null, this line throws after TimeStamp was already updated; the
                    // catch still returns the parsed matches.
                    if (matches.Match.Count == 0) SleepAmount = 0;
                }
            }
            catch (Exception)
            {
            }

            return matches;
        }
    }
}
