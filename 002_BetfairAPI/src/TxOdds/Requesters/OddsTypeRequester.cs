/*
 * Returns fixed odds-type lists without making a request; sport IDs 1, 3 and 5 get the shorter
 * "0,1" list.
 */
using System;

namespace BetfairAPI.TxOdds.Requesters
{
    public class OddsTypeRequester : IOddsTypeRequester
    {
        public string getOddsType()
        {
            return "0,1,3,4";
        }

        public string getOddsTypeBySports(Int64 sportId)
        {
            if (sportId == 1 || sportId == 3 || sportId == 5) return "0,1";
            return "0,1,3,4";
        }

    }
}
