/*
 * Shows one row per displayed runner of a market, works out stakes and profits for several
 * multi-bet methods, and then places the bets now, on a condition, or at a set time. Setting
 * Market binds the rows to the market's displayed selections through DoLayout and then
 * recalculates them through OnMarketDataUpdated. Static market, palette and display events reach
 * this panel for every market, so each handler first checks that the event is for the current
 * market. OnMarketDataUpdated and placeBets hold one static lock shared by every panel, so price
 * recalculation and bet placement never run at the same time. The row list is a pool that only
 * grows; rows that are not needed stay unbound and are left out of the panel.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;
using FenleVio.Controls.PendingBets;
using FenleVio.Controls.PendingBets.StopEntry;
using FenleVio.Controls.PendingBets.TimedBets;
using FenleVio.Forms;
using FenleVio.Options;
using BetfairAPI.TaskBase;
using BetfairAPI.Betdaq.Proxy.Tasks;
using BetfairAPI.Betfair.Sports.Exchange;
using Market = FenleVio.CoreDataTypes.Market;

#endregion

namespace FenleVio.Controls.Dutching
{
    /// <summary>
    /// Provides the menu, the menu-change event and the help topic through ParentMenu,
    /// ContextMenuChange and HelpFile.
    /// </summary>
    public class DutchingPanel : Panel, IHelpFile, IContextMenuStrip
    {
        #region Enums

        #region MultiBetTypeEnum enum

        /// <summary>
        /// OnMarketDataUpdated computes stakes only for the first four values; under either
        /// STOP_ENTRY value the rows keep whatever stake and profit they last had.
        /// PlaceConditionalBet reads STOP_ENTRY_LIABILITY to choose between a row's Stake and its
        /// Profit.
        /// </summary>
        public enum MultiBetTypeEnum : int

        {
            DUTCHING,
            DUTCHING_LIABILITY,
            MULTI_STAKE,
            MULTI_LIABILITY,
            STOP_ENTRY,
            STOP_ENTRY_LIABILITY
        };

        #endregion MultiBetTypeEnum enum

        #endregion

        #region Fields

        /// <summary>
        /// Static, so every DutchingPanel instance shares this one lock. The silk, layout and
        /// colour handlers do not take it.
        /// </summary>
        private static readonly object Lock = new object();

        #region MultiBetMenu

        /// <summary>
        /// The tick offset and fill-or-kill submenus edit the floating dutching options that
        /// placeBetNow and createBetToolsOptions later read.
        /// </summary>
        public class MultiBetMenu : FenleVioContextMenuStrip<FloatingDutchingForm.FloatingDutchingOptions>
        {
            public MultiBetMenu() : base(ApplicationOptionsManager.FloatingDutchingOptions)
            {
                Items.Add(
                    new EnhancedTypeEnumSubMenu<BetToolsOptionsEnum>(
                        ApplicationOptionsManager.FloatingDutchingOptions.TickOffsetOptions,
                        TranslationManager.Translate("MultiBet", "Tick Offset"), "MultiBet"));
                Items.Add(
                    new EnhancedTypeEnumSubMenu<BetToolsOptionsEnum>(
                        ApplicationOptionsManager.FloatingDutchingOptions.FillKillOptions,
                        TranslationManager.Translate("MultiBet", "Fill or Kill"), "MultiBet"));
                // The exchange flag is read only here in the constructor, so the item list is
                // fixed when the menu is built.
                if (BetfairAPITask.BetdaqFlag.Value != BetfairAPITask.ProductExchange.Matchbook)
                {
                    Items.Add(
                        new EnhancedTypeBoolMenuItem(
                            ApplicationOptionsManager.FloatingDutchingOptions.UseLTP,
                            TranslationManager.Translate("MultiBet", "Use LTP")));
                }
            }
        }

        #endregion

        /// <summary>
        /// Each panel creates its own menu, and ParentMenu returns it.
        /// </summary>
        public MultiBetMenu menu = new MultiBetMenu();

        /// <summary>
        /// Added first in the constructor, so it always sits at Controls[0]; DoLayout keeps index 0
        /// and removes everything after it.
        /// </summary>
        private DutchStakingMethodControl dutchStakingMethodControl;
        /// <summary>
        /// Pool of rows: it grows to the largest selection count seen and never shrinks. Rows past
        /// the current count have a null Selection and are not in Controls.
        /// </summary>
        private List<DutchingControl> dutchingControls;
        /// <summary>
        /// Null until the Market setter runs; most handlers return early while it is null.
        /// </summary>
        private Market market;

        #endregion

        #region Constructor

        public DutchingPanel()
        {
            DoubleBuffered = true;
            // Must be added before any row so that DoLayout's "remove from index 1" loop never
            // removes it.
            dutchStakingMethodControl = new DutchStakingMethodControl(this);
            Controls.Add(dutchStakingMethodControl);
            Width = 770;
            PerformLayout();

            dutchingControls = new List<DutchingControl>();

            // These are static events, so this panel's handlers fire for every market and filter
            // on the current one themselves.
            Market.PricesChanged.EventHandlers += OnMarketDataUpdated;
            Market.AfterRunnerRemoved.EventHandlers += OnRunnersChanged;
            Market.SilksRetrieved.EventHandlers += OnMarketGotSilks;
            Palette.PaletteChanged.EventHandlers += SetColours;
            SelectionDisplayManager.DisplayChanged.EventHandlers += OnDisplayChange;
            AutoScroll = true;
        }

        #endregion

        #region Properties

        public ContextMenuStrip ParentMenu
        {
            get
            {
                return menu;
            }
        }

        public readonly VoidEvent contextMenuChange = new VoidEvent();
        public VoidEvent ContextMenuChange
        {
            get
            {
                return contextMenuChange;
            }
        }

        public string HelpFile
        {
            get
            {
                return "Multi Bet Tool";
            }
        }

        public DutchStakingMethodControl DutchStakingMethodControl
        {
            get
            {
                return dutchStakingMethodControl;
            }
        }

        /// <summary>
        /// Layout runs before the recalculation so the rows are bound to the new market's
        /// selections when OnMarketDataUpdated reads them.
        /// </summary>
        public Market Market
        {
            get
            {
                return market;
            }
            set
            {
                market = value;
                DoLayout();
                OnMarketDataUpdated(market);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The parameter named Market hides the property; the code compares it with the field by
        /// MarketKey. The first pass pushes the new data into each activated row, totals the
        /// selected rows and colours them. A mode-specific method then writes Stake and Profit.
        /// Example: two selected rows at Percentage 50 and 25 give totalPercent 75, minimumPercent
        /// 25 and totalOdds 100/75 ≈ 1.333.
        /// </summary>
        public virtual void OnMarketDataUpdated(Market Market)
        {
            lock (Lock)
            {
                try
                {
                    // Matches by key, unlike OnMarketGotSilks and OnRunnersChanged, which compare
                    // references.
                    if ((Market == null) || (market == null) || (Market.MarketKey.CompareTo(market.MarketKey) != 0) || (dutchingControls == null))
                    {
                        return;
                    }

                    // totalStake here is used only by the MULTI_LIABILITY branch; the other modes
                    // compute their own totals.
                    double totalStake = 0.0;
                    double totalPercent = 0.0;
                    // Starts at 100 so that the first selected row below 100 replaces it. When
                    // nothing is selected it stays at 100 but goes unused, because the mode
                    // methods are skipped.
                    double minimumPercent = 100.0;
                    double totalOdds = 0.0;
                    bool atLeastOneSelected = false;
                    List<DutchingControl> selectedActiveControls = dutchingControls.FindAll(activatedSelection);

                    foreach (DutchingControl dutchingControl in selectedActiveControls)
                    {
                        // Runs for unselected activated rows too, so every visible row gets the
                        // new prices before the totals are read.
                        dutchingControl.marketDataUpdated(Market);

                        atLeastOneSelected =
                            atLeastOneSelected ||
                            dutchingControl.Selected;
                        if (dutchingControl.Selected)
                        {
                            // Each stake is rounded to 2 places before it is added. Example: 3.333
                            // and 6.667 add up as 3.33 + 6.67 = 10.00.
                            totalStake += System.Math.Round(dutchingControl.Stake, 2);
                            totalPercent = dutchingControl.Percentage + totalPercent;
                            if (dutchingControl.Percentage < minimumPercent)
                            {
                                minimumPercent = dutchingControl.Percentage;
                            }
                            // The selected highlight follows the back/lay choice of the staking
                            // control; unselected rows fall back to the plain control colour.
                            dutchingControl.BackColor = dutchStakingMethodControl.BackType ? Palette.Colour("Back Detail") : Palette.Colour("Lay Detail");
                        }
                        else
                        {
                            dutchingControl.BackColor = Palette.Colour("Control Back Color");
                        }
                    }
                    // Guards against dividing by zero. With no selected row, TotalOdds is shown as
                    // 0.
                    if (totalPercent > 0.0)
                    {
                        totalOdds = 100.0 / totalPercent;
                    }
                    dutchStakingMethodControl.TotalOdds = totalOdds;
                    dutchStakingMethodControl.backBook = Market.DisplayBookBack;
                    dutchStakingMethodControl.layBook = Market.DisplayBookLay;

                    // With nothing selected, every activated row is cleared to zero stake and
                    // profit, and no mode method runs.
                    if (!atLeastOneSelected)
                    {
                        foreach (DutchingControl dutchingControl in dutchingControls.FindAll(activatedSelection))
                        {
                            dutchingControl.Stake = 0.0;
                            dutchingControl.Profit = 0.0;
                        }
                    }
                    else
                    {
                        // There is no case for STOP_ENTRY or STOP_ENTRY_LIABILITY, so those modes
                        // fall out of the switch and leave the rows as they were.
                        switch (dutchStakingMethodControl.MultiBetType)
                        {
                            case MultiBetTypeEnum.DUTCHING:
                                OnMarketDataUpdatedDutch(totalPercent, minimumPercent);
                                break;

                            case MultiBetTypeEnum.DUTCHING_LIABILITY:
                                OnMarketDataUpdatedDutchLiability(totalPercent, minimumPercent);
                                break;

                            case MultiBetTypeEnum.MULTI_STAKE:
                                OnMarketDataUpdatedMultiStake();
                                break;

                            case MultiBetTypeEnum.MULTI_LIABILITY:
                                OnMarketDataUpdatedMultiLiability(totalStake);
                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors are logged and swallowed. The lock statement still releases Lock when
                    // the catch ends.
                    ErrorManager.LogException("DutchingPanel", "OnMarketDataUpdated()", ex);
                }
            }
        }

        /// <summary>
        /// In this mode each row's Profit is the input, and its Stake is worked out from it.
        /// </summary>
        private void OnMarketDataUpdatedMultiLiability(double totalStake)
        {
            if (dutchStakingMethodControl.BackType)
            {
                OnMarketDataUpdatedMultiLiability_Back(totalStake);
            }
            else
            {
                OnMarketDataUpdatedMultiLiability_Lay(totalStake);
            }
        }

        /// <summary>
        /// totalStake was summed in OnMarketDataUpdated from the rows' Stake values before this
        /// loop recalculates them.
        /// </summary>
        private void OnMarketDataUpdatedMultiLiability_Back(double totalStake)
        {
            foreach (DutchingControl dutchingControl in dutchingControls.FindAll(activatedSelection))
            {
                // With one winner, an unselected runner winning loses every selected stake. With
                // more winners, unselected rows show 0.
                if (market.NumberOfWinners == 1)
                {
                    if (dutchingControl.Selected)
                    {
                        dutchingControl.Stake = MultiBetCalculator.calculateStake_Back(dutchingControl.Price, dutchingControl.Profit, market);
                    }
                    else
                    {
                        // Shown as a plain negative sum, without the market-specific net
                        // adjustment that the lay branch applies.
                        dutchingControl.Profit = totalStake * -1.0;
                    }
                }
                else
                {
                    if (dutchingControl.Selected)
                    {
                        dutchingControl.Stake = MultiBetCalculator.calculateStake_Back(dutchingControl.Price, dutchingControl.Profit, market);
                    }
                    else
                    {
                        dutchingControl.Profit = 0.0;
                    }
                }
            }
        }

        /// <summary>
        /// The lay stake calculation takes only price and profit, not the market.
        /// </summary>
        private void OnMarketDataUpdatedMultiLiability_Lay(double totalStake)
        {
            foreach (DutchingControl dutchingControl in dutchingControls.FindAll(activatedSelection))
            {
                if (market.NumberOfWinners == 1)
                {
                    if (dutchingControl.Selected)
                    {
                        dutchingControl.Stake = MultiBetCalculator.calculateStake_Lay(dutchingControl.Price, dutchingControl.Profit);
                    }
                    else
                    {
                        // Lay mode passes the summed stake as a positive amount through
                        // GetProfitLossNet, where the back mode shows it as a loss.
                        dutchingControl.Profit = PLDisplayInfo.GetProfitLossNet(totalStake, market);
                    }
                }
                else
                {
                    if (dutchingControl.Selected)
                    {
                        dutchingControl.Stake = MultiBetCalculator.calculateStake_Lay(dutchingControl.Price, dutchingControl.Profit);
                    }
                    else
                    {
                        dutchingControl.Profit = 0.0;
                    }
                }
            }
        }

        /// <summary>
        /// In this mode each row's Stake is the input, and Profit is worked out from it.
        /// </summary>
        private void OnMarketDataUpdatedMultiStake()
        {
            if (dutchStakingMethodControl.BackType)
            {
                OnMarketDataUpdatedMultiStake_Back();
            }
            else
            {
                OnMarketDataUpdatedMultiStake_Lay();
            }
        }

        private void OnMarketDataUpdatedMultiStake_Back()
        {
            // Summed without rounding, unlike the total in OnMarketDataUpdated, and from the Stake
            // values as they stand now.
            double totalStake = 0.0;
            foreach (DutchingControl dutchingControl in dutchingControls.FindAll(activatedSelection))
            {
                if (dutchingControl.Selected)
                {
                    totalStake += dutchingControl.Stake;
                }
            }
            foreach (DutchingControl dutchingControl in dutchingControls.FindAll(activatedSelection))
            {
                // With one winner, each selected row's profit is net of the whole total stake.
                // With several winners, only the row's own stake is taken off, because its own
                // stake is passed as the total.
                if (market.NumberOfWinners == 1)
                {
                    if (dutchingControl.Selected)
                    {
                        dutchingControl.Profit = MultiBetCalculator.calculateProfit_Minus_TotalStake_Back(dutchingControl.Price, dutchingControl.Stake, totalStake, market);
                    }
                    else
                    {
                        // An unselected winner in a one-winner market loses the whole total, so it
                        // is passed as negative to GetProfitLossNet.
                        dutchingControl.Profit = PLDisplayInfo.GetProfitLossNet(totalStake * -1.0, market);
                    }
                }
                else
                {
                    if (dutchingControl.Selected)
                    {
                        dutchingControl.Profit = MultiBetCalculator.calculateProfit_Minus_TotalStake_Back(dutchingControl.Price, dutchingControl.Stake, dutchingControl.Stake, market);
                    }
                    else
                    {
                        dutchingControl.Profit = 0.0;
                    }
                }
            }
        }

        private void OnMarketDataUpdatedMultiStake_Lay()
        {
            double totalStake = 0.0;
            foreach (DutchingControl dutchingControl in dutchingControls.FindAll(activatedSelection))
            {
                if (dutchingControl.Selected)
                {
                    totalStake += dutchingControl.Stake;
                }
            }
            // Follows the same one-winner and multi-winner rules as the back version, using the
            // lay profit formula.
            foreach (DutchingControl dutchingControl in dutchingControls.FindAll(activatedSelection))
            {
                if (market.NumberOfWinners == 1)
                {
                    if (dutchingControl.Selected)
                    {
                        dutchingControl.Profit = MultiBetCalculator.calculateProfit_Minus_TotalStake_Lay(dutchingControl.Price, dutchingControl.Stake, totalStake, market);
                    }
                    else
                    {
                        dutchingControl.Profit = PLDisplayInfo.GetProfitLossNet(totalStake, market);
                    }
                }
                else
                {
                    if (dutchingControl.Selected)
                    {
                        dutchingControl.Profit = MultiBetCalculator.calculateProfit_Minus_TotalStake_Lay(dutchingControl.Price, dutchingControl.Stake, dutchingControl.Stake, market);
                    }
                    else
                    {
                        dutchingControl.Profit = 0.0;
                    }
                }
            }
        }

        /// <summary>
        /// The staking control turns the percentage totals into one total stake; this method
        /// ignores NumberOfWinners.
        /// </summary>
        private void OnMarketDataUpdatedDutch(double totalPercent, double minimumPercent)
        {
            if (dutchStakingMethodControl.BackType)
            {
                OnMarketDataUpdatedDutch_Back(totalPercent, minimumPercent);
            }
            else
            {
                OnMarketDataUpdatedDutch_Lay(totalPercent, minimumPercent);
            }
        }

        private void OnMarketDataUpdatedDutch_Back(double totalPercent, double minimumPercent)
        {
            // The staking control works out the overall stake from totalPercent and
            // minimumPercent.
            double totalStake = dutchStakingMethodControl.totalStake(totalPercent, minimumPercent);
            foreach (DutchingControl dutchingControl in dutchingControls.FindAll(activatedSelection))
            {
                // Zeroed first so that unselected rows end up with no stake; only selected rows
                // get a share.
                dutchingControl.Stake = 0.0;
                if (dutchingControl.Selected)
                {
                    dutchingControl.Stake = MultiBetCalculator.calculateStake_Dutch(dutchingControl.Percentage, totalPercent, totalStake);

                    dutchingControl.Profit = MultiBetCalculator.calculateProfit_Minus_TotalStake_Back(dutchingControl.Price, dutchingControl.Stake, totalStake, market);
                }
                else
                {
                    // An unselected winner loses the whole dutched stake.
                    dutchingControl.Profit = totalStake * -1.0;
                }
            }
        }

        private void OnMarketDataUpdatedDutch_Lay(double totalPercent, double minimumPercent)
        {
            double totalStake = dutchStakingMethodControl.totalStake(totalPercent, minimumPercent);
            foreach (DutchingControl dutchingControl in dutchingControls.FindAll(activatedSelection))
            {
                dutchingControl.Stake = 0.0;

                if (dutchingControl.Selected)
                {
                    dutchingControl.Stake = MultiBetCalculator.calculateStake_Dutch(dutchingControl.Percentage, totalPercent, totalStake);

                    dutchingControl.Profit = MultiBetCalculator.calculateProfit_Minus_TotalStake_Lay(dutchingControl.Price, dutchingControl.Stake, totalStake, market);
                }
                else
                {
                    // Unlike the back version, the unselected outcome goes through
                    // GetProfitLossNet with a positive total.
                    dutchingControl.Profit = PLDisplayInfo.GetProfitLossNet(totalStake, market);
                }
            }
        }

        private void OnMarketDataUpdatedDutchLiability(double totalPercent, double minimumPercent)
        {
            if (dutchStakingMethodControl.BackType)
            {
                OnMarketDataUpdatedDutchLiability_Back(totalPercent, minimumPercent);
            }
            else
            {
                OnMarketDataUpdatedDutchLiability_Lay(totalPercent, minimumPercent);
            }
        }

        /// <summary>
        /// The rounded total is turned into a total profit, and then back into the stake that
        /// profit needs on this market. The rows share out that second figure, not the typed total.
        /// </summary>
        private void OnMarketDataUpdatedDutchLiability_Back(double totalPercent, double minimumPercent)
        {
            // Rounded to 2 places before the profit round trip, so the rows share out a figure
            // already in currency units.
            double totalStake = System.Math.Round(dutchStakingMethodControl.totalStake(totalPercent, minimumPercent), 2);
            double totalProfit = MultiBetCalculator.calculateTotalProfit(totalPercent, totalStake);
            double dutchingTotalStake = MultiBetCalculator.calculateRequiredStake(totalProfit, totalPercent, market);
            foreach (DutchingControl dutchingControl in dutchingControls.FindAll(activatedSelection))
            {
                // Set for every activated row, selected or not, unlike DUTCHING, which zeroes
                // unselected rows first.
                dutchingControl.Stake = MultiBetCalculator.calculateStake_Dutch(dutchingControl.Percentage, totalPercent, dutchingTotalStake);

                // A negative total shows zero profit on every row instead of computing one.
                if (totalStake < 0.0)
                {
                    dutchingControl.Profit = 0.0;
                }
                else
                {
                    if (dutchingControl.Selected)
                    {
                        dutchingControl.Profit = MultiBetCalculator.calculateProfit_Minus_TotalStake_Back(dutchingControl.Price, dutchingControl.Stake, dutchingTotalStake, market);
                    }
                    else
                    {
                        dutchingControl.Profit = dutchingTotalStake * -1.0;
                    }
                }
            }
        }

        /// <summary>
        /// No profit round trip here; the rounded total is shared out directly.
        /// </summary>
        private void OnMarketDataUpdatedDutchLiability_Lay(double totalPercent, double minimumPercent)
        {
            double totalStake = System.Math.Round(dutchStakingMethodControl.totalStake(totalPercent, minimumPercent), 2);

            foreach (DutchingControl dutchingControl in dutchingControls.FindAll(activatedSelection))
            {
                // As in the back version, unselected activated rows are also given a share of the
                // stake.
                dutchingControl.Stake = MultiBetCalculator.calculateStake_Dutch(dutchingControl.Percentage, totalPercent, totalStake);
                if (dutchingControl.Selected)
                {
                    dutchingControl.Profit = MultiBetCalculator.calculateProfit_Minus_TotalStake_Lay(dutchingControl.Price, dutchingControl.Stake, totalStake, market);
                }
                else
                {
                    dutchingControl.Profit = PLDisplayInfo.GetProfitLossNet(totalStake, market);
                }
            }
        }

        /// <summary>
        /// Matches the market by reference and does nothing while the ShowSilks option is off.
        /// </summary>
        protected void OnMarketGotSilks(Market Market)
        {
            try
            {
                if ((Market != market) || (dutchingControls == null) || !ApplicationOptionsManager.ApplicationOptions.ShowSilks.Value)
                {
                    return;
                }
                List<DutchingControl> selectedActiveControls = dutchingControls.FindAll(activatedSelection);
                foreach (DutchingControl dutchingControl in selectedActiveControls)
                {
                    // Cleared when a selection has no silks, so a reused row does not keep an
                    // image from an earlier runner.
                    if (dutchingControl.Selection.RacingSilks != null)
                    {
                        dutchingControl.SilkImage = dutchingControl.Selection.RacingSilks.SilkImage;
                    }
                    else
                    {
                        dutchingControl.SilkImage = null;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorManager.LogException("DutchingPanel", "OnMarketGotSilks()", ex);
            }
        }

        /// <summary>
        /// Runs when a runner is removed from the current market, which changes the row count.
        /// </summary>
        private void OnRunnersChanged(Market Market)
        {
            try
            {
                if (Market != market)
                {
                    return;
                }

                DoLayout();
            }
            catch (Exception ex)
            {
                ErrorManager.LogException("DutchingPanel", "OnRunnersChanged()", ex);
            }
        }

        /// <summary>
        /// Called when the display manager changes which selections are shown; it is ignored for
        /// other markets and for a null manager.
        /// </summary>
        public void OnDisplayChange(SelectionDisplayManager mgr)
        {
            try
            {
                if ((mgr == null) || (mgr.Market != market))
                {
                    return;
                }

                DoLayout();
            }
            catch (Exception ex)
            {
                ErrorManager.LogException("DutchingPanel", "OnDisplayChange()", ex);
            }
        }

        /// <summary>
        /// Resets the three "all" boxes on the staking control, removes every row from the panel,
        /// unbinds the pooled rows, grows the pool when needed, then binds row i to selection i and
        /// stacks the visible controls top to bottom. Example: a staking control 60 high and three
        /// visible rows 25 high sit at tops 0, 60, 85 and 110, and the panel Height becomes 135.
        /// </summary>
        public void DoLayout()
        {
            // SuspendLayout and ResumeLayout stay paired even when market is null or an exception
            // is caught, because both sit outside the try.
            SuspendLayout();
            try
            {
                if (market != null)
                {
                    dutchStakingMethodControl.resetManualAllBoxBox();
                    dutchStakingMethodControl.resetBackAllBox();
                    dutchStakingMethodControl.resetLayAllBox();

                    dutchStakingMethodControl.DoLayout();

                    // Index 0 is the staking control; only the rows after it are removed.
                    while (Controls.Count > 1)
                    {
                        Controls.RemoveAt(1);
                    }
                    // Unbinds every pooled row first, so the rows past the new selection count
                    // keep no stale selection.
                    foreach (DutchingControl control in dutchingControls)
                    {
                        control.Selection = null;
                    }

                    // Example: a pool of 8 rows on a market that now shows 10 selections adds 2
                    // rows. If it shows 6, nothing is added, and rows 6 and 7 stay unbound and out
                    // of the panel.
                    int newAddedCount = market.selectionDisplayManager.Selections.Count - dutchingControls.Count;
                    if (newAddedCount > 0)
                    {
                        for (int i = 0; i < newAddedCount; i++)
                        {
                            dutchingControls.Add(new DutchingControl(this, MainInfoPanel.Instance.LayoutManager));
                        }
                    }

                    // The rows follow the order of the display manager's Selections list.
                    for (int i = 0; i < market.selectionDisplayManager.Selections.Count; i++)
                    {
                        dutchingControls[i].Selection = market.selectionDisplayManager.Selections[i];
                        Controls.Add(dutchingControls[i]);
                    }
                    int top = 0;
                    // Walks the controls in collection order, so the staking control goes on top.
                    // Hidden controls take no space.
                    foreach (Control ctrl in Controls)
                    {
                        if (ctrl.Visible)
                        {
                            ctrl.Top = top;
                            top += ctrl.Height;
                        }
                    }
                    // The panel grows to fit all visible controls; scrolling is left to the
                    // parent.
                    Height = top;
                }
            }
            catch (Exception ex)
            {
                ErrorManager.LogException("DutchingPanel", "DoLayout", ex);
            }

            // Runs after the catch, so layout is always resumed even when an exception is
            // swallowed.
            ResumeLayout();
        }

        /// <summary>
        /// Handler for palette changes; it recolours only the activated rows.
        /// </summary>
        public void SetColours()
        {
            try
            {
                foreach (DutchingControl dutchingControl in dutchingControls.FindAll(activatedSelection))
                {
                    dutchingControl.SetColours();
                }
            }
            catch (Exception ex)
            {
                ErrorManager.LogException("DutchingControl", "SetColours()", ex);
            }
        }

        /// <summary>
        /// Leaves exactly one of the three boxes checked on each activated row. layAll and
        /// manualAll follow the same pattern.
        /// </summary>
        public void backAll()
        {
            if (dutchingControls == null)
            {
                return;
            }
            List<DutchingControl> selectedActiveControls = dutchingControls.FindAll(activatedSelection);
            foreach (DutchingControl dutchingControl in selectedActiveControls)
            {
                dutchingControl.setBackBoxChecked(true);
                dutchingControl.setLayBoxChecked(false);
                dutchingControl.setManualBoxChecked(false);
            }
        }

        public void layAll()
        {
            if (dutchingControls == null)
            {
                return;
            }
            List<DutchingControl> selectedActiveControls = dutchingControls.FindAll(activatedSelection);
            foreach (DutchingControl dutchingControl in selectedActiveControls)
            {
                dutchingControl.setBackBoxChecked(false);
                dutchingControl.setLayBoxChecked(true);
                dutchingControl.setManualBoxChecked(false);
            }
        }

        public void manualAll()
        {
            if (dutchingControls == null)
            {
                return;
            }
            List<DutchingControl> selectedActiveControls = dutchingControls.FindAll(activatedSelection);
            foreach (DutchingControl dutchingControl in selectedActiveControls)
            {
                dutchingControl.setBackBoxChecked(false);
                dutchingControl.setLayBoxChecked(false);
                dutchingControl.setManualBoxChecked(true);
            }
        }

        /// <summary>
        /// resetBackAllBox, resetLayAllBox and resetManualAllBox each pass the reset straight to
        /// the staking control.
        /// </summary>
        public void resetBackAllBox()
        {
            dutchStakingMethodControl.resetBackAllBox();
        }

        public void resetLayAllBox()
        {
            dutchStakingMethodControl.resetLayAllBox();
        }

        public void resetManualAllBox()
        {
            dutchStakingMethodControl.resetManualAllBoxBox();
        }

        /// <summary>
        /// Resets each activated row and then recalculates, so the totals and colours match the
        /// cleared rows.
        /// </summary>
        public void resetAll()
        {
            if (dutchingControls != null)
            {
                List<DutchingControl> selectedActiveControls = dutchingControls.FindAll(activatedSelection);
                foreach (DutchingControl dutchingControl in selectedActiveControls)
                {
                    dutchingControl.resetAll();
                }
            }
            // Returns early inside OnMarketDataUpdated when no market is set.
            OnMarketDataUpdated(Market);
        }

        /// <summary>
        /// Runs the checks in order; each one shows a dialog and stops placement at the first
        /// failure. The bets are then routed by pending type. All of this holds the static lock, so
        /// the stakes cannot change through a recalculation partway through placement.
        /// </summary>
        public void placeBets()
        {
            lock (Lock)
            {
                // selectedSelection needs a row to be both activated and selected.
                if ((dutchingControls == null) || (dutchingControls.FindAll(selectedSelection).Count <= 0))
                {
                    new ErrorMessageBox(TranslationManager.Translate("MultiBet Error", "No Selection")).ShowDialog();
                    return;
                }

                // This rule never flags a row on Betfair, so the message only appears on Betdaq or
                // Matchbook and picks its text by the current exchange.
                if (dutchingControls.FindAll(FiftyPBetDaqSelection).Count > 0)
                {
                    new ErrorMessageBox(TranslationManager.Translate("MultiBet Error", BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq ? "BetDaq 0.01 minimum bet error." : "Matchbook 2.00 minimum bet error.")).ShowDialog();
                    return;
                }

                // Compares only the time of day; the date part of BetDateTime is ignored. Example:
                // a bet time of 09:00 with the clock at 10:30 is rejected.
                if (dutchStakingMethodControl.TodayRadioButton)
                {
                    TimeSpan time = dutchStakingMethodControl.BetDateTime.TimeOfDay;
                    if (time.CompareTo(DateTime.Now.TimeOfDay) < 0)
                    {
                        new ErrorMessageBox(TranslationManager.Translate("MultiBet Error", "Today time is in the past")).ShowDialog();
                        return;
                    }
                }

                // Applies only when the bet type is B. A selected row with a profit of zero or
                // less blocks the whole placement.
                if (dutchingControls.Exists(negativeSelection) && (dutchStakingMethodControl.BetType == BetTypeEnum.B))
                {
                    new ErrorMessageBox(TranslationManager.Translate("MultiBet Error", "Negative Bet")).ShowDialog();
                    return;
                }

                // InsufficientBalance is checked first, so the prompt only appears when the stakes
                // use up the balance. Answering No cancels.
                if (InsufficientBalance() && (DialogResult.No == OnTopMessageBox.Show(TranslationManager.Translate("MultiBet Error", "This may exceed your bank. Would you like to continue?"), "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning)))
                {
                    return;
                }

                // NOW_TIME places bets at once, the two condition types create conditional bets,
                // and every other value goes to the timed path.
                switch (dutchStakingMethodControl.PendingBetType)
                {
                    case PendingBetTypeEnum.NOW_TIME:
                        placeBetNow();
                        break;

                    case PendingBetTypeEnum.GREATER_THAN_OR_EQUAL_CONDITION:
                    case PendingBetTypeEnum.LESS_THAN_OR_EQUAL_CONDITION:
                        PlaceConditionalBet();
                        break;

                    // placeTimedBet's own switch treats any type that is not pre-off, post-off or
                    // today as tomorrow.
                    default:
                        placeTimedBet();
                        break;
                }
            }
        }

        /// <summary>
        /// Builds one ConditionalBet per selected row. All of them share the staking control's
        /// condition, drip settings and bet type, and they are handed to the pending bets control
        /// as one list.
        /// </summary>
        private void PlaceConditionalBet()
        {
            BetTypeEnum betType = dutchStakingMethodControl.BetType;
            PendingBetTypeEnum pendingBetType = dutchStakingMethodControl.PendingBetType;
            double oddsToMatch = dutchStakingMethodControl.ConditionalOdds;
            bool useExact = dutchStakingMethodControl.UseConditionPriceExact;
            // Under STOP_ENTRY_LIABILITY this is false, so the conditional bet gets the row's
            // Profit; under every other type it gets the row's Stake.
            bool useLiability = dutchStakingMethodControl.MultiBetType != MultiBetTypeEnum.STOP_ENTRY_LIABILITY;
            double priceDifference = dutchStakingMethodControl.ConditionalPriceDifference;
            int dripChunkCount = dutchStakingMethodControl.DripChunks;
            int dripInternal = dutchStakingMethodControl.DripInterval;

            List<ConditionalBet> conditionalBets = new List<ConditionalBet>();
            foreach (DutchingControl dutchingControl in dutchingControls.FindAll(selectedSelection))
            {
                // With the exact condition price, each row's own Price is passed. Otherwise every
                // bet gets the same shared price difference.
                conditionalBets.Add(new ConditionalBet(dripChunkCount, dripInternal, pendingBetType, useExact, useLiability, oddsToMatch, useExact ? dutchingControl.Price : priceDifference, useLiability ? dutchingControl.Stake : dutchingControl.Profit, betType, false, false, dutchingControl.Selection));
            }
            MainInfoPanel.Instance.PendingBetsControl.AddConditionalBets(conditionalBets);
        }

        /// <summary>
        /// A drip chunk count above one sends the bets through the timed-bet path so they can be
        /// split. Otherwise each selected row is submitted straight away inside a Begin/EndMulti
        /// pair.
        /// </summary>
        private void placeBetNow()
        {
            if (dutchStakingMethodControl.DripChunks > 1)
            {
                placeNowTimedBet();
            }
            else
            {
                BetTypeEnum betType = dutchStakingMethodControl.BetType;
                // Groups the submissions that follow into one multi-placement; EndMulti closes it
                // after the loop.
                MultiPlaceBetsTask.Instance.BeginMulti();
                // Plain submission is used only when both the tick offset and the fill-or-kill
                // options are OFF; otherwise each bet carries bet tools options for its selection.
                if (ApplicationOptionsManager.FloatingDutchingOptions.TickOffsetOptions.Value.Equals(BetToolsOptionsEnum.OFF)
                    &&
                    ApplicationOptionsManager.FloatingDutchingOptions.FillKillOptions.Value.Equals(BetToolsOptionsEnum.OFF))
                {
                    foreach (DutchingControl dutchingControl in dutchingControls.FindAll(selectedSelection))
                    {
                        Ladder.SubmitBet(dutchingControl.Price, dutchingControl.Stake, betType, false, false, false, dutchingControl.Selection, BetfairAPIImplementations.PlaceBetSource.MULTIBET_PLACE_BET_NOW);
                    }
                }
                else
                {
                    foreach (DutchingControl dutchingControl in dutchingControls.FindAll(selectedSelection))
                    {
                        Ladder.SubmitConditionalBet(dutchingControl.Price, dutchingControl.Stake, betType, createBetToolsOptions(dutchingControl.Selection), false, false, dutchingControl.Selection, BetfairAPIImplementations.PlaceBetSource.MULTIBET_PLACE_BET_NOW);
                    }
                }
                MultiPlaceBetsTask.Instance.EndMulti();
            }
        }

        /// <summary>
        /// Starts from options built from the global bet tools options and always turns off stop
        /// loss. For tick offset and fill-or-kill, OFF disables the option and LIVE takes the
        /// options built for this selection. Any other value keeps the global settings.
        /// </summary>
        private BetToolsOptions createBetToolsOptions(Selection selection)
        {
            BetToolsOptions options = new BetToolsOptions(ApplicationOptionsManager.BetToolsOptions);
            BetToolsOptions rOptions = new BetToolsOptions(ApplicationOptionsManager.BetToolsOptions, selection);
            options.StopLossOptions.Active.Value = false;
            switch (ApplicationOptionsManager.FloatingDutchingOptions.TickOffsetOptions.Value)
            {
                case BetToolsOptionsEnum.OFF:
                    options.TickOffsetOptions.Active.Value = false;
                    break;

                case BetToolsOptionsEnum.LIVE:
                    options.TickOffsetOptions = rOptions.TickOffsetOptions;
                    break;
            }
            switch (ApplicationOptionsManager.FloatingDutchingOptions.FillKillOptions.Value)
            {
                case BetToolsOptionsEnum.OFF:
                    options.FillOrKillOptions.Active.Value = false;
                    break;

                case BetToolsOptionsEnum.LIVE:
                    options.FillOrKillOptions = rOptions.FillOrKillOptions;
                    break;
            }
            return options;
        }

        /// <summary>
        /// Each selected row becomes a NOW_TIME timed bet with the drip chunk count and interval.
        /// It is registered with the pending bets control first and then started at once with
        /// BetNow.
        /// </summary>
        private void placeNowTimedBet()
        {
            int dripChunkCount = dutchStakingMethodControl.DripChunks;
            int dripInternal = dutchStakingMethodControl.DripInterval;
            BetTypeEnum betType = dutchStakingMethodControl.BetType;
            foreach (DutchingControl dutchingControl in dutchingControls.FindAll(selectedSelection))
            {
                TimedBet timedBet = new TimedBet(dripChunkCount, dripInternal, PendingBetTypeEnum.NOW_TIME, dutchingControl.Price, dutchingControl.Stake, betType, false, false, dutchingControl.Selection);
                MainInfoPanel.Instance.PendingBetsControl.AddTimedBet(timedBet);
                timedBet.BetNow();
            }
        }

        /// <summary>
        /// Builds every timed bet first and hands them over in one call at the end. An exception
        /// partway through the loop means none are added, and its message is shown in a dialog.
        /// </summary>
        private void placeTimedBet()
        {

            BetTypeEnum betType = dutchStakingMethodControl.BetType;
            try
            {
                List<TimedBet> timedBets = new List<TimedBet>();
                foreach (DutchingControl dutchingControl in dutchingControls.FindAll(selectedSelection))
                {
                    // Read again for each row, so every bet in one placement uses the staking
                    // control's date and time as it stands at that moment.
                    DateTime betDateTime = dutchStakingMethodControl.BetDateTime;

                    switch (dutchStakingMethodControl.PendingBetType)
                    {
                        case PendingBetTypeEnum.PRE_OFF_TIME:
                            timedBets.Add(PlacePreOffTimedBet(dutchingControl, betDateTime, betType));
                            break;

                        case PendingBetTypeEnum.POST_OFF_TIME:
                            timedBets.Add(PlacePostOffTimedBet(dutchingControl, betDateTime, betType));
                            break;

                        case PendingBetTypeEnum.TODAY_TIME:
                            timedBets.Add(PlaceTodayTimedBet(dutchingControl, betDateTime, betType));
                            break;

                        default:
                            // Only the tomorrow case moves the date, adding one day before the bet
                            // is built.
                            timedBets.Add(PlaceTomorrowTimedBet(dutchingControl, betDateTime.AddDays(1.0), betType));
                            break;
                    }
                }

                MainInfoPanel.Instance.PendingBetsControl.AddTimedBets(timedBets);
            }
            catch (Exception ex)
            {
                new ErrorMessageBox(TranslationManager.Translate("MultiBet Error", ex.Message)).ShowDialog();
            }
        }

        /// <summary>
        /// Keeps only the hour, minute and second of BetDateTime as the span before the off.
        /// Example: 00:05:30 becomes a span of 5 minutes 30 seconds, and the date and milliseconds
        /// are dropped.
        /// </summary>
        private TimedBet PlacePreOffTimedBet(DutchingControl crtl, DateTime betDateTime, BetTypeEnum betType)
        {
            int dripChunkCount = dutchStakingMethodControl.DripChunks;
            int dripInternal = dutchStakingMethodControl.DripInterval;
            return new TimedBet(dripChunkCount, dripInternal, PendingBetTypeEnum.PRE_OFF_TIME, crtl.Price, crtl.Stake, betType, false, false, crtl.Selection)
            {
                PreOffTimeSpan = new TimeSpan(betDateTime.Hour, betDateTime.Minute, betDateTime.Second)
            };
        }

        /// <summary>
        /// Turns the time of day into a span after the off, in the same way as the pre-off case.
        /// </summary>
        private TimedBet PlacePostOffTimedBet(DutchingControl crtl, DateTime betDateTime, BetTypeEnum betType)
        {
            int dripChunkCount = dutchStakingMethodControl.DripChunks;
            int dripInternal = dutchStakingMethodControl.DripInterval;
            return new TimedBet(dripChunkCount, dripInternal, PendingBetTypeEnum.POST_OFF_TIME, crtl.Price, crtl.Stake, betType, false, false, crtl.Selection)
            {
                PostOffTimeSpan = new TimeSpan(betDateTime.Hour, betDateTime.Minute, betDateTime.Second)
            };
        }

        /// <summary>
        /// Unlike the off-relative cases, the full DateTime is kept as the target.
        /// </summary>
        private TimedBet PlaceTodayTimedBet(DutchingControl crtl, DateTime betDateTime, BetTypeEnum betType)
        {
            int dripChunkCount = dutchStakingMethodControl.DripChunks;
            int dripInternal = dutchStakingMethodControl.DripInterval;
            return new TimedBet(dripChunkCount, dripInternal, PendingBetTypeEnum.TODAY_TIME, crtl.Price, crtl.Stake, betType, false, false, crtl.Selection)
            {
                Today = betDateTime
            };
        }

        /// <summary>
        /// betDateTime arrives already moved forward one day by placeTimedBet.
        /// </summary>
        private TimedBet PlaceTomorrowTimedBet(DutchingControl crtl, DateTime betDateTime, BetTypeEnum betType)
        {
            int dripChunkCount = dutchStakingMethodControl.DripChunks;
            int dripInternal = dutchStakingMethodControl.DripInterval;
            return new TimedBet(dripChunkCount, dripInternal, PendingBetTypeEnum.TOMORROW_TIME, crtl.Price, crtl.Stake, betType, false, false, crtl.Selection)
            {
                Tomorrow = betDateTime
            };
        }

        /// <summary>
        /// Takes the rounded stake of each selected activated row off the available balance for the
        /// market's exchange. Reports true when the remainder is zero or less. Example: a balance
        /// of 100 with stakes of 60 and 40 leaves 0 and returns true; stakes of 60 and 39.99 leave
        /// 0.01 and return false.
        /// </summary>
        private bool InsufficientBalance()
        {
            double balance = BetfairAPIImplementations.AccountFunds.AvailableBalance(market.MarketKey.Exchange);
            foreach (DutchingControl dutchingControl in dutchingControls.FindAll(activatedSelection))
            {
                if (dutchingControl.Selected)
                {
                    balance -= Math.Round(dutchingControl.Stake, 2);
                }
            }
            return balance > 0.0 ? false : true;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Predicate used with FindAll throughout; almost every loop covers only activated rows.
        /// </summary>
        private bool activatedSelection(DutchingControl dutchingControl)
        {
            return dutchingControl.Activated;
        }

        /// <summary>
        /// Picks the rows that placement actually submits: activated and selected.
        /// </summary>
        private bool selectedSelection(DutchingControl dutchingControl)
        {
            return dutchingControl.Activated && dutchingControl.Selected;
        }

        /// <summary>
        /// Flags a selected activated row whose stake is below the exchange minimum. Betfair is
        /// never flagged, Betdaq uses 0.01, and any other exchange uses 2.0. Example: on Matchbook
        /// a stake of 1.50 is flagged.
        /// </summary>
        private bool FiftyPBetDaqSelection(DutchingControl dutchingControl)
        {
            if (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betfair)
            {
                return false;
            }
            return dutchingControl.Activated && dutchingControl.Selected && (dutchingControl.Stake < (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq ? 0.01 : 2.0));
        }

        /// <summary>
        /// Zero counts as negative here, so a row that would only break even also blocks a back
        /// placement.
        /// </summary>
        private bool negativeSelection(DutchingControl dutchingControl)
        {
            if (!dutchingControl.Activated || !dutchingControl.Selected)
            {
                return false;
            }
            return dutchingControl.Profit <= 0.0;
        }

        #endregion Private Methods
    }
}
