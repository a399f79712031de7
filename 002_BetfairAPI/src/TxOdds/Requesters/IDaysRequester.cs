/*
 * Contract that returns a list of days as strings.
 */
using System.Collections.Generic;

namespace BetfairAPI.TxOdds.Requesters
{
    public interface IDaysRequester
    {
        List<string> getDays();
    }
}
