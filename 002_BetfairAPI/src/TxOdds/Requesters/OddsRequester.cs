/*
 * Builds an odds query from optional filters and polls it incrementally: each successful reply's
 * timestamp is sent as the last value of the next request. OddsRequesterMock implements the same
 * interface by reading local files instead of the network.
 */
using System;
using System.IO;
using BetfairAPI.TxOdds.TxTypes;

namespace BetfairAPI.TxOdds.Requesters
{
    public class OddsRequester : BaseRequester, IOddsRequester
    {
        private Int64 _sport;
        private string _oddsType;
        private string _day;
        private string _mGroup;
        private string _group;
        private string _bookies;

        /// <summary>
        /// timeStamp sets the starting position; with 0, the first request sends no last parameter.
        /// </summary>
        public OddsRequester(Int64 sport, string oddsType, string day, string mGroup, string group, string bookies, long timeStamp)
        {
            _sport = sport;
            _oddsType = oddsType;
            _day = day;
            _mGroup = mGroup;
            _group = group;
            _bookies = bookies;
            this.TimeStamp = timeStamp;
        }

        public Matches getMatches()
        {
            Matches matches = null;

            try
            {
                var uri = String.Format("https://xml2.txodds.com/feed/odds/xml.php?ident={0}&passwd={1}&all_odds=2", TxOddsEngine.IDENT, TxOddsEngine.PASSWORD);
                // A sport of 0 and any null string leave their parameter out; for example, sport 5
                // with only oddsType "0,1" appends &spid=5&ot=0,1.
                if (_sport != 0) uri += string.Format("&spid={0}", _sport);
                if (_oddsType != null) uri += string.Format("&ot={0}", _oddsType);
                if (_day != null) uri += string.Format("&days={0}", _day);
                if (_mGroup != null) uri += string.Format("&mgstr={0}", _mGroup);
                if (_group != null) uri += string.Format("&pgid={0}", _group);
                if (_bookies != null) uri += string.Format("&bid={0}", _bookies);

                if (TimeStamp != 0) uri += string.Format("&last={0}", TimeStamp);


                matches = TxXmlLoader<Matches>.load(getData(uri));

                if (matches != null)
                {
                    // A parse failure here is swallowed; matches is still returned but TimeStamp
                    // stays as it was.
                    TimeStamp = Int64.Parse(matches.Timestamp);
                    // A reply with no matches overrides the size-based wait with 0.
                    if (matches.Match.Count == 0) SleepAmount = 0;
                }
            }
            catch (Exception)
            {
            }

            return matches;
        }
    }

    public class OddsRequesterMock : IOddsRequester
    {
        private Int64 _sport;
        private string _oddsType;
        private string _day;
        private Int64 _timeStamp;

        public int SleepAmount {
            get { return 0; }
        }

        public long TimeStamp
        {
            get { return _timeStamp; }
        }

        public OddsRequesterMock(Int64 sport, string oddsType, string day)
        {
            _sport = sport;
            _oddsType = oddsType;
            _day = day;
        }
        public OddsRequesterMock(string oddsType, Int64 timeStamp)
        {
            _oddsType = oddsType;
            _timeStamp = timeStamp;
        }

        public Matches getMatches()
        {
            Matches matches = null;

            // The mock reads from a fixed local folder, using files named sport-oddsType-day.txt;
            // sport 1, odds type "0,1" and day "0,1" give 1-0,1-0,1.txt.
            var filename = "F:\\Z\\TxOddsData\\";
            // The constructor that takes a timestamp leaves _day null, so a mock built that way
            // always loads the empty file.
            if (_day == null) filename += "empty.xml";
            else
            {
                filename += _sport.ToString() + "-" + _oddsType + "-" + _day + ".txt";
            }

            // A missing file falls back to the empty file; with no try/catch, any read or parse
            // error reaches the caller.
            if(!File.Exists(filename)) filename = "F:\\Z\\TxOddsData\\empty.xml";
            
            matches = TxXmlLoader<Matches>.load(File.ReadAllText(filename));

            if (matches != null) _timeStamp = Int64.Parse(matches.Timestamp);

            return matches;
        }

    }
}
