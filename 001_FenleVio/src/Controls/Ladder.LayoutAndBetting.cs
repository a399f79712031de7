/*
 * Builds and lays out one price ladder's columns, keeps its visible rungs populated and scrolled,
 * and places and hedges orders. The constructor adds the header, toolbar, column wrappers, scroll
 * bar and chart container, then subscribes to option changes and to static events shared by every
 * ladder. DoLayout sets docking and column order. PopulateColumns picks the visible rungs from
 * AllOdds starting at CurrentScrollIndex and hands them to every LadderColumnData, and
 * UpdateLadders refreshes the unmatched-bet flags before repopulating. The static SubmitBet paths
 * check market status and stake, record a pending entry in SubmittedBets, start an asynchronous
 * PlaceBet task, and remove the entry again through the task's success or failure relays. The
 * hedge methods work out a stake from the selection or the whole market and place it through
 * SubmitBet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using FenleVio.CoreDataTypes;
using FenleVio.Graphs;
using FenleVio.Options;
using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI;
using FenleVio.Forms;
using BetfairAPIImplementations;
using BetfairAPI.TaskBase;
using Market = FenleVio.CoreDataTypes.Market;
using Bet = FenleVio.CoreDataTypes.Bet;
using Exchange = BetfairAPI.Betfair.Sports.Exchange;

namespace FenleVio.Controls
{   
    public partial class Ladder : Panel
    {
        /// <summary>
        /// Static relays: each PlaceBet task's failure and success notifications are forwarded
        /// here, and OnSubmitBetError and OnSubmitBetSuccess then clear SubmittedBets entries.
        /// </summary>
        public static readonly VoidEventWithParam<BetfairAPITask> SubmitBetError = new VoidEventWithParam<BetfairAPITask>();
        public static readonly VoidEventWithParam<BetfairAPITask> SubmitBetSuccess = new VoidEventWithParam<BetfairAPITask>();

        /// <summary>
        /// Carries a bet made on one ladder to every other ladder, which decides in
        /// OnParallelMarketBet whether to copy it.
        /// </summary>
        public static readonly VoidEventWithParam<ParallelMarketData> ParallelMarketBet = new VoidEventWithParam<ParallelMarketData>();

        /// <summary>
        /// Order of Controls.Add matters for docking; DoLayout later reorders columns by their
        /// configured order.
        /// </summary>
        public Ladder(LadderOptions options, LadderRow ladderRow)
        {
            LadderRow = ladderRow;

            // Options must be set before SetWidth and the LinePen colour read from it.
            Options = options;

            DoubleBuffered = true;
            Dock = DockStyle.Right;
            Padding = new Padding(1, 1, 1, 1);
            BorderStyle = BorderStyle.None;
            SetWidth();

            LinePen.Color = Options.LineColor.Value;

            BackColor = Color.Black;

            NotInUseLabel.BackColor = Color.White;
            // Oversized so it covers the whole ladder when no selection is shown.
            NotInUseLabel.Size = new Size(4000, 4000);


            // Built before the columns because StakeButtons takes the header's StakeBox.
            Header = new LadderHeader(this, LadderRow.Ladders.ParentMenu);

            MultiGraphSplitContainer.Dock = DockStyle.Top;
            LadderToolBar.Dock = DockStyle.Top;

            Controls.Add(NotInUseLabel);

            Controls.Add(StakeButtons = new StakeButtons(Header.StakeBox));

            // Each column is added through its Wrapper panel; DoLayout, PopulateColumns and
            // UpdateLadders find the column as the first or only child of that wrapper.
            Controls.Add((TradedColumn = new TradedColumn(this)).Wrapper);
            Controls.Add((LayBetColumn = new LayBetColumn(this)).Wrapper);
            Controls.Add((LayStakeColumn = new LayStakeColumn(this)).Wrapper);
            Controls.Add((PriceColumn = new PriceColumn(this)).Wrapper);
            Controls.Add((BackStakeColumn = new BackStakeColumn(this)).Wrapper);
            Controls.Add((BackBetColumn = new BackBetColumn(this)).Wrapper);
            Controls.Add((ProfitLossColumn = new ProfitLossColumn(this)).Wrapper);
            Controls.Add((PositionInQueueColumn = new PositionInQueueColumn(this)).Wrapper);
            Controls.Add((ChartColumn = new ChartColumn(this)).Wrapper);

            Controls.Add(LadderScroll = new LadderScroll(this));
            Controls.Add(LadderBottomPanel = new LadderBottomPanel(this));
            Controls.Add(MultiGraphSplitContainer);
            Controls.Add(Header);
            Controls.Add(LadderToolBar);

            // Static events hold this ladder; handlers are never removed here, so a discarded
            // ladder stays referenced.
            LadderRow.Ladders.AutoCentreAll.EventHandlers += this.AutoCentreAndRefresh;

            Options.FullStakeShading.OnChanged.EventHandlers += this.OnLadderDisplayChange;
            Options.LastTradedAmountDisplay.OnChanged.EventHandlers += this.OnLadderDisplayChange;

            // Clicking the price column recentres the ladder and repaints it.
            PriceColumn.Click += PriceColumn_Click;

            SubmitBetError.EventHandlers += OnSubmitBetError;
            SubmitBetSuccess.EventHandlers += OnSubmitBetSuccess;

            // The bottom panel forwards mouse enter and leave to the back stake column's handlers.
            this.LadderBottomPanel.MouseEnter += BackStakeColumn.OnMouseEnter;
            this.LadderBottomPanel.MouseLeave += BackStakeColumn.OnMouseLeave;

            ParallelMarketBet.EventHandlers += OnParallelMarketBet;
        }

        /// <summary>
        /// Copies a bet made on another ladder onto this ladder's selection when both share the
        /// same non-zero parallel index and the mode is on.
        /// </summary>
        private void OnParallelMarketBet(ParallelMarketData data)
        {
            // Parallel copying runs only while the CrazyPsychoMode flag is on.
            if (!frmLogin.CrazyPsychoMode)
            {
                return;
            }

            // Skips the originating selection so the bet is not placed twice.
            if (data.Selection == selection)
            {
                return;
            }

            // Index 0 means this ladder is in no parallel group.
            if (ParallelMarketIndex == 0 || ParallelMarketIndex != data.ParallelMarketIndex)
            {
                return;
            }
            
            // Price and amount are worked out per receiving ladder through the data's callbacks.
            var price = data.getPrice(this);
            var amount = data.getAmount(this);

            // This goes through the confirming overload, so each copied bet can ask for
            // confirmation on its own, and it is placed on this ladder's Selection.
            SubmitBet(price, amount, data.BetType, data.UseOptions, data.MenuBet, data.IsHedgedBet, Selection, PlaceBetSource.PARALLEL_MARKET_BET);
        }

        private void PriceColumn_Click(object sender, EventArgs e)
        {
            AutoCentreAndRefresh();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // Wheel up scrolls toward higher rungs; the setter clamps the result.
            CurrentScrollIndex += e.Delta > 0 ? -Options.MouseWheelScroll.Value : Options.MouseWheelScroll.Value;

            // The repaint pass is chosen by whether this ladder is the current one.
            UpdateLadders(CurrentLadder == this);

            base.OnMouseWheel(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // A one-pixel line in the configured line colour along the left edge separates
            // ladders.
            e.Graphics.DrawLine(LinePen, 0, 0, 0, Height);

            base.OnPaint(e);
        }

        #region Col Creation

        public void PopulateColumns()
        {
            try
            {
                if (Selection == null)
                {
                    return;
                }

                // Stop-loss bet lists are cached from the selection's bet manager for the columns
                // to read.
                MatchedStopLossBets = Selection.BetManager.MatchedStopLossBets;
                UnmatchedStopLossBets = Selection.BetManager.UnmatchedStopLossBets;

                LastTradedPrice = Selection.LastPriceMatched;

                // The visible rungs are rebuilt on every call.
                LadderOdds.Clear();

                // Rungs are taken from the top of the sorted odds, so index 0 is the highest
                // price.
                for (var i = currentScrollIndex; i < currentScrollIndex + Rows && i < AllOdds.Count; i++)
                {
                    // E.g. with 350 odds and a scroll index of 0, rung 0 is the key at index 349;
                    // rows past the end of AllOdds are left off.
                    LadderOdds.Add(AllOdds.Keys[AllOdds.Count - i - 1]);
                }

                foreach (Control p in Controls)
                {
                    // Columns sit one level down inside their wrappers, so only the children of
                    // each control are checked.
                    foreach (Control c in p.Controls)
                    {
                        if (c is LadderColumnData)
                        {
                            (c as LadderColumnData).PopulateColumn(LadderOdds);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // A failure is logged, and the columns keep whatever they had been given so far.
                ErrorManager.LogException(this, "PopulateColumns()", e);
            }
        }
        #endregion

        #region DoLayout
        public void DoLayout()
        {
            try
            {
                // Chart placement for the other modes; the in-column case runs after the layout
                // pass below.
                if (Options.StreamingCharts.Value != LadderOptions.StreamingChartsEnum.In_Chart_Column)
                {
                    // Takes the container back from ChartColumn when leaving in-column mode.
                    MultiGraphSplitContainer.Parent = this;

                    // Docking is skipped while the container is under 20 pixels in either
                    // dimension.
                    if (MultiGraphSplitContainer.Width >= 20 && MultiGraphSplitContainer.Height >= 20)
                    {
                        MultiGraphSplitContainer.Dock = Options.StreamingCharts.Value == LadderOptions.StreamingChartsEnum.Top ? DockStyle.Top : DockStyle.Bottom;
                    }

                    MultiGraphSplitContainer.BorderStyle = Options.StreamingCharts.Value == LadderOptions.StreamingChartsEnum.Bottom ? BorderStyle.FixedSingle : BorderStyle.None;

                    MultiGraphSplitContainer.Height = Options.StreamingChartHeight.Value;

                    // Clears the right padding that in-column mode sets.
                    ChartColumn.Padding = new Padding(0);
                }
            }
            catch (Exception e)
            {
                ErrorManager.LogException(this, "DoLayout()", e);
            }

            // Off hides the container whichever mode the earlier steps handled.
            MultiGraphSplitContainer.Visible = Options.StreamingCharts.Value != LadderOptions.StreamingChartsEnum.Off;
            LadderBottomPanel.DoLayout();
            Header.DoLayout();

            // Layout stays suspended through the reordering, so docking is computed once at
            // ResumeLayout.
            SuspendLayout();

            foreach (Control c in Controls)
            {
                if (c is IDoLayout)
                {
                    ((IDoLayout)c).DoLayout();
                }
            }

            // Brings columns to front in order 1 to 9; with right docking the order decides
            // left-to-right position. Orders outside 1–9 are not arranged.
            for (var i = 1; i <= 9; i++)
            {
                foreach (Control c in Controls)
                {
                    if (!(c is LadderToolBar) && !(c is Label) && !(c is LadderBottomPanel) && !(c is MultiGraphSplitContainer))
                    {
                        // Assumes every remaining control is a column wrapper with at least one
                        // child.
                        if (c.Controls[0] is LadderColumnData)
                        {
                            if ((c.Controls[0] as LadderColumnData).ColumnDynamics.LadderColumnOptions.ColumnOrder == i)
                            {
                                c.BringToFront();
                            }
                        }
                    }
                }
            }

            // The scroll bar is docked right after the columns have been reordered.
            LadderScroll.Dock = DockStyle.Right;
            // Width is recomputed once the column set and order are settled.
            SetWidth();

            // Send-to-back order sets docking priority, deciding whether the chart or the bottom
            // panel is outermost.
            if (Options.StreamingCharts.Value == LadderOptions.StreamingChartsEnum.Very_Bottom)
            {
                // In Very_Bottom the chart container goes back last, so it docks outside the
                // bottom panel at the very bottom; otherwise the bottom panel is outermost.
                LadderBottomPanel.SendToBack();
                MultiGraphSplitContainer.SendToBack();
            }
            else
            {
                MultiGraphSplitContainer.SendToBack();
                LadderBottomPanel.SendToBack();
            }

            // Sent back last so the header and toolbar dock outermost at the top.
            Header.SendToBack();

            // The toolbar goes back after the header, so it sits above the header.
            LadderToolBar.SendToBack();

            MultiGraphSplitContainer.DoLayout();
            // The toolbar's layout depends on the current selection, which may be null.
            LadderToolBar.DoLayout(Selection);
            ResumeLayout();

            if (Selection == null)
            {
                // With no selection, the oversized label covers the whole ladder in the control
                // background colour.
                NotInUseLabel.BackColor = Palette.Colour("Control Back Color");
                NotInUseLabel.Visible = true;
                NotInUseLabel.BringToFront();
            }
            else
            {
                NotInUseLabel.Visible = false;
            }

            // Reparenting happens after ResumeLayout, outside the suspended layout pass.
            if (Options.StreamingCharts.Value == LadderOptions.StreamingChartsEnum.In_Chart_Column)
            {
                // Moves the chart container into the chart column so it scrolls and sizes with it.
                MultiGraphSplitContainer.Parent = ChartColumn;

                try
                {
                    ChartColumn.Padding = new Padding(0, 0, 1, 0);
                    MultiGraphSplitContainer.BorderStyle = BorderStyle.None;

                    // Fill docking is applied only once the column is at least 20 pixels high and
                    // 10 wide.
                    if (ChartColumn.Height >= 20 && ChartColumn.Width > 9)
                    {
                        MultiGraphSplitContainer.Dock = DockStyle.Fill;
                    }
                }
                catch (Exception e)
                {
                    ErrorManager.LogException(this, "DoLayout()", e);
                }
            }
        }
        #endregion

        #region Utilities

        #region Auto Centre

        /// <summary>
        /// Centres on the last traded price, or the only available best price, or the midpoint rung
        /// between back and lay; the configured offset shifts the result.
        /// </summary>
        public void AutoCentre()
        {
            // A price of zero means there is nothing to centre on, and the scroll position is left
            // unchanged.
            var price = 0d;

            try
            {
                if (Selection != null)
                {
                    // The last traded price is kept only when neither best price is set, or when
                    // the midpoint rung falls outside AllOdds.
                    price = Selection.LastPriceMatched;

                    if (Selection.BestBackPrice == 0 && Selection.BestLayPrice != 0)
                    {
                        price = Selection.BestLayPrice;
                    }
                    else if (Selection.BestBackPrice != 0 && Selection.BestLayPrice == 0)
                    {
                        price = Selection.BestBackPrice;
                    }
                    else if (Selection.BestBackPrice != 0 && Selection.BestLayPrice != 0)
                    {
                        var backIndex = AllOdds.IndexOfKey(Selection.BestBackPrice);
                        var layIndex = AllOdds.IndexOfKey(Selection.BestLayPrice);

                        // Midpoint in index terms, e.g. back index 40 and lay index 44 give 42.
                        var scro = backIndex + (layIndex - backIndex) / 2;

                        if (scro >= 0 && scro < AllOdds.Count)
                        {
                            price = AllOdds.Keys[scro];
                        }
                    }

                    // The comparison ignores the offset while the assignment applies it, so with a
                    // non-zero offset this reassigns each time, which the setter treats as a
                    // no-op.
                    if (price != 0 && AllOdds != null && CurrentScrollIndex != AllOdds.Count - AllOdds.IndexOfKey(price) - 1 - (Rows / 2))
                    {
                        // E.g. 350 odds, price at index 100, 30 rows and offset 0 give 350 - 100 -
                        // 1 - 15 = 234, which puts the price about halfway down because rung 0 is
                        // the highest price.
                        CurrentScrollIndex = AllOdds.Count - AllOdds.IndexOfKey(price) - 1 - (Rows / 2) - Options.AutoCentreOffset.Value;
                    }
                }
            }
            catch (Exception e)
            {
                ErrorManager.LogException(this, "AutoCentre()", e);
            }
        }

        public void AutoCentreAndRefresh()
        {
            AutoCentre();
            // Centring changes the scroll index, so the columns are repopulated and repainted.
            UpdateLadders(CurrentLadder == this);
        }
        #endregion

        #region Back Buffers

        public void ResetBackBuffers()
        {
            // Repopulates first so the rebuilt buffers match the current rungs.
            PopulateColumns();

            foreach (Control p in Controls)
            {
                if (p is LadderScroll)
                {
                    // Each reset runs in its own try, so one failing column does not stop the
                    // others.
                    try
                    {
                        (p as LadderScroll).ResetBackBuffers();
                    }
                    catch (Exception e)
                    {
                        ErrorManager.LogException(this, "ResetBackBuffers()", e);
                    }
                }
                else
                {
                    foreach (Control c in p.Controls)
                    {
                        if (c is LadderColumnData)
                        {
                            try
                            {
                                ((LadderColumnData)c).ResetBackBuffers();
                            }
                            catch (Exception e)
                            {
                                ErrorManager.LogException(this, "ResetBackBuffers()", e);
                            }
                        }
                    }
                }
            }

            // After the buffers are rebuilt, the ladder is repopulated and drawn at once.
            UpdateLadders(CurrentLadder == this);
            Refresh();
        }

        public void DrawBackgroundBitmaps()
        {
            foreach (Control p in Controls)
            {
                // Only column backgrounds are drawn here; the scroll bar is skipped.
                if (!(p is LadderScroll))
                {
                    foreach (Control c in p.Controls)
                    {
                        if (c is LadderColumnData)
                        {
                            try
                            {
                                ((LadderColumnData)c).DrawBackgroundBitmap();
                            }
                            catch (Exception e)
                            {
                                ErrorManager.LogException(this, "DrawBackgroundBitmaps()", e);
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region Update Ladders

        public void UpdateLadders(bool primary_ladder)
        {
            if (Selection == null)
            {
                return;
            }

            // Cached for the columns, which read it during their own update.
            unmatchedBets = Selection.BetManager.UnmatchedBets;

            HasUnmatchedBacks = false;
            HasUnmatchedLays = false;

            // Any bet that is not a back is counted as a lay.
            foreach (var x in unmatchedBets)
            {
                if (x.BetType == Exchange.BetTypeEnum.B)
                {
                    HasUnmatchedBacks = true;
                }
                else
                {
                    HasUnmatchedLays = true;
                }
            }

            // Only ladders whose current status matches the primary flag repaint in this pass.
            if (CurrentLadder == this && primary_ladder || CurrentLadder != this && !primary_ladder)
            {
                PopulateColumns();

                foreach (Control p in Controls)
                {
                    // The scroll bar sits directly in Controls, while columns are children of
                    // their wrappers.
                    if (p is LadderScroll)
                    {
                        (p as LadderScroll).UpdateLadders(primary_ladder);
                    }
                    else
                    {
                        foreach (Control c in p.Controls)
                        {
                            if (c is LadderColumnData)
                            {
                                (c as LadderColumnData).UpdateLadders(primary_ladder);
                            }
                        }
                    }
                }

                // The header is updated last, after every column has its data.
                Header.UpdateLadders();
            }
        }
        #endregion

        #region Ladder Config Changes

        public void OnLadderDisplayChange()
        {
            // Display option changes only need a repaint of the current rungs.
            UpdateLadders(CurrentLadder == this);
        }
        #endregion

        #endregion

        #region Submit Orders

        /// <summary>
        /// Any failure clears every pending countdown, including those for other bets.
        /// </summary>
        private static void OnSubmitBetError(BetfairAPITask task)
        {
            SubmittedBets.Clear();

            // Unhooks this task from both relays so a finished task forwards nothing more.
            task.NotifyFailure.EventHandlers -= SubmitBetError.TriggerEvent;
            task.NotifySuccess.EventHandlers -= SubmitBetSuccess.TriggerEvent;
        }

        /// <summary>
        /// Removes only the first pending entry whose price equals the task's first price.
        /// </summary>
        private static void OnSubmitBetSuccess(BetfairAPITask task)
        {
            task.NotifyFailure.EventHandlers -= SubmitBetError.TriggerEvent;
            task.NotifySuccess.EventHandlers -= SubmitBetSuccess.TriggerEvent;

            // For any other task type this stays 0, and then only a pending entry with price 0
            // would match.
            double firstPrice = 0;

            if (task is BetfairAPI.SportsExchangeTasks.PlaceBetsTask)
            {
                firstPrice = ((BetfairAPI.SportsExchangeTasks.PlaceBetsTask)task).FirstPrice;
            }

            if (task is BetfairAPI.SportsExchangeTasks.UpdatesBetsTask)
            {
                firstPrice = ((BetfairAPI.SportsExchangeTasks.UpdatesBetsTask)task).FirstPrice;
            }

            foreach (
                var submittedBet in SubmittedBets.ToArray().Where(submittedBet => submittedBet.Price == firstPrice))
            {
                SubmittedBets.Remove(submittedBet);
                // Returns after the first removal, so duplicate entries at the same price leave
                // one per success.
                return;
            }
        }

        /// <summary>
        /// Unlike SubmitBet this never asks for confirmation, reports a closed market silently and
        /// rounds price to 2 decimals.
        /// </summary>
        public static PlaceBet SubmitConditionalBet(
            double price,
            Double amount,
            BetfairAPI.Betfair.Sports.Exchange.BetTypeEnum BetType,
            BetToolsOptions BetToolsOptions,
            bool menuBet,
            bool IsHedgedBet,
            Selection Selection,
            PlaceBetSource source)
        {
            try
            {
                // A null Selection throws here; the catch logs it and null is returned.
                var status = Selection.Market.MarketStatus;

                if (status == BetfairAPI.MarketStatusEnum.SUSPENDED
                    || status == BetfairAPI.MarketStatusEnum.INACTIVE
                    || status == BetfairAPI.MarketStatusEnum.CLOSED)
                {
                    return null;
                }

                // Stakes rounding below 0.01 are dropped.
                var Stake = Math.Round(Math.Abs(amount), 2);
                if (Stake < 0.01)
                {
                    return null;
                }

                // The minimum-stake ratio rule is checked only when BetdaqFlag.Value is
                // ProductExchange.Betfair.
                if (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betfair && MinBetAbuseManager.ProfitRatioCorrect(price, Stake) == false)
                {
                    // Reported through the status panel's refusal event.
                    MarketStauusControl.APIErrorHandler.TriggerEvent("STAKE_TOO_SMALL");
                    return null;
                }

                // Recorded before sending so the countdown appears immediately.
                SubmittedBets.Add(new SubmittedBetsList.SubmitBetInfo(Selection, price, BetType, Math.Abs(amount)));

                // The given tool options are passed straight into the bet, unlike SubmitBet, which
                // builds them from the application options.
                var task = new PlaceBet(
                    new Bet(Selection, BetType, Math.Round(price, 2), Math.Round(Math.Abs(amount), 2), BetToolsOptions, IsHedgedBet), source);

                // The relays remove the pending SubmittedBets entry once the task succeeds or
                // fails.
                task.NotifyFailure.EventHandlers += SubmitBetError.TriggerEvent;
                task.NotifySuccess.EventHandlers += SubmitBetSuccess.TriggerEvent;

                // Returns at once; the outcome arrives later through the notify events.
                task.ExecuteTaskAsync();

                return task;
            }
            catch (Exception e)
            {
                ErrorManager.LogException("Ladder", "SubmitBet(double price, double amount, Exchange.BetTypeEnum BetType, bool UseOptions, bool menuBet, bool IsHedgedBet)", e);
            }

            return null;
        }

        public static PlaceBet SubmitBet(
            double price,
            Double amount,
            BetfairAPI.Betfair.Sports.Exchange.BetTypeEnum BetType,
            bool UseOptions,
            bool menuBet,
            bool IsHedgedBet,
            Selection Selection,
            PlaceBetSource source)
        {
            // This overload always asks for confirmation.
            return SubmitBet(price, amount, BetType, UseOptions, menuBet, IsHedgedBet, Selection, true, source);
        }

        public static PlaceBet SubmitBet(
            double price,
            Double amount,
            BetfairAPI.Betfair.Sports.Exchange.BetTypeEnum BetType,
            bool UseOptions,
            bool menuBet,
            bool IsHedgedBet,
            Selection Selection,
            bool confirm,
            PlaceBetSource source)
        {
            try
            {
                var status = Selection.Market.MarketStatus;

                if (status == BetfairAPI.MarketStatusEnum.SUSPENDED
                    || status == BetfairAPI.MarketStatusEnum.INACTIVE
                    || status == BetfairAPI.MarketStatusEnum.CLOSED)
                {
                    // E.g. a suspended market reports "MARKET_SUSPENDED", which the status panel
                    // shows as "MARKET SUSPENDED".
                    MarketStauusControl.APIErrorHandler.TriggerEvent("MARKET_" + status);
                    return null;
                }

                // The sign of amount is ignored, e.g. -5.456 becomes a stake of 5.46.
                var Stake = Math.Round(Math.Abs(amount), 2);

                if (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betfair && MinBetAbuseManager.ProfitRatioCorrect(price, Stake) == false)
                {
                    MarketStauusControl.APIErrorHandler.TriggerEvent("STAKE_TOO_SMALL");
                    return null;
                }

                // Confirmation happens before the zero-stake check, so the user can be asked about
                // a stake that is then dropped.
                if (confirm && !PlaceBet.ConfirmBet(price, Stake, BetType, Selection, false, menuBet))
                {
                    return null;
                }

                if (Stake < 0.01)
                {
                    return null;
                }

                // The pending entry keeps the unrounded absolute amount.
                SubmittedBets.Add(new SubmittedBetsList.SubmitBetInfo(Selection, price, BetType, Math.Abs(amount)));

                // With UseOptions, a fresh BetToolsOptions is built from the application's options
                // for this selection; otherwise the bet carries none.
                var Options = UseOptions ? new BetToolsOptions(ApplicationOptionsManager.BetToolsOptions, Selection) : null;

                // Price is rounded to BetfairAPITask.OddsRounding decimals rather than a fixed 2.
                var task = new PlaceBet(
                    new Bet(Selection, BetType, Math.Round(price, BetfairAPITask.OddsRounding), Math.Round(Math.Abs(amount), 2), Options, IsHedgedBet), source);

                task.NotifyFailure.EventHandlers += SubmitBetError.TriggerEvent;
                task.NotifySuccess.EventHandlers += SubmitBetSuccess.TriggerEvent;

                task.ExecuteTaskAsync();

                return task;
            }
            catch (Exception e)
            {
                ErrorManager.LogException("Ladder", "SubmitBet(double price, double amount, Exchange.BetTypeEnum BetType, bool UseOptions, bool menuBet, bool IsHedgedBet)", e);
            }

            return null;
        }
        #endregion

        public static void UserHedge(double price, bool menubet, Selection Selection, bool MarketHedge, PlaceBetSource source)
        {
            // Selection tools are cancelled only for a selection hedge with the option on, never
            // for a market hedge.
            if (ApplicationOptionsManager.BetToolsOptions.CancelOnSelectionHedge == true && !MarketHedge && Selection != null)
            {
                Selection.CancelTools();
            }

            Hedge(price, menubet, Selection, MarketHedge, source);
        }

        /// <summary>
        /// CancelTools may run twice when called through UserHedge.
        /// </summary>
        public static void Hedge(double price, bool menubet, Selection Selection, bool MarketHedge, PlaceBetSource source)
        {
            if (Selection == null)
            {
                return;
            }

            if (ApplicationOptionsManager.BetToolsOptions.CancelOnSelectionHedge == true && !MarketHedge)
            {
                Selection.CancelTools();
            }

            // In TradesharkHedge markets the hedge is worked out across the market instead of from
            // this selection's own stake.
            if (Selection.Market.TradesharkHedge)
            {
                TradesharkHedge(Selection.Market, menubet, MarketHedge, Selection, price, source);
            }
            else
            {
                // A zero hedge stake means nothing to flatten, so no bet is placed.
                var amount = Selection.HedgeStake(price);

                if (amount != 0)
                {
                    // Optionally cancels this selection's bets first; market hedges do their
                    // cancelling in HedgeMarket.
                    if (!MarketHedge && ApplicationOptionsManager.ApplicationOptions.CancelBetsOnSelectionHedge.Value == ApplicationOptions.CancelBetsOnMarketHedgeEnum.Cancel_Bets_Then_Hedge)
                    {
                        Selection.Market.CancelAllBets(Market.CancelBetsEnum.Cancel_All_Bets, false, Selection);
                    }

                    // A positive hedge stake means the selection is lay-side to flatten, so a lay
                    // is placed; negative gives a back.
                    SubmitBet(price, Math.Abs(amount), amount > 0 ? Exchange.BetTypeEnum.L : Exchange.BetTypeEnum.B, false, menubet, true, Selection, source);
                }
            }
        }

        /// <summary>
        /// Same as the price-based Hedge without the TradesharkHedge branch, always at
        /// QuickHedgePrice and never as a menu bet.
        /// </summary>
        public static void HedgeTradesharkSuppressed(Selection Selection, bool MarketHedge, PlaceBetSource source)
        {
            if (ApplicationOptionsManager.BetToolsOptions.CancelOnSelectionHedge == true && !MarketHedge && Selection != null)
            {
                Selection.CancelTools();
            }

            if (Selection != null)
            {
                var Price = Selection.QuickHedgePrice;
                var amount = Selection.HedgeStake(Price);

                var menuBet = false;

                if (amount != 0)
                {
                    if (!MarketHedge && ApplicationOptionsManager.ApplicationOptions.CancelBetsOnSelectionHedge.Value == ApplicationOptions.CancelBetsOnMarketHedgeEnum.Cancel_Bets_Then_Hedge)
                    {
                        Selection.Market.CancelAllBets(Market.CancelBetsEnum.Cancel_All_Bets, false, Selection);
                    }

                    SubmitBet(Price, Math.Abs(amount), amount > 0 ? Exchange.BetTypeEnum.L : Exchange.BetTypeEnum.B, false, menuBet, true, Selection, source);
                }
            }
        }


        /// <summary>
        /// Picks QuickHedgePrice for a normal hedge; in TradesharkHedge markets it goes to the
        /// market-level overload instead.
        /// </summary>
        public static void Hedge(Selection Selection, bool MarketHedge, PlaceBetSource source)
        {
            if (ApplicationOptionsManager.BetToolsOptions.CancelOnSelectionHedge == true && !MarketHedge && Selection != null)
            {
                Selection.CancelTools();
            }

            if (Selection != null)
            {
                if (Selection.Market.TradesharkHedge)
                {
                    TradesharkHedge(Selection.Market, false, MarketHedge, source);
                }
                else
                {
                    var Price = Selection.QuickHedgePrice;

                    Hedge(Price, false, Selection, MarketHedge, source);
                }
            }
        }

        /// <summary>
        /// Cancels are attempted before hedging; the hedge bets are grouped between BeginMulti and
        /// EndMulti. An exception skips EndMulti.
        /// </summary>
        public static void HedgeMarket(Market Market, PlaceBetSource source)
        {
            if (Market == null)
            {
                return;
            }

            // Market tools are cancelled before any bets are cancelled or hedged.
            if (ApplicationOptionsManager.BetToolsOptions.CancelOnMarketHedge == true)
            {
                Market.CancelTools();
            }

            try
            {
                // A failed cancel is logged and the hedge still goes ahead.
                if (ApplicationOptionsManager.ApplicationOptions.CancelBetsOnMarketHedge.Value == ApplicationOptions.CancelBetsOnMarketHedgeEnum.Cancel_Bets_Then_Hedge && Market != null)
                {
                    Market.CancelAllBets(Market.CancelBetsEnum.Cancel_All_Bets, false, null);
                }
            }
            catch (Exception e)
            {
                ErrorManager.LogException("Ladder", "HedgeMarket() Cancel Bets", e);
            }

            try
            {
                BetfairAPI.Betdaq.Proxy.Tasks.MultiPlaceBetsTask.Instance.BeginMulti();

                if (Market.TradesharkHedge)
                {
                    // The market-level hedge is computed once, so only the first selection is
                    // passed.
                    Hedge(Market.Selections[0], true, source);
                }
                else
                {
                    // Each selection is hedged on its own as a market hedge, so per-selection
                    // cancelling is skipped.
                    foreach (var selection in Market.Selections)
                    {
                        Hedge(selection, true, source);
                    }
                }

                BetfairAPI.Betdaq.Proxy.Tasks.MultiPlaceBetsTask.Instance.EndMulti();
            }
            catch (Exception e)
            {
                ErrorManager.LogException("Ladder", "HedgeMarket() Cancel Bets", e);
            }
        }

        public static void TradesharkHedge(Market Market, bool menubet, bool MarketHedge, PlaceBetSource source)
        {
            if (!MarketHedge && ApplicationOptionsManager.ApplicationOptions.CancelBetsOnSelectionHedge.Value == ApplicationOptions.CancelBetsOnMarketHedgeEnum.Cancel_Bets_Then_Hedge)
            {
                // Cancels every bet in the market, not only this selection's, when a selection
                // hedge asks to cancel first.
                Market.CancelAllBets(Market.CancelBetsEnum.Cancel_All_Bets, false, null);
            }

            // Hedges between the highest and lowest exposed selections with a single bet.
            var @from = Market.TradeSharkHedgeHighest;
            var selection = Market.TradeSharkHedgeLowest(@from);

            var tradeSharkHedgeDifference = Market.TradesharkHedgeDifference;

            // Nothing is placed when the difference is zero or neither side has a price to trade.
            if (tradeSharkHedgeDifference == 0 || (@from.BestLayPrice == 0 && selection.BestBackPrice == 0))
            {
                return;
            }

            // Hedge with the selection we bet first, because aggregate selections may change hedge prices
            var selection_to_bet = selection;

            // Bets the lay on the highest unless backing the lowest at its price is better:
            // 100/(100-100/back) is the equivalent lay price, e.g. back 3.0 gives 1.5.
            if (selection.BestBackPrice == 0 || (@from.BestLayPrice != 0 && @from.BestLayPrice < (100 / (100 - 100 / selection.BestBackPrice))))
            {
                selection_to_bet = @from;
            }

            // A lay goes on the highest selection and a back on the lowest.
            var type = selection_to_bet == @from ? Exchange.BetTypeEnum.L : Exchange.BetTypeEnum.B;

            // The price is the best price on the chosen side of the chosen selection.
            var price = selection_to_bet == @from ? @from.BestLayPrice : selection.BestBackPrice;

            // Stake is the difference divided by price, e.g. 30 at 3.0 gives 10.
            SubmitBet(
                price,
                tradeSharkHedgeDifference / price,
                    type,
                false,
                menubet,
                true,
                selection_to_bet,
                source);
        }

        /// <summary>
        /// Uses the caller's selection and price; the bet is a lay only when that selection is the
        /// highest, and a back otherwise.
        /// </summary>
        public static void TradesharkHedge(Market Market, bool menubet, bool MarketHedge, Selection Selection, double Price, PlaceBetSource source)
        {
            if (!MarketHedge && ApplicationOptionsManager.ApplicationOptions.CancelBetsOnSelectionHedge.Value == ApplicationOptions.CancelBetsOnMarketHedgeEnum.Cancel_Bets_Then_Hedge)
            {
                Market.CancelAllBets(Market.CancelBetsEnum.Cancel_All_Bets, false, null);
            }

            var @from = Market.TradeSharkHedgeHighest;
            var selection = Market.TradeSharkHedgeLowest(@from);

            var tradeSharkHedgeDifference = Market.TradesharkHedgeDifference;

            // Unlike the other overload, missing best prices are not checked here.
            if (tradeSharkHedgeDifference == 0)
            {
                return;
            }

            var type = Selection == @from ? Exchange.BetTypeEnum.L : Exchange.BetTypeEnum.B;

            SubmitBet(Price, tradeSharkHedgeDifference / Price, type, false, menubet, true, Selection, source);
        }

        /// <summary>
        /// Shows a message when the implied cross-match price beats both the current best price and
        /// the requested price.
        /// </summary>
        public static void TestCrossMatch(double price, double amount, BetfairAPI.Betfair.Sports.Exchange.BetTypeEnum BetType, Selection Selection)
        {
            // Collects the base prices of every selection in the market for the cross-match
            // helpers.
            var list = new List<BetfairAPI.DataTypes.MarketPricesInfo.SelectionPricesInfo>();

            foreach (var sel in Selection.Market.Selections)
            {
                list.Add(sel.BasePrices);
            }

            // Cross-matching fills from the opposite side of the other runners, so the opposite
            // bet type is used.
            var OppositeBetType = LadderColumnData.InvertedBetType(BetType);

            BetfairAPI.DataTypes.MarketPricesInfo.SelectionPricesInfo.GetBestAvailablePricesForCrossMatch(OppositeBetType, Selection.SelectionKey, list, price * amount, price);

            var prices = BetfairAPI.DataTypes.MarketPricesInfo.SelectionPricesInfo.GetBestPricesForCrossMatch(OppositeBetType, Selection.SelectionKey, list);

            double TotalProbability = 0;

            // Sums implied probabilities in percent, e.g. prices 4.0 and 5.0 give 25 + 20 = 45;
            // zero prices are skipped.
            foreach (var p in prices)
            {
                if (p.Price != 0)
                {
                    TotalProbability += 100 / p.Price;
                }
            }

            // The selection's own best price on the side being bet.
            var firstPrice = BetType == Exchange.BetTypeEnum.B ? Selection.Prices.BestPricesToBack(1, true)[0].Odds : Selection.Prices.BestPricesToLay(1, true)[0].Odds;

            // Converts remaining probability to odds, e.g. 60% of other runners gives 100/40 =
            // 2.5.
            var newPrice = 100 / (100 - TotalProbability);

            // Checked only when the total is strictly between 0 and 100 and a best price exists.
            if (TotalProbability > 0 && TotalProbability < 100 && firstPrice != 0)
            {
                if (BetType == Exchange.BetTypeEnum.B)
                {
                    // For a back, the better (higher) of the implied and best prices is compared
                    // with the requested price; the message shows the best price, then the implied
                    // one.
                    if ((Math.Round(newPrice, 4) > firstPrice ? newPrice : firstPrice) > price)
                    {
                        OnTopMessageBox.Show(firstPrice + " - " + newPrice);
                    }
                }
                else
                {
                    // For a lay, the better (lower) of the two is compared the other way.
                    if ((Math.Round(newPrice, 4) < firstPrice ? newPrice : firstPrice) < price)
                    {
                        OnTopMessageBox.Show(firstPrice + " - " + newPrice);
                    }
                }
            }
        }
    }
}
