/*
 * Returns the same three fixed day strings on every call and makes no request.
 */
using System.Collections.Generic;

namespace BetfairAPI.TxOdds.Requesters
{
    public class DaysRequester : IDaysRequester
    {
        public List<string> getDays()
        {
            return new List<string>() { "0,1", "1,1", "2,1" };
        }
    }
}
