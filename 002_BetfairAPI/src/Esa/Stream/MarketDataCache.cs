/*
 * Holds one market's cached state: the streamed MarketChange that deltas mutate, a
 * ListMarketBookResult, a timestamp, a volatile change flag and a lock object.
 */
using BetfairAPI.Esa.types;

namespace BetfairAPI.Esa.Stream
{
    using ApiNg_Proxy;

    public class MarketDataCache
    {
        public MarketChange MarketPrices;
        public ListMarketBookResult ListMarketBookResult;
        public long Pt;

        public volatile bool ListMarketBookResultChanged = true;
        public object LockObject = new object();

    }
}
