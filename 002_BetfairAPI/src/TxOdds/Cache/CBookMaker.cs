/*
 * Keeps the cached state of one bookmaker within a match: its name, its last-seen time and its
 * offers keyed by numeric offer id. Feed updates arrive through OnBookMakerChange, which creates
 * or updates a COffer for each incoming offer. Removals arrive through OnOfferRemoved. Snap builds
 * a BookieSnap lazily and keeps it until a change or removal clears it, so repeated reads between
 * updates return the same object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BetfairAPI.TxOdds.TxTypes;

namespace BetfairAPI.TxOdds.Cache
{
    public class CBookMaker
    {
        /// <summary>
        /// Cached snapshot; null means the next Snap read rebuilds it.
        /// </summary>
        private BookieSnap _snap;
        private readonly long _bookMakerId;
        private string _bookMakerName;
        /// <summary>
        /// Stays at DateTime.MinValue until the first OnBookMakerChange.
        /// </summary>
        private DateTime _lastSeen = DateTime.MinValue;
        private readonly Dictionary<long, COffer> _offers = new Dictionary<long, COffer>();

        public CBookMaker(long id)
        {
            _bookMakerId = id;
        }

        /// <summary>
        /// Offers missing from this update are kept; only OnOfferRemoved drops an offer.
        /// </summary>
        internal void OnBookMakerChange(Bookmaker bookMaker)
        {
            _snap = null;
            _bookMakerName = bookMaker.Name;
            _lastSeen = DateTime.UtcNow;

            foreach (Offer offer in bookMaker.Offers)
            {
                OnOfferChange(offer);
            }
        }

        internal bool OnOfferRemoved(DeletedBetOffer deletedBetOffer)
        {
            // A non-numeric id makes long.Parse throw FormatException before anything is removed.
            long offerId = long.Parse(deletedBetOffer.Id);
            // The snapshot is cleared only when this bookmaker really held the offer, and the
            // result tells CMatch whether to stop searching other bookmakers.
            if (_offers.Remove(offerId))
            {
                _snap = null;
                return true;
            }

            return false;
        }

        /// <summary>
        /// One entry per offer, so an odds type shared by several offers appears several times.
        /// </summary>
        internal List<long> getOddsTypes()
        {
            List<long> toReturn = new List<long>();
            foreach(COffer cOffer in _offers.Values)
            {
                toReturn.Add(cOffer._oddsType);
            }
            return toReturn;
        }
        
        /// <summary>
        /// Duplicates are kept here; CMatch.processMarketKeys removes them when merging keys across
        /// bookmakers.
        /// </summary>
        internal List<string> getMarketKeys()
        {
            List<string> toReturn = new List<string>();
            foreach (COffer cOffer in _offers.Values)
            {
                toReturn.Add(cOffer._marketKey);
            }
            return toReturn;
        }
        private void OnOfferChange(Offer offer)
        {
            GetOrAdd(long.Parse(offer.Id)).OnOfferChange(offer);
        }

        /// <summary>
        /// Creates and stores an empty COffer the first time an id is seen, so later updates for
        /// the same id reuse that instance.
        /// </summary>
        private COffer GetOrAdd(long offerId)
        {
            COffer offer;
            if (!_offers.TryGetValue(offerId, out offer))
            {
                offer = new COffer(offerId);
                _offers[offerId] = offer;
            }
            return offer;
        }

        public BookieSnap Snap
        {
            get
            {
                if (_snap == null)
                {
                    // Built from each COffer's own cached snapshot, in the dictionary's
                    // enumeration order.
                    _snap = new BookieSnap
                    {
                        BookMakerId = _bookMakerId,
                        BookMakerName = _bookMakerName,
                        LastSeen = _lastSeen,
                        Offers = _offers.Values.Select(cOffer => cOffer.Snap).ToList()
                    };
                }
                return _snap;
            }
        }

        public long BookieId()
        {
            return _bookMakerId;
        }
        public int OfferCount()
        {
            if (_offers != null)
            {
                return _offers.Count;
            }
            return 0;
        }
    }
}
