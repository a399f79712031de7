using System.Collections.Generic;

namespace MatchbookAPI
{
    /// <summary>
    /// What the exchange emulation remembers between calls, by market id (selection id for SelectionCache).
    /// </summary>
    public static class Cache
    {
        public static readonly Dictionary<long, MarketCacheData> MarketCache = new Dictionary<long, MarketCacheData>();
        public static readonly Dictionary<long, SelectionCacheData> SelectionCache = new Dictionary<long, SelectionCacheData>();
        /// <summary>Offers placed on each market since its bets were last refreshed (a sorted list: callers test
        /// Keys.Contains).</summary>
        public static readonly SortedList<long, MarketBetPlacedData> MarketBetsPlaced = new SortedList<long, MarketBetPlacedData>();
        /// <summary>Markets with more than 250 offers, whose offers need more than one call.</summary>
        public static readonly List<long> DualCallMarkets = new List<long>();

        private static LookupSports.Sports sports;

        /// <summary>
        /// The in-play delay in seconds of a cached market's sport, from the sports list read once; 6 when the
        /// market or its sport is unknown.
        /// </summary>
        public static int InPlayDelay(long marketID)
        {
            if (!MarketCache.ContainsKey(marketID))
                return 6;
            if (sports == null)
            {
                sports = new LookupSports().CallAPI();
                if (sports.SportList == null)
                    return 6;
                sports.SetInPlayDelay();
            }
            return sports.GetInPlayDelay(MarketCache[marketID].SportID);
        }

        public class MarketCacheData
        {
            public long SportID;
            public string GradingType;
            public string MenuPath;
            public long EventTypeID;
            public long EventID;
            public List<long> HierarchyTags;

            public MarketCacheData(long sportID, string gradingType, string menuPath, long eventTypeID, long eventID, List<long> hierarchyTags)
            {
                SportID = sportID;
                GradingType = gradingType;
                MenuPath = menuPath;
                EventTypeID = eventTypeID;
                EventID = eventID;
                HierarchyTags = hierarchyTags;
            }
        }

        public class SelectionCacheData
        {
            public double Handicap;

            public SelectionCacheData(double handicap)
            {
                Handicap = handicap;
            }
        }

        public class MarketBetPlacedData
        {
            public readonly List<GetOffer.Offer> BetsPlaced = new List<GetOffer.Offer>();
        }
    }

    /// <summary>
    /// Markets the user saved, by market id, so they can be opened before the navigation tree has been read.
    /// Ids are held as the exchange's own (not negated) ids.
    /// </summary>
    public static class UserCahce
    {
        public static readonly Dictionary<long, UserMarketCacheData> UserMarketCache = new Dictionary<long, UserMarketCacheData>();

        public class UserMarketCacheData
        {
            public long EventTypeID;
            public long EventID;
            public long?[] EventHierarchy;
            public string MenuPath;
            public long SportID;

            public UserMarketCacheData(long eventTypeID, long eventID, long?[] eventHierarchy, string menuPath, long sportID)
            {
                EventTypeID = eventTypeID;
                EventID = eventID;
                EventHierarchy = eventHierarchy;
                MenuPath = menuPath;
                SportID = sportID;
            }
        }
    }
}
