using System.Collections.Generic;
using TimeRange = BetfairAPI.SportsBook.TimeRange;

namespace BetfairAPI.ApiNg_Proxy
{
    /// <summary>
    /// Filter data used to build API-NG market queries
    /// </summary>
    public class ApiNgFilterData
    {
        #region Properties

        /// <summary>
        /// Event type ids
        /// </summary>
        public List<string> EventTypeIds { get; set; }

        /// <summary>
        /// Event ids
        /// </summary>
        public List<string> EventIds { get; set; }

        /// <summary>
        /// Competition ids
        /// </summary>
        public List<string> CompetitionIds { get; set; }

        /// <summary>
        /// Market ids
        /// </summary>
        public List<string> MarketIds { get; set; }

        /// <summary>
        /// Venues
        /// </summary>
        public List<string> Venues { get; set; }

        /// <summary>
        /// Market countries
        /// </summary>
        public List<string> MarketCountries { get; set; }

        /// <summary>
        /// Competition name
        /// </summary>
        public string CompetitionName { get; set; }

        /// <summary>
        /// Market start time range
        /// </summary>
        public TimeRange MarketStartTime { get; set; }

        /// <summary>
        /// Strategy
        /// </summary>
        public string Strategy { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Shallow copy of the filter data
        /// </summary>
        public static ApiNgFilterData Copy(ApiNgFilterData orig)
        {
            // The lists and the time range are shared with the original, so adding to a list in
            // the copy also changes the original.
            return new ApiNgFilterData
            {
                EventTypeIds = orig.EventTypeIds,
                EventIds = orig.EventIds,
                CompetitionIds = orig.CompetitionIds,
                MarketIds = orig.MarketIds,
                Venues = orig.Venues,
                MarketCountries = orig.MarketCountries,
                CompetitionName = orig.CompetitionName,
                MarketStartTime = orig.MarketStartTime,
                Strategy = orig.Strategy
            };
        }

        #endregion
    }
}
