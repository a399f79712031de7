/*
 * Groups pending bets by market in view.MarketBetsList and forwards all work inside a group to one
 * shared MarketBetCommands instance. Each add method compares the bet's market key with every
 * existing group using CompareTo and hands the bet to each group that matches. If no group
 * matches, it builds a new MarketBets from the market, the view's LayoutManager and the view's
 * DisplayOptions, adds the bet to it, and appends the group. The clear methods drop closed and
 * empty groups or clear bets inside matching groups, and the post-off methods act only on groups
 * whose key equals the given market's.
 */
using System;
using System.Windows.Forms;

using BetfairAPI;

using FenleVio.CoreDataTypes;
using FenleVio.Controls.PendingBets.PendingBetsControlObjects;
using FenleVio.Controls.PendingBets.MarketBets;
using FenleVio.Controls.PendingBets.SuspendedMarket;
using FenleVio.Controls.PendingBets.StopEntry;
using FenleVio.Controls.PendingBets.TickOffset;
using FenleVio.Controls.PendingBets.TimedBets;

namespace FenleVio.Controls.PendingBets
{
    public class PendingBetsPanelCommands
    {
        /// <summary>
        /// Holds no per-view state here, so one instance serves every call and every view passed
        /// in.
        /// </summary>
        MarketBetCommands marketBetCommands = new MarketBetCommands();

        /// <summary>
        /// Adds up the count each group reports, so an empty MarketBetsList gives 0.
        /// </summary>
        public int BetCount(PendingBetsPanelView view)
        {
            int betCount = 0;

            foreach (MarketBets.MarketBets marketBets in view.MarketBetsList)
            {
                betCount += marketBetCommands.BetCount(marketBets);
            }

            return betCount;
        }


        #region public add methods
        /// <summary>
        /// A null selection, market or market key makes the call return without adding anything and
        /// without reporting it.
        /// </summary>
        public void addSuspendedMarketBet(PendingBetsPanelView view, double price, double amount, BetfairAPI.Betfair.Sports.Exchange.BetTypeEnum betType, bool useOptions, bool menuBet, bool isHedgedBet, Selection selection)
        {
            if (selection == null || selection.Market == null || selection.Market.MarketKey == null)
            {
                return;
            }

            bool found = false;

            // The loop does not stop at the first match, so every group whose key compares equal
            // receives its own new SuspendedMarketBet.
            foreach (MarketBets.MarketBets marketBets in view.MarketBetsList)
            {
                if (marketBets.MarketKey.CompareTo(selection.Market.MarketKey) == 0)
                {
                    found = true;

                    marketBetCommands.addSuspendedMarketBet(marketBets, new SuspendedMarketBet(price, amount, betType, useOptions, menuBet, isHedgedBet, selection));
                }
            }

            if (!found)
            {
                var suspendedMarketBet = new SuspendedMarketBet(price, amount, betType, useOptions, menuBet, isHedgedBet, selection);
                // The new group is built from the selection's market, so its key equals the one
                // just searched for and later calls find it.
                var marketBets = new MarketBets.MarketBets(selection.Market, view.LayoutManager, view.DisplayOptions);

                marketBetCommands.addSuspendedMarketBet(marketBets, suspendedMarketBet);

                view.MarketBetsList.Add(marketBets);
            }
        }

        /// <summary>
        /// The view argument is not read; qualifying bets go to the singleton
        /// MainInfoPanel.Instance.PendingBetsControl. A bet qualifies only if it has
        /// BetToolsOptions, its tick-offset option is active and ShowTickOffsetAsPending is set.
        /// </summary>
        public void OnBetsChanged(Market market, PendingBetsPanelView view)
        {
            if (market == null || market.MarketKey == null)
            {
                return;
            }

            foreach (Bet bet in market.UnmatchedBets)
            {
                if (bet.BetToolsOptions != null && bet.BetToolsOptions.TickOffsetOptions.Active.Value)
                {
                    if (bet.BetToolsOptions.ShowTickOffsetAsPending.Value)
                    {
                        MainInfoPanel.Instance.PendingBetsControl.addPendingTickOffset(bet);
                    }
                }
            }
        }

        public void addPendingTickOffset(PendingBetsPanelView view, FenleVio.CoreDataTypes.Bet bet)
        {
            if (bet == null || bet.Selection == null || bet.Selection.Market == null || bet.Selection.Market.MarketKey == null)
            {
                return;
            }

            bool found = false;

            foreach (MarketBets.MarketBets marketBets in view.MarketBetsList)
            {
                if (marketBets.MarketKey.CompareTo(bet.Selection.Market.MarketKey) == 0)
                {
                    found = true;

                    // The BetId check stops a bet that is reported again from being added twice to
                    // the same group.
                    if (!marketBetCommands.TickOffsetBetExists(marketBets, bet.BetId))
                    {
                        marketBetCommands.addPendingTickOffset(marketBets, new PendingTickOffsetBet(bet));
                    }
                }
            }

            if (!found)
            {
                var pendingTickOffsetBet = new PendingTickOffsetBet(bet);
                // The new group takes its market from the wrapper's Market and not from
                // bet.Selection.Market, which the guard above checked.
                var marketBets = new MarketBets.MarketBets(pendingTickOffsetBet.Market, view.LayoutManager, view.DisplayOptions);

                marketBetCommands.addPendingTickOffset(marketBets, pendingTickOffsetBet);

                view.MarketBetsList.Add(marketBets);
            }
        }

