/*
 * Parses each market stream message and merges its market changes into per-market caches held by
 * the stream manager. Process first stamps the manager's last-message time, then hands every
 * change to ProcessMarketChange: in order when a market id repeats within the message, otherwise
 * in parallel. ProcessMarketChange locks that market's cache. A subimage at segment start, or one
 * with no segment type, replaces the cached change outright. Any other message is merged as a
 * delta through UpdateMarketChange, which calls UpdateMarketDefinition, UpdateRunnerDefinition and
 * UpdateRunnerChange to fold fields and price ladders into the cached objects in place. An
 * exception while handling a change is logged and closes the stream.
 */
namespace BetfairAPI.Esa.Stream;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Esa.types;
using Newtonsoft.Json;


public class MarketChangedProcessor : IopProcessor
{
    private IStreamManager streamManager;
    private readonly PriceBuilder priceBuilder;
    /// <summary>
    /// Starts as "GBP", but the constructor replaces it with the currency from the profile
    /// response.
    /// </summary>
    private string currencyCode = "GBP";


    public MarketChangedProcessor(IStreamManager streamManager)
    {
        this.streamManager = streamManager;
        // Reads the profile task's response at construction time, so that response must already be
        // loaded when the processor is created.
        this.currencyCode = SportsGolbalTasks.ViewProfileTask.Instance.Response.currency;
        this.priceBuilder = new PriceBuilder(streamManager);
    }


    public void Process(string message)
    {
        // The timestamp is taken before parsing, so a message with no Mc list still counts as
        // stream activity.
        this.streamManager.LastMessage = DateTime.UtcNow.Ticks;
        // Deserialization is outside any try block, so malformed JSON throws out of Process rather
        // than reaching the catch in ProcessMarketChange.
        MarketChangeMessage marketChangeMessage = JsonConvert.DeserializeObject<MarketChangeMessage>(message);
        // When the message carries no market changes, nothing beyond the timestamp is done.
        if (marketChangeMessage.Mc != null)
        {
            // Two changes for the same market must be applied in arrival order. In parallel they
            // would still take the same lock, but in no fixed order.
            var multipleMCResponses = MultipleMarketChangeChecker(marketChangeMessage);
            if (multipleMCResponses)
            {
                foreach (MarketChange marketChange in marketChangeMessage.Mc)
                {
                    ProcessMarketChange(marketChangeMessage, marketChange);
                }
            }
            else
            {
                // Every change here targets a different market, so each locks a different cache
                // and they can run concurrently.
                Parallel.ForEach(marketChangeMessage.Mc, marketChange =>
                {
                    ProcessMarketChange(marketChangeMessage, marketChange);
                });
            }
        }
    }
    
    /// <summary>
    /// Returns true as soon as any id occurs more than once in Mc. For example, ids "A", "B", "A"
    /// give a FindAll count of 2 for "A", so the result is true. Each element is compared with the
    /// whole list, which makes the check quadratic in the list length.
    /// </summary>
    private bool MultipleMarketChangeChecker(MarketChangeMessage marketChangeMessage)
    {
        var mcReturned = false;
        foreach (var mc in  marketChangeMessage.Mc)
        {
            if (marketChangeMessage.Mc.FindAll(p => p.Id == mc.Id).Count > 1)
            {
                mcReturned = true;
            }
        }
        
        return mcReturned;
    }

