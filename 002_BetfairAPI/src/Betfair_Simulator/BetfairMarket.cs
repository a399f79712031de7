/*
 * Simulates one exchange market: it wraps a market description, keeps the latest prices for each
 * selection, the bets placed on the market and the runners already removed. ProcessPrices,
 * ProcessTradedVolume and ProcessRemovedRunner take feed updates, store them, and pass each one on
 * to the affected bets. PlaceBet checks the extra exposure of a new bet against the exchange
 * balance, waits out the simulated delay, checks again, and only then builds the BetfairBet.
 * MarketBets is locked in AddBet(BetfairBet) and in the display methods, while AddBet(PlaceBets)
 * locks the exchange-wide BetfairExchange.Lock instead.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace BetfairAPI.Betfair_Simulator
{
    internal class BetfairMarket
    {
        public readonly Betfair.Sports.Exchange.Market Market;
        public readonly BetfairExchange BetfairExchange;

        /// <summary>
        /// Set by ProcessTradedVolume and reset to null by CloseMarket.
        /// </summary>
        private DataTypes.MarketTradedVolumeInfo marketTradedVolumeInfo;
        public Betfair.Sports.Global.MarketTypeEnum MarketType
        {
            get { return Market.marketType; }
        }
        public Betfair.Sports.Global.MarketTypeVariantEnum MarketTypeVariant
        {
            get { return Market.marketTypeVariant; }
        }
        public string Unit
        {
            get { return Market.unit; }
        }
        public int NumberOfWinners
        {
            get { return Market.numberOfWinners; }
        }
        public string Name
        {
            get { return Market.name; }
        }
        public double? MinUnitValue
        {
            get { return Market.minUnitValue; }
        }
        public double? MaxUnitValue
        {
            get { return Market.maxUnitValue; }
        }
        public float MarketBaseRate
        {
            get { return Market.marketBaseRate; }
        }
        public bool DiscountAllowed
        {
            get { return Market.discountAllowed; }
        }

        public DataTypes.MarketTradedVolumeInfo MarketTradedVolumeInfo
        {
            get { return marketTradedVolumeInfo; }
        }

        MarketStatusEnum marketStatus;
        public MarketStatusEnum MarketStatus
        {
            get { return marketStatus; }
        }
        /// <summary>
        /// Makes sure TurnInPlay runs at most once for this market.
        /// </summary>
        bool TurnedInPlay;

        /// <summary>
        /// Keyed by BetId, so every loop over Values visits bets in ascending id order.
        /// </summary>
        readonly SortedList<long, BetfairBet> MarketBets = new SortedList<long, BetfairBet>();
        /// <summary>
        /// In-play delay in seconds, 0 until the feed reports a positive value; callers multiply it
        /// by 1000 to get milliseconds.
        /// </summary>
        readonly EnhancedType<int> inPlayDelay = new EnhancedType<int>(0);
        public int InPlayDelay
        {
            get { return inPlayDelay.Value; }
        }

        /// <summary>
        /// Keys come from the market's runners; each value is the latest price snapshot and stays
        /// null until the first price update for that key.
        /// </summary>
        public readonly SortedList<DataTypes.SelectionKey, DataTypes.MarketPricesInfo.SelectionPricesInfo> Selections = new SortedList<DataTypes.SelectionKey, DataTypes.MarketPricesInfo.SelectionPricesInfo>();
        /// <summary>
        /// Runners already voided or reduced, kept so a runner named again in a later feed string
        /// is not processed twice.
        /// </summary>
        public readonly List<DataTypes.RemovedRunner> RemovedRunners = new List<DataTypes.RemovedRunner>();
        public readonly BetfairMarketExposureCalculator BetfairMarketExposureCalculator;

        public BetfairMarket(BetfairExchange exchange, Betfair.Sports.Exchange.Market market)
        {
            this.BetfairExchange = exchange;
            Market = market;

            // Every runner starts with null prices; two runners with equal keys would make
            // SortedList.Add throw.
            foreach (Betfair.Sports.Exchange.Runner runner in market.runners)
                Selections.Add(new DataTypes.SelectionKey(runner.selectionId, runner.asianLineId, runner.handicap, runner.name), null);

            BetfairMarketExposureCalculator = BetfairMarketExposureCalculator.NewPLDisplayInfo(this);
        }

        public BetfairBet AddBet(Betfair.Sports.Exchange.PlaceBets Bet)
        {
            // The sleep runs before the lock is taken, so other threads are not blocked while it
            // waits. A delay of 0 gives 70 ms and a delay of 5 gives 5000 ms.
            Thread.Sleep(InPlayDelay == 0 ? 70 : InPlayDelay * 1000);
            lock (BetfairExchange.Lock)
            {
                DataTypes.SelectionKey selection_key = null;
                // Matches on selection id and asian line only, ignoring handicap and name; if
                // several keys match, the last one in sort order is kept.
                foreach (DataTypes.SelectionKey sk in Selections.Keys)
                {
                    if (sk.SelectionId == Bet.selectionId && sk.AsianLineId == Bet.asianLineId)
                    {
                        selection_key = sk;
                    }
                }

                // The prices passed in are null when no key matched or no price has arrived yet
                // for that key.
                return new BetfairBet(Bet, this,
                    Selections.Keys,
                    selection_key != null && Selections.ContainsKey(selection_key) ? Selections[selection_key] : null);
            }
        }

        public Betfair.Sports.Exchange.PlaceBetsResult PlaceBet(Betfair.Sports.Exchange.PlaceBets PlaceBet)
        {
            Betfair.Sports.Exchange.PlaceBetsResult place_bet_result = new Betfair.Sports.Exchange.PlaceBetsResult();
            // The result starts out as a failure, so every early return reports exposure or
            // balance exceeded unless it is overwritten on success.
            place_bet_result.resultCode = Betfair.Sports.Exchange.PlaceBetsResultEnum.EXPOSURE_OR_AVAILABLE_BALANCE_EXCEEDED;
            place_bet_result.success = false;

            // The selection and its prices are looked up through the exchange's market table by
            // the bet's marketId.
            DataTypes.SelectionKey selection_key = new DataTypes.SelectionKey(PlaceBet.selectionId, PlaceBet.asianLineId, BetfairExchange.Markets[PlaceBet.marketId].Selections.Keys);
            bool willMatch = BetfairExchange.Markets[PlaceBet.marketId].WillMatch(selection_key, PlaceBet.price, PlaceBet.betType);
            var bet_line = new BetfairMarketExposureCalculator.PlaceBetLine(PlaceBet, selection_key, willMatch);
            // Both values are rounded to 2 decimals before they are compared: an exposure of
            // 10.004 becomes 10.00, which against a balance of 10.00 is not greater and passes.
            double exposure_before = Math.Round(BetfairExchange.Markets[PlaceBet.marketId].BetfairMarketExposureCalculator.AdditionalExposure(bet_line), 2);
            double current_balance = Math.Round(BetfairExchange.Balance, 2);
            if (exposure_before > current_balance)
            {
                place_bet_result.ngResultCode = "EXPOSURE_OR_AVAILABLE_BALANCE_EXCEEDED";
                return place_bet_result;
            }

            // Prices and balance can change during the delay, so willMatch and the exposure are
            // worked out again afterwards. A failure on this second check returns without setting
            // ngResultCode.
            BetfairExchange.Delay(InPlayDelay == 0 ? 70 : InPlayDelay * 1000);
            willMatch = BetfairExchange.Markets[PlaceBet.marketId].WillMatch(selection_key, PlaceBet.price, PlaceBet.betType);
            bet_line = new BetfairMarketExposureCalculator.PlaceBetLine(PlaceBet, selection_key, willMatch);
            double exposure_after = Math.Round(BetfairExchange.Markets[PlaceBet.marketId].BetfairMarketExposureCalculator.AdditionalExposure(bet_line), 2);
            current_balance = Math.Round(BetfairExchange.Balance, 2);
            if (exposure_after > current_balance)
            {
                return place_bet_result;
            }

            BetfairBet b = new BetfairBet(PlaceBet, this,
                Selections.Keys,
                Selections.ContainsKey(selection_key) ? Selections[selection_key] : null);
            place_bet_result.betId = b.BetId;
            place_bet_result.averagePriceMatched = b.AveragePriceMatched;
            place_bet_result.resultCode = Betfair.Sports.Exchange.PlaceBetsResultEnum.OK;
            place_bet_result.sizeMatched = b.SizeMatched;
            place_bet_result.success = true;

            return place_bet_result;
        }

        /// <summary>
        /// Adding a bet whose BetId is already present makes SortedList.Add throw before the
        /// exchange is told about it.
        /// </summary>
        public void AddBet(BetfairBet Bet)
        {
            lock (MarketBets)
            {
                MarketBets.Add(Bet.BetId, Bet);
                BetfairExchange.AddBet(Bet);
            }
        }

        /// <summary>
        /// Only bets flagged isMUBet contribute, and they are added in ascending BetId order.
        /// </summary>
        public List<Betfair.Sports.Exchange.MUBet> GetMUBets()
        {
            List<Betfair.Sports.Exchange.MUBet> mu_bets = new List<Betfair.Sports.Exchange.MUBet>();

            foreach (BetfairBet bet in MarketBets.Values)
            {
                if (bet.isMUBet)
                {
                    mu_bets.AddRange(bet.MUBets);
                }
            }

            return mu_bets;
        }

        void TurnInPlay()
        {
            TurnedInPlay = true;

            foreach (BetfairBet bet in MarketBets.Values)
                bet.TurnInPlay();
        }

        /// <summary>
        /// Clearing the traded volume here is kept in place, because ProcessTradedVolume ignores
        /// updates once the status is CLOSED.
        /// </summary>
        public void CloseMarket()
        {
            marketStatus = MarketStatusEnum.CLOSED;
            marketTradedVolumeInfo = null;

            foreach (BetfairBet bet in MarketBets.Values)
                bet.CloseMarket();
        }

        public void ProcessPrices(DataTypes.MarketPricesInfo.SelectionPricesInfo SelectionPricesInfo, DataTypes.MarketKey MarketKey,
            DataTypes.MarketPricesInfo.UpdateTypeEnum UpdateType, MarketStatusEnum MarketStatus, int InPlayDelay, string RemovedRunnersString)
        {
            // The check is on the incoming status, so a CLOSED update returns before it is stored
            // and leaves the marketStatus field unchanged.
            if (MarketStatus == MarketStatusEnum.CLOSED || SelectionPricesInfo.SelectionKey == null)
                return;

            try
            {
                // Keys this market does not know are ignored; a failure is logged and processing
                // goes on to the bets.
                if (Selections.ContainsKey(SelectionPricesInfo.SelectionKey))
                {
                    Selections[SelectionPricesInfo.SelectionKey] = SelectionPricesInfo;
                }
            }
            catch (Exception ex)
            {
                ErrorManager.LogException(this, "ProcessPrices()", ex);
            }

            marketStatus = MarketStatus;

            foreach (BetfairBet bet in MarketBets.Values)
            {
                // CompareTo equal to 0 selects only the bets on the updated selection.
                if (bet.SelectionKey.CompareTo(SelectionPricesInfo.SelectionKey) == 0)
                {
                    bet.ProcessPrices(SelectionPricesInfo, MarketKey, UpdateType, MarketStatus);
                }
            }

            // Queue positions of all bets that are not fully matched are recalculated after every
            // price update.
            RecalcQueue();

            // Only a positive delay that differs from the stored one counts. Stored 0 and feed 5
            // turns the market in play and stores 5; a later feed 0 is ignored and the delay stays
            // 5.
            if (InPlayDelay > 0 && InPlayDelay != inPlayDelay.Value)
            {
                if (!TurnedInPlay)
                {
                    TurnInPlay();
                }

                inPlayDelay.Value = InPlayDelay;
            }

            // Names already in RemovedRunners are dropped from the parsed list, so each runner is
            // voided or reduced only once, and the remaining ones are then recorded.
            if (RemovedRunnersString != "" && RemovedRunnersString != null)
            {
                lock (RemovedRunners)
                {
                    List<DataTypes.RemovedRunner> removed_runners_list = DataTypes.RemovedRunner.RemovedRunnerList(RemovedRunnersString);
                    foreach (DataTypes.RemovedRunner rr in removed_runners_list.ToArray())
                    {
                        foreach (DataTypes.RemovedRunner rr1 in RemovedRunners.ToArray())
                        {
                            if (rr.RunnerName == rr1.RunnerName)
                            {
                                removed_runners_list.Remove(rr);
                            }
                        }
                    }

                    foreach (DataTypes.RemovedRunner rr2 in removed_runners_list.ToArray())
                    {
                        ProcessRemovedRunner(rr2);
                        RemovedRunners.Add(rr2);
                    }
                }
            }
        }

        /// <summary>
        /// Finds the runner by name, keeping the last match. Bets on that runner are voided and
        /// every other bet gets the reduction factor; if no name matches, nothing changes.
        /// </summary>
        public void ProcessRemovedRunner(DataTypes.RemovedRunner RemovedRunner)
        {
            DataTypes.SelectionKey selkey = null;
            foreach (DataTypes.SelectionKey sk in Selections.Keys)
            {
                if (RemovedRunner.RunnerName == sk.Name)
                {
                    selkey = sk;
                }
            }

            if (selkey != null)
            {
                foreach (BetfairBet bet in MarketBets.Values)
                {
                    if (bet.SelectionKey.CompareTo(selkey) == 0)
                    {
                        bet.VoidBet();
                    }
                    else
                    {
                        bet.ApplyReductionFactor(RemovedRunner.ReductionFactor);
                    }
                }
            }
        }

        public void ProcessTradedVolume(DataTypes.MarketTradedVolumeInfo MarketTradedVolumeInfo)
        {
            // The guard reads the stored status, which ProcessPrices and CloseMarket set.
            if (MarketStatus == MarketStatusEnum.CLOSED)
                return;

            marketTradedVolumeInfo = MarketTradedVolumeInfo;

            foreach (BetfairBet bet in MarketBets.Values)
            {
                bet.ProcessMarketTradedVolume();
            }
        }

        /// <summary>
        /// Sums the RemainingSize of bets with exactly the same price and a smaller BetId, i.e.
        /// those queued ahead. Bets 3 (2.0, remaining 10) and 5 (2.0, remaining 4) queried with
        /// (2.0, 6) give 14.
        /// </summary>
        public double UnmatchedAtPrice(double Price, long BetID)
        {
            double unmatched = 0;

            foreach (BetfairBet bet in MarketBets.Values)
            {
                if (bet.Price == Price && bet.BetId < BetID)
                {
                    unmatched += bet.RemainingSize;
                }
            }

            return unmatched;
        }

        public void RecalcQueue()
        {
            foreach (BetfairBet bet in MarketBets.Values)
            {
                if (bet.RemainingSize > 0)
                {
                    bet.RecalcQueue();
                }
            }
        }

        /// <summary>
        /// Every bet is asked, without stopping at the first one; the result is true if any bet
        /// reports a cancellation.
        /// </summary>
        public bool CancelSoccerUnmatchedBets()
        {
            bool cancelled = false;

            foreach (BetfairBet bet in MarketBets.Values)
            {
                if (bet.CancelSoccerUnmatchedBets())
                {
                    cancelled = true;
                }
            }

            return cancelled;
        }
        /// <summary>
        /// Appends to the caller's list while holding the MarketBets lock, so a concurrent
        /// AddBet(BetfairBet) waits.
        /// </summary>
        public void GetMatchedBetDisplayItems(List<BetfairMarketExposureCalculator.ExistingBetLine> bet_lines)
        {
            lock (MarketBets)
            {
                foreach (BetfairBet bet in MarketBets.Values)
                {
                    bet.GetMatchedBetDisplayItem(bet_lines);
                }
            }
        }

        public void GetUnmatchedBetDisplayItems(List<BetfairMarketExposureCalculator.ExistingBetLine> bet_lines)
        {
            lock (MarketBets)
            {
                foreach (BetfairBet bet in MarketBets.Values)
                {
                    bet.GetUnmatchedBetDisplayItem(bet_lines);
                }
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown key and NullReferenceException while the key
        /// has no prices yet.
        /// </summary>
        public bool WillMatch(DataTypes.SelectionKey SelectionKey, double Price, Betfair.Sports.Exchange.BetTypeEnum BetType)
        {
            return Selections[SelectionKey].WillMatch(Price, BetType);
        }

    }
}