        /// <summary>
        /// Unlike the suspended and tick-offset paths, the caller's bet object itself is added to
        /// each matching group without being wrapped.
        /// </summary>
        public void AddTimedBet(PendingBetsPanelView view, TimedBets.TimedBet bet)
        {
            if (bet == null || bet.Selection == null || bet.Selection.Market == null || bet.Selection.Market.MarketKey == null)
            {
                return;
            }

            bool found = false;

            foreach (MarketBets.MarketBets marketBets in view.MarketBetsList)
            {
                if (marketBets.MarketKey.CompareTo(bet.Selection.Market.MarketKey) == 0)
                {
                    found = true;

                    marketBetCommands.addTimedBet(marketBets, bet);
                }
            }

            if (!found)
            {
                var marketBets = new MarketBets.MarketBets(bet.Selection.Market, view.LayoutManager, view.DisplayOptions);

                marketBetCommands.addTimedBet(marketBets, bet);

                view.MarketBetsList.Add(marketBets);
            }
        }

        /// <summary>
        /// Follows the same match-or-create pattern as AddTimedBet and hands the ConditionalBet
        /// over unchanged.
        /// </summary>
        public void AddConditionalBet(PendingBetsPanelView view, ConditionalBet bet)
        {
            if (bet == null || bet.Selection == null || bet.Selection.Market == null || bet.Selection.Market.MarketKey == null)
            {
                return;
            }

            bool found = false;

            foreach (MarketBets.MarketBets marketBets in view.MarketBetsList)
            {
                if (marketBets.MarketKey.CompareTo(bet.Selection.Market.MarketKey) == 0)
                {
                    found = true;

                    marketBetCommands.addConditionalBet(marketBets, bet);
                }
            }

            if (!found)
            {
                var marketBets = new MarketBets.MarketBets(bet.Selection.Market, view.LayoutManager, view.DisplayOptions);

                marketBetCommands.addConditionalBet(marketBets, bet);

                view.MarketBetsList.Add(marketBets);
            }
        }



        #endregion

        #region public clear methods

        /// <summary>
        /// Closed groups are removed first, then groups whose EmptyMarket is true, and only then
        /// are cancelled bets cleared inside the remaining groups. Because Empty is tested before
        /// that clearing, it sees each group as it was before this call removed its cancelled bets.
        /// </summary>
        public void ClearData(PendingBetsPanelView view)
        {
            view.MarketBetsList.RemoveAll(Closed);

            view.MarketBetsList.RemoveAll(Empty);

            foreach (var marketBets in view.MarketBetsList)
            {
                marketBetCommands.clearCancelledBets(marketBets);
            }
        }

        /// <summary>
        /// Clears the bets inside matching groups, but the groups stay in MarketBetsList.
        /// </summary>
        public void RemoveAllMarketBets(Market market, PendingBetsPanelView view)
        {
            foreach (var marketBets in view.MarketBetsList)
            {
                if (marketBets.MarketKey.CompareTo(market.MarketKey) == 0)
                {
                    marketBetCommands.clearAllBets(marketBets);
                }
            }
        }
        /// <summary>
        /// Like RemoveAllMarketBets, except that timed bets are kept by clearAllButTimedBets.
        /// </summary>
        public void RemoveAllButTimedMarketBets(Market market, PendingBetsPanelView view)
        {
            foreach (var marketBets in view.MarketBetsList)
            {
                if (marketBets.MarketKey.CompareTo(market.MarketKey) == 0)
                {
                    marketBetCommands.clearAllButTimedBets(marketBets);
                }
            }
        }


        public void RemoveAllBets(PendingBetsPanelView view)
        {
            foreach (var marketBets in view.MarketBetsList)
            {
                marketBetCommands.clearAllBets(marketBets);
            }
        }
        #endregion

        #region public POST OFF methods
        /// <summary>
        /// A null market matches no group, so nothing is estimated.
        /// </summary>
        public void EstimatePostOffBets(Market market, PendingBetsPanelView view)
        {
            foreach (var marketBets in view.MarketBetsList)
            {
                if (market != null && marketBets.MarketKey.CompareTo(market.MarketKey) == 0)
                {
                    marketBetCommands.EstimatePostOffBets(marketBets);
                }
            }
        }

        /// <summary>
        /// Returns the answer from the first matching group only. It returns false when market is
        /// null or no group has its key.
        /// </summary>
        public bool PostOffBetsPresent(Market market, PendingBetsPanelView view)
        {
            foreach (var marketBets in view.MarketBetsList)
            {
                if (market != null && marketBets.MarketKey.CompareTo(market.MarketKey) == 0)
                {
                    return marketBetCommands.PostOffBetsPresent(marketBets);
                }
            }
            return false;
        }
        #endregion

        #region private methods

        /// <summary>
        /// Predicate for RemoveAll in ClearData.
        /// </summary>
        private bool Empty(MarketBets.MarketBets marketBets)
        {
            return marketBets.EmptyMarket;
        }

        /// <summary>
        /// Predicate for RemoveAll in ClearData: it matches only a CLOSED status, so suspended or
        /// other markets keep their group.
        /// </summary>
        private bool Closed(MarketBets.MarketBets marketBets)
        {
            return marketBets.MarketStatus == MarketStatusEnum.CLOSED;
        }
        #endregion
    }
}