    private void ProcessMarketChange(MarketChangeMessage marketChangeMessage, MarketChange marketChange)
    {
        try
        {
            // Only markets already registered in streamManager.Markets are updated; changes for
            // any other id are dropped silently.
            if (!this.streamManager.Markets.TryGetValue(marketChange.Id, out MarketDataCache marketDataCache))
            {
                return;
            }
            // The per-market lock serializes all reads and writes of this cache made through this
            // method, including those from the parallel branch.
            lock (marketDataCache.LockObject)
            {
                // True only for a subimage that is either the first segment or unsegmented. Later
                // segments of a subimage and plain deltas take the merge path instead.
                bool isMarketDefinitionUpdate =
                    (marketChangeMessage.Ct == MarketChangeMessage.CtEnum.SUBIMAGE &&
                     (marketChangeMessage.SegmentType == MarketChangeMessage.SegmentTypeEnum.SEGSTART
                      || marketChangeMessage.SegmentType == null));
                // Falls back to the current UTC tick count when the message has no publish time,
                // so the cache always receives a value.
                marketChange.Pt = marketChangeMessage.Pt ?? DateTime.UtcNow.Ticks;
                // The message-level clocks are copied onto the change so that they end up on the
                // cached object under either path: replacement keeps this object, and merging
                // copies from it.
                if (marketChangeMessage.InitialClk != null)
                {
                    marketChange.InitialClk = marketChangeMessage.InitialClk;
                }

                if (marketChangeMessage.Clk != null)
                {
                    marketChange.Clk = marketChangeMessage.Clk;
                }

                if (isMarketDefinitionUpdate)
                {
                    // Rejects an image whose definition version is older than the cached one. For
                    // example, cached version 5 and incoming version 4 returns with the cache
                    // untouched, while incoming version 5 or 6 proceeds. When either version is
                    // missing, no check is made.
                    if (marketChange.MarketDefinition != null && marketChange.MarketDefinition.Version != null &&
                        (marketDataCache.MarketPrices != null
                         && marketDataCache.MarketPrices.MarketDefinition != null
                         && marketDataCache.MarketPrices.MarketDefinition.Version != null
                         && marketDataCache.MarketPrices.MarketDefinition.Version.Value >
                         marketChange.MarketDefinition.Version.Value))
                    {
                        return;
                    }

                    if (marketChange.MarketDefinition != null && marketChange.MarketDefinition.Runners != null)
                    {
                        // Orders runners by ascending SortPriority. A runner without a
                        // SortPriority makes .Value throw, which lands in the catch and closes the
                        // stream.
                        marketChange.MarketDefinition.Runners.Sort(
                            (x, y) => x.SortPriority.Value.CompareTo(y.SortPriority.Value));
                    }

                    // The change object itself becomes the cache, and later deltas mutate it in
                    // place.
                    marketDataCache.MarketPrices = marketChange;
                }
                else
                {
                    this.UpdateMarketChange(marketChange, marketDataCache);
                }
            }
        }
        catch (Exception e)
        {
            // The exception is not rethrown, so other changes in the same message (sequential or
            // parallel) still run, although the stream is closed.
            ErrorManager.LogException(nameof(MarketChangedProcessor), "ProcessMarketChange()", e);
            this.streamManager.CloseEsaStream();
        }
    }

    
    /// <summary>
    /// Merges a delta into the cached snapshot. When no snapshot exists yet, the delta is discarded
    /// rather than treated as an image.
    /// </summary>
    private void UpdateMarketChange(MarketChange updatedMarketChange, MarketDataCache marketDataCache) 
    {
        MarketChange cachedPrices = marketDataCache.MarketPrices;
        if (cachedPrices == null)
        {
            return;
        }

        // Pt and Clk are overwritten unconditionally, even with null. Tv and InitialClk keep their
        // cached values when the delta omits them.
        cachedPrices.Pt = updatedMarketChange.Pt;
        if (updatedMarketChange.Tv != null)
        {
            cachedPrices.Tv = updatedMarketChange.Tv;
        }

        cachedPrices.Clk = updatedMarketChange.Clk;
        if (updatedMarketChange.InitialClk != null)
        {
            cachedPrices.InitialClk = updatedMarketChange.InitialClk;
        }

        // With no cached definition, the incoming one (possibly null) is taken as is; otherwise it
        // is merged field by field.
        if (cachedPrices.MarketDefinition == null)
        {
            cachedPrices.MarketDefinition = updatedMarketChange.MarketDefinition;
        }
        else
        {
            this.UpdateMarketDefinition(cachedPrices.MarketDefinition, updatedMarketChange.MarketDefinition);
        }

        if (updatedMarketChange.Rc != null)
        {
            cachedPrices.Rc ??= new List<RunnerChange>();
            foreach (RunnerChange updatedRunnerChange in updatedMarketChange.Rc)
            {
                // Runners are keyed by the Id plus Hc pair. The same Id with a different Hc is a
                // separate entry and is appended as a new runner.
                RunnerChange cachedRunnerChange = cachedPrices.Rc.Find(p => p.Id == updatedRunnerChange.Id && p.Hc == updatedRunnerChange.Hc);
                if (cachedRunnerChange == null)
                {
                    cachedPrices.Rc.Add(updatedRunnerChange);
                }
                else
                {
                    this.UpdateRunnerChange(cachedRunnerChange, updatedRunnerChange);
                }
            }
        }
    }


