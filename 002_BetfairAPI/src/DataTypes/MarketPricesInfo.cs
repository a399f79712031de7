using System;
using System.Collections.Generic;
using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.Betfair_Simulator;
using BetfairAPI.TaskBase;

namespace BetfairAPI.DataTypes
{
    /// <summary>
    /// A market's prices as the exchange's compressed price text gives them. Updated text (the
    /// best three levels a side, with the market's state) reads as
    /// "marketId~currency~status~delay~winners~info~discount~baseRate~refreshMs~removedRunners~bsp"
    /// then, per runner, ":selectionId~order~matched~lastPrice~handicap~reduction~vacant~farSP~nearSP~actualSP~|"
    /// with "price~amount~L~depth~" levels to back, "|", and "price~amount~B~depth~" levels to lay.
    /// Complete text (every level) reads as "marketId~delay~removedRunners" then, per runner,
    /// ":selectionId~order~matched~lastPrice~handicap~reduction~vacant~asianLineId~farSP~nearSP~actualSP~|"
    /// with "price~backAmount~layAmount~bspLayAmount~bspBackAmount~" levels.
    /// </summary>
    public class MarketPricesInfo
    {
        /// <summary>
        /// Updated: the best prices with the market's state; Complete: every price; Incomplete:
        /// both, the updated prices merged over the complete ones; None: no prices wanted.
        /// </summary>
        public enum UpdateTypeEnum { None, Updated, Complete, Incomplete }

        public readonly MarketKey MarketKey;
        public readonly UpdateTypeEnum UpdateType;
        public readonly DateTime Timestamp;
        public readonly bool crossMatching;
        public readonly List<SelectionPricesInfo> SelectionPrices = new List<SelectionPricesInfo>();
        public string CurrencyCode;
        public MarketStatusEnum MarketStatus = MarketStatusEnum.ACTIVE;
        public int InPlayDelay;
        public int NumberOfWinners = 1;
        public string MarketInfo;
        public long RefreshTimeInMilliseconds;
        public string RemovedRunnerInfo;

        public MarketPricesInfo(MarketKey marketKey, string compressedPrices, UpdateTypeEnum updateType, DateTime timestamp, bool crossMatching)
        {
            MarketKey = marketKey;
            UpdateType = updateType;
            Timestamp = timestamp;
            this.crossMatching = crossMatching;
            int runner = -1;
            string header = BetfairAPITask.NextField(compressedPrices, ':', ref runner);
            int field = -1;
            BetfairAPITask.NextField(header, '~', ref field);
            if (updateType == UpdateTypeEnum.Complete)
            {
                InPlayDelay = (int)BetfairAPITask.ConvertToDouble(BetfairAPITask.NextField(header, '~', ref field));
                RemovedRunnerInfo = BetfairAPITask.NextField(header, '~', ref field);
            }
            else
            {
                CurrencyCode = BetfairAPITask.NextField(header, '~', ref field);
                Enum.TryParse(BetfairAPITask.NextField(header, '~', ref field), true, out MarketStatus);
                InPlayDelay = (int)BetfairAPITask.ConvertToDouble(BetfairAPITask.NextField(header, '~', ref field));
                NumberOfWinners = (int)BetfairAPITask.ConvertToDouble(BetfairAPITask.NextField(header, '~', ref field));
                MarketInfo = BetfairAPITask.NextField(header, '~', ref field);
                BetfairAPITask.NextField(header, '~', ref field);
                BetfairAPITask.NextField(header, '~', ref field);
                RefreshTimeInMilliseconds = (long)BetfairAPITask.ConvertToDouble(BetfairAPITask.NextField(header, '~', ref field));
                RemovedRunnerInfo = BetfairAPITask.NextField(header, '~', ref field);
            }
            while (runner < compressedPrices.Length - 1)
            {
                SelectionPrices.Add(new SelectionPricesInfo(BetfairAPITask.NextField(compressedPrices, ':', ref runner), updateType));
            }
        }

        /// <summary>
        /// One runner's prices: Prices holds, by price, what can be backed and laid there.
        /// </summary>
        public class SelectionPricesInfo
        {
            public class OddsAvailablePriceInfo
            {
                public double Odds;
                /// <summary>What can be backed at this price (others' unmatched lay bets).</summary>
                public double BackAmountAvailable;
                /// <summary>What can be laid at this price (others' unmatched back bets).</summary>
                public double LayAmountAvailable;
                public double TotalBSPBackavailableamount;
                public double TotalBSPLayavailableamount;

                public OddsAvailablePriceInfo()
                {
                }

