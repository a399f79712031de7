/*
 * Holds the latest state of one bookmaker offer: its identifiers, flags, odds type and up to four
 * parsed odds values, plus a market key derived from the odds type. OnOfferChange overwrites this
 * state from a feed Offer and clears the cached snapshot. Snap then rebuilds an OfferSnap from the
 * fields on the next read. CBookMaker reads the public odds type and market key fields directly
 * when collecting them for the match.
 */
using System;
using BetfairAPI.TxOdds.TxTypes;

namespace BetfairAPI.TxOdds.Cache
{
    public class COffer
    {
        private OfferSnap _snap;
        private long _id;
        private string _bmoid;
        private string _flags;
        private DateTime _lastUpdated;
        private string _n;

        /// <summary>
        /// Public so that CBookMaker can read the odds type and market key without building a
        /// snapshot.
        /// </summary>
        public long _oddsType = 0;
        public string _oddsTypeName;
        public decimal _o1 = 0;
        public decimal _o2 = 0;
        public decimal _o3 = 0;
        public decimal _o4 = 0;
        public string _marketKey;

        public COffer(long id)
        {
            _id = id;
        }

        public void OnOfferChange(Offer offer)
        {
            _snap = null;

            _bmoid = offer.BmoId;
            _flags = offer.Flags;
            _lastUpdated = offer.LastUpdated;
            _n = offer.N;
            _oddsType = long.Parse(offer.OddsTypeId);
            _oddsTypeName = offer.OddsTypeName;

            // Only the first Odds entry is read. An O field missing from it leaves the previous
            // value in place, or 0 for a new offer, instead of resetting it.
            Odds odds = offer.Odds[0];
            if (odds.O1 != null)
            {
                _o1 = decimal.Parse(odds.O1.Value);
            }
            if (odds.O2 != null)
            {
                _o2 = decimal.Parse(odds.O2.Value);
            }
            // O3 uses its Dec string when present and falls back to Value otherwise.
            if (odds.O3 != null)
            {
                if (odds.O3.Dec != null)
                {
                    _o3 = decimal.Parse(odds.O3.Dec);
                }
                else
                {
                    _o3 = decimal.Parse(odds.O3.Value);
                }
            }
            if (odds.O4 != null)
            {
                _o4 = decimal.Parse(odds.O4.Value);
            }
            
            // Types 3, 4 and 5 append O3, so offers of the same type with different O3 values get
            // separate keys. For example, type 4 with O3 2.5 gives "4_2.5", while type 1 gives
            // just "1". decimal.ToString formats with the current culture.
            switch (_oddsType)
            {
                case 3:
                case 4:
                    _marketKey = _oddsType.ToString() + "_" + _o3.ToString();
                    break;
                case 5:
                    _marketKey = _oddsType.ToString() + "_" + _o3.ToString();
                    break;
                default:
                    _marketKey = _oddsType.ToString();
                    break;
            }

            
        }

        public OfferSnap Snap
        {
            get
            {
                if (_snap == null)
                {
                    _snap = new OfferSnap
                    {
                        ID = _id,
                        BmoId = _bmoid,
                        Flags = _flags,
                        LastUpdated = _lastUpdated,
                        N = _n,
                        OddsType = _oddsType,
                        OddsTypeName = _oddsTypeName,
                        O1 = _o1,
                        O2 = _o2,
                        O3 = _o3,
                        O4 = _o4,
                        MarketKey = _marketKey
                    };
                }
                return _snap;
            }
        }
    }
}
