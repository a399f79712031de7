/*
 * Turns one market catalogue entry into lines of script-like text: a market line starting "\nvar
 * oM = p.m_M(" and then one "\np.m_R(" line per runner. The constructor fixes the parts that do
 * not change: market id, names, event id, start time and the in-play setting. It also keeps each
 * runner's name under its selection id. The BetfairData overloads add live figures from either a
 * cached MarketSnap or a stream MarketChange, and both fall back to BetfairDataEmpty when given
 * null. BetfairDataEmpty writes the same layout with zero or blank figures. Runner prices go
 * through the Prices overloads, which give each side at least three price,size pairs.
 */
using BetfairAPI;
using BetfairAPI.ApiNg_Proxy;
using BetfairAPI.Betfair.Sports.Global;
using BetfairAPI.Esa.Cache;
using BetfairAPI.Esa.types;
using BetfairAPI.TaskBase;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace BetfairAPI.ApiNg_Proxy
{
    public class CouponData
    {
        private const string MarketIdentifier = "\nvar oM = p.m_M";

        private const string CouponIdentifier = "\nvar oCM = p.m_C";

        private const string RunnerIdentifier = "\np.m_R";

        private const string Ending = ";\nif ";

        /// <summary>
        /// Event id from the catalogue, written unquoted into the market line.
        /// </summary>
        private string EventId;

        /// <summary>
        /// Holds the event name (not the market name), with commas already replaced by the
        /// placeholder token.
        /// </summary>
        private string MarketName;

        /// <summary>
        /// Runner names keyed by selection id. Only runners found here get a runner line in the
        /// BetfairData overloads. A duplicate selection id keeps the last name written.
        /// </summary>
        private Dictionary<long, string> Runners;

        /// <summary>
        /// Set with GetValueOrDefault, so a catalogue entry with no start time leaves DateTime's
        /// default value here.
        /// </summary>
        public DateTime MarketStartTime;

        private bool TurnInPlayEnabled;

        public string MarketId;

        public CouponData(MarketCatalogue marketCatalogue, bool turnInPlayEnabled)
        {
            this.MarketId = marketCatalogue.MarketId;
            // Commas in the event name are replaced by a fixed token, which keeps them out of the
            // comma-separated argument list built later.
            this.MarketName = marketCatalogue.Event.Name.Contains(",") ? marketCatalogue.Event.Name.Replace(",", "AFUCKINGDELIMITER") : marketCatalogue.Event.Name;
            this.EventId = marketCatalogue.Event.Id;
            this.MarketStartTime = marketCatalogue.MarketStartTime.GetValueOrDefault();
            this.TurnInPlayEnabled = turnInPlayEnabled;
            this.Runners = new Dictionary<long, string>();
            // Sorts the catalogue's own runner list in place, so the caller's MarketCatalogue is
            // reordered as well.
            marketCatalogue.Runners.Sort(new Comparison<RunnerCatalog>(compareRunners));
            foreach (var runner in marketCatalogue.Runners)
            {
                // Runner names go into the runner line without quotes, so a comma would add an
                // extra argument. The same token replacement is applied here as for the event
                // name.
                this.Runners[runner.SelectionId] = (runner.RunnerName.Contains(",") ? runner.RunnerName.Replace(",", "AFUCKINGDELIMITER") : runner.RunnerName);
            }
        }

        /// <summary>
        /// Moves SortPriority 1 runners to the front and SortPriority 2 runners to the back, and
        /// treats all other pairs as equal. List.Sort is not stable, so runners with other
        /// priorities may change relative order.
        /// </summary>
        private int compareRunners(RunnerCatalog x, RunnerCatalog y)
        {
            if (x.SortPriority == 1)
            {
                return -1;
            }
            if (y.SortPriority == 1)
            {
                return 1;
            }
            if (x.SortPriority == 2)
            {
                return 1;
            }
            if (y.SortPriority == 2)
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// Writes the market line from the snapshot's traded volume, bet delay, status and in-play
        /// flag, with fixed literals in the remaining fields. It then adds one runner line per
        /// snapshot runner that the catalogue knows.
        /// </summary>
        public string BetfairData(MarketSnap snap)
        {
            if (snap == null)
            {
                return BetfairDataEmpty();
            }

            StringBuilder stringBuilder = new StringBuilder("\nvar oM = p.m_M");
            stringBuilder.Append("(");
            stringBuilder.Append(IdConverter.ToBetfairMarketID(this.MarketId).ToString());
            stringBuilder.Append(",'");
            stringBuilder.Append(this.MarketName);
            stringBuilder.Append("',");
            stringBuilder.Append(this.TurnInPlayEnabled ? "'in-play'" : "''");
            stringBuilder.Append(",'");
            // Math.Round defaults to round-half-to-even, so a volume of 2.5 is written as '2' and
            // 3.5 as '4'.
            stringBuilder.Append(Math.Round(snap.TradedVolume).ToString());
            stringBuilder.Append("',");
            // A missing bet delay is written as 0.
            stringBuilder.Append(snap.MarketDefinition.BetDelay.GetValueOrDefault(0).ToString());
            stringBuilder.Append(",");
            // Milliseconds since the Unix epoch in UTC, for example 1970-01-01 00:00:01 UTC gives
            // 1000. A start time whose Kind is not Utc is first converted from local time by
            // ToUniversalTime.
            stringBuilder.Append(((long)(this.MarketStartTime.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds).ToString());

            stringBuilder.Append(",");
            stringBuilder.Append("'08:00'");
            stringBuilder.Append(",");
            stringBuilder.Append("'Odds'");
            stringBuilder.Append(",");
            // Writes "true" only when the market status is SUSPENDED.
            stringBuilder.Append((snap.MarketDefinition.Status != MarketDefinition.StatusEnum.SUSPENDED) ? "false" : "true");
            stringBuilder.Append(",");
            stringBuilder.Append("false");
            stringBuilder.Append(",");
            stringBuilder.Append("1");
            stringBuilder.Append(",");
            stringBuilder.Append(this.EventId);
            stringBuilder.Append(",");
            stringBuilder.Append("1");
            stringBuilder.Append(",");
            // A missing InPlay value counts as not in play and is written as 0.
            stringBuilder.Append((!snap.MarketDefinition.InPlay.GetValueOrDefault(false)) ? "0" : "1");
            stringBuilder.Append(",");
            stringBuilder.Append("'Standard'");
            stringBuilder.Append(",");
            stringBuilder.Append("false");
            stringBuilder.Append(",");
            stringBuilder.Append("null");
            stringBuilder.Append(",");
            stringBuilder.Append("5.0");
            stringBuilder.Append(",");
            stringBuilder.Append("true");
            stringBuilder.Append(",");
            stringBuilder.Append("60.0");
            stringBuilder.Append(",");
            stringBuilder.Append("null");
            stringBuilder.Append(",");
            stringBuilder.Append("null");
            stringBuilder.Append(");");


            foreach (MarketRunnerSnap marketRunnerSnap in snap.MarketRunners)
            {
                // Snapshot runners absent from the catalogue are left out entirely rather than
                // written with a blank name.
                if (this.Runners.ContainsKey(marketRunnerSnap.RunnerId.SelectionId))
                {
                    StringBuilder runnerLine = new StringBuilder("\np.m_R");
                    runnerLine.Append("(");
                    runnerLine.Append("0");
                    runnerLine.Append(",");
                    runnerLine.Append(marketRunnerSnap.RunnerId.SelectionId);
                    runnerLine.Append(",");
                    runnerLine.Append("0");
                    runnerLine.Append(",");
                    runnerLine.Append(Runners[marketRunnerSnap.RunnerId.SelectionId]);
                    runnerLine.Append(",");
                    runnerLine.Append("0");
                    runnerLine.Append(",");
                    runnerLine.Append("false");
                    runnerLine.Append(",");
                    // Back prices come first, padded at the front, and lay prices follow, padded
                    // at the end; each Prices result ends with a comma, so "oM);" follows
                    // directly. With one back level 1.5/10 and two lay levels 2/5 and 3/4, the
                    // tail reads "false,,,,,1.5,10,2,5,3,4,,,oM);".
                    runnerLine.Append(Prices(marketRunnerSnap.Prices.BestDisplayAvailableToBack, true));
                    runnerLine.Append(Prices(marketRunnerSnap.Prices.BestDisplayAvailableToLay));
                    runnerLine.Append("oM);");
                    stringBuilder.Append(runnerLine);
                }
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Same layout as the MarketSnap overload, built from a stream change in which most parts
        /// may be absent. Tv, MarketDefinition and Rc are each allowed to be null.
        /// </summary>
        public string BetfairData(MarketChange mc)
        {
            if (mc == null)
            {
                return BetfairDataEmpty();
            }

            StringBuilder stringBuilder = new StringBuilder("\nvar oM = p.m_M");
            stringBuilder.Append("(");
            stringBuilder.Append(IdConverter.ToBetfairMarketID(this.MarketId).ToString());
            stringBuilder.Append(",'");
            stringBuilder.Append(this.MarketName);
            stringBuilder.Append("',");
            stringBuilder.Append(this.TurnInPlayEnabled ? "'in-play'" : "''");
            stringBuilder.Append(",'");
            // A change without a traded volume writes '0'.
            stringBuilder.Append(Math.Round(mc.Tv.GetValueOrDefault(0)).ToString());
            stringBuilder.Append("',");
            stringBuilder.Append((mc.MarketDefinition?.BetDelay).GetValueOrDefault(0).ToString());
            stringBuilder.Append(",");
            stringBuilder.Append(((long)(this.MarketStartTime.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds).ToString());

            stringBuilder.Append(",");
            stringBuilder.Append("'08:00'");
            stringBuilder.Append(",");
            stringBuilder.Append("'Odds'");
            stringBuilder.Append(",");
            // When MarketDefinition is null, the comparison is null != SUSPENDED, which is true,
            // so "false" is written.
            stringBuilder.Append((mc.MarketDefinition?.Status != MarketDefinition.StatusEnum.SUSPENDED) ? "false" : "true");
            stringBuilder.Append(",");
            stringBuilder.Append("false");
            stringBuilder.Append(",");
            stringBuilder.Append("1");
            stringBuilder.Append(",");
            stringBuilder.Append(this.EventId);
            stringBuilder.Append(",");
            stringBuilder.Append("1");
            stringBuilder.Append(",");
            stringBuilder.Append((!(mc.MarketDefinition?.InPlay).GetValueOrDefault(false)) ? "0" : "1");
            stringBuilder.Append(",");
            stringBuilder.Append("'Standard'");
            stringBuilder.Append(",");
            stringBuilder.Append("false");
            stringBuilder.Append(",");
            stringBuilder.Append("null");
            stringBuilder.Append(",");
            stringBuilder.Append("5.0");
            stringBuilder.Append(",");
            stringBuilder.Append("true");
            stringBuilder.Append(",");
            stringBuilder.Append("60.0");
            stringBuilder.Append(",");
            stringBuilder.Append("null");
            stringBuilder.Append(",");
            stringBuilder.Append("null");
            stringBuilder.Append(");");


            // A change with no runner changes still yields the market line alone.
            foreach (RunnerChange runnerChange in mc.Rc ?? Enumerable.Empty<RunnerChange>())
            {
                // Id is a nullable long here; its Value is the selection id looked up in Runners.
                if (this.Runners.ContainsKey(runnerChange.Id.Value))
                {
                    StringBuilder runnerLine = new StringBuilder("\np.m_R");
                    runnerLine.Append("(");
                    runnerLine.Append("0");
                    runnerLine.Append(",");
                    // ToString on the nullable id prints the plain number, matching the snapshot
                    // overload's output.
                    runnerLine.Append(runnerChange.Id.ToString());
                    runnerLine.Append(",");
                    runnerLine.Append("0");
                    runnerLine.Append(",");
                    runnerLine.Append(Runners[runnerChange.Id.Value]);
                    runnerLine.Append(",");
                    runnerLine.Append("0");
                    runnerLine.Append(",");
                    runnerLine.Append("false");
                    runnerLine.Append(",");
                    // Bdatb and Bdatl are lists of number lists, handled by the
                    // List<List<double?>> overload of Prices.
                    runnerLine.Append(Prices(runnerChange.Bdatb, true));
                    runnerLine.Append(Prices(runnerChange.Bdatl));
                    runnerLine.Append("oM);");
                    stringBuilder.Append(runnerLine);
                }
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Writes the full layout with no live data: volume and delay are 0, and the suspended
        /// field is false. Every catalogue runner gets a line in the order the dictionary yields
        /// them.
        /// </summary>
        public string BetfairDataEmpty()
        {
            StringBuilder stringBuilder = new StringBuilder("\nvar oM = p.m_M");
            stringBuilder.Append("(");
            stringBuilder.Append(IdConverter.ToBetfairMarketID(this.MarketId).ToString());
            stringBuilder.Append(",'");
            stringBuilder.Append(this.MarketName);
            stringBuilder.Append("',");
            stringBuilder.Append(this.TurnInPlayEnabled ? "'in-play'" : "''");
            stringBuilder.Append(",'");
            stringBuilder.Append("0");
            stringBuilder.Append("',");
            stringBuilder.Append("0");
            stringBuilder.Append(",");
            stringBuilder.Append(((long)(this.MarketStartTime.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds).ToString());
            stringBuilder.Append(",");
            stringBuilder.Append("'08:00'");
            stringBuilder.Append(",");
            stringBuilder.Append("'Odds'");
            stringBuilder.Append(",");
            stringBuilder.Append("false");
            stringBuilder.Append(",");
            stringBuilder.Append("false");
            stringBuilder.Append(",");
            stringBuilder.Append("1");
            stringBuilder.Append(",");
            stringBuilder.Append(this.EventId);
            stringBuilder.Append(",");
            stringBuilder.Append("1");
            stringBuilder.Append(",");
            // This overload writes a fixed 1 where the others write the market's in-play flag.
            stringBuilder.Append("1");
            stringBuilder.Append(",");
            stringBuilder.Append("'Standard'");
            stringBuilder.Append(",");
            stringBuilder.Append("false");
            stringBuilder.Append(",");
            stringBuilder.Append("null");
            stringBuilder.Append(",");
            stringBuilder.Append("5.0");
            stringBuilder.Append(",");
            stringBuilder.Append("true");
            stringBuilder.Append(",");
            stringBuilder.Append("60.0");
            stringBuilder.Append(",");
            stringBuilder.Append("null");
            stringBuilder.Append(",");
            stringBuilder.Append("null");
            stringBuilder.Append(");");

            foreach (KeyValuePair<long, string> runner in this.Runners)
            {
                StringBuilder runnerLine = new StringBuilder("\np.m_R");
                runnerLine.Append("(");
                runnerLine.Append("0");
                runnerLine.Append(",");
                runnerLine.Append(runner.Key);
                runnerLine.Append(",");
                runnerLine.Append("0");
                runnerLine.Append(",");
                runnerLine.Append(runner.Value);
                runnerLine.Append(",");
                runnerLine.Append("0");
                runnerLine.Append(",");
                runnerLine.Append("false");
                runnerLine.Append(",");
                // Twelve commas give six empty pairs, the same as Prices pads for three missing
                // back and three missing lay levels.
                runnerLine.Append(",,,,,,");
                runnerLine.Append(",,,,,,");
                runnerLine.Append("oM);");
                stringBuilder.Append(runnerLine);
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Writes price,size pairs in ascending price order and skips zero prices. When fewer than
        /// three pairs remain, empty ",," pairs are added up to three: after the lay prices, whose best
        /// is the first pair, and before the back prices, whose best is the last pair
        /// (CouponSelection.BackPriceData). Two lay levels, for example, give "1.5,10,2,5,,,".
        /// </summary>
        private string Prices(IList<LevelPriceSize> bdPrices, bool back = false)
        {
            int levelsWritten = 0;
            StringBuilder stringBuilder = new StringBuilder();
            if (bdPrices != null && bdPrices.Count > 0)
            {
                // Sorting a copy leaves the caller's price list in its original order.
                LevelPriceSize[] sorted = new LevelPriceSize[bdPrices.Count];
                bdPrices.CopyTo(sorted, 0);
                Array.Sort<LevelPriceSize>(sorted, (LevelPriceSize xx, LevelPriceSize yy) => xx.Price.CompareTo(yy.Price));
                foreach (LevelPriceSize levelPriceSize in sorted)
                {
                    // Zero prices are dropped and not counted, so a list of three levels where one
                    // has price 0 gets one empty pair of padding.
                    if (levelPriceSize.Price != 0.0)
                    {
                        stringBuilder.Append(levelPriceSize.Price.ToString(BetfairAPITask.DecompressionCulture));
                        stringBuilder.Append(",");
                        stringBuilder.Append(levelPriceSize.Size.ToString(BetfairAPITask.DecompressionCulture));
                        stringBuilder.Append(",");
                        levelsWritten++;
                    }
                }
            }
            // Lists with more than three non-zero levels are written in full; padding only ever
            // adds.
            if (levelsWritten < 3)
            {
                for (int j = 0; j < 3 - levelsWritten; j++)
                {
                    // For back prices each ",," goes to the front, so the highest back price stays
                    // in the final pair. For lay prices padding goes to the end, so the lowest lay
                    // price stays first.
                    stringBuilder.Insert(back ? 0 : stringBuilder.Length, ",,");
                }
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Works like the LevelPriceSize overload, but each inner list holds the price at index 1
        /// and the size at index 2.
        /// </summary>
        private string Prices(List<List<double?>> bdPrices, bool back = false)
        {
            int levelsWritten = 0;
            StringBuilder stringBuilder = new StringBuilder();

            if (bdPrices != null && bdPrices.Count > 0)
            {
                // Unlike the other overload, this sorts the passed list itself, so the change's
                // own price lists end up reordered by price.
                bdPrices.Sort((List<double?> xx, List<double?> yy) => xx[1].Value.CompareTo(yy[1].Value));

                foreach (List<double?> lp in bdPrices)
                {
                    // A level whose price is 0 is skipped and leaves room for padding.
                    if (lp[1].Value != 0.0)
                    {
                        stringBuilder.Append(lp[1].Value.ToString(BetfairAPITask.DecompressionCulture));
                        stringBuilder.Append(",");
                        stringBuilder.Append((lp[2]).Value.ToString(BetfairAPITask.DecompressionCulture));
                        stringBuilder.Append(",");
                        levelsWritten++;
                    }
                }
            }
            if (levelsWritten < 3)
            {
                for (int j = 0; j < 3 - levelsWritten; j++)
                {
                    // Same padding rule as above: front for back prices, end for lay prices.
                    stringBuilder.Insert(back ? 0 : stringBuilder.Length, ",,");
                }
            }
            return stringBuilder.ToString();
        }



    }
}
