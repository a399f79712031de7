/*
 * Snapshot of one bookmaker's id, name, last-seen time and offer snapshots; CBookMaker.Snap fills
 * it, and only code in the same assembly can set it.
 */
using System;
using System.Collections.Generic;
using BetfairAPI.TxOdds.TxTypes;

namespace BetfairAPI.TxOdds.Cache
{
    public class BookieSnap
    {
        public long BookMakerId { get; internal set; }
        public string BookMakerName { get; internal set; }
        public IList<OfferSnap> Offers { get; internal set; }
        public DateTime LastSeen { get; internal set; }
    }
}
