/*
 * Turns the cached state of one streamed market into tilde-separated text records. Execute looks
 * up the market in the stream manager's cache and walks the market definition's runners. For each
 * runner it builds a main record with market header fields and up to three back and lay levels, a
 * base record carrying every ladder level merged with BSP amounts, and a BSP record with matched
 * amounts and trade entries. RunnerPrices holds one level of that merged ladder and formats it,
 * and processStartingPrices folds BSP levels into the list before it is sorted. The currency code
 * comes from the account profile at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BetfairAPI.ApiNg_Proxy;
using BetfairAPI.Esa.types;

namespace BetfairAPI.Esa.Stream
{
    /// <summary>
    /// Holds no state besides the stream manager and currency code, so one instance can format any
    /// market in the manager's cache.
    /// </summary>
    public class PriceBuilder
    {
        /// <summary>
        /// One price level of the merged ladder: ordinary back and lay sizes plus the BSP back and
        /// lay amounts at that same price, which processStartingPrices fills in afterwards.
        /// </summary>
        private class RunnerPrices
        {
            public double price;
            public double backAmount;
            public double layAmount;
            public double totalBspBackAmount;
            public double totalBspLayAmount;

            /// <summary>
            /// Ladder constructor: Size lands in backAmount when Back is true, otherwise in
            /// layAmount, and both BSP amounts start at zero.
            /// </summary>
            public RunnerPrices(double Price, double Size, bool Back)
            {
                this.price = Price;
                this.backAmount = Back ? Size : 0;
                this.layAmount = Back ? 0 : Size;
                this.totalBspBackAmount = 0;
                this.totalBspLayAmount = 0;
            }
            
            /// <summary>
            /// BSP constructor, told apart from the ladder one only by parameter order: Size lands
            /// in totalBspBackAmount or totalBspLayAmount, and both ladder amounts are zero.
            /// </summary>
            public RunnerPrices(bool Back, double Price, double Size)
            {
                this.price = Price;
                this.backAmount = 0;
                this.layAmount = 0;
                this.totalBspBackAmount = Back ? Size : 0;
                this.totalBspLayAmount = Back ? 0 : Size;
            }
            
            /// <summary>
            /// Formats the level as price~back~lay~bspLay~bspBack~, with the BSP lay amount before
            /// the BSP back amount. Any amount that is zero or negative prints as "0.0", and text
            /// with no '.' gets ".0" appended, so price 3 with back 12.5 and nothing else gives
            /// "3.0~12.5~0.0~0.0~0.0~".
            /// </summary>
            public override string ToString()
            {
                string priceStr = this.price.ToString(TaskBase.BetfairAPITask.DecompressionCulture);
                string backStr = this.backAmount > 0 ? this.backAmount.ToString(TaskBase.BetfairAPITask.DecompressionCulture) : "0.0";
                string layStr = this.layAmount > 0 ? this.layAmount.ToString(TaskBase.BetfairAPITask.DecompressionCulture) : "0.0";
                string totalBspBackStr = this.totalBspBackAmount > 0 ? this.totalBspBackAmount.ToString(TaskBase.BetfairAPITask.DecompressionCulture) : "0.0";
                string totalBspLayStr = this.totalBspLayAmount > 0 ? this.totalBspLayAmount.ToString(TaskBase.BetfairAPITask.DecompressionCulture) : "0.0";

                priceStr = priceStr.Contains(".") ? priceStr : priceStr + ".0";
                backStr = backStr.Contains(".") ? backStr : backStr + ".0";
                layStr = layStr.Contains(".") ? layStr : layStr + ".0";
                totalBspBackStr = totalBspBackStr.Contains(".") ? totalBspBackStr : totalBspBackStr + ".0";
                totalBspLayStr = totalBspLayStr.Contains(".") ? totalBspLayStr : totalBspLayStr + ".0";

                StringBuilder sb = new StringBuilder(priceStr);
                sb.Append("~");
                sb.Append(backStr);
                sb.Append("~");
                sb.Append(layStr);
                sb.Append("~");
                sb.Append(totalBspLayStr);
                sb.Append("~");
                sb.Append(totalBspBackStr);
                sb.Append("~");
                return sb.ToString();
            }
        }
        
        private IStreamManager streamManager;
        
        /// <summary>
        /// Default currency, replaced in the constructor by the profile's currency.
        /// </summary>
        private string currencyCode = "GBP";

        public PriceBuilder(IStreamManager streamManager)
        {
            this.streamManager = streamManager;
            // Reads the currency from the shared profile task, so that task's Response must
            // already be set before a PriceBuilder is created, or this line throws.
            this.currencyCode = BetfairAPI.SportsGolbalTasks.ViewProfileTask.Instance.Response.currency;
        }

        /// <summary>
        /// The marketID string is the key into streamManager.Markets and is also converted to the
        /// numeric id that starts the main and base records.
        /// </summary>
        public void Execute(String marketID)
        {
            MarketDataCache snap;

            // An id that is not in the cache produces nothing and returns without error.
            if (!streamManager.Markets.TryGetValue(marketID, out snap))
            {
                return;
            }

            types.MarketChange marketChange = snap.MarketPrices;
            
            long unformattedMarketId = IdConverter.ToBetfairMarketID(marketID);

            // priceData is the main record, priceDataBase the base record with every ladder level,
            // and priceDataBaseBSP the BSP record; the first two start with the numeric market id,
            // while the BSP one starts empty and gains a ':'-prefixed block per runner.
            StringBuilder priceData = new StringBuilder(unformattedMarketId.ToString());
            StringBuilder priceDataBase = new StringBuilder(unformattedMarketId.ToString());
            StringBuilder priceDataBaseBSP = new StringBuilder("");

            // Missing definition values fall back to defaults here and below: bet delay 0, one
            // winner, discount allowed true and a base rate of 5.0.
            int betDelay = marketChange.MarketDefinition.BetDelay.GetValueOrDefault(0);
            string removedRunners = marketChange.MarketDefinition.getRemovedRunners(marketID);
            
            priceDataBase.Append("~");
            priceDataBase.Append(betDelay);
            priceDataBase.Append("~");
            priceDataBase.Append(removedRunners);
            
            priceData.Append("~");
            priceData.Append(currencyCode);
            priceData.Append("~");
            priceData.Append(marketChange.MarketDefinition.getMarketStatus());
            priceData.Append("~");
            priceData.Append(betDelay);
            priceData.Append("~");
            priceData.Append(marketChange.MarketDefinition.NumberOfWinners.GetValueOrDefault(1));
            priceData.Append("~");
            // An empty field still adds a slot, so the fields after it keep their positions.
            priceData.Append("");
            priceData.Append("~");
            priceData.Append(marketChange.MarketDefinition.DiscountAllowed.GetValueOrDefault(true).ToString());
            priceData.Append("~");
            priceData.Append(marketChange.MarketDefinition.MarketBaseRate.GetValueOrDefault(5.0).ToString());
            priceData.Append("~");
            priceData.Append(marketChange.Pt);
            priceData.Append("~");
            priceData.Append(removedRunners);
            priceData.Append("~");
            priceData.Append(marketChange.MarketDefinition.getBspMarket());

            // Runners are written in the definition's order, and one with a RemovalDate is left
            // out of all three records.
            foreach (RunnerDefinition runnerDefinition in marketChange.MarketDefinition.Runners)
            {
                if (!runnerDefinition.RemovalDate.HasValue) // Don't write out removed runners
                {
                    // A change matches only when both id and handicap agree; two null handicaps
                    // compare equal, so runners without a handicap still match. With no match Find
                    // returns null, and the else branch writes an empty block from the definition
                    // alone.
                    RunnerChange runner = marketChange.Rc.Find(p => p.Id == runnerDefinition.Id && p.Hc == runnerDefinition.Hc);

                    if (runner != null)
                    {
                        string totalMatched = runner.getTotalMatched();
                        string ltp = runner.getLastTradedPrice();
                        string hc = runner.getHandicap();
                        string rundnerAf = runnerDefinition.getAdjustmentFactor();
                        string farSp = runner.getFarSpPrice();
                        string nearSp = runner.getNearSpPrice();
                        // The main and base records use the result with "" passed here, while the
                        // BSP record makes the same call with "0.0".
                        string actualSp = runner.getActualSpPrice(runnerDefinition.Bsp, "");

                        // BSP block: ':' and runner id, a fixed 0, the actual SP, the BSP back and
                        // lay matched amounts, then the first two values of each Trd entry after a
                        // '|'.
                        priceDataBaseBSP.Append(":");
                        priceDataBaseBSP.Append(runner.Id.Value);
                        priceDataBaseBSP.Append("~0~");
                        priceDataBaseBSP.Append(runner.getActualSpPrice(runnerDefinition.Bsp, "0.0"));
                        priceDataBaseBSP.Append("~");
                        priceDataBaseBSP.Append(runner.getBspBackMatched());
                        priceDataBaseBSP.Append("~");
                        priceDataBaseBSP.Append(runner.getBspLayMatched());
                        if (runner.Trd != null)
                        {
                            foreach (List<double?> trade in runner.Trd)
                            {
                                priceDataBaseBSP.Append("|");
                                // Both values of a trade entry must be non-null; reading Value on
                                // a null one throws.
                                priceDataBaseBSP.Append(trade[0].Value.ToString(TaskBase.BetfairAPITask.DecompressionCulture));
                                priceDataBaseBSP.Append("~");
                                priceDataBaseBSP.Append(trade[1].Value.ToString(TaskBase.BetfairAPITask.DecompressionCulture));
                            }
                        }

                        // Main record runner block: id, sort priority, total matched, last traded
                        // price, handicap, adjustment factor, a fixed false, then far, near and
                        // actual SP, closed by "~|". The back and lay levels follow it.
                        priceData.Append(":");
                        priceData.Append(runner.Id.Value);
                        priceData.Append("~");
                        priceData.Append(runnerDefinition.SortPriority.Value);
                        priceData.Append("~");
                        priceData.Append(totalMatched);
                        priceData.Append("~");
                        priceData.Append(ltp);
                        priceData.Append("~");
                        priceData.Append(hc);
                        priceData.Append("~");
                        priceData.Append(rundnerAf);
                        priceData.Append("~");
                        priceData.Append("false"); // Always false for historical data
                        priceData.Append("~");
                        priceData.Append(farSp);
                        priceData.Append("~");
                        priceData.Append(nearSp);
                        priceData.Append("~");
                        priceData.Append(actualSp);
                        priceData.Append("~|");

                        // The base record block carries the same fields plus a fixed 0 after the
                        // false, and is followed by every merged ladder level instead of the top
                        // three.
                        priceDataBase.Append(":");
                        priceDataBase.Append(runner.Id.Value);
                        priceDataBase.Append("~");
                        priceDataBase.Append(runnerDefinition.SortPriority.Value);
                        priceDataBase.Append("~");
                        priceDataBase.Append(totalMatched);
                        priceDataBase.Append("~");
                        priceDataBase.Append(ltp);
                        priceDataBase.Append("~");
                        priceDataBase.Append(hc);
                        priceDataBase.Append("~");
                        priceDataBase.Append(rundnerAf);
                        priceDataBase.Append("~false~0~");
                        priceDataBase.Append(farSp);
                        priceDataBase.Append("~");
                        priceDataBase.Append(nearSp);
                        priceDataBase.Append("~");
                        priceDataBase.Append(actualSp);
                        priceDataBase.Append("~|");


                        // Collects every back, lay and BSP level of this runner for the base
                        // record.
                        List<RunnerPrices> runnerPrices = new List<RunnerPrices>();
                        // count numbers the levels 1 to 3 and rises only inside the check, so it
                        // stops at 4; later levels still reach runnerPrices but not the main
                        // record.
                        int count = 1;

                        if (runner.Atb != null)
                        {
                            // The comparer takes its arguments swapped, so Atb is sorted by
                            // descending price and the highest back price is written first: for
                            // prices 2.0, 2.2, 2.1 the main record gets 2.2, 2.1, 2.0, ranked 1 to
                            // 3 and each tagged "L". The sort reorders the cached list in place.
                            runner.Atb.Sort((yy, xx) => xx[0].Value.CompareTo(yy[0].Value));
                            foreach (List<double?> info in runner.Atb)
                            {
                                runnerPrices.Add(new RunnerPrices(info[0].Value, info[1].Value, true));
                                if (count <= 3)
                                {
                                    priceData.Append(info[0].Value.ToString(TaskBase.BetfairAPITask.DecompressionCulture));
                                    priceData.Append("~");
                                    priceData.Append(info[1].Value.ToString(TaskBase.BetfairAPITask.DecompressionCulture));
                                    priceData.Append("~L~");
                                    priceData.Append(count++);
                                    priceData.Append("~");
                                }
                            }
                        }

                        // This '|' separates the back group from the lay group even when either
                        // group is empty.
                        priceData.Append("|");
                        count = 1;

                        if (runner.Atl != null)
                        {
                            // Atl is sorted by ascending price, so the lowest lay price comes
                            // first, and its levels are tagged "B".
                            runner.Atl.Sort((xx, yy) => xx[0].Value.CompareTo(yy[0].Value));
                            foreach (List<double?> info in runner.Atl)
                            {
                                runnerPrices.Add(new RunnerPrices(info[0].Value, info[1].Value, false));
                                if (count <= 3)
                                {
                                    priceData.Append(info[0].Value.ToString(TaskBase.BetfairAPITask.DecompressionCulture));
                                    priceData.Append("~");
                                    priceData.Append(info[1].Value.ToString(TaskBase.BetfairAPITask.DecompressionCulture));
                                    priceData.Append("~B~");
                                    priceData.Append(count++);
                                    priceData.Append("~");
                                }
                            }
                        }

                        // Runs before the sort so that BSP-only levels are ordered along with the
                        // rest.
                        processStartingPrices(runnerPrices, runner);

                        // Sort them by increasing price
                        runnerPrices.Sort((RunnerPrices r1, RunnerPrices r2) => r1.price.CompareTo(r2.price));

                        // Each level adds one price~back~lay~bspLay~bspBack~ group. A price
                        // present in both Atb and Atl gives two separate groups, and List.Sort
                        // does not keep their relative order.
                        foreach (RunnerPrices runnerPrices1 in runnerPrices)
                        {
                            priceDataBase.Append(runnerPrices1.ToString());
                        }
                    }
                    else
                    {
                        // A runner in the definition with no change entry still gets a block in
                        // the main record: the matched, price and SP fields stay empty, the
                        // handicap comes from the definition, and any BSP is rounded to two
                        // places, so 4.567 prints as 4.57.
                        priceData.Append(":");
                        priceData.Append(runnerDefinition.Id.Value);
                        priceData.Append("~");
                        priceData.Append(runnerDefinition.SortPriority.Value);
                        priceData.Append("~");
                        priceData.Append(""); // totalMatched
                        priceData.Append("~");
                        priceData.Append(""); // ltp
                        priceData.Append("~");
                        priceData.Append(runnerDefinition.Hc.HasValue ? runnerDefinition.Hc.Value.ToString(TaskBase.BetfairAPITask.DecompressionCulture) : "");
                        priceData.Append("~");
                        priceData.Append(runnerDefinition.getAdjustmentFactor());
                        priceData.Append("~");
                        priceData.Append("false"); // Always false for historical data
                        priceData.Append("~");
                        priceData.Append(""); // farSP
                        priceData.Append("~");
                        priceData.Append(""); // nearSP
                        priceData.Append("~");
                        priceData.Append(runnerDefinition.Bsp.HasValue ? Math.Round(runnerDefinition.Bsp.Value, 2).ToString(TaskBase.BetfairAPITask.DecompressionCulture) : "");
                        priceData.Append("~|");
                        
                        // Add in two '|' chars for the empty bid/ask prices
                        priceData.Append("|");

                        // The base record gets the same empty block, with its extra fixed 0, but
                        // no ladder groups.
                        priceDataBase.Append(":");
                        priceDataBase.Append(runnerDefinition.Id.Value);
                        priceDataBase.Append("~");
                        priceDataBase.Append(runnerDefinition.SortPriority.Value);
                        priceDataBase.Append("~");
                        priceDataBase.Append(""); // totalMatched
                        priceDataBase.Append("~");
                        priceDataBase.Append(""); // ltp
                        priceDataBase.Append("~");
                        priceDataBase.Append(runnerDefinition.Hc.HasValue ? runnerDefinition.Hc.Value.ToString(TaskBase.BetfairAPITask.DecompressionCulture) : "");
                        priceDataBase.Append("~");
                        priceDataBase.Append(runnerDefinition.getAdjustmentFactor());
                        priceDataBase.Append("~false~0~");
                        priceDataBase.Append(""); // farSP
                        priceDataBase.Append("~");
                        priceDataBase.Append(""); // nearSP
                        priceDataBase.Append("~");
                        priceDataBase.Append(runnerDefinition.Bsp.HasValue ? Math.Round(runnerDefinition.Bsp.Value, 2).ToString(TaskBase.BetfairAPITask.DecompressionCulture) : "");
                        priceDataBase.Append("~|");
                    }
                }
            }
        }

        /// <summary>
        /// Merges BSP levels into the runner's price list. Each Spl entry sets totalBspBackAmount,
        /// and each Spb entry sets totalBspLayAmount, on every level whose price equals it exactly;
        /// an entry that matches no level is appended as a new BSP-only level. With back levels at
        /// 3.0 and 3.5, Spl [3.0, 10] sets 10 on the 3.0 level, and Spl [5.0, 4] adds a new 5.0
        /// level.
        /// </summary>
        private void processStartingPrices(List<RunnerPrices> runnerPrices, RunnerChange runner)
        {
            if (runner.Spl != null)
            {
                foreach (List<double?> backs in runner.Spl)
                {
                    bool bFound = false;
                    foreach (RunnerPrices runnerPrices1 in runnerPrices)
                    {
                        // This uses exact double equality, and the loop keeps going after a match,
                        // so a back and a lay level at the same price both receive the amount.
                        if (runnerPrices1.price == backs[0].Value)
                        {
                            runnerPrices1.totalBspBackAmount = backs[1].Value;
                            bFound = true;
                        }
                    }

                    if (!bFound)
                    {
                        RunnerPrices runnerPrices1 = new RunnerPrices(true, backs[0].Value, backs[1].Value);
                        runnerPrices.Add(runnerPrices1);
                    }
                }
            }
            
            // Spb entries are handled the same way but fill the lay-side BSP amount, and they can
            // also match levels that Spl appended above.
            if (runner.Spb != null)
            {
                foreach (List<double?> lays in runner.Spb)
                {
                    bool bFound = false;
                    foreach (RunnerPrices runnerPrices1 in runnerPrices)
                    {
                        if (runnerPrices1.price == lays[0].Value)
                        {
                            runnerPrices1.totalBspLayAmount = lays[1].Value;
                            bFound = true;
                        }
                    }

                    if (!bFound)
                    {
                        RunnerPrices runnerPrices1 = new RunnerPrices(false, lays[0].Value, lays[1].Value);
                        runnerPrices.Add(runnerPrices1);
                    }
                }
            }
        }
    }
}
