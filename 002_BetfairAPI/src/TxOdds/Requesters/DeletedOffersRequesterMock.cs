/*
 * Stands in for the deleted-offer poller without making a request: SleepAmount and TimeStamp
 * always read 0, and each call returns a new DeletedBetOffers holding only the current time.
 */
using System;
using BetfairAPI.TxOdds.TxTypes;

namespace BetfairAPI.TxOdds.Requesters
{
    public class DeletedOffersRequesterMock : IDeletedOffersRequester
    {
        public int SleepAmount
        {
            get { return 0; }
        }

        public long TimeStamp
        {
            get { return 0; }
        }

        public DeletedBetOffers getDeletedOffers()
        {
            var offers = new DeletedBetOffers { Time = DateTime.Now };
            // The stamp is only the millisecond part of the time, 0 to 999.
            offers.Timestamp = offers.Time.Millisecond.ToString();
            return offers;
        }
    }
}
