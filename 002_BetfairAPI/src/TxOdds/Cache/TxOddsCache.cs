/*
 * Holds the latest TxOdds match data keyed by numeric event id and exposes it as MatchSnap views.
 * The feed handlers OnMatchesChange, OnMatchesDeleted and OnOffersDeleted update the CMatch
 * entries in _matches and drop the cached _snap when something changed. Snap rebuilds that
 * dictionary on the next read from each CMatch's Snap, so the indexer, Matches and Count all
 * reflect the last rebuild.
 */
using BetfairAPI.Betfair.Sports.Global;
using BetfairAPI.TxOdds.TxTypes;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace BetfairAPI.TxOdds.Cache
{
    /// <summary>
    /// Non thread safe TxOdds cache
    /// </summary>
    public class TxOddsCache
    {
        /// <summary>
        /// Holds the per-event state that every snapshot is built from.
        /// </summary>
        private readonly ConcurrentDictionary<long, CMatch> _matches = new ConcurrentDictionary<long /*eventId*/, CMatch>();
        /// <summary>
        /// Caches a view of _matches; null marks it stale and makes Snap rebuild it.
        /// </summary>
        private ConcurrentDictionary<long, MatchSnap> _snap = null;
        private ConcurrentDictionary<long, long> offerInMatch = new ConcurrentDictionary<long, long>();

        public TxOddsCache() { }

        public void clearCache()
        {
            _matches.Clear();
            // The snapshot is dropped as well, so the old data no longer stays readable after
            // _matches is emptied.
            _snap = null;

        }

        public void OnMatchesChange(Matches matches)
        {
            // A null or empty batch returns early and leaves the current snapshot in place.
            if (matches == null || matches.Match == null || matches.Match.Count == 0)
                return;

            // The snapshot is invalidated once, before the loop, because every match in a
            // non-empty batch is merged.
            _snap = null;

            foreach (Match match in matches.Match)
                OnMatchChange(match);
        }

        public void OnMatchesDeleted(DeletedMatches matches)
        {
            if (matches == null || matches.DelMatches == null || matches.DelMatches.Count == 0)
                return;

            foreach (DeletedMatch match in matches.DelMatches)
            {
                // Only a delete that actually removed an entry invalidates the snapshot; unknown
                // ids leave it untouched.
                if (OnMatchDeleted(match))
                    _snap = null;
            }
        }

        /// <summary>
        /// Match offers Deleted. The offers should also be deleted from the bookmakers
        /// </summary>
        public void OnOffersDeleted(DeletedBetOffers offers)
        {


            if (offers == null || offers.DelBetOffers == null || offers.DelBetOffers.Count == 0)
                return;

            foreach (DeletedBetOffer offer in offers.DelBetOffers)
            {
                if (OnOfferRemoved(offer))
                    _snap = null;
            }

        }

        private CMatch OnMatchChange(Match match)
        {
            // long.Parse throws FormatException for a non-numeric Id, which stops the rest of the
            // batch.
            long eventId = long.Parse(match.Id);
            // GetOrAdd creates a CMatch the first time an id appears, so repeated updates merge
            // into one entry; for example, two Match records with Id "42" both update CMatch 42.
            CMatch cMatch = _matches.GetOrAdd(eventId, (id) => new CMatch(id));
            cMatch.OnMatchChange(match);

            return cMatch;
        }

        private bool OnOfferRemoved(DeletedBetOffer deletedBetOffer)
        {
            // Every match is scanned until the first CMatch reports that it removed the offer,
            // which returns true; if none does, the method returns false.
            foreach (CMatch cMatch in _matches.Values)
            {
                if (cMatch.OnOfferRemoved(deletedBetOffer))
                    return true;
            }

            return false;
        }

        private bool OnMatchDeleted(DeletedMatch deletedMatch)
        {
            long eventId = long.Parse(deletedMatch.Id);
            CMatch cMatch = null;
            // TryRemove returns false for an id that is not in the cache.
            return _matches.TryRemove(eventId, out cMatch);
        }

        public MatchSnap this[long matchId]
        {
            get
            {
                // Returns null both for an unknown id and when building the snapshot throws.
                try
                {
                    MatchSnap snap = null;
                    Snap.TryGetValue(matchId, out snap);
                    return snap;
                }
                catch (Exception )
                {
                    return null;
                }
            }

        }

        public IEnumerable<MatchSnap> Matches
        {
            get
            {
                return Snap.Values;
            }
        }

        public int Count
        {
            get
            {
                return Snap.Count;
            }
        }

        public ConcurrentDictionary<long, MatchSnap> Snap
        {
            get
            {
                if (_snap == null)
                {
                    // A new dictionary is built that pairs each current event id with its CMatch
                    // Snap, so events added later appear only after _snap is reset.
                    _snap = new ConcurrentDictionary<long, MatchSnap>(_matches.Select(kvp => kvp).ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Snap));
                }
                return _snap;
            }
        }

        /// <summary>
        /// Method to return the events offers for a given bookie
        /// </summary>
        /// <param name="bookieId">Id of the bookmaker</param>
        /// <returns></returns>
        public List<BFEvent> getEvents(long bookieId)
        {
            List<BFEvent> list = new List<BFEvent>();

            
            // Selects the snapshot entries where at least one bookmaker's BookMakerId equals
            // bookieId.
            var bookies = this.Snap.Where(kvp => kvp.Value.BookMakers.Any(bookieSnap => bookieSnap.BookMakerId == bookieId));

            foreach (var bookie in bookies)
            {
                
            }

            return list;
        }


    }
}
