using System.Collections.Generic;
using BetfairAPI.Esa.types;

namespace BetfairAPI.Esa.Cache
{
    /// <summary>
    /// A market at one moment. A snapshot is not changed after it is made: each change message
    /// makes a new one, so readers on other threads see one consistent state.
    /// </summary>
    public class MarketSnap
    {
        public string MarketId { get; internal set; }
        public MarketDefinition MarketDefinition { get; internal set; }
        /// <summary>
        /// The runners of the definition by sort priority, then any others.
        /// </summary>
        public IList<MarketRunnerSnap> MarketRunners { get; internal set; }
        /// <summary>
        /// The market's total traded volume.
        /// </summary>
        public double TradedVolume { get; internal set; }
        /// <summary>
        /// Publish time of the last change, in milliseconds since 1970-01-01 UTC.
        /// </summary>
        public long Pt { get; internal set; }
    }
}
