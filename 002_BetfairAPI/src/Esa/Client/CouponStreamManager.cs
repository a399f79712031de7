/*
 * Keeps one process-wide list of market ids and drives a single streaming subscription from it.
 * AddMarkets and RemoveMarkets edit the shared list under a lock and then signal an auto-reset
 * event. A background thread started by the private constructor wakes on each signal. It
 * resubscribes the client cache with at most 200 of the listed ids, or stops the cache when the
 * list is empty. Callers read prices through MarketCache. Because the event auto-resets, several
 * quick edits may wake the thread only once, and that pass reads the latest list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using BetfairAPI.Esa.Cache;
using BetfairAPI.Esa.types;
using BetfairAPI.DataTypes;

namespace BetfairAPI.Esa.Client
{
    public class CouponStreamManager
    {
        /// <summary>
        /// Created eagerly, so the constructor, and with it the subscription thread, runs once per
        /// process when the class is first used.
        /// </summary>
        private static readonly CouponStreamManager instance = new CouponStreamManager();
        private static ClientCache clientCache;
        /// <summary>
        /// Starts unsignalled, so the worker thread blocks until the first add or remove.
        /// </summary>
        private static AutoResetEvent SubscribeToMarketsEvent = new AutoResetEvent(initialState: false);
        private Thread SubscribeToMarketsThread;
        private List<string> markets = new List<string>();
        
        public static CouponStreamManager Instance
        {
            get { return instance; }
        }
        public MarketCache MarketCache { get { return clientCache.MarketCache; } }


        /// <summary>
        /// Sets the field filter and a 500 ms heartbeat on the cache before the thread starts, so
        /// the first subscription already uses them.
        /// </summary>
        CouponStreamManager()
        {
            clientCache = new ClientCache(new Client(Client.Host, 443));
            clientCache.MarketDataFilter = GetMarketDataFilter();
			clientCache.HeartbeatMs = 500;

			SubscribeToMarketsThread = new Thread(new ThreadStart(SubscribeToMarkets));
            // A background thread does not keep the process alive on exit.
            SubscribeToMarketsThread.IsBackground = true;
            SubscribeToMarketsThread.Start();
        }

        public void AddMarkets(List<string> marketIds)
        {
            lock (markets)
            {
                foreach (string marketId in marketIds)
                {
                    if (!markets.Contains(marketId))
                    {
                        markets.Add(marketId);
                    }
                }
            }
            // Signalled outside the lock and even when every id was already present, so the thread
            // resubscribes anyway.
            SubscribeToMarketsEvent.Set();
        }

        public void RemoveMarkets(List<string> marketIds)
        {
            lock (markets)
            {
                foreach (string marketId in marketIds)
                {
                    markets.Remove(marketId);
                }
            }
            // Removing the last id leads the thread to stop the cache instead of subscribing.
            SubscribeToMarketsEvent.Set();
        }

        /// <summary>
        /// Exceptions from stopping are swallowed so the worker loop keeps running.
        /// </summary>
        private void Stop()
        {
            try
            {
                clientCache.Stop();
            }
            catch (Exception) { }
        }
        private void Disconnect()
        {
            try
            {   clientCache.Client.Disconnect(); }
                catch (Exception) { }
        }

        /// <summary>
        /// Asks for best displayed offers, the market definition and traded volume, three ladder
        /// levels deep.
        /// </summary>
        private MarketDataFilter GetMarketDataFilter()
        {
            List<MarketDataFilter.FieldsEnum> filterFields = new List<MarketDataFilter.FieldsEnum>();
            filterFields.Add(MarketDataFilter.FieldsEnum.EXBESTOFFERSDISP);
            filterFields.Add(MarketDataFilter.FieldsEnum.EXMARKETDEF);
            filterFields.Add(MarketDataFilter.FieldsEnum.EXTRADEDVOL);
            MarketDataFilter marketDataFilter = new MarketDataFilter()
            {
                Fields = filterFields,
                LadderLevels = 3
            };
            return marketDataFilter;
        }

        private void SubscribeToMarkets()
        {
            while (SubscribeToMarketsEvent.WaitOne())
            {
                if (markets.Count > 0)
                {
                    MarketFilter marketFilter = new MarketFilter() { MarketIds = new List<string>() };
                    int count = 0;
                    lock (markets)
                    {
                        foreach (string marketId in markets)
                        {
                            // Post-increment means ids 0 to 199 are added and the 201st breaks, so
                            // only the first 200 in insertion order are subscribed; later ids stay
                            // listed until earlier ones are removed.
                            if (count++ >= 200)
                            {
                                break;
                            }
                            marketFilter.MarketIds.Add(marketId);
                        }
                    }
                    try
                    {
                        clientCache.SubscribeMarkets(marketFilter);
                    }
                    catch (Exception)
                    {
                        // On failure the client is disconnected but the list is kept, so the next
                        // signal tries again with it.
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
