/*
 * Applies streamed market change JSON to the per-market caches held by the stream manager. Execute
 * deserializes the message and hands each market change to ProcessMarketChange in parallel, and
 * changes for markets not already in the Markets dictionary are dropped. A full image (SUBIMAGE
 * that starts a segment or is unsegmented) replaces the cached MarketChange unless the cache holds
 * a newer definition version. Anything else is merged into the existing cached object in place:
 * clocks, traded volume, definition, runners matched by Id and Hc, and their two price ladders
 * keyed by element 0.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using BetfairAPI.Esa.types;
using Newtonsoft.Json;

namespace BetfairAPI.Esa.Stream
{
    public class CouponMarketChangeHandler
    {
        IStreamManager streamManager;
        public CouponMarketChangeHandler(IStreamManager streamManager)
        {
            this.streamManager = streamManager;
        }
        public void Execute(string message)
        {
            MarketChangeMessage changeMessage = JsonConvert.DeserializeObject<MarketChangeMessage>(message);
            if (changeMessage.Mc != null)
            {
                // Items of Mc may run at the same time on different threads, and the order in
                // which they are applied is not preserved.
                Parallel.ForEach(changeMessage.Mc, (marketChange) =>
                {
                    ProcessMarketChange(changeMessage, marketChange);
                });

            }
        }


        private void ProcessMarketChange(MarketChangeMessage marketChangeMessage, MarketChange marketChange)
        {
            MarketDataCache currentMarketDataCache = null;
            // Only markets already registered in streamManager.Markets are updated; a change for
            // any other id is ignored rather than creating a cache entry.
            if (!streamManager.Markets.TryGetValue(marketChange.Id, out currentMarketDataCache))
            {
                return;
            }
            // Example: Ct SUBIMAGE with SegmentType null or SEGSTART gives true and the change
            // replaces the cache; SUBIMAGE with a later segment, or any other Ct, gives false and
            // is merged as a delta.
            bool replaceMessage = (marketChangeMessage.Ct ==
                MarketChangeMessage.CtEnum.SUBIMAGE
                && (marketChangeMessage.SegmentType ==
                MarketChangeMessage.SegmentTypeEnum.SEGSTART ||
                marketChangeMessage.SegmentType == null));
            // Publish time falls back to the current UTC tick count when the message has none, so
            // Pt is always set before caching or merging.
            marketChange.Pt = marketChangeMessage.Pt ?? DateTime.UtcNow.Ticks;
            // Message-level clocks are copied onto the change so they travel with it into the
            // cache; absent clocks leave the change's own values.
            if (marketChangeMessage.InitialClk != null)
            {
                marketChange.InitialClk = marketChangeMessage.InitialClk;
            }
            if (marketChangeMessage.Clk != null)
            {
                marketChange.Clk = marketChangeMessage.Clk;
            }
            if (replaceMessage)
            {
                // A stale image is discarded: if the cached definition has version 5 and the
                // incoming one has version 3, the cache is left untouched. A missing version on
                // either side lets the replace go ahead.
                if (marketChange.MarketDefinition != null && marketChange.MarketDefinition.Version != null
                  && currentMarketDataCache.MarketPrices != null && currentMarketDataCache.MarketPrices.MarketDefinition != null &&
                  currentMarketDataCache.MarketPrices.MarketDefinition.Version != null &&
                  currentMarketDataCache.MarketPrices.MarketDefinition.Version > marketChange.MarketDefinition.Version)
                {
                    return;
                }
                if (marketChange.MarketDefinition != null && marketChange.MarketDefinition.Runners != null)
                {
                    // Runners are put in ascending SortPriority order; every runner must carry a
                    // SortPriority, since .Value is read without a check.
                    marketChange.MarketDefinition.Runners.Sort((x, y) => x.SortPriority.Value.CompareTo(y.SortPriority.Value));
                }

                // The incoming object itself becomes the cache, and later deltas mutate it in
                // place.
                currentMarketDataCache.MarketPrices = marketChange;
            }
            else
            {
                UpdateMarketChange(marketChange, currentMarketDataCache);
            }
        }

        private void UpdateMarketChange(MarketChange updatedMarketChange, MarketDataCache marketDataCache)
        {
            // A delta that arrives before any image has been cached has nothing to merge into and
            // is dropped.
            MarketChange cachedMarketChange = marketDataCache.MarketPrices;
            if (cachedMarketChange == null)
            {
                return;
            }
            cachedMarketChange.Pt = updatedMarketChange.Pt;
            if (updatedMarketChange.Tv != null)
            {
                cachedMarketChange.Tv = updatedMarketChange.Tv;
            }
            // Clk is copied even when the delta's value is null, unlike Tv and InitialClk, which
            // only overwrite when present.
            cachedMarketChange.Clk = updatedMarketChange.Clk;
            if (updatedMarketChange.InitialClk != null)
            {
                cachedMarketChange.InitialClk = updatedMarketChange.InitialClk;
            }

            // A delta that carries a market definition replaces the cached one.
            if (updatedMarketChange.MarketDefinition != null)
            {
                cachedMarketChange.MarketDefinition = updatedMarketChange.MarketDefinition;
            }

            //Update RunnerChanges
            if (updatedMarketChange.Rc != null)
            {
                if (cachedMarketChange.Rc == null)
                {
                    cachedMarketChange.Rc = new List<RunnerChange>();
                }

                foreach (var updatedRunnerChange in updatedMarketChange.Rc)
                {
                    // Runners are identified by the Id and Hc pair; a runner not yet cached is
                    // added whole, ladders included.
                    RunnerChange cachedRunnerChange = cachedMarketChange.Rc.Find(p => p.Id == updatedRunnerChange.Id && p.Hc == updatedRunnerChange.Hc);
                    if (cachedRunnerChange == null)
                    {
                        //add new runner
                        cachedMarketChange.Rc.Add(updatedRunnerChange);
                    }
                    else
                    {
                        UpdateRunnerChange(cachedRunnerChange, updatedRunnerChange);
                    }
                }
            }
        }

        /// <summary>
        /// Merges the back (Bdatb) and lay (Bdatl) ladders of one cached runner. An incoming entry
        /// whose element 1 is zero deletes every cached entry with the same element 0; otherwise
        /// its elements 1 and 2 overwrite the matching cached entries, or it is appended when none
        /// match.
        /// </summary>
        private void UpdateRunnerChange(RunnerChange cachedRunnerChange, RunnerChange updatedRunnerChange)
        {
            if (updatedRunnerChange == null)
            {
                return;
            }

            // Update BestAvailableToBack
            if (updatedRunnerChange.Bdatb != null)
            {
                // Only the incoming entries are sorted by element 0, and new entries go at the
                // end, so the cached list does not stay ordered. Example: with cached keys 0 and
                // 1, an incoming {1, 0, 0} removes key 1, then {2, 5, 7} finds no match and is
                // appended.
                updatedRunnerChange.Bdatb.Sort((xx, yy) => xx[0].Value.CompareTo(yy[0].Value));
                if (cachedRunnerChange.Bdatb == null)
                {
                    // With no cached ladder, the incoming list is adopted as it is, so entries
                    // whose element 1 is zero are kept rather than applied as deletions.
                    cachedRunnerChange.Bdatb = updatedRunnerChange.Bdatb;
                }
                else
                {
                    foreach (List<double?> newPriceSize in updatedRunnerChange.Bdatb)
                    {
                        bool updated = false;
                        if (newPriceSize[1].Value == 0)
                        {
                            cachedRunnerChange.Bdatb.RemoveAll(p => p[0].Value == newPriceSize[0].Value);
                        }
                        else
                        {
                            if (cachedRunnerChange.Bdatb != null)
                            {
                                // Every cached entry with a matching key is updated, so duplicates
                                // in the cache all receive the new values.
                                foreach (List<double?> priceSize in cachedRunnerChange.Bdatb)
                                {
                                    if (newPriceSize[0].Value == priceSize[0].Value)
                                    {
                                        updated = true;
                                        priceSize[1] = newPriceSize[1];
                                        priceSize[2] = newPriceSize[2];
                                    }
                                }
                            }
                            if (updated == false)
                            {
                                cachedRunnerChange.Bdatb.Add(newPriceSize);
                            }
                        }
                    }
                }
            }

            //Update BestAvailableToLay
            if (updatedRunnerChange.Bdatl != null)
            {
                // The lay ladder follows exactly the same merge rules as the back ladder above.
                updatedRunnerChange.Bdatl.Sort((xx, yy) => xx[0].Value.CompareTo(yy[0].Value));
                if (cachedRunnerChange.Bdatl == null)
                {
                    cachedRunnerChange.Bdatl = updatedRunnerChange.Bdatl;
                }
                else
                {
                    foreach (List<double?> newPriceSize in updatedRunnerChange.Bdatl)
                    {
                        bool updated = false;
                        if (newPriceSize[1].Value == 0)
                        {
                            cachedRunnerChange.Bdatl.RemoveAll(p => p[0].Value == newPriceSize[0].Value);
                        }
                        else
                        {
                            if (cachedRunnerChange.Bdatl != null)
                            {
                                foreach (List<double?> priceSize in cachedRunnerChange.Bdatl)
                                {
                                    if (newPriceSize[0].Value == priceSize[0].Value)
                                    {
                                        updated = true;
                                        priceSize[1] = newPriceSize[1];
                                        priceSize[2] = newPriceSize[2];
                                    }
                                }
                            }
                            if (updated == false)
                            {
                                cachedRunnerChange.Bdatl.Add(newPriceSize);
                            }
                        }
                    }
                }
            }
        }
    }
}
