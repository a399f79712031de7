/*
 * Caches one match's details and its bookmakers, built up from feed Match updates and trimmed by
 * deleted-offer notices. OnMatchChange copies the match fields and passes each bookmaker not on a
 * fixed skip list to a CBookMaker, which passes each offer on to a COffer. It then recomputes the
 * match-wide list of distinct market keys. OnOfferRemoved asks the bookmakers in turn to drop the
 * offer and discards a bookmaker left with no offers. Snap returns a lazily built MatchSnap that
 * every change clears, and equality depends on the match id alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BetfairAPI.TxOdds.TxTypes;

namespace BetfairAPI.TxOdds.Cache
{
    public class CMatch : IEquatable<CMatch>
    {
        /// <summary>
        /// Keyed by the parsed bookmaker id; an entry is created on first sight and removed only
        /// when its last offer is deleted.
        /// </summary>
        private readonly Dictionary<long, CBookMaker> _bookMakers = new Dictionary<long, CBookMaker>();
        private long _sportId;
        private long _mainGroupId;
        private long _groupId;
        private long _id;
        private string _awayTeamId;
        private string _awayTeam;
        private string _homeTeamId;
        private string _homeTeam;
        private DateTime _startTime;
        private long _xsid;
        private string _group;
        private MatchSnap _snap;
        private List<long> _offerTypes = new List<long>();
        /// <summary>
        /// Distinct market keys across all bookmakers; processMarketKeys rebuilds the list after
        /// every change or removal.
        /// </summary>
        private List<string> _marketKeys = new List<string>();

        public CMatch(long id)
        {
            _id = id;
        }

        /// <summary>
        /// SportId, MasterGroupId, group Id and XsId go through long.Parse, so a missing or
        /// non-numeric value throws partway through, after the earlier fields have already been
        /// overwritten.
        /// </summary>
        public void OnMatchChange(Match match)
        {
            _snap = null;
            _sportId = long.Parse(match.Group.SportId);
            _mainGroupId = long.Parse(match.Group.MasterGroupId);
            _groupId = long.Parse(match.Group.Id);
            _awayTeamId = match.AwayTeam.id;
            _awayTeam = match.AwayTeam.Value;
            _homeTeamId = match.HomeTeam.id;
            _homeTeam = match.HomeTeam.Value;
            _startTime = match.StartTime;
            _xsid = long.Parse(match.XsId);
            _group = match.Group.Value;

            foreach (Bookmaker bookie in match.Bookmakers)
            {
                // Bookmakers whose BId is one of these seven ids are skipped and never enter the
                // cache.
                if (bookie.BId != "126" && bookie.BId != "110" && bookie.BId != "528" && bookie.BId != "613" && bookie.BId != "314" && bookie.BId != "84" && bookie.BId != "109")
                {
                    OnBookMakerChange(bookie);
                }
            }

            // Runs after all bookmakers are updated, so the key list includes offers from this
            // update.
            processMarketKeys();
        }

        /// <summary>
        /// Returns true only if some bookmaker held the offer; the search stops at the first
        /// bookmaker that removes it.
        /// </summary>
        public Boolean OnOfferRemoved(DeletedBetOffer deletedBetOffer)
        {
            bool toReturn = false;
            long bookieId = 0L;
            foreach (CBookMaker cBookie in _bookMakers.Values)
            {
                if (cBookie.OnOfferRemoved(deletedBetOffer))
                {
                    // A bookmaker emptied by this removal is noted here and dropped after the
                    // loop.
                    if (cBookie.OfferCount() == 0)
                    {
                        bookieId = cBookie.BookieId();
                    }
                    _snap = null;
                    toReturn = true;
                    break;
                }
            }

            if (toReturn)
            {
                // Keys are recomputed while the emptied bookmaker is still in the dictionary; it
                // adds nothing because it has no offers left.
                processMarketKeys();

                // Zero means no bookmaker was emptied by this removal.
                if(bookieId != 0L)
                {
                    _bookMakers.Remove(bookieId);
                }
            }

            return toReturn;
        }

        private void OnBookMakerChange(Bookmaker bookMaker)
        {
            GetOrAdd(long.Parse(bookMaker.BId)).OnBookMakerChange(bookMaker);
        }
        
        /// <summary>
        /// Keeps the first occurrence of each key, in bookmaker order. Example: bookmakers with
        /// keys [3_2.5, 1] and [1, 5_0.5] give [3_2.5, 1, 5_0.5].
        /// </summary>
        private void processMarketKeys()
        {
            List<string> toReturn = new List<string>();
            foreach(CBookMaker cBookie in _bookMakers.Values)
            {
                foreach(string newKey in cBookie.getMarketKeys())
                {
                    if (!toReturn.Contains(newKey))
                    {
                        toReturn.Add(newKey);
                    }
                }
            }

            _marketKeys = toReturn;
        }

        /// <summary>
        /// Creates and stores an empty CBookMaker for a new id, so repeated updates reuse the same
        /// instance.
        /// </summary>
        private CBookMaker GetOrAdd(long id)
        {
            CBookMaker cBookMaker;
            if (!_bookMakers.TryGetValue(id, out cBookMaker))
            {
                cBookMaker = new CBookMaker(id);
                _bookMakers[id] = cBookMaker;
            }
            return cBookMaker;
        }

        public MatchSnap Snap
        {
            get
            {
                if (_snap == null)
                {
                    // MarketKeys receives a copy of the key list, and BookMakers uses each
                    // bookmaker's cached snapshot.
                    _snap = new MatchSnap(_id)
                    {
                        Away = _awayTeam,
                        MGroupId = _mainGroupId,
                        Group = _group,
                        GroupId = _groupId,
                        SportId = _sportId,
                        Home = _homeTeam,
                        StartTime = _startTime,
                        XScoresMatchId = _xsid,
                        BookMakers = _bookMakers.Values.Select(bookie => bookie.Snap).ToList(),
                        MarketKeys = _marketKeys.ToList<String>()
                    };
                }
                return _snap;
            }
        }
        /// <summary>
        /// Only the ids are compared; teams, times and bookmakers play no part.
        /// </summary>
        public bool Equals(CMatch other)
        {
            if (other == null)
                return false;

            if (this._id == other._id)
                return true;
            else
                return false;
        }
        public override bool Equals(Object obj)
        {
            if (obj == null)
                return false;

            CMatch match = obj as CMatch;
            if (match == null)
                return false;
            else
                return Equals(match);
        }

        /// <summary>
        /// Hashes the id alone, which keeps it consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return this._id.GetHashCode();
        }

        /// <summary>
        /// The casts to object stop this operator from calling itself. When either side is null,
        /// Object.Equals gives true only if both are null.
        /// </summary>
        public static bool operator ==(CMatch match1, CMatch match2)
        {
            if (((object)match1) == null || ((object)match2) == null)
                return Object.Equals(match1, match2);

            return match1.Equals(match2);
        }

        /// <summary>
        /// Mirrors operator == with the result negated, using the same null handling.
        /// </summary>
        public static bool operator !=(CMatch match1, CMatch match2)
        {
            if (((object)match1) == null || ((object)match2) == null)
                return !Object.Equals(match1, match2);

            return !(match1.Equals(match2));
        }
    }
}
