using System;
using System.Collections.Generic;
using System.Threading;

using BetfairAPI.Esa.Cache;
using BetfairAPI.Esa.Protocal;
using BetfairAPI.Esa.types;
using BetfairAPI.DataTypes;
using BetfairAPI.TaskBase;

namespace BetfairAPI.Esa.Client
{
    /// <summary>
    /// Process-wide singleton for the full-depth price stream of the markets the program opens.
    /// It streams while BetfairAPITask.BetfairPriceStreaming is on; the processors read its
    /// MarketCache and fall back to polling for a market it does not hold.
    /// </summary>
    public class StreamManager
    {
        private static readonly StreamManager instance = new StreamManager();
        private static ClientCache clientCache;
        private static AutoResetEvent SubscribeToMarketsEvent = new AutoResetEvent(initialState: false);
        private Thread SubscribeToMarketsThread;
        private Timer statusTimer;
        private List<string> markets = new List<string>();

        public static StreamManager Instance
        {
            get { return instance; }
        }

        public MarketCache MarketCache { get { return clientCache.MarketCache; } }

        /// <summary>
        /// Connected to the stream.
        /// </summary>
        public bool Running
        {
            get
            {
                ConnectionStatus status = clientCache.Client.Status;
                return status == ConnectionStatus.CONNECTED || status == ConnectionStatus.AUTHENTICATED || status == ConnectionStatus.SUBSCRIBED;
            }
        }

        /// <summary>
        /// Subscribed, with a message in the last 3 seconds; the 500 ms heartbeat keeps a quiet
        /// market within that.
        /// </summary>
        public bool Healthy
        {
            get
            {
                return clientCache.Client.Status == ConnectionStatus.SUBSCRIBED &&
                    DateTime.UtcNow.Subtract(clientCache.Client.LastMessage).TotalSeconds < 3;
            }
        }

        public string ConnectionId
        {
            get { return clientCache.Client.ConnectionId ?? ""; }
        }

        /// <summary>
        /// Publish time of the last change message, in UTC; now while there has been none.
        /// </summary>
        public DateTime PublishTime
        {
            get
            {
                long? pt = clientCache.Client.PublishTime;
                return pt == null ? DateTime.UtcNow : new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(pt.Value);
            }
        }

        StreamManager()
        {
            clientCache = new ClientCache(new Client(Client.Host, 443));
            clientCache.MarketDataFilter = GetMarketDataFilter();
            // A 500 ms heartbeat keeps messages flowing on quiet markets, so Healthy holds.
            clientCache.HeartbeatMs = 500;

            SubscribeToMarketsThread = new Thread(new ThreadStart(SubscribeToMarkets));
            SubscribeToMarketsThread.IsBackground = true;
            SubscribeToMarketsThread.Start();
            // First check after 5 s, then every 1 s, for the life of the process.
            statusTimer = new Timer(TimerCallback, null, 5000, 1000);
        }

        /// <summary>
        /// Subscribes to the markets added so far; called when price streaming is switched on.
        /// </summary>
        public void Start()
        {
            SubscribeToMarketsEvent.Set();
        }

        /// <summary>
        /// Closes the stream; called when price streaming is switched off.
        /// </summary>
        public void Stop()
        {
            try
            {
                clientCache.Stop();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Drops the connection; while streaming is on the watchdog reconnects and the new
        /// subscription brings a fresh image.
        /// </summary>
        public void Disconnect()
        {
            try
            {
                clientCache.Client.Disconnect();
            }
            catch (Exception) { }
        }

        public void AddMarket(string marketId)
        {
            lock (markets)
            {
                if (markets.Contains(marketId))
                {
                    return;
                }
                markets.Add(marketId);
            }
            if (BetfairAPITask.BetfairPriceStreaming.Value)
            {
                SubscribeToMarketsEvent.Set();
            }
        }

        public void RemoveMarket(string marketId)
        {
            lock (markets)
            {
                if (!markets.Remove(marketId))
                {
                    return;
                }
            }
            if (BetfairAPITask.BetfairPriceStreaming.Value)
            {
                SubscribeToMarketsEvent.Set();
            }
        }

        private MarketDataFilter GetMarketDataFilter()
        {
            List<MarketDataFilter.FieldsEnum> filterFields = new List<MarketDataFilter.FieldsEnum>();
            filterFields.Add(MarketDataFilter.FieldsEnum.EXALLOFFERS);
            filterFields.Add(MarketDataFilter.FieldsEnum.EXBESTOFFERS);
            filterFields.Add(MarketDataFilter.FieldsEnum.EXBESTOFFERSDISP);
            filterFields.Add(MarketDataFilter.FieldsEnum.EXMARKETDEF);
            filterFields.Add(MarketDataFilter.FieldsEnum.EXLTP);
            filterFields.Add(MarketDataFilter.FieldsEnum.EXTRADEDVOL);
            filterFields.Add(MarketDataFilter.FieldsEnum.EXTRADED);
            filterFields.Add(MarketDataFilter.FieldsEnum.SPTRADED);
            filterFields.Add(MarketDataFilter.FieldsEnum.SPPROJECTED);
            return new MarketDataFilter()
            {
                Fields = filterFields,
                LadderLevels = 3
            };
        }

        /// <summary>
        /// While streaming is on and markets are followed, a stream that is not healthy is
        /// subscribed again, which reconnects it first.
        /// </summary>
        private void TimerCallback(object state)
        {
            int count;
            lock (markets)
            {
                count = markets.Count;
            }
            if (BetfairAPITask.BetfairPriceStreaming.Value && count > 0 && !Healthy)
            {
                SubscribeToMarketsEvent.Set();
            }
        }

        /// <summary>
        /// Every wake-up subscribes to the whole list. An empty list, or streaming switched off,
        /// stops the stream; a failed subscription disconnects until the watchdog's next try.
        /// </summary>
        private void SubscribeToMarkets()
        {
            while (SubscribeToMarketsEvent.WaitOne())
            {
                MarketFilter marketFilter = new MarketFilter() { MarketIds = new List<string>() };
                lock (markets)
                {
                    marketFilter.MarketIds.AddRange(markets);
                }
                if (BetfairAPITask.BetfairPriceStreaming.Value && marketFilter.MarketIds.Count > 0)
                {
                    try
                    {
                        clientCache.SubscribeMarkets(marketFilter);
                    }
                    catch (Exception)
                    {
                        Disconnect();
                    }
                }
                else
                {
                    Stop();
                }
            }
        }
    }
}
