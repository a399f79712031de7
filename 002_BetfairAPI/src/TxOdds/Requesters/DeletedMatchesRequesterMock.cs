/*
 * Stands in for the deleted-match poller without making a request: SleepAmount and TimeStamp
 * always read 0, and each call returns a new DeletedMatches holding only the current time.
 */
using System;
using BetfairAPI.TxOdds.TxTypes;

namespace BetfairAPI.TxOdds.Requesters
{
    public class DeletedMatchesRequesterMock : IDeletedMatchesRequester
    {
        public int SleepAmount
        {
            get { return 0; }
        }

        public long TimeStamp
        {
            get { return 0; }
        }

        public DeletedMatches getDeletedMatches()
        {
            var matches = new DeletedMatches {Time = DateTime.Now};
            // The stamp is only the millisecond part of the time, 0 to 999.
            matches.Timestamp = matches.Time.Millisecond.ToString();
            return matches;
        }
    }
}