                public OddsAvailablePriceInfo(OddsAvailablePriceInfo other)
                {
                    Odds = other.Odds;
                    BackAmountAvailable = other.BackAmountAvailable;
                    LayAmountAvailable = other.LayAmountAvailable;
                    TotalBSPBackavailableamount = other.TotalBSPBackavailableamount;
                    TotalBSPLayavailableamount = other.TotalBSPLayavailableamount;
                }
            }

            /// <summary>A price and the amount that can be had at it.</summary>
            public class PriceAmount
            {
                public double Price;
                public double Amount;
            }

            public SelectionKey SelectionKey;
            public int OrderIndex;
            public double TotalAmountMatched;
            public double LastPriceMatched;
            public double ReductionFactor;
            public bool Vacant;
            public double FarSPPrice;
            public double NearSPPrice;
            public double ActualSPPrice;
            public readonly SortedList<double, OddsAvailablePriceInfo> Prices = new SortedList<double, OddsAvailablePriceInfo>();

            public SelectionPricesInfo()
            {
            }

            internal SelectionPricesInfo(string compressedRunner, UpdateTypeEnum updateType)
            {
                int part = -1;
                string fields = BetfairAPITask.NextField(compressedRunner, '|', ref part);
                int field = -1;
                long selectionId = (long)BetfairAPITask.ConvertToDouble(BetfairAPITask.NextField(fields, '~', ref field));
                OrderIndex = (int)BetfairAPITask.ConvertToDouble(BetfairAPITask.NextField(fields, '~', ref field));
                TotalAmountMatched = BetfairAPITask.ConvertToDouble(BetfairAPITask.NextField(fields, '~', ref field));
                LastPriceMatched = BetfairAPITask.ConvertToDouble(BetfairAPITask.NextField(fields, '~', ref field));
                double handicap = BetfairAPITask.ConvertToDouble(BetfairAPITask.NextField(fields, '~', ref field));
                ReductionFactor = BetfairAPITask.ConvertToDouble(BetfairAPITask.NextField(fields, '~', ref field));
                Vacant = BetfairAPITask.NextField(fields, '~', ref field).ToLowerInvariant() == "true";
                int asianLineId = updateType == UpdateTypeEnum.Complete ? (int)BetfairAPITask.ConvertToDouble(BetfairAPITask.NextField(fields, '~', ref field)) : 0;
                FarSPPrice = BetfairAPITask.ConvertToDouble(BetfairAPITask.NextField(fields, '~', ref field));
                NearSPPrice = BetfairAPITask.ConvertToDouble(BetfairAPITask.NextField(fields, '~', ref field));
                ActualSPPrice = BetfairAPITask.ConvertToDouble(BetfairAPITask.NextField(fields, '~', ref field));
                SelectionKey = new SelectionKey(selectionId, asianLineId, handicap);
                if (updateType == UpdateTypeEnum.Complete)
                {
                    string levels = BetfairAPITask.NextField(compressedRunner, '|', ref part);
                    for (int level = -1; level < levels.Length - 1;)
                    {
                        OddsAvailablePriceInfo price = Price(BetfairAPITask.ConvertToDouble(BetfairAPITask.NextField(levels, '~', ref level)));
                        price.BackAmountAvailable = BetfairAPITask.ConvertToDouble(BetfairAPITask.NextField(levels, '~', ref level));
                        price.LayAmountAvailable = BetfairAPITask.ConvertToDouble(BetfairAPITask.NextField(levels, '~', ref level));
                        price.TotalBSPLayavailableamount = BetfairAPITask.ConvertToDouble(BetfairAPITask.NextField(levels, '~', ref level));
                        price.TotalBSPBackavailableamount = BetfairAPITask.ConvertToDouble(BetfairAPITask.NextField(levels, '~', ref level));
                    }
                    return;
                }
                for (int side = 0; side < 2; side++)
                {
                    string levels = BetfairAPITask.NextField(compressedRunner, '|', ref part);
                    for (int level = -1; level < levels.Length - 1;)
                    {
                        OddsAvailablePriceInfo price = Price(BetfairAPITask.ConvertToDouble(BetfairAPITask.NextField(levels, '~', ref level)));
                        double amount = BetfairAPITask.ConvertToDouble(BetfairAPITask.NextField(levels, '~', ref level));
                        BetfairAPITask.NextField(levels, '~', ref level);
                        BetfairAPITask.NextField(levels, '~', ref level);
                        if (side == 0) price.BackAmountAvailable = amount; else price.LayAmountAvailable = amount;
                    }
                }
            }

