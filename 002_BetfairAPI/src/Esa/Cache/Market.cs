/*
 * Keeps the live state of one market from a change stream and rebuilds a readable snapshot after
 * every change. OnMarketChange applies an image or delta to the definition, the traded volume and
 * the per-runner ladders held in MarketRunner. It then builds a fresh MarketSnap in which runners
 * follow the definition's sort order, and runners the definition lacks come after them. Readers
 * only ever get whole snapshots through Snap, never the mutable runner state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BetfairAPI.Esa.types;

namespace BetfairAPI.Esa.Cache
{
    /// <summary>
    /// One market of the cache. The stream's reader thread applies the changes; Snap is the
    /// latest snapshot, or null until the first change.
    /// </summary>
    public class Market
    {
        /// <summary>
        /// Keyed by selection id and handicap, with a missing handicap taken as 0. This lets the
        /// same selection appear once per handicap line.
        /// </summary>
        private readonly Dictionary<(long, double), MarketRunner> runners = new Dictionary<(long, double), MarketRunner>();
        private MarketDefinition marketDefinition;
        private double tradedVolume;
        /// <summary>
        /// Replaced, never changed in place. Each change builds a whole new snapshot and publishes
        /// it with one write to this volatile field, so a reader holding an older snapshot keeps a
        /// consistent view.
        /// </summary>
        private volatile MarketSnap snap;

        public Market(string marketId)
        {
            MarketId = marketId;
        }

        public string MarketId { get; private set; }

        public MarketSnap Snap
        {
            get { return snap; }
        }

        /// <summary>
        /// An image replaces the runners and the traded volume; the definition it carries replaces
        /// the one held, which stays if it carries none. A delta updates only what it carries.
        /// </summary>
        internal void OnMarketChange(MarketChange change, bool image, long? pt)
        {
            // Clearing first means runners left out of the image disappear, and only the runner
            // changes in the image itself rebuild the ladders.
            if (image)
            {
                runners.Clear();
                tradedVolume = 0;
            }
            if (change.MarketDefinition != null)
            {
                // Delta messages without a definition keep the previous one, so the snapshot
                // always carries the latest definition seen.
                marketDefinition = change.MarketDefinition;
            }
            if (change.Tv != null)
            {
                tradedVolume = change.Tv.Value;
            }
            if (change.Rc != null)
            {
                foreach (RunnerChange runnerChange in change.Rc)
                {
                    // Entries without an id cannot be keyed and are skipped silently.
                    if (runnerChange == null || runnerChange.Id == null)
                    {
                        continue;
                    }
                    // The key uses 0 for a null handicap, while the RunnerId built below keeps the
                    // null as given.
                    var key = (runnerChange.Id.Value, runnerChange.Hc.GetValueOrDefault());
                    MarketRunner runner;
                    if (!runners.TryGetValue(key, out runner))
                    {
                        // First sight of a runner in a delta creates an empty ladder set, which
                        // the change then fills.
                        runner = new MarketRunner(new RunnerId(runnerChange.Id.Value, runnerChange.Hc));
                        runners.Add(key, runner);
                    }
                    runner.OnRunnerChange(runnerChange);
                }
            }

            List<MarketRunnerSnap> runnerSnaps = new List<MarketRunnerSnap>();
            // Records the runners already written from the definition, so the runners left over
            // are appended once below.
            HashSet<(long, double)> defined = new HashSet<(long, double)>();
            if (marketDefinition != null && marketDefinition.Runners != null)
            {
                // Null or id-less definitions are dropped. A missing SortPriority sorts last, and
                // equal priorities keep their order in the definition.
                foreach (RunnerDefinition definition in marketDefinition.Runners.Where(r => r != null && r.Id != null).OrderBy(r => r.SortPriority ?? int.MaxValue))
                {
                    var key = (definition.Id.Value, definition.Hc.GetValueOrDefault());
                    // A runner listed twice in the definition appears once, at its first position.
                    if (!defined.Add(key))
                    {
                        continue;
                    }
                    MarketRunner runner;
                    // A defined runner with no price changes yet gets a RunnerId from the
                    // definition and empty prices.
                    runners.TryGetValue(key, out runner);
                    runnerSnaps.Add(new MarketRunnerSnap
                    {
                        RunnerId = runner != null ? runner.RunnerId : new RunnerId(definition.Id.Value, definition.Hc),
                        Definition = definition,
                        Prices = runner != null ? runner.Prices() : MarketRunner.NoPrices()
                    });
                }
            }
            // Runners that have prices but are absent from the definition, or all runners when
            // there is no definition yet, follow in dictionary order with no Definition.
            foreach (KeyValuePair<(long, double), MarketRunner> runner in runners)
            {
                if (!defined.Contains(runner.Key))
                {
                    runnerSnaps.Add(new MarketRunnerSnap { RunnerId = runner.Value.RunnerId, Prices = runner.Value.Prices() });
                }
            }

            // Pt falls back to the local UTC clock in milliseconds since 1970 when the change
            // carries no publish time. For example, 1970-01-01 00:00:01 UTC gives 1000.
            snap = new MarketSnap
            {
                MarketId = MarketId,
                MarketDefinition = marketDefinition,
                MarketRunners = runnerSnaps,
                TradedVolume = tradedVolume,
                Pt = pt ?? (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds
            };
        }

        /// <summary>
        /// The ladders of one runner, kept between changes.
        /// </summary>
        private class MarketRunner
        {
            /// <summary>
            /// Price-keyed ladders (price to size) for available to back and lay, starting price
            /// back and lay, and traded volume. The level-keyed ones below hold level, price and
            /// size.
            /// </summary>
            private readonly SortedDictionary<double, double> atb = new SortedDictionary<double, double>();
            private readonly SortedDictionary<double, double> atl = new SortedDictionary<double, double>();
            private readonly SortedDictionary<double, double> spb = new SortedDictionary<double, double>();
            private readonly SortedDictionary<double, double> spl = new SortedDictionary<double, double>();
            private readonly SortedDictionary<double, double> trd = new SortedDictionary<double, double>();
            private readonly SortedDictionary<int, LevelPriceSize> batb = new SortedDictionary<int, LevelPriceSize>();
            private readonly SortedDictionary<int, LevelPriceSize> batl = new SortedDictionary<int, LevelPriceSize>();
            private readonly SortedDictionary<int, LevelPriceSize> bdatb = new SortedDictionary<int, LevelPriceSize>();
            private readonly SortedDictionary<int, LevelPriceSize> bdatl = new SortedDictionary<int, LevelPriceSize>();
            /// <summary>
            /// Null until a change carries the value; later changes without it keep the last one.
            /// </summary>
            private double? ltp;
            private double? tv;
            private double? spn;
            private double? spf;

            public MarketRunner(RunnerId runnerId)
            {
                RunnerId = runnerId;
            }

            public RunnerId RunnerId { get; private set; }

            public void OnRunnerChange(RunnerChange change)
            {
                // A missing field in a delta keeps the old value, so these values can be updated
                // but never cleared back to null.
                ltp = change.Ltp ?? ltp;
                tv = change.Tv ?? tv;
                spn = change.Spn ?? spn;
                spf = change.Spf ?? spf;
                Apply(atb, change.Atb);
                Apply(atl, change.Atl);
                Apply(spb, change.Spb);
                Apply(spl, change.Spl);
                Apply(trd, change.Trd);
                Apply(batb, change.Batb);
                Apply(batl, change.Batl);
                Apply(bdatb, change.Bdatb);
                Apply(bdatl, change.Bdatl);
            }

            /// <summary>
            /// [price, size]: sets the size at the price; size 0 removes the price.
            /// </summary>
            private static void Apply(SortedDictionary<double, double> ladder, List<List<double?>> changes)
            {
                if (changes == null)
                {
                    return;
                }
                foreach (List<double?> priceSize in changes)
                {
                    // A null price or size reads as 0, so an entry with a null size removes the
                    // price.
                    double price = priceSize[0].GetValueOrDefault();
                    double size = priceSize[1].GetValueOrDefault();
                    // The stream sends size 0 to say a price is gone. Keeping such entries would
                    // leave empty levels in the ladder.
                    if (size == 0)
                    {
                        ladder.Remove(price);
                    }
                    else
                    {
                        ladder[price] = size;
                    }
                }
            }

            /// <summary>
            /// [level, price, size]: sets the level; size 0 removes it.
            /// </summary>
            private static void Apply(SortedDictionary<int, LevelPriceSize> ladder, List<List<double?>> changes)
            {
                if (changes == null)
                {
                    return;
                }
                foreach (List<double?> levelPriceSize in changes)
                {
                    // The level is the first element, cast to int; the price is the second and the
                    // size the third.
                    int level = (int)levelPriceSize[0].GetValueOrDefault();
                    double size = levelPriceSize[2].GetValueOrDefault();
                    if (size == 0)
                    {
                        ladder.Remove(level);
                    }
                    else
                    {
                        // Setting by level replaces whatever price was at that level before.
                        ladder[level] = new LevelPriceSize(level, levelPriceSize[1].GetValueOrDefault(), size);
                    }
                }
            }

            private static IList<PriceSize> List(IEnumerable<KeyValuePair<double, double>> ladder)
            {
                // Copies the ladder, so the snapshot does not change when the ladder is later
                // updated.
                return ladder.Select(p => new PriceSize(p.Key, p.Value)).ToList();
            }

            public MarketRunnerPrices Prices()
            {
                // Back prices are reversed so the highest, best price comes first. Lay prices stay
                // ascending, so the lowest comes first. Level ladders are ordered by level number.
                return new MarketRunnerPrices
                {
                    AvailableToBack = List(atb.Reverse()),
                    AvailableToLay = List(atl),
                    StartingPriceBack = List(spb),
                    StartingPriceLay = List(spl),
                    Traded = List(trd),
                    BestAvailableToBack = batb.Values.ToList(),
                    BestAvailableToLay = batl.Values.ToList(),
                    BestDisplayAvailableToBack = bdatb.Values.ToList(),
                    BestDisplayAvailableToLay = bdatl.Values.ToList(),
                    LastTradedPrice = ltp,
                    TradedVolume = tv,
                    StartingPriceNear = spn,
                    StartingPriceFar = spf
                };
            }

            public static MarketRunnerPrices NoPrices()
            {
                // A runner with no changes yields empty lists and null values, giving
                // defined-but-unpriced runners the same shape as the others.
                return new MarketRunner(null).Prices();
            }
        }
    }
}
