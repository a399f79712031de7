/*
 * Polls Betdaq on a background timer for new trades on the selections in Selections and adds each
 * trade's backers' stake to a per-selection table keyed by price rounded to two decimals. The
 * tables are grouped by market in MarketSelectionTradedPrices, and only selections already entered
 * there get updated. After each response, every market that received trades has a compressed text
 * form rebuilt in MarketTradedVolumes. MarketTradedVolume serves that text in a Betfair-shaped
 * response. Building requests, applying responses, reading and closing all take syncRoot, while
 * the API call itself runs outside the lock.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.Betfair;
using BetfairAPI.TaskBase;
using System.Xml.Serialization;
using System.Xml.Xsl;
using System.Threading;

namespace BetfairAPI.Betdaq.Proxy.Tasks
{
    public class MarketTradedVolumeTask : BetdaqTask
    {
        /// <summary>
        /// Taken from the latest response's Timestamp, or the local time when the response was
        /// null, and reported as the header timestamp for every market.
        /// </summary>
        private DateTime LastTimestamp = DateTime.MinValue;
        /// <summary>
        /// Set after each call attempt, even a failed one, so retries also wait MinimumInterval.
        /// </summary>
        private DateTime LastApiCall = DateTime.MinValue;

        #region Singleton implementation
        /// <summary>
        /// Holds the instance of this class
        /// </summary>
        private static MarketTradedVolumeTask instance;
        /// <summary>
        /// Fires every 25 ms, but most ticks return early because of the processing flag or the
        /// interval check.
        /// </summary>
        private Timer ThreadTimer;
        /// <summary>
        /// Makes a tick return at once while an earlier tick is still running its API call.
        /// </summary>
        private bool processing;
        private readonly object syncRoot = new object();
        private const int MIN_INTERVAL = 1000;

        /// <summary>
        /// The public accessor for the singleton class
        /// </summary>
        public static MarketTradedVolumeTask Instance
        {
            // The first access constructs the instance, which starts the polling timer.
            get
            {
                // Create the instance if it does not exist
                if (instance == null)
                {
                    instance = new MarketTradedVolumeTask();
                }

                // Now return it
                return instance;
            }
        }
        #endregion

        private MarketTradedVolumeTask()
        {
            ThreadTimer = new Timer(OnTimerTick, null, 25, 25);
        }

        private void OnTimerTick(Object stateInfo)
        {
            if (processing)
                return;

            // With MinimumInterval 1000 and a last call 600 ms ago, this tick returns and a later
            // one retries.
            if ((DateTime.Now - this.LastApiCall).TotalMilliseconds < this.MinimumInterval)
                return;

            processing = true;
            try
            {
                ListSelectionTradesResponse listSelectionTradesResponse = null;
                ListSelectionTradesRequest listSelectionTradesRequest;
                // Only the request is built under the lock, so readers are not blocked during the
                // network call.
                lock (syncRoot)
                {
                    listSelectionTradesRequest = getListSelectionTradesRequest();
                }

                if (listSelectionTradesRequest != null)
                {
                    listSelectionTradesResponse = this.Betdaq.MakeWeightedCall<ListSelectionTradesResponse>(() => this.Betdaq.ReadOnly.ListSelectionTrades(listSelectionTradesRequest));
                    // Stamped after the call returns, so the interval is measured from the end of
                    // the previous call.
                    this.LastApiCall = DateTime.Now;
                    if (listSelectionTradesResponse != null)
                    {
                        this.processResponse(listSelectionTradesResponse);
                    }
                }
            }
            catch (Exception)
            {
                // The exception is discarded, and stamping the time makes the next attempt wait a
                // full interval.
                this.LastApiCall = DateTime.Now;
            }
            processing = false;
        }

        public int MinimumInterval
        {
            get { return this.minimumInterval; }
            // Values below 1000 are raised to it, so setting 500 stores 1000.
            set { this.minimumInterval = value < MIN_INTERVAL ? MIN_INTERVAL : value; }
        }

        int minimumInterval = MIN_INTERVAL;

        /// <summary>
        /// Market id to selection id to that selection's traded prices; entries must be added from
        /// outside for trades to be recorded.
        /// </summary>
        public Dictionary<long, Dictionary<long, BetDaqTradedPrices>> MarketSelectionTradedPrices = new Dictionary<long, Dictionary<long, BetDaqTradedPrices>>();
        /// <summary>
        /// Market id to the compressed traded-volume string built in processResponse.
        /// </summary>
        public Dictionary<long, string> MarketTradedVolumes = new Dictionary<long, string>();

        /// <summary>
        /// Selections polled on each call; null or empty makes the tick send nothing.
        /// </summary>
        public List<long> Selections = null;

        private ListSelectionTradesRequest getListSelectionTradesRequest()
        {
            try
            {
                if (Selections == null || Selections.Count == 0)
                {
                    return null;
                }
                ListSelectionTradesRequest listSelectionTradesRequest = new ListSelectionTradesRequest();
                List<SelectionTradesRequestItem> requestItems = new List<SelectionTradesRequestItem>();
                foreach (long selectionId in Selections)
                {
                    // The id is taken from the first market holding the selection, and a selection
                    // in no market is requested from trade id 0.
                    long maxTradeId = 0;
                    foreach (var i in MarketSelectionTradedPrices)
                    {
                        if (i.Value.ContainsKey(selectionId))
                        {
                            maxTradeId = i.Value[selectionId].MaxTradeId;
                            break;
                        }
                    }
                    SelectionTradesRequestItem selectionTradesRequestItem = new SelectionTradesRequestItem();
                    selectionTradesRequestItem.selectionId = selectionId;
                    selectionTradesRequestItem.fromTradeId = maxTradeId;
                    selectionTradesRequestItem.fromTradeIdSpecified = true;
                    requestItems.Add(selectionTradesRequestItem);
                }
                listSelectionTradesRequest.selectionRequests = requestItems.ToArray();
                return listSelectionTradesRequest;
            }
            catch (Exception)
            {
                // Any failure while building yields null, so that tick makes no call.
                return null;
            }
        }

        public void processResponse(ListSelectionTradesResponse listSelectionTradesResponse)
        {
            if (listSelectionTradesResponse == null)
            {
                this.LastTimestamp = DateTime.Now;
            }
            else
            {
                this.LastTimestamp = listSelectionTradesResponse.Timestamp;
            }
            List<long> updatedMarkets = new List<long>();
            // The lock covers the whole update, including the rebuilding of the strings.
            lock (syncRoot)
            if (listSelectionTradesResponse != null && listSelectionTradesResponse.SelectionTrades != null)
            {
                foreach (ListSelectionTradesResponseItem selectionTradesResponseItem in listSelectionTradesResponse.SelectionTrades)
                {
                    long selectionId = selectionTradesResponseItem.selectionId;
                    long maxTradeIdReturned = selectionTradesResponseItem.maxTradeIdReturned;
                    // Only the first market containing the selection is updated, because of the
                    // break below.
                    foreach (var i in MarketSelectionTradedPrices)
                    {
                        if (i.Value.ContainsKey(selectionId))
                        {
                            // A response item with null TradeItems leaves MaxTradeId and the
                            // prices unchanged.
                            if (selectionTradesResponseItem.TradeItems != null)
                            {
                                if (!updatedMarkets.Contains(i.Key))
                                {
                                    updatedMarkets.Add(i.Key);
                                }
                                BetDaqTradedPrices tradedPrices = i.Value[selectionId];
                                // Saved so the next request asks for trades from this id onward.
                                tradedPrices.MaxTradeId = maxTradeIdReturned;
                                foreach (TradeItemType tradeItemType in selectionTradesResponseItem.TradeItems)
                                {
                                    // Rounding merges nearby prices: decimal.Round rounds
                                    // midpoints to even, so 2.345 becomes 2.34. Two trades at 2.5
                                    // with stakes 10 and 5 give the entry 2.5 → 15.
                                    decimal price = decimal.Round(tradeItemType.price, 2);
                                    decimal amountBacked = tradeItemType.backersStake;
                                    if (tradedPrices.TradedPrices.ContainsKey(price))
                                    {
                                        decimal currentPrice = tradedPrices.TradedPrices[price];
                                        tradedPrices.TradedPrices[price] = currentPrice + amountBacked;
                                    }
                                    else
                                    {
                                        tradedPrices.TradedPrices.Add(price, amountBacked);
                                    }
                                }
                            }
                            break;
                        }
                    }
                }
                // Each updated market's string is rebuilt from all of its selections, not only
                // those in this response.
                foreach (long marketId in updatedMarkets)
                {
                    // Each selection becomes ":id~0~0~0~0" followed by "|price~stake" for each
                    // price. Selection 7 with 2.5 → 15 gives ":7~0~0~0~0|2.5~15", with numbers
                    // formatted in DecompressionCulture.
                    StringBuilder sb = new StringBuilder("");
                    foreach (var i in MarketSelectionTradedPrices[marketId])
                    {
                        sb.Append(":");
                        sb.Append(i.Key);
                        sb.Append("~0~0~0~0");
                        foreach (var j in i.Value.TradedPrices)
                        {
                            sb.Append("|");
                            sb.Append(j.Key.ToString(TaskBase.BetfairAPITask.DecompressionCulture));
                            sb.Append("~");
                            sb.Append(j.Value.ToString(TaskBase.BetfairAPITask.DecompressionCulture));
                        }
                    }
                    this.MarketTradedVolumes[marketId] = sb.ToString();
                }
            }
        }

        /// <summary>
        /// Returns OK with the cached string and the global LastTimestamp when the market has one;
        /// otherwise it returns API_ERROR with an empty header.
        /// </summary>
        public GetMarketTradedVolumeCompressedResp MarketTradedVolume(long marketId)
        {
            lock (syncRoot)
            if (MarketTradedVolumes != null && MarketTradedVolumes.ContainsKey(marketId))
            {
                APIResponseHeader header = new APIResponseHeader();
                header.timestamp = this.LastTimestamp;
                return new GetMarketTradedVolumeCompressedResp()
                {
                     errorCode = GetMarketTradedVolumeCompressedErrorEnum.OK, 
                     header = header, 
                     tradedVolume = MarketTradedVolumes[marketId],
                 };
            }
            return new GetMarketTradedVolumeCompressedResp()
            {
                errorCode = GetMarketTradedVolumeCompressedErrorEnum.API_ERROR,
                header = new APIResponseHeader(),
            };
        }

        /// <summary>
        /// Removes the market's prices and string, and clearing Selections stops polling for every
        /// market until Selections is set again.
        /// </summary>
        public void CloseMarket(long marketId)
        {
            lock (syncRoot)
            {
                if (MarketSelectionTradedPrices.ContainsKey(marketId))
                {
                    MarketSelectionTradedPrices.Remove(marketId);
                }
                if (MarketTradedVolumes.ContainsKey(marketId))
                {
                    MarketTradedVolumes.Remove(marketId);
                }
                Selections = null;
            }
        }
    }

    /// <summary>
    /// The backers' stake summed per rounded price, plus the highest trade id returned, which is
    /// used as the next fromTradeId.
    /// </summary>
    public class BetDaqTradedPrices
    {
        public Dictionary<decimal, decimal> TradedPrices;
        public long MaxTradeId;
        public BetDaqTradedPrices()
        {
            this.MaxTradeId = 0;
            this.TradedPrices = new Dictionary<decimal, decimal>();
        }
    }
}