            /// <summary>
            /// The updated prices merged over the complete ones: the complete levels stand beyond
            /// the range that the updated best levels cover on each side.
            /// </summary>
            public SelectionPricesInfo(SelectionPricesInfo updated, SelectionPricesInfo complete)
            {
                CopyFields(updated);
                List<OddsAvailablePriceInfo> back = updated.BestPricesToBack(3, false);
                List<OddsAvailablePriceInfo> lay = updated.BestPricesToLay(3, false);
                double backFrom = back.Count == 0 ? double.MaxValue : back[back.Count - 1].Odds;
                double layTo = lay.Count == 0 ? 0 : lay[lay.Count - 1].Odds;
                foreach (OddsAvailablePriceInfo level in complete.Prices.Values)
                {
                    OddsAvailablePriceInfo price = Price(level.Odds);
                    price.TotalBSPBackavailableamount = level.TotalBSPBackavailableamount;
                    price.TotalBSPLayavailableamount = level.TotalBSPLayavailableamount;
                    if (level.Odds < backFrom) price.BackAmountAvailable = level.BackAmountAvailable;
                    if (level.Odds > layTo) price.LayAmountAvailable = level.LayAmountAvailable;
                }
                foreach (OddsAvailablePriceInfo level in back) Price(level.Odds).BackAmountAvailable = level.BackAmountAvailable;
                foreach (OddsAvailablePriceInfo level in lay) Price(level.Odds).LayAmountAvailable = level.LayAmountAvailable;
            }

            /// <summary>
            /// The prices to show: a copy of the given ones, with, when cross matching is on in a
            /// single-winner market, the best price that the other runners' offers make possible
            /// on each side (rounded to the ladder against the bettor).
            /// </summary>
            public SelectionPricesInfo(SelectionPricesInfo basePrices, bool crossMatch, List<SelectionPricesInfo> marketPrices, OddsManager oddsManager, int numberOfWinners)
            {
                CopyFields(basePrices);
                foreach (OddsAvailablePriceInfo level in basePrices.Prices.Values)
                {
                    Prices.Add(level.Odds, new OddsAvailablePriceInfo(level));
                }
                if (!crossMatch || numberOfWinners != 1 || SelectionKey == null)
                {
                    return;
                }
                PriceAmount back = VirtualPrice(BetTypeEnum.L, SelectionKey, marketPrices);
                if (back != null)
                {
                    Price(oddsManager.PreviousIncrement(back.Price + 0.00001)).BackAmountAvailable += back.Amount;
                }
                PriceAmount lay = VirtualPrice(BetTypeEnum.B, SelectionKey, marketPrices);
                if (lay != null)
                {
                    Price(oddsManager.NextIncrement(lay.Price - 0.00001)).LayAmountAvailable += lay.Amount;
                }
            }

            private void CopyFields(SelectionPricesInfo other)
            {
                SelectionKey = other.SelectionKey;
                OrderIndex = other.OrderIndex;
                TotalAmountMatched = other.TotalAmountMatched;
                LastPriceMatched = other.LastPriceMatched;
                ReductionFactor = other.ReductionFactor;
                Vacant = other.Vacant;
                FarSPPrice = other.FarSPPrice;
                NearSPPrice = other.NearSPPrice;
                ActualSPPrice = other.ActualSPPrice;
            }

            private OddsAvailablePriceInfo Price(double odds)
            {
                OddsAvailablePriceInfo price;
                if (!Prices.TryGetValue(odds, out price))
                {
                    price = new OddsAvailablePriceInfo { Odds = odds };
                    Prices.Add(odds, price);
                }
                return price;
            }

            /// <summary>
            /// The best count prices to back, highest first; with fill, empty levels make up the
            /// count.
            /// </summary>
            public List<OddsAvailablePriceInfo> BestPricesToBack(int count, bool fill)
            {
                List<OddsAvailablePriceInfo> best = new List<OddsAvailablePriceInfo>();
                for (int i = Prices.Count - 1; i >= 0 && best.Count < count; i--)
                {
                    if (Prices.Values[i].BackAmountAvailable > 0) best.Add(Prices.Values[i]);
                }
                while (fill && best.Count < count) best.Add(new OddsAvailablePriceInfo());
                return best;
            }

            /// <summary>The best count prices to lay, lowest first; as BestPricesToBack.</summary>
            public List<OddsAvailablePriceInfo> BestPricesToLay(int count, bool fill)
            {
                List<OddsAvailablePriceInfo> best = new List<OddsAvailablePriceInfo>();
                for (int i = 0; i < Prices.Count && best.Count < count; i++)
                {
                    if (Prices.Values[i].LayAmountAvailable > 0) best.Add(Prices.Values[i]);
                }
                while (fill && best.Count < count) best.Add(new OddsAvailablePriceInfo());
                return best;
            }

