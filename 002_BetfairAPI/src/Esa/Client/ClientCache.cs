using BetfairAPI.Esa.Cache;
using BetfairAPI.Esa.Protocal;
using BetfairAPI.Esa.types;

namespace BetfairAPI.Esa.Client
{
    /// <summary>
    /// A stream client with the market cache that its market changes keep up to date. The cache
    /// is emptied whenever the connection goes, so that no reader takes stale prices.
    /// </summary>
    public class ClientCache
    {
        private readonly Client client;
        private readonly MarketCache marketCache = new MarketCache();

        public ClientCache(Client client)
        {
            this.client = client;
            client.ChangeHandler = marketCache.OnMarketChange;
            client.ConnectionStatusChanged += (sender, e) =>
            {
                if (e.New == ConnectionStatus.DISCONNECTED || e.New == ConnectionStatus.STOPPED)
                {
                    marketCache.Clear();
                }
            };
        }

        public Client Client
        {
            get { return client; }
        }

        public MarketCache MarketCache
        {
            get { return marketCache; }
        }

        /// <summary>
        /// The price fields every subscription asks for.
        /// </summary>
        public MarketDataFilter MarketDataFilter { get; set; }

        public long? HeartbeatMs { get; set; }

        /// <summary>
        /// Connects if need be and subscribes to the markets of the filter, in place of those
        /// subscribed before; the server then sends their image. Throws when the connection or
        /// the subscription fails.
        /// </summary>
        public void SubscribeMarkets(MarketFilter marketFilter)
        {
            client.Start();
            client.SendRequest(new MarketSubscriptionMessage
            {
                Op = "marketSubscription",
                MarketFilter = marketFilter,
                MarketDataFilter = MarketDataFilter,
                HeartbeatMs = HeartbeatMs,
                SegmentationEnabled = true
            });
        }

        public void Stop()
        {
            client.Stop();
        }
    }
}