    /// <summary>
    /// Copies each field the update supplies, keeping cached values for fields it leaves null. A
    /// null update leaves the cached definition unchanged.
    /// </summary>
    private void UpdateMarketDefinition(MarketDefinition cached, MarketDefinition updated) 
    {
        if (updated != null)
        {
            if (updated.BetDelay != null)
            {
                cached.BetDelay = updated.BetDelay;
            }

            if (updated.BspMarket != null)
            {
                cached.BspMarket = updated.BspMarket;
            }

            if (updated.BspReconciled != null)
            {
                cached.BspReconciled = updated.BspReconciled;
            }

            if (updated.Complete != null)
            {
                cached.Complete = updated.Complete;
            }

            if (updated.CrossMatching != null)
            {
                cached.CrossMatching = updated.CrossMatching;
            }

            if (updated.DiscountAllowed != null)
            {
                cached.DiscountAllowed = updated.DiscountAllowed;
            }

            if (updated.EachWayDivisor != null)
            {
                cached.EachWayDivisor = updated.EachWayDivisor;
            }

            if (updated.InPlay != null)
            {
                cached.InPlay = updated.InPlay;
            }

            if (updated.MarketBaseRate != null)
            {
                cached.MarketBaseRate = updated.MarketBaseRate;
            }

            if (updated.MarketTime != null)
            {
                cached.MarketTime = updated.MarketTime;
            }

            if (updated.NumberOfActiveRunners != null)
            {
                cached.NumberOfActiveRunners = updated.NumberOfActiveRunners;
            }

            if (updated.NumberOfWinners != null)
            {
                cached.NumberOfWinners = updated.NumberOfWinners;
            }

            if (updated.OpenDate != null)
            {
                cached.OpenDate = updated.OpenDate;
            }

            if (updated.PersistenceEnabled != null)
            {
                cached.PersistenceEnabled = updated.PersistenceEnabled;
            }

            // Runner definitions are matched on Id and Hc. New ones are appended at the end, so
            // this path does not re-sort by SortPriority as the image path does.
            foreach (RunnerDefinition updatedRunnerDefinition in updated.Runners)
            {
                RunnerDefinition cachedRunnerDefinition = cached.Runners.Find(p => p.Id == updatedRunnerDefinition.Id && p.Hc == updatedRunnerDefinition.Hc);
                if (cachedRunnerDefinition == null)
                {
                    cached.Runners.Add(updatedRunnerDefinition);
                }
                else
                {
                    this.UpdateRunnerDefinition(cachedRunnerDefinition, updatedRunnerDefinition);
                }
            }

            if (updated.RunnersVoidable != null)
            {
                cached.RunnersVoidable = updated.RunnersVoidable;
            }

            if (updated.SettledTime != null)
            {
                cached.SettledTime = updated.SettledTime;
            }

            // Status is copied even when the update leaves it null, unlike the other fields here.
            cached.Status = updated.Status;
            if (updated.SuspendTime != null)
            {
                cached.SuspendTime = updated.SuspendTime;
            }

            if (updated.TurnInPlayEnabled != null)
            {
                cached.TurnInPlayEnabled = updated.TurnInPlayEnabled;
            }

            if (updated.Version != null)
            {
                cached.Version = updated.Version;
            }
        }
    }
    /// <summary>
    /// Copies only the non-null fields of the updated runner definition onto the cached one. Hc is
    /// one of the match keys, so copying it normally rewrites the same value.
    /// </summary>
    private void UpdateRunnerDefinition(RunnerDefinition cachedRunnerDefinition,RunnerDefinition updatedRunnerDefinition) 
    {
        if (updatedRunnerDefinition == null)
        {
            return;
        }

        if (updatedRunnerDefinition.AdjustmentFactor != null)
        {
            cachedRunnerDefinition.AdjustmentFactor = updatedRunnerDefinition.AdjustmentFactor;
        }

        if (updatedRunnerDefinition.Bsp != null)
        {
            cachedRunnerDefinition.Bsp = updatedRunnerDefinition.Bsp;
        }

        if (updatedRunnerDefinition.Hc != null)
        {
            cachedRunnerDefinition.Hc = updatedRunnerDefinition.Hc;
        }

        if (updatedRunnerDefinition.RemovalDate != null)
        {
            cachedRunnerDefinition.RemovalDate = updatedRunnerDefinition.RemovalDate;
        }

        if (updatedRunnerDefinition.SortPriority != null)
        {
            cachedRunnerDefinition.SortPriority = updatedRunnerDefinition.SortPriority;
        }
        
        if (updatedRunnerDefinition.Status != null)
        {
            cachedRunnerDefinition.Status = updatedRunnerDefinition.Status;
        }
    }
    /// <summary>
    /// Merges a runner delta into the cached runner. Scalar fields are copied when present. Each
    /// ladder is a list of entries whose index 0 is the key; a delta ladder is folded into the
    /// cached ladder by that key, or becomes the cached ladder when none exists yet.
    /// </summary>
    private void UpdateRunnerChange(RunnerChange cachedRunnerChange, RunnerChange updatedRunnerChange) 
    {
        if (updatedRunnerChange == null)
        {
            return;
        }

        if (updatedRunnerChange.Hc != null)
        {
            cachedRunnerChange.Hc = updatedRunnerChange.Hc;
        }

        if (updatedRunnerChange.Ltp != null)
        {
            cachedRunnerChange.Ltp = updatedRunnerChange.Ltp;
        }

        if (updatedRunnerChange.Spf != null)
        {
            cachedRunnerChange.Spf = updatedRunnerChange.Spf;
        }

        if (updatedRunnerChange.Spn != null)
        {
            cachedRunnerChange.Spn = updatedRunnerChange.Spn;
        }

        if (updatedRunnerChange.Tv != null)
        {
            cachedRunnerChange.Tv = updatedRunnerChange.Tv;
        }

        // Entries are [price, size]. For example, cached [[2.0,10],[2.2,5]] and delta
        // [[2.0,0],[2.4,7]] give [[2.2,5],[2.4,7]]: the zero size removes 2.0, and the unknown
        // price 2.4 is appended.
        if (updatedRunnerChange.Atb != null)
        {
            if (cachedRunnerChange.Atb == null)
            {
                // The delta list itself becomes the cached list, so later merges mutate that same
                // list object.
                cachedRunnerChange.Atb = updatedRunnerChange.Atb;
            }
            else
            {
                foreach (List<double?> newPriceSize in updatedRunnerChange.Atb)
                {
                    bool update = false;
                    if (newPriceSize[1].Value == 0)
                    {
                        cachedRunnerChange.Atb.RemoveAll(p => p[0].Value == newPriceSize[0].Value);
                    }
                    else
                    {
                        if (cachedRunnerChange.Atb != null)
                        {
                            foreach (List<double?> cachedPriceSize in cachedRunnerChange.Atb)
                            {
                                if (newPriceSize[0].Value == cachedPriceSize[0].Value)
                                {
                                    update = true;
                                    cachedPriceSize[1] = newPriceSize[1];
                                }
                            }
                        }

                        if (!update)
                        {
                            // New price levels are appended at the end, so the cached ladder is
                            // not kept in price order.
                            cachedRunnerChange.Atb.Add(newPriceSize);
                        }
                    }
                }
            }
        }

        // Same [price, size] merge as Atb, applied to the lay side.
        if (updatedRunnerChange.Atl != null)
        {
            if (cachedRunnerChange.Atl == null)
            {
                cachedRunnerChange.Atl = updatedRunnerChange.Atl;
            }
            else
            {
                foreach (List<double?> newPriceSize in updatedRunnerChange.Atl)
                {
                    bool update = false;
                    if (newPriceSize[1].Value == 0)
                    {
                        cachedRunnerChange.Atl.RemoveAll(p => p[0].Value == newPriceSize[0].Value);
                    }
                    else
                    {
                        if (cachedRunnerChange.Atl != null)
                        {
                            foreach (List<double?> cachedPriceSize in cachedRunnerChange.Atl)
                            {
                                if (newPriceSize[0].Value == cachedPriceSize[0].Value)
                                {
                                    update = true;
                                    cachedPriceSize[1] = newPriceSize[1];
                                }
                            }
                        }

                        if (!update)
                        {
                            cachedRunnerChange.Atl.Add(newPriceSize);
                        }
                    }
                }
            }
        }

        if (updatedRunnerChange.Batb != null)
        {
            // Sorting by level before merging means a delta seeding an empty cache is stored in
            // level order. The cast throws if any level is null.
            updatedRunnerChange.Batb.Sort((x, y) => ((double)x[0]).CompareTo(y[0].Value));
            if (cachedRunnerChange.Batb == null)
            {
                cachedRunnerChange.Batb = updatedRunnerChange.Batb;
            }
            else
            {
                foreach (List<double?> newPriceSize in updatedRunnerChange.Batb)
                {
                    bool update = false;
                    // In these ladders index 2 is the size; a zero size removes the entry at the
                    // level in index 0.
                    if (newPriceSize[2].Value == 0)
                    {
                        // For example, cached [[0,2.0,10],[1,1.98,5]] and delta [[1,1.97,0]]
                        // remove level 1 and leave [[0,2.0,10]]. A delta [[1,1.97,8]] would
                        // instead overwrite level 1 in place with 1.97 and 8.
                        cachedRunnerChange.Batb.RemoveAll(p => p[0].Value == newPriceSize[0].Value);
                    }
                    else
                    {
                        if (cachedRunnerChange.Batb != null)
                        {
                            foreach (List<double?> cachedPriceSize in cachedRunnerChange.Batb)
                            {
                                if (newPriceSize[0].Value == cachedPriceSize[0].Value)
                                {
                                    update = true;
                                    cachedPriceSize[1] = newPriceSize[1];
                                    cachedPriceSize[2] = newPriceSize[2];
                                }
                            }
                        }

                        if (!update)
                        {
                            cachedRunnerChange.Batb.Add(newPriceSize);
                        }
                    }
                }
            }
        }

        // Same level-keyed merge as Batb, with index 1 and index 2 replaced together on a match.
        if (updatedRunnerChange.Batl != null)
        {
            updatedRunnerChange.Batl.Sort((x, y) => ((double)x[0]).CompareTo(y[0].Value));
            if (cachedRunnerChange.Batl == null)
            {
                cachedRunnerChange.Batl = updatedRunnerChange.Batl;
            }
            else
            {
                foreach (List<double?> newPriceSize in updatedRunnerChange.Batl)
                {
                    bool update = false;
                    if (newPriceSize[2].Value == 0)
                    {
                        cachedRunnerChange.Batl.RemoveAll(p => p[0].Value == newPriceSize[0].Value);
                    }
                    else
                    {
                        if (cachedRunnerChange.Batl != null)
                        {
                            foreach (List<double?> cachedPriceSize in cachedRunnerChange.Batl)
                            {
                                if (newPriceSize[0].Value == cachedPriceSize[0].Value)
                                {
                                    update = true;
                                    cachedPriceSize[1] = newPriceSize[1];
                                    cachedPriceSize[2] = newPriceSize[2];
                                }
                            }
                        }

                        if (!update)
                        {
                            cachedRunnerChange.Batl.Add(newPriceSize);
                        }
                    }
                }
            }
        }

        // Same level-keyed merge as Batb, applied to Bdatb.
        if (updatedRunnerChange.Bdatb != null)
        {
            updatedRunnerChange.Bdatb.Sort((x, y) => ((double)x[0]).CompareTo(y[0].Value));
            if (cachedRunnerChange.Bdatb == null)
            {
                cachedRunnerChange.Bdatb = updatedRunnerChange.Bdatb;
            }
            else
            {
                foreach (List<double?> newPriceSize in updatedRunnerChange.Bdatb)
                {
                    bool update = false;
                    if (newPriceSize[2].Value == 0)
                    {
                        cachedRunnerChange.Bdatb.RemoveAll(p => p[0].Value == newPriceSize[0].Value);
                    }
                    else
                    {
                        if (cachedRunnerChange.Bdatb != null)
                        {
                            foreach (List<double?> cachedPriceSize in cachedRunnerChange.Bdatb)
                            {
                                if (newPriceSize[0].Value == cachedPriceSize[0].Value)
                                {
                                    update = true;
                                    cachedPriceSize[1] = newPriceSize[1];
                                    cachedPriceSize[2] = newPriceSize[2];
                                }
                            }
                        }

                        if (!update)
                        {
                            cachedRunnerChange.Bdatb.Add(newPriceSize);
                        }
                    }
                }
            }
        }

        // Same level-keyed merge as Batb, applied to Bdatl.
        if (updatedRunnerChange.Bdatl != null)
        {
            updatedRunnerChange.Bdatl.Sort((x, y) => ((double)x[0]).CompareTo(y[0].Value));
            if (cachedRunnerChange.Bdatl == null)
            {
                cachedRunnerChange.Bdatl = updatedRunnerChange.Bdatl;
            }
            else
            {
                foreach (List<double?> newPriceSize in updatedRunnerChange.Bdatl)
                {
                    bool update = false;
                    if (newPriceSize[2].Value == 0)
                    {
                        cachedRunnerChange.Bdatl.RemoveAll(p => p[0].Value == newPriceSize[0].Value);
                    }
                    else
                    {
                        if (cachedRunnerChange.Bdatl != null)
                        {
                            foreach (List<double?> cachedPriceSize in cachedRunnerChange.Bdatl)
                            {
                                if (newPriceSize[0].Value == cachedPriceSize[0].Value)
                                {
                                    update = true;
                                    cachedPriceSize[1] = newPriceSize[1];
                                    cachedPriceSize[2] = newPriceSize[2];
                                }
                            }
                        }

                        if (!update)
                        {
                            cachedRunnerChange.Bdatl.Add(newPriceSize);
                        }
                    }
                }
            }
        }

        // Entries are [price, volume]. Matching prices get the new volume and unknown prices are
        // appended. A zero volume is stored rather than removing the entry.
        if (updatedRunnerChange.Trd != null)
        {
            if (cachedRunnerChange.Trd == null)
            {
                cachedRunnerChange.Trd = updatedRunnerChange.Trd;
            }
            else
            {
                foreach (List<double?> newPriceSize in updatedRunnerChange.Trd)
                {
                    bool update = false;
                    if (cachedRunnerChange.Trd != null)
                    {
                        foreach (List<double?> cachedPriceSize in cachedRunnerChange.Trd)
                        {
                            if (newPriceSize[0].Value == cachedPriceSize[0].Value)
                            {
                                update = true;
                                cachedPriceSize[1] = newPriceSize[1];
                            }
                        }
                    }

                    if (!update)
                    {
                        cachedRunnerChange.Trd.Add(newPriceSize);
                    }
                }
            }

        }


        //SPB / SPL
        if (updatedRunnerChange.Spb != null)
        {
            // An empty delta list replaces the cached list, which clears it. A non-empty one
            // merges by price with the same zero-removes rule as Atb.
            if (cachedRunnerChange.Spb == null || updatedRunnerChange.Spb.Count == 0)
            {
                cachedRunnerChange.Spb = updatedRunnerChange.Spb;
            }
            else
            {
                foreach (List<double?> newPriceSize in updatedRunnerChange.Spb)
                {
                    bool update = false;
                    if (newPriceSize[1].Value == 0)
                    {
                        cachedRunnerChange.Spb.RemoveAll(p => p[0].Value == newPriceSize[0].Value);
                    }
                    else
                    {
                        if (cachedRunnerChange.Spb != null)
                        {
                            foreach (List<double?> cachedPriceSize in cachedRunnerChange.Spb)
                            {
                                if (newPriceSize[0].Value == cachedPriceSize[0].Value)
                                {
                                    update = true;
                                    cachedPriceSize[1] = newPriceSize[1];
                                }
                            }
                        }

                        if (!update)
                        {
                            cachedRunnerChange.Spb.Add(newPriceSize);
                        }
                    }
                }
            }
        }

        if (updatedRunnerChange.Spl != null)
        {
            // Same rules as Spb: an empty delta clears the cached list, and otherwise entries
            // merge by price.
            if (cachedRunnerChange.Spl == null || updatedRunnerChange.Spl.Count == 0)
            {
                cachedRunnerChange.Spl = updatedRunnerChange.Spl;
            }
            else
            {
                foreach (List<double?> newPriceSize in updatedRunnerChange.Spl)
                {
                    bool update = false;
                    if (newPriceSize[1].Value == 0)
                    {
                        cachedRunnerChange.Spl.RemoveAll(p => p[0].Value == newPriceSize[0].Value);
                    }
                    else
                    {
                        if (cachedRunnerChange.Spl != null)
                        {
                            foreach (List<double?> cachedPriceSize in cachedRunnerChange.Spl)
                            {
                                if (newPriceSize[0].Value == cachedPriceSize[0].Value)
                                {
                                    update = true;
                                    cachedPriceSize[1] = newPriceSize[1];
                                }
                            }
                        }

                        if (!update)
                        {
                            cachedRunnerChange.Spl.Add(newPriceSize);
                        }
                    }
                }
            }
        }

        // Check prices cross
        //BDATL cannot have lower value than ATB
        if (cachedRunnerChange.Bdatl != null && cachedRunnerChange.Atb != null)
        {
            // Each Bdatl price at index 1 is tested against every Atb price at index 0, so
            // anything at or below the highest Atb price is removed. For example, Atb prices 2.0
            // and 1.9 remove [0,2.0,10] and keep [1,2.1,5].
            foreach (List<double?> cachedPriceSize in cachedRunnerChange.Atb)
            {
                cachedRunnerChange.Bdatl.RemoveAll(p => p[1].Value <= cachedPriceSize[0].Value);
            }
        }

        //BDATB cannot have higher value than ATL
        if (cachedRunnerChange.Bdatb != null && cachedRunnerChange.Atl != null)
        {
            // Because every Atl price is tested, any Bdatb entry priced at or above the lowest Atl
            // price is removed; an equal price counts as crossing.
            foreach (List<double?> cachedPriceSize in cachedRunnerChange.Atl)
            {
                cachedRunnerChange.Bdatb.RemoveAll(p => p[1].Value >= cachedPriceSize[0].Value);
            }
        }
    }
}
