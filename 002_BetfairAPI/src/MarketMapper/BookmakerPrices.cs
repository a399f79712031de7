using System.Collections.Generic;
using BetfairAPI.TaskBase;

namespace BetfairAPI.MarketMapper
{
    /// <summary>
    /// The latest prices of one exchange or bookmaker, which the odds matcher compares.
    /// </summary>
    public class BookmakerPrices
    {
        /// <summary>By exchange or bookmaker.</summary>
        public static readonly Dictionary<BetfairAPITask.ProductExchange, BookmakerPrices> Prices = new Dictionary<BetfairAPITask.ProductExchange, BookmakerPrices>();

        public List<MarketPrices> MarketPrices = new List<MarketPrices>();
    }
}
