/*
 * Builds the filter catalogue for a matched-betting view and turns exchange lay prices into rated
 * exchange-against-bookmaker pairs. The constructor fills the catalogue and loads a combined
 * event/market/runner hierarchy once. execute2 walks that hierarchy through processEvent to create
 * one candidate per matching runner identifier. It then fills each candidate from the shared
 * static BookmakerPrices.Prices, derives a back price with getBookiePrice, scores it with
 * getRating, filters, sorts and publishes the result through Snap. execute builds a JSON request
 * from the same filter, and the private CSV writers dump the hierarchy and prices. The trailing
 * types carry the JSON shapes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using BetfairAPI.MarketMapper;
using BetfairAPI.TaskBase;
using MarketMapper;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace FenleVio.Controls.MatchedBetting
{
    /// <summary>
    /// Each call to execute or execute2 builds a new MatchedItemsSnap and replaces the previous
    /// one. The filter catalogue and hierarchy are built once, in the constructor.
    /// </summary>
    public class OddsMatcherApiImpl : OddsMatcherApi
    {
        /// <summary>
        /// Stays null until an execute call gets past its guard, so Snap can return null to early
        /// callers.
        /// </summary>
        private MatchedItemsSnap snap;
        private FilterData fd = new FilterData();
        /// <summary>
        /// Ascending odds ladder from bookiePrices. getBookiePrice relies on both its order and its
        /// indexes.
        /// </summary>
        private List<decimal> bp;
        /// <summary>
        /// Loaded once by the constructor and then only read, by execute2 and the CSV writers.
        /// </summary>
        private CombinedHierarchy combinedHierarchy;
        /// <summary>
        /// Passed to every getName call, so every display name in items and CSV rows uses this one
        /// locale.
        /// </summary>
        private String locale = "EN";

        /// <summary>
        /// Returns whichever snapshot was stored last. Callers keep their reference even after a
        /// later call swaps in a new one.
        /// </summary>
        public MatchedItemsSnap Snap { get { return snap; } }

        public OddsMatcherApiImpl()
        {
            bp = bookiePrices();
            // The fresh CombinedHierarchy is handed to LoadCoreOptions, and whatever it returns
            // becomes the hierarchy used by execute2 and combinedH.
            combinedHierarchy = FenleVio.Options.ObjectOptions<CombinedHierarchy>.LoadCoreOptions(new CombinedHierarchy());
            
            int count = BookmakerPrices.Prices.Count;

            // execute2 compares these ids with CH_EventType.EventTypeID, so an id only matches if
            // it uses the same numbering as the hierarchy.
            fd.EventTypes.Add(new FilterDataItem(6423, "American Football", "Event Types\\Americian Football.ICO"));
            fd.EventTypes.Add(new FilterDataItem(7511, "Baseball", "Event Types\\Baseball.ICO"));
            fd.EventTypes.Add(new FilterDataItem(7522, "Basketball", "Event Types\\Basketball.ICO"));
            fd.EventTypes.Add(new FilterDataItem(6, "Boxing", "Event Types\\Boxing Gloves.ico"));
            fd.EventTypes.Add(new FilterDataItem(4, "Cricket", "Event Types\\Cricket.ICO"));
            fd.EventTypes.Add(new FilterDataItem(7, "Horse Racing", "Horse Racing\\Horse.ICO"));
            fd.EventTypes.Add(new FilterDataItem(26420387, "Mixed Martial Arts", "Event Types\\Combat.ICO"));
            fd.EventTypes.Add(new FilterDataItem(4339, "Greyhound Racing", "Event Types\\Greyhounds.ICO"));
            fd.EventTypes.Add(new FilterDataItem(1477, "Rugby League", "Event Types\\Rugby.ICO"));
            fd.EventTypes.Add(new FilterDataItem(5, "Rugby Union", "Event Types\\Rugby.ICO"));
            fd.EventTypes.Add(new FilterDataItem(1, "Soccer", "Event Types\\Soccer.ICO"));
            fd.EventTypes.Add(new FilterDataItem(2, "Tennis", "Event Types\\Tennis.ICO"));

            // Splits every ProductExchange value into Exchanges or Bookmakers by isExchange. Each
            // item's id is the enum's numeric value and its name is the enum name.
            foreach (BetfairAPITask.ProductExchange ex in Enum.GetValues(typeof(BetfairAPITask.ProductExchange)))
            {
                if (BetfairAPITask.isExchange(ex))
                {
                    fd.Exchanges.Add(new FilterDataItem((long)ex, ex.ToString()));
                }
                else
                {
                    // Bookmaker names are stored in lower case. execute upper-cases the first
                    // letter again before sending.
                    fd.Bookmakers.Add(new FilterDataItem((long)ex, ex.ToString().ToLower()));
                }
            }

            // Only the names matter downstream: processEvent matches CH_Market.MarketType against
            // Name exactly, and execute sends the names. The ids are just a running count from 1
            // to 26.
            fd.MarketTypes.Add(new FilterDataItem(1, "WIN"));
            fd.MarketTypes.Add(new FilterDataItem(2, "PLACE"));
            fd.MarketTypes.Add(new FilterDataItem(3, "MATCH_ODDS"));
            fd.MarketTypes.Add(new FilterDataItem(4, "TIED_MATCH"));
            fd.MarketTypes.Add(new FilterDataItem(5, "EACH_WAY"));
            fd.MarketTypes.Add(new FilterDataItem(6, "OTHER_PLACE"));
            fd.MarketTypes.Add(new FilterDataItem(7, "BOTH_TEAMS_TO_SCORE"));
            fd.MarketTypes.Add(new FilterDataItem(8, "CORRECT_SCORE"));
            fd.MarketTypes.Add(new FilterDataItem(9, "DRAW_NO_BET"));
            fd.MarketTypes.Add(new FilterDataItem(10, "FIRST_HALF_GOALS_05"));
            fd.MarketTypes.Add(new FilterDataItem(11, "FIRST_HALF_GOALS_15"));
            fd.MarketTypes.Add(new FilterDataItem(12, "FIRST_HALF_GOALS_25"));
            fd.MarketTypes.Add(new FilterDataItem(13, "HALF_TIME_FULL_TIME"));
            fd.MarketTypes.Add(new FilterDataItem(14, "ODD_OR_EVEN"));
            fd.MarketTypes.Add(new FilterDataItem(15, "OVER_UNDER_05"));
            fd.MarketTypes.Add(new FilterDataItem(16, "OVER_UNDER_15"));
            fd.MarketTypes.Add(new FilterDataItem(17, "OVER_UNDER_25"));
            fd.MarketTypes.Add(new FilterDataItem(18, "OVER_UNDER_35"));
            fd.MarketTypes.Add(new FilterDataItem(19, "OVER_UNDER_45"));
            fd.MarketTypes.Add(new FilterDataItem(20, "TOTAL_GOALS"));
            fd.MarketTypes.Add(new FilterDataItem(21, "SET_BETTING"));
            fd.MarketTypes.Add(new FilterDataItem(22, "SET_WINNER"));
            fd.MarketTypes.Add(new FilterDataItem(23, "CLEAN_SHEET"));
            fd.MarketTypes.Add(new FilterDataItem(24, "FIRST_GOAL_SCORER"));
            fd.MarketTypes.Add(new FilterDataItem(25, "HALF_TIME"));
            fd.MarketTypes.Add(new FilterDataItem(26, "HALF_TIME_SCORE"));
        }

        /// <summary>
        /// Writes one CSV row per matching runner of every event in the hierarchy. combinedEvents
        /// does the row building and the recursion into nested events.
        /// </summary>
        private void combinedH()
        {
            // This StreamWriter constructor overwrites an existing file instead of appending to
            // it.
            using (StreamWriter file = new StreamWriter(@"F:\mbetting\combinedH.csv"))
            {
                foreach (CH_EventType chEventType in combinedHierarchy.EventTypes)
                {
                    foreach (CH_Event chEvent in chEventType.Events)
                    {
                        combinedEvents(file, chEventType, chEvent);
                    }
                }
            }
        }

        /// <summary>
        /// Dumps the best price and available stake of every priced runner held for the
        /// ProductExchange.Betfair entry.
        /// </summary>
        private void combinedP()
        {
            using (StreamWriter file = new StreamWriter(@"F:\mbetting\combinedP.csv"))
            {
                foreach (KeyValuePair<BetfairAPITask.ProductExchange, BookmakerPrices> item in BookmakerPrices.Prices)
                {
                    if (item.Key == BetfairAPITask.ProductExchange.Betfair)
                    {
                        foreach (MarketPrices mp in item.Value.MarketPrices)
                        {
                            foreach (RunnerPrices rp in mp.RunnerPrices)
                            {
                                // break ends the runner loop for this market, so runners after an
                                // unpriced one are not written. execute2 uses continue at the same
                                // point.
                                if (rp.Prices.Count == 0)
                                {
                                    break;
                                }

                                String ex = item.Key.ToString();
                                String ev = mp.EventID.ToString();
                                String mk = mp.MarketID.ToString();
                                String rn = rp.RunnerID.ToString();
                                RunnerPrice rnp = rp.bestPrice();
                                String price = rnp.Price.ToString();
                                // Only the stake is rounded, to 2 decimal places. The price is
                                // written as it stands.
                                String avail = Math.Round(rnp.AvailableStake, 2).ToString();

                                StringBuilder sb = new StringBuilder(ex);
                                sb.Append(",");
                                sb.Append(ev);
                                sb.Append(",");
                                sb.Append(mk);
                                sb.Append(",");
                                sb.Append(rn);
                                sb.Append(",");
                                sb.Append(price);
                                sb.Append(",");
                                sb.Append(avail);

                                file.WriteLine(sb.ToString());
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes two rows per priced Betfair runner, each labelled with a fixed bookmaker name and
        /// carrying a price derived by getBookiePrice from the runner's best price. The stake
        /// column is always "0".
        /// </summary>
        private void bookieP()
        {
            using (StreamWriter file = new StreamWriter(@"F:\mbetting\bookieP.csv"))
            {
                foreach (KeyValuePair<BetfairAPITask.ProductExchange, BookmakerPrices> item in BookmakerPrices.Prices)
                {
                    if (item.Key == BetfairAPITask.ProductExchange.Betfair)
                    {
                        foreach (MarketPrices mp in item.Value.MarketPrices)
                        {
                            foreach (RunnerPrices rp in mp.RunnerPrices)
                            {
                                if (rp.Prices.Count == 0)
                                {
                                    break;
                                }

                                String ex = "Ladbrokes";
                                String ev = mp.EventID.ToString();
                                String mk = mp.MarketID.ToString();
                                String rn = rp.RunnerID.ToString();
                                RunnerPrice rnp = rp.bestPrice();
                                // getBookiePrice picks at random for lays up to 10, so this value
                                // and price2 below come from separate draws and can differ for the
                                // same runner.
                                String price = getBookiePrice((Decimal)rnp.Price).ToString();

                                String price2 = getBookiePrice((Decimal)rnp.Price).ToString();

                                String avail = "0";

                                StringBuilder sb = new StringBuilder(ex);
                                sb.Append(",");
                                sb.Append(ev);
                                sb.Append(",");
                                sb.Append(mk);
                                sb.Append(",");
                                sb.Append(rn);
                                sb.Append(",");
                                sb.Append(price);
                                sb.Append(",");
                                sb.Append(avail);

                                file.WriteLine(sb.ToString());

                                StringBuilder sb2 = new StringBuilder("Coral");
                                sb2.Append(",");
                                sb2.Append(ev);
                                sb2.Append(",");
                                sb2.Append(mk);
                                sb2.Append(",");
                                sb2.Append(rn);
                                sb2.Append(",");
                                sb2.Append(price2);
                                sb2.Append(",");
                                sb2.Append(avail);

                                file.WriteLine(sb2.ToString());
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new ladder of 67 ascending decimal odds on each call, indexes 0 to 66.
        /// getBookiePrice finds the floor of a lay price in this list and moves to neighbouring
        /// indexes.
        /// </summary>
        private List<Decimal> bookiePrices()
        {
            return new List<Decimal> { 1.01M, 1.02M, 1.0303M, 1.04M, 1.1M, 1.125M, 1.143M, 1.167M, 1.2M, 
                1.222M, 1.25M, 1.286M, 1.3M, 1.333M, 1.364M, 1.4M, 1.444M, 1.5M, 1.533M, 1.571M, 1.615M, 1.667M,
                1.727M, 1.8M, 1.833M, 1.909M, 2.0M, 2.1M, 2.2M, 2.25M, 2.3M, 2.375M, 2.5M, 2.625M, 2.75M, 3.0M, 3.2M,
                3.25M, 3.4M, 3.5M, 3.75M, 4.0M, 4.333M, 4.5M, 5.0M, 5.5M, 6.0M, 6.5M, 7.0M, 7.5M, 8.0M, 8.5M, 9.0M, 9.5M,
                10.0M, 11.0M, 12.0M, 13.0M, 15.0M, 17.0M, 21.0M, 26.0M, 34.0M, 41.0M, 51.0M, 67.0M, 101.0M };
        }

        /// <summary>
        /// Returns the field itself, not a copy, so changes made by a caller also change this
        /// instance's catalogue.
        /// </summary>
        public FilterData getFilterData()
        {
            return fd;
        }

        /// <summary>
        /// Derives a bookmaker back price from a lay price using the ladder in bp. Lays up to 2 get
        /// a random pick near the floor. Lays up to 10 get a random pick two or three steps below
        /// it. Lays up to 67 that sit exactly on the ladder drop one step. Other lays keep the
        /// floor value. A new Random is made on every call.
        /// </summary>
        private Decimal getBookiePrice(Decimal lay)
        {
            Decimal price = 1.01M;
            Random r = new Random();

            // Keeps the largest ladder value not above lay, because the list is ascending. If lay
            // is below 1.01, the default 1.01 at index 0 stays.
            foreach(Decimal p in bp)
            {
                if (p > lay)
                {
                    break;
                }

                price = p;
            }

            // price always comes from bp or is the 1.01 default, which is bp[0], so the index is
            // found.
            int idx = bp.IndexOf(price);

            if (lay <= 2)
            {
                // Random.Next excludes its upper bound, so v falls between idx-3 and idx+2. For
                // lay 1.5 (idx 17), v is 14 to 19, giving 1.364 to 1.571, which may be above the
                // lay.
                int v = r.Next(idx - 3, idx + 3);

                // Near the bottom of the ladder idx-3 is negative. This clamp keeps the index
                // valid and means index 0 (1.01) is never picked in this branch.
                if (v < 1)
                {
                    v = 1;
                }

                price = bp[v];
            }
            else if (lay <= 10)
            {
                // v is idx-3 or idx-2. For lay 5.0 (idx 44), back becomes bp[41] = 4.0 or bp[42] =
                // 4.333.
                int v = r.Next(idx - 3, idx - 1);

                price = bp[v];
            }
            else if (lay <= 67 && price == lay)
            {
                // Only exact ladder hits step down. Lay 21 gives 17, while lay 20 keeps its floor
                // of 17. Lays above 67 keep the floor, so 200 gives 101.
                price = bp[idx - 1];
            }

            return price;
        }

        /// <summary>
        /// Every branch works out to 100 minus (lay + commission - back), rounded to 2 places and
        /// floored at 0. A back price above lay + commission scores over 100.
        /// </summary>
        private Decimal getRating(Decimal back, Decimal lay, Decimal commission)
        {
            // Example: back 4.0, lay 5.0, commission 0.05 gives value 1.05 and a rating of 98.95.
            // Back 5.5 with the same lay gives -0.45 and 100.45.
            Decimal value = lay + commission - back;

            if (value < 0)
            {
                value = Math.Round(100 - value, 2);
            }
            else if (value == 0)
            {
                value = 100;
            }
            else
            {
                value = Math.Round(100 - value, 2);
            }

            // Once value exceeds 100 the subtraction goes negative, and the result is held at 0.
            if (value < 0)
            {
                value = 0;
            }

            return value;
        }
        
        /// <summary>
        /// Copies the filter into a MatchedItemsRequest. When a response with items is present, it
        /// rates them, drops unpriced ones and sorts them before storing the snapshot.
        /// </summary>
        public void execute(FilterData filter)
        {
            // Returns before touching snap, so the previous snapshot, or null, stays in place.
            if (filter == null || filter.EventTypes.Count == 0)
            {
                return;
            }

            MatchedItemsRequest request = new MatchedItemsRequest();
            request.Exchanges = new List<string>();

            foreach (FilterDataItem fe in filter.Exchanges)
            {
                request.Exchanges.Add(fe.Name);
            }

            request.EventTypeIds = new List<long>();

            foreach (FilterDataItem ft in filter.EventTypes)
            {
                request.EventTypeIds.Add(ft.Id);
            }

            request.MarketTypes = new List<string>();

            foreach (FilterDataItem fm in filter.MarketTypes)
            {
                request.MarketTypes.Add(fm.Name);
            }

            // Needs at least one bookmaker with a non-empty name, or the indexing throws. Only the
            // first bookmaker is used, with its first letter upper-cased: "abc" becomes "Abc".
            String bm = filter.Bookmakers[0].Name;
            String bookie = char.ToUpperInvariant(bm[0]) + bm.Substring(1);

            request.Bookie = bookie;
            request.BackOddsFrom = filter.BackOddsFrom;
            request.BackOddsTo = filter.BackOddsTo;
            request.MinLiquidity = filter.MinLiquidity;

            WebClient client = new WebClient();
            client.Headers.Add(HttpRequestHeader.ContentType, "application/json");

            request.SerializeObject();

            MatchedItemsResponse response = null;
            MatchedItemsSnap newSnap = new MatchedItemsSnap();

            if (response != null)
            {
                // Each item is rated before the unpriced ones are removed, so the sort below sees
                // ratings on every item that remains.
                if (response.MatchedItems != null)
                {
                    foreach (MatchedItem item in response.MatchedItems)
                    {
                        item.Rating = getRating(item.Back, item.Lay, filter.Commission);
                    }

                    response.MatchedItems.RemoveAll(p => p.Lay <= 0);
                    // Negating CompareTo sorts by Rating from highest to lowest.
                    response.MatchedItems.Sort((a, b) => -1 * a.Rating.CompareTo(b.Rating));

                    newSnap.MatchedItems = response.MatchedItems;
                }
            }

            // The new snapshot is fully built before this single reference assignment replaces the
            // old one.
            snap = newSnap;
        }

        /// <summary>
        /// Builds the snapshot locally. processEvent first creates unpriced candidates from the
        /// hierarchy. They are then priced from BookmakerPrices.Prices, and any candidate left
        /// without a positive lay is dropped before the rest are sorted by rating.
        /// </summary>
        public void execute2(FilterData filter)
        {
            // Same guard as execute: a null filter or one with no event types leaves snap
            // unchanged.
            if (filter == null || filter.EventTypes.Count == 0)
            {
                return;
            }

            MatchedItemsSnap newSnap = new MatchedItemsSnap();
            newSnap.MatchedItems = new List<MatchedItem>();
            List<MatchedItem> items = new List<MatchedItem>();

            // Only event types whose id appears in filter.EventTypes are walked. Their whole event
            // trees go to processEvent.
            foreach(CH_EventType eventType in combinedHierarchy.EventTypes)
            {
                if (!filter.EventTypes.Exists(p => p.Id == eventType.EventTypeID))
                {
                    continue;
                }

                foreach(CH_Event chEvent in eventType.Events)
                {
                    processEvent(chEvent, filter, items);
                }
            }

            // Outer loop over the price sources. A candidate is only priced from the source whose
            // key name equals its Exchange, ignoring case.
            foreach(KeyValuePair<BetfairAPITask.ProductExchange, BookmakerPrices> item in BookmakerPrices.Prices)
            {
                // Every entry in items is created by processEvent as a MatchedItemImpl, so the
                // cast in this foreach holds.
                foreach (MatchedItemImpl mi in items)
                {
                    if (!mi.Exchange.Equals(item.Key.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }

                    foreach (MarketPrices mp in item.Value.MarketPrices)
                    {
                        // EventId and MarketId on the item are Double, so the comparison with the
                        // price feed's ids is numeric.
                        if (mp.EventID != mi.EventId || mp.MarketID != mi.MarketId)
                        {
                            continue;
                        }

                        foreach (RunnerPrices rp in mp.RunnerPrices)
                        {
                            // A runner with an empty price list is skipped. Scanning goes on
                            // with the runners listed after it.
                            if (rp.Prices.Count == 0)
                            {
                                continue;
                            }

                            // Checked after the empty-price skip, so an unpriced runner is passed
                            // over even when its id matches.
                            if (rp.RunnerID != mi.RunnerID)
                            {
                                continue;
                            }

                            // The best price is used as the lay price, and its available stake as
                            // the liquidity.
                            RunnerPrice rnp = rp.bestPrice();

                            Decimal lay = (Decimal)rnp.Price;
                            // getBookiePrice may pick at random, so back, and the rating from it,
                            // can change between runs for the same lay.
                            Decimal back = getBookiePrice(lay);
                            Decimal available = (Decimal)rnp.AvailableStake;
                            Decimal rating = getRating(back, lay, filter.Commission);

                            // Each failed check breaks out of this market's runner loop without
                            // setting Lay. The item keeps its default Lay of 0 and is removed
                            // below, unless another matching market entry priced it.
                            if (available < filter.MinLiquidity)
                            {
                                break;
                            }

                            if (filter.BackOddsFrom > back)
                            {
                                break;
                            }

                            if (filter.BackOddsTo < back)
                            {
                                break;
                            }

                            if (filter.MatchRatingFrom > rating)
                            {
                                break;
                            }

                            if (filter.MatchRatingTo < rating)
                            {
                                break;
                            }

                            // Only a runner that passes every check writes its values onto the
                            // item. A later match for the same item overwrites them.
                            mi.Lay = lay;
                            mi.Available = available;
                            // Needs filter.Bookmakers to have at least one entry once any runner
                            // passes. The label comes from that item's ToString.
                            mi.Bookmaker = filter.Bookmakers[0].ToString();
                            mi.Back = back;

                            mi.Rating = rating;
                        }
                    }
                }
            }

            // Removes candidates that never passed the checks, and any whose best price was not
            // positive.
            items.RemoveAll(p => p.Lay <= 0);
            // Highest rating first, the same ordering as execute.
            items.Sort((a, b) => -1 * a.Rating.CompareTo(b.Rating));

            newSnap.MatchedItems = items;

            snap = newSnap;
        }

        /// <summary>
        /// Adds candidates to items depth-first. It makes one MatchedItemImpl for each pairing of a
        /// filtered market, a filter exchange matching one of the market's identifiers, and a
        /// runner identifier from that same exchange. Prices are left for execute2 to fill.
        /// </summary>
        private void processEvent(CH_Event chEvent, FilterData filter, List<MatchedItem> items)
        {
            // Nested events are handled first, so their candidates come before those of the
            // parent's own markets.
            foreach (CH_Event ch2Event in chEvent.Events)
            {
                processEvent(ch2Event, filter, items);
            }

            foreach (CH_Market chMarket in chEvent.Markets)
            {
                // Market types are matched by exact, case-sensitive name against the filter's
                // MarketTypes names.
                if (!filter.MarketTypes.Exists(p => p.Name == chMarket.MarketType))
                {
                    continue;
                }

                foreach (CH_Market.MarketIdentifier marketIdentifier in chMarket.MarketIdentifiers)
                {
                    foreach (FilterDataItem exchange in filter.Exchanges)
                    {
                        // Filter exchange names are compared with the identifier's bookmaker
                        // ignoring case. If the filter lists the same exchange twice, each match
                        // adds its own candidates.
                        if (!exchange.Name.Equals(marketIdentifier.Bookmaker.ToString(), StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }

                        foreach (CH_Runner chRunner in chMarket.Runners)
                        {
                            foreach (CH_Runner.RunnerIdentifier runnerIdentifier in chRunner.RunnerIdentifiers)
                            {
                                // Keeps the runner id from the same exchange as the market id, so
                                // the three ids on the item belong to one exchange.
                                if (runnerIdentifier.Bookmaker != marketIdentifier.Bookmaker)
                                {
                                    continue;
                                }
                                
                                MatchedItemImpl matchedItem = new MatchedItemImpl();
                                matchedItem.Exchange = exchange.Name;
                                matchedItem.Date = chMarket.StartTime;
                                // Name comes from the event that directly owns the market, not
                                // from any parent event.
                                matchedItem.Name = chEvent.getName(locale);
                                matchedItem.Type = chMarket.getName(locale);
                                matchedItem.EventId = marketIdentifier.EventID;
                                matchedItem.MarketId = marketIdentifier.MarketID;
                                matchedItem.RunnerID = runnerIdentifier.RunnerID;
                                matchedItem.Selection = chRunner.getName(locale);

                                items.Add(matchedItem);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes CSV rows for one event and, first, for its nested events. Each row pairs a
        /// runner's ids on one exchange with the same runner's ids on ProductExchange.Betfair.
        /// </summary>
        private void combinedEvents(StreamWriter file, CH_EventType chEventType, CH_Event chEvent)
        {
            foreach (CH_Event ch2Event in chEvent.Events)
            {
                combinedEvents(file, chEventType, ch2Event);
            }

            foreach (CH_Market chMarket in chEvent.Markets)
            {
                // First Betfair identifier of the market, or null if the market has none.
                CH_Market.MarketIdentifier betfair = chMarket.MarketIdentifiers.Find(p => p.Bookmaker == BetfairAPITask.ProductExchange.Betfair.ToString());

                // A duplicated identifier for any of these four exchanges ends the whole call for
                // this event. Its remaining markets are skipped, while nested events were already
                // written above.
                if (chMarket.MarketIdentifiers.FindAll(p => p.Bookmaker == BetfairAPITask.ProductExchange.Betfair.ToString()).Count > 1)
                {
                    return;
                }

                if (chMarket.MarketIdentifiers.FindAll(p => p.Bookmaker == BetfairAPITask.ProductExchange.Smarkets.ToString()).Count > 1)
                {
                    return;
                }

                if (chMarket.MarketIdentifiers.FindAll(p => p.Bookmaker == BetfairAPITask.ProductExchange.Matchbook.ToString()).Count > 1)
                {
                    return;
                }

                if (chMarket.MarketIdentifiers.FindAll(p => p.Bookmaker == BetfairAPITask.ProductExchange.Betdaq.ToString()).Count > 1)
                {
                    return;
                }

                // Markets without a Betfair identifier produce no rows. When there is one, the
                // Betfair identifier is also paired with itself.
                if (betfair != null)
                {
                    foreach (CH_Market.MarketIdentifier marketIdentifier in chMarket.MarketIdentifiers)
                    {
                        foreach (CH_Runner chRunner in chMarket.Runners)
                        {
                            // Runners with no Betfair id are skipped, since every row needs the
                            // Betfair runner id as its last column.
                            CH_Runner.RunnerIdentifier betfirRunnerIdentifier = chRunner.RunnerIdentifiers.Find(p => p.Bookmaker == BetfairAPITask.ProductExchange.Betfair.ToString());

                            if (betfirRunnerIdentifier == null)
                            {
                                continue;
                            }

                            foreach (CH_Runner.RunnerIdentifier runnerIdentifier in chRunner.RunnerIdentifiers)
                            {
                                // Only runner identifiers from the same exchange as the current
                                // market identifier give a row.
                                if (marketIdentifier.Bookmaker != runnerIdentifier.Bookmaker)
                                {
                                    continue;
                                }

                                String ex = marketIdentifier.Bookmaker.ToString();
                                String ev = chEventType.EventTypeID.ToString();
                                String mt = chMarket.MarketType;
                                String date = chMarket.StartTime.ToString("yyyy-MM-dd HH:mm:ss");
                                String ev2 = marketIdentifier.EventID.ToString();
                                String mk2 = marketIdentifier.MarketID.ToString();
                                String ev1 = betfair.EventID.ToString();
                                String mk1 = betfair.MarketID.ToString();
                                String rn1 = betfirRunnerIdentifier.RunnerID.ToString();
                                String rn2 = runnerIdentifier.RunnerID.ToString();
                                String enm = chEvent.getName(locale);
                                String mnm = chMarket.getName(locale);
                                String rnm = chRunner.getName(locale);

                                // 13 columns in order: exchange, event type id, market type, start
                                // time, this exchange's event, market and runner ids, event,
                                // market and runner names, then the Betfair event, market and
                                // runner ids.
                                StringBuilder sb = new StringBuilder(ex);
                                sb.Append(",");
                                sb.Append(ev);
                                sb.Append(",");
                                sb.Append(mt);
                                sb.Append(",");
                                sb.Append(date);
                                sb.Append(",");
                                sb.Append(ev2);
                                sb.Append(",");
                                sb.Append(mk2);
                                sb.Append(",");
                                sb.Append(rn2);
                                sb.Append(",");
                                sb.Append(enm);
                                sb.Append(",");
                                sb.Append(mnm);
                                sb.Append(",");
                                sb.Append(rnm);
                                sb.Append(",");
                                sb.Append(ev1);
                                sb.Append(",");
                                sb.Append(mk1);
                                sb.Append(",");
                                sb.Append(rn1);

                                file.WriteLine(sb.ToString());
                            }
                        }
                    }
                }
            }
        }


    }

    /// <summary>
    /// One rated price pair. JsonProperty names map most properties to the JSON field names used by
    /// the response, and execute2 fills the same properties.
    /// </summary>
    public class MatchedItemImpl : MatchedItem
    {
        [JsonProperty(PropertyName = "dateTime", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(IsoDateTimeConverter))]
        public DateTime Date { get; set; }

        [JsonProperty(PropertyName = "eventDesc")]
        public String Name { get; set; }

        [JsonProperty(PropertyName = "runnerDesc", NullValueHandling = NullValueHandling.Ignore)]
        public String Selection { get; set; }

        [JsonProperty(PropertyName = "marketDesc", NullValueHandling = NullValueHandling.Ignore)]
        public String Type { get; set; }

        /// <summary>
        /// Rating has no JsonProperty, so it uses the serializer's default handling under its own
        /// name. The same applies to the three id properties below.
        /// </summary>
        public Decimal Rating { get; set; }

        [JsonProperty(PropertyName = "bookie", NullValueHandling = NullValueHandling.Ignore)]
        public String Bookmaker { get; set; }

        [JsonProperty(PropertyName = "backPrice", NullValueHandling = NullValueHandling.Ignore)]
        public Decimal Back { get; set; }

        [JsonProperty(PropertyName = "exchange", NullValueHandling = NullValueHandling.Ignore)]
        public String Exchange { get; set; }

        [JsonProperty(PropertyName = "layPrice", NullValueHandling = NullValueHandling.Ignore)]
        public Decimal Lay { get; set; }

        [JsonProperty(PropertyName = "available", NullValueHandling = NullValueHandling.Ignore)]
        public Decimal Available { get; set; }

        /// <summary>
        /// Set only by processEvent and used by execute2 to find matching prices. None of the three
        /// ids are set by the full constructor.
        /// </summary>
        public Double EventId { get; set; }
        public Double MarketId { get; set; }
        public Int64 RunnerID { get; set; }

        public MatchedItemImpl()
        {

        }

        /// <summary>
        /// Sets every display and price field but leaves EventId, MarketId and RunnerID at zero.
        /// </summary>
        public MatchedItemImpl(DateTime date, String name, String selection, String type, Decimal rating, String bookmaker,
            Decimal back, String exchange, Decimal lay, Decimal available)
        {
            this.Date = date;
            this.Name = name;
            this.Selection = selection;
            this.Type = type;
            this.Rating = rating;
            this.Bookmaker = bookmaker;
            this.Back = back;
            this.Exchange = exchange;
            this.Lay = lay;
            this.Available = available;
        }
    }

    /// <summary>
    /// Attached to MatchedItemsResponse.MatchedItems so that JSON items can be read as the concrete
    /// MatchedItemImpl type.
    /// </summary>
    public class MatchedItemConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            // Returns true for any type. It is only applied where the attribute names it, on
            // MatchedItems.
            return true;
        }

        public override Object ReadJson(JsonReader reader, Type objectType, Object existingValue, JsonSerializer serializer)
        {
            // Reads the array as MatchedItemImpl objects, then copies each into a List of
            // MatchedItem, the property's declared type.
            List<MatchedItemImpl> tempItems = serializer.Deserialize<List<MatchedItemImpl>>(reader);
            List<MatchedItem> items = new List<MatchedItem>();

            foreach (MatchedItemImpl mi in tempItems)
            {
                items.Add(mi);
            }

            return items;
        }

        /// <summary>
        /// Writes the value with the serializer's normal handling, without any conversion.
        /// </summary>
        public override void WriteJson(JsonWriter writer, Object value, JsonSerializer serializer)
        {
            serializer.Serialize(writer, value);
        }
    }

    /// <summary>
    /// Response shape: an optional list of matched items read through MatchedItemConverter, and an
    /// optional error code.
    /// </summary>
    public class MatchedItemsResponse
    {
        [JsonProperty(PropertyName = "matchedItems", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(MatchedItemConverter))]
        public List<MatchedItem> MatchedItems { get; set; }

        [JsonProperty(PropertyName = "errorCode", NullValueHandling = NullValueHandling.Ignore)]
        public String ErrorCode { get; set; }
    }

    /// <summary>
    /// Request shape built by execute from a FilterData. Each null property except EventTypeIds is
    /// left out of the JSON.
    /// </summary>
    public class MatchedItemsRequest
    {
        [JsonProperty(PropertyName = "exchanges", NullValueHandling = NullValueHandling.Ignore)]
        public List<String> Exchanges { get; set; }

        /// <summary>
        /// No NullValueHandling here, so under default settings a null list is written as null
        /// rather than omitted.
        /// </summary>
        [JsonProperty(PropertyName = "eventTypeIds")]
        public List<Int64> EventTypeIds { get; set; }

        [JsonProperty(PropertyName = "marketTypes", NullValueHandling = NullValueHandling.Ignore)]
        public List<String> MarketTypes { get; set; }

        [JsonProperty(PropertyName = "bookie", NullValueHandling = NullValueHandling.Ignore)]
        public String Bookie { get; set; }

        [JsonProperty(PropertyName = "backOddsFrom", NullValueHandling = NullValueHandling.Ignore)]
        public Nullable<Decimal> BackOddsFrom { get; set; }

        [JsonProperty(PropertyName = "backOddsTo", NullValueHandling = NullValueHandling.Ignore)]
        public Nullable<Decimal> BackOddsTo { get; set; }

        [JsonProperty(PropertyName = "minLiquidity", NullValueHandling = NullValueHandling.Ignore)]
        public Nullable<Decimal> MinLiquidity { get; set; }

        // Serializers
        public String SerializeObject()
        {
            // Uses default JsonConvert settings, so the JsonProperty attributes above set the
            // field names and null handling.
            return JsonConvert.SerializeObject(this);
        }
    }
}