            /// <summary>
            /// The unmatched money ahead of a new bet at this price: the back bets waiting there
            /// for a back bet, the lay bets for a lay bet.
            /// </summary>
            public double GetStake(double price, BetTypeEnum betType, UpdateTypeEnum updateType)
            {
                OddsAvailablePriceInfo level;
                if (!Prices.TryGetValue(price, out level)) return 0;
                return betType == BetTypeEnum.B ? level.LayAmountAvailable : level.BackAmountAvailable;
            }

            /// <summary>True when a bet at this price is matched at once by the offers on the other side.</summary>
            public bool WillMatch(double price, BetTypeEnum betType)
            {
                List<OddsAvailablePriceInfo> best = betType == BetTypeEnum.B ? BestPricesToBack(1, false) : BestPricesToLay(1, false);
                return best.Count > 0 && (betType == BetTypeEnum.B ? best[0].Odds >= price : best[0].Odds <= price);
            }

            /// <summary>Matches a simulated bet in full once the prices reach it.</summary>
            internal void ProcessSimulationBet(BetfairBet bet, UpdateTypeEnum updateType, bool firstUpdate)
            {
                if (bet.RemainingSize > 0 && WillMatch(bet.Price, bet.BetType))
                {
                    bet.FullyMatch(bet.Price);
                }
            }

            /// <summary>
            /// Each other runner's best price on the given side (lay: its unmatched back bets;
            /// back: its unmatched lay bets), with the amount there.
            /// </summary>
            public static List<PriceAmount> GetBestPricesForCrossMatch(BetTypeEnum betType, SelectionKey selectionKey, List<SelectionPricesInfo> marketPrices)
            {
                List<PriceAmount> prices = new List<PriceAmount>();
                foreach (SelectionPricesInfo other in marketPrices)
                {
                    if (other.SelectionKey == null || other.SelectionKey.CompareTo(selectionKey) == 0) continue;
                    List<OddsAvailablePriceInfo> best = betType == BetTypeEnum.L ? other.BestPricesToLay(1, true) : other.BestPricesToBack(1, true);
                    prices.Add(new PriceAmount { Price = best[0].Odds, Amount = betType == BetTypeEnum.L ? best[0].LayAmountAvailable : best[0].BackAmountAvailable });
                }
                return prices;
            }

            /// <summary>
            /// Each other runner's worst price on the given side that is needed to pay out the
            /// given amount, walking its levels from the best, with the stake that pays it.
            /// </summary>
            public static List<PriceAmount> GetBestAvailablePricesForCrossMatch(BetTypeEnum betType, SelectionKey selectionKey, List<SelectionPricesInfo> marketPrices, double payout, double price)
            {
                List<PriceAmount> prices = new List<PriceAmount>();
                foreach (SelectionPricesInfo other in marketPrices)
                {
                    if (other.SelectionKey == null || other.SelectionKey.CompareTo(selectionKey) == 0) continue;
                    double covered = 0;
                    PriceAmount needed = new PriceAmount();
                    foreach (OddsAvailablePriceInfo level in betType == BetTypeEnum.L ? other.BestPricesToLay(other.Prices.Count, false) : other.BestPricesToBack(other.Prices.Count, false))
                    {
                        covered += (betType == BetTypeEnum.L ? level.LayAmountAvailable : level.BackAmountAvailable) * level.Odds;
                        needed.Price = level.Odds;
                        if (covered >= payout) break;
                    }
                    needed.Amount = needed.Price == 0 ? 0 : Math.Min(covered, payout) / needed.Price;
                    prices.Add(needed);
                }
                return prices;
            }

            /// <summary>
            /// The fair price that the other runners' best offers on the given side make for this
            /// runner, 1 / (1 - sum of 1 / price), and the most it can take; null when any runner
            /// has no offer or the book is over 100%.
            /// </summary>
            private static PriceAmount VirtualPrice(BetTypeEnum betType, SelectionKey selectionKey, List<SelectionPricesInfo> marketPrices)
            {
                List<PriceAmount> others = GetBestPricesForCrossMatch(betType, selectionKey, marketPrices);
                double probability = 0;
                foreach (PriceAmount other in others)
                {
                    if (other.Price <= 1) return null;
                    probability += 1 / other.Price;
                }
                if (others.Count == 0 || probability >= 1) return null;
                PriceAmount result = new PriceAmount { Price = 1 / (1 - probability), Amount = double.MaxValue };
                foreach (PriceAmount other in others)
                {
                    result.Amount = Math.Min(result.Amount, Math.Round(other.Amount * other.Price / result.Price, 2));
                }
                return result;
            }
        }
    }
}
