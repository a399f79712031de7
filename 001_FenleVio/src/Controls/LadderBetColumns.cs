/*
 * Ladder columns for the user's own bets and for the money waiting at each price, filled cell by
 * cell from Ladder.Selection and Ladder.Options each time a column is populated.
 * PositionInQueueBaseColumn works out how much stake is still ahead of an unmatched bet and writes
 * it back onto the bet. BetColumn shows unmatched amounts, pending submissions, stop losses or
 * profit, and turns a click into a cancel or a bet. StakeColumn draws waiting stakes as shading or
 * bars scaled by the largest stake shown, bets on a left click and offers a price menu on a right
 * click. BackStakeColumn and LayStakeColumn only fix the side and the column dynamics.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;
using FenleVio.Options;
using BetfairAPIImplementations;
using BetfairAPI.Betfair.Sports.Exchange;
using Bet = FenleVio.CoreDataTypes.Bet;

namespace FenleVio.Controls
{
    /// <summary>
    /// A ladder column that can show where the user's unmatched bet at a price stands in the queue
    /// (the traded, price and queue columns).
    /// </summary>
    public abstract class PositionInQueueBaseColumn : LadderColumnData
    {
        protected PositionInQueueBaseColumn(Ladder ladder) : base(ladder)
        {
        }

        /// <summary>
        /// Writes the money still ahead of the user's oldest unmatched bet at the price: the queue
        /// found when it was placed, less what has traded there since, never more than now waits
        /// on that side. False when no bet waits at the price.
        /// </summary>
        protected bool SetPositionInQueueCellAttributes(double price, TextLadderCell cell)
        {
            // Cleared first, so every early return leaves the cell without a queue display.
            cell.HasPositionInQueue = false;
            if (Ladder.Selection == null) return false;
            Bet bet = Ladder.Selection.BetPositionInQueue(price, Ladder.Selection.BetManager.UnmatchedBets);
            if (bet == null) return false;

            // The price's traded total is halved before the amount recorded on the bet is taken
            // off, and a negative result counts as nothing. For example, traded 300 and
            // m_queueTraded 100 give 150 - 100 = 50.
            double tradedSince = Math.Max(0, Ladder.Selection.Traded(price) / 2.0 - bet.m_queueTraded);
            // Reads the stake waiting on the side opposite the bet's type.
            double waiting = Ladder.Selection.LadderStake(price, InvertedBetType(bet.BetType));
            // For example, initial queue 200, 50 traded since and 120 waiting give min(150, 120) =
            // 120. A negative result is floored at 0.
            double ahead = Math.Max(0, Math.Min(bet.m_queueInitAmount - tradedSince, waiting));
            // The results are stored on the bet itself, so other readers of m_queueAmount and
            // m_queuePercent see the latest value.
            bet.m_queueAmount = ahead;
            // Percentage of the initial queue still ahead, for example 120 of 200 gives 60. An
            // initial queue of zero gives 0 rather than dividing by zero.
            bet.m_queuePercent = bet.m_queueInitAmount > 0 ? Math.Round(ahead / bet.m_queueInitAmount * 100) : 0;

            cell.HasPositionInQueue = true;
            cell.QeuePercent = bet.m_queuePercent;
            cell.MyValue = Math.Round(ahead).ToString();
            cell.BackColor = Palette.Colour(bet.BetType == BetTypeEnum.B ? "Back Detail" : "Lay Detail");
            cell.ForeColor = Palette.Colour("Bet Detail Text");
            return true;
        }
    }

    /// <summary>
    /// The user's own bets at each price on one side: the unmatched amount, the seconds left of
    /// bets just submitted, else the stop losses waiting there (and the profit when it is shown in
    /// the bet column). In a single column, or instead of the price column, both sides are shown.
    /// A click cancels the bets at the price; where there are none it bets the column's side there.
    /// </summary>
    public abstract class BetColumn : LadderColumnData
    {
        /// <summary>
        /// The side this column was created for. Submitted bets, pending strings and single-side
        /// stop losses all use it.
        /// </summary>
        protected readonly BetTypeEnum BetType;
        /// <summary>
        /// Time of the last click on a cell that holds unmatched bets. It starts at MinValue, so
        /// the first such click can never count as a double click.
        /// </summary>
        private DateTime LastClick = DateTime.MinValue;

        protected BetColumn(Ladder ladder, BetTypeEnum betType) : base(ladder)
        {
            BetType = betType;
        }

        /// <summary>
        /// Every display mode except Dual_Column shows both sides in this one column.
        /// </summary>
        private bool BothSides => Ladder.Options.BetDisplay.Value != LadderOptions.BetDisplayEnum.Dual_Column;

        private bool InPriceColumn => Ladder.Options.BetDisplay.Value == LadderOptions.BetDisplayEnum.In_Price_Column;

        public override Color ColumnDefaultBackColor
        {
            get { return InPriceColumn ? DefaultPriceBackColor(Ladder.Selection) : Color.White; }
        }

        /// <summary>
        /// Adds up the remaining size of unmatched bets whose price equals the cell's price to two
        /// decimals, and across both sides unless the column is single-sided. side reports the type
        /// of the last bet that matched, or the column's own type when none match. For example, a
        /// back of 10 and a lay of 5 at 2.5 give 15 in a single column.
        /// </summary>
        private double UnmatchedAmount(double price, out BetTypeEnum side)
        {
            double amount = 0;
            side = BetType;
            foreach (Bet bet in Ladder.Selection.BetManager.UnmatchedBets)
            {
                if (Math.Round(bet.Price, 2) != Math.Round(price, 2) || (!BothSides && bet.BetType != BetType)) continue;
                amount += bet.RemainingSize;
                side = bet.BetType;
            }
            return amount;
        }

        /// <summary>
        /// Cells are filled in order of priority: unmatched amount, then pending submissions, then
        /// stop loss, then profit/loss. The defaults written first are what a price with none of
        /// these shows.
        /// </summary>
        public override void SetTextCellAttributes(double price, TextLadderCell cell)
        {
            BetTypeEnum side;
            double amount = UnmatchedAmount(price, out side);
            string pending = Ladder.SubmittedBets.SubmittedBetsString(Ladder.Selection, price, BetType, Ladder.Options.BetDisplay.Value);
            // HasBet also drives the hand cursor in OnMouseMove.
            cell.HasBet = amount > 0 || pending != "";
            cell.HasStopLoss = false;
            cell.ForeColor = InPriceColumn ? DefaultPriceForeColor(Ladder.Selection) : Palette.Colour("Bet Detail Text");
            cell.BackColor = ColumnDefaultBackColor;
            cell.MyValue = InPriceColumn ? Ladder.Selection.Market.DisplayLadderPrice(price) : "";

            if (amount > 0)
            {
                // With RoundBets the amount is rounded to a whole number, otherwise it is shown in
                // the decimal display format.
                cell.MyValue = Ladder.Options.RoundBets.Value ? Math.Round(amount).ToString() : TranslationManager.DecimalDisplay(amount, true);
                cell.BackColor = Palette.Colour(side == BetTypeEnum.B ? "Back Detail" : "Lay Detail");
                cell.ForeColor = Palette.Colour("Bet Detail Text");
            }
            else if (pending != "")
            {
                cell.MyValue = pending;
                // Pending bets are shaded by the column's side, not by the side of any existing
                // bet.
                cell.BackColor = Palette.Colour(BetType == BetTypeEnum.B ? "Back Shadow" : "Lay Shadow");
            }
            else if ((BothSides ? Ladder.StopLossAmount(price) : Ladder.StopLossAmount(price, BetType)) > 0)
            {
                cell.HasStopLoss = true;
                cell.MyValue = BothSides ? Ladder.DisplayStopLossAmount(price) : Ladder.DisplayStopLossAmount(price, BetType);
                cell.ForeColor = Palette.Colour("Negative Value Color");
            }
            else if (!InPriceColumn && Ladder.Options.PLColumnDisplay.Value == LadderOptions.PLColumnDisplayEnum.In_Bet_Column)
            {
                ProfitLossColumn.SetProfitLossCellAttributes(price, cell, Ladder, ColumnDefaultBackColor);
            }
        }

        public override void DoLayout()
        {
            base.DoLayout();
            // In price-column mode the header shows the last traded price instead of a title.
            if (Ladder.Selection != null && InPriceColumn) Header.Text = Ladder.Selection.DisplayLastTradedPrice;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            int index = CellIndex(e.Location);
            Cursor = index >= 0 && TextCells[index].HasBet ? Cursors.Hand : Cursors.Default;
            base.OnMouseMove(e);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            int index = CellIndex(e.Location);
            if (index < 0 || Ladder.Selection == null || e.Button != MouseButtons.Left) return;
            TextLadderCell cell = TextCells[index];
            BetTypeEnum side;
            // Where unmatched bets exist at the price, a click only ever cancels and never places
            // a bet.
            if (UnmatchedAmount(cell.Price, out side) > 0)
            {
                // With double-click cancelling, a single click only arms the cancel.
                bool doubleClick = (DateTime.Now - LastClick).TotalMilliseconds <= SystemInformation.DoubleClickTime;
                // Updated on every such click, so each further click within the double-click time
                // also counts as a double click.
                LastClick = DateTime.Now;
                if (Ladder.Options.CancelBetsAtPrice.Value == LadderOptions.CancelAllBetsAtPriceEnum.Single_Click || doubleClick)
                    Ladder.Selection.BetManager.CancelBets(cell.Price, false, true);
                return;
            }
            // The stake comes from the ladder's stake box, worked out for the side opposite the
            // column's.
            double stake = StakeControl.GetEnhancedStake(InvertedBetType(BetType), Ladder.Selection.Market, cell.Price, Ladder.Header.StakeBox.Stake, Ladder.Header.StakeBox.StakingType.Value);
            Ladder.SubmitBet(cell.Price, stake, BetType, true, false, false, Ladder.Selection, PlaceBetSource.LADDER_BET_COLUMN_CLICK);
        }
    }

    /// <summary>
    /// The money waiting at each price on one side. A left click bets that side at the price with
    /// the ladder's stake (the sides swap when the ladder takes the market); the right button's
    /// menu bets from the menu, hedges at the price, or bets the net stake.
    /// </summary>
    public abstract class StakeColumn : LadderColumnData
    {
        private readonly BetTypeEnum ColumnBetType;
        private int MaxStake;

        protected StakeColumn(Ladder ladder, BetTypeEnum betType) : base(ladder)
        {
            ColumnBetType = betType;
        }

        /// <summary>
        /// The side the column shows and bets.
        /// </summary>
        protected BetTypeEnum BetType => Ladder.Options.BetSubmission.Value == LadderOptions.BetSubmissionEnum.Market_Make ? ColumnBetType : InvertedBetType(ColumnBetType);

        private string Side => BetType == BetTypeEnum.B ? "Back" : "Lay";

        public override Color ColumnDefaultBackColor
        {
            get { return Color.White; }
        }

        public override void PopulateColumn(List<double> Odds)
        {
            MaxStake = 1;
            // Whole stakes are used, truncated. The floor of 1 keeps the bar division at the width
            // calculation away from zero.
            foreach (double price in Odds) MaxStake = Math.Max(MaxStake, (int)Ladder.Selection.LadderStake(price, BetType));
            base.PopulateColumn(Odds);
        }

        public override void SetTextCellAttributes(double price, TextLadderCell cell)
        {
            double stake = Ladder.Selection.LadderStake(price, BetType);
            cell.MyValue = Ladder.Selection.DisplayLadderStake(price, BetType);
            cell.ForeColor = Palette.Colour("Bet Detail Text");
            cell.DrawBar = false;
            cell.BarPixels = cell.MiniBarPixels = 0;
            if (stake <= 0)
                cell.BackColor = ColumnDefaultBackColor;
            else if (Ladder.Options.FullStakeShading.Value)
                cell.BackColor = Palette.Colour(price == (BetType == BetTypeEnum.B ? Ladder.Selection.BestBackPrice : Ladder.Selection.BestLayPrice) ? Side + " Header" : Side + " Detail");
            else
            {
                cell.BackColor = ColumnDefaultBackColor;
                cell.DrawBar = true;
                cell.BarColour = Palette.Colour(Side + " Detail");
                // Bars are scaled against the largest stake in the column. For example, stake 50,
                // MaxStake 200 and Width 80 give 20 pixels.
                cell.BarPixels = (int)Math.Round(stake / MaxStake * Width);
            }

            // While the last-traded flash shows, the last traded amount replaces the stake at that
            // price and both colours are tinted.
            if (Ladder.Options.LastTradedAmountDisplay.Value == LadderOptions.LastTradedAmountDisplayEnum.Stake_Column && price == Ladder.LastTradedPrice && Ladder.ShowLTPFlash)
            {
                cell.MyValue = Ladder.lastTradedAmountDisplay;
                cell.BackColor = Ladder.LTP_Color(cell.BackColor);
                cell.ForeColor = Ladder.LTP_Text_Color(cell.ForeColor);
            }
        }

        public override void DoLayout()
        {
            base.DoLayout();
            Header.BackColor = Palette.Colour(Side + " Header");
            Header.ForeColor = Palette.Colour(Side + " Header Text");
            Header.Text = TranslationManager.Translate("Ladder", Side);
        }

        private double LadderStake(double price)
        {
            return StakeControl.GetEnhancedStake(InvertedBetType(BetType), Ladder.Selection.Market, price, Ladder.Header.StakeBox.Stake, Ladder.Header.StakeBox.StakingType.Value);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            Cursor = CellIndex(e.Location) >= 0 ? Cursors.Hand : Cursors.Default;
            base.OnMouseMove(e);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            int index = CellIndex(e.Location);
            // Any button is accepted here: the left button bets at once, the right button opens
            // the menu, and others do nothing.
            if (index < 0 || Ladder.Selection == null) return;
            double price = TextCells[index].Price;
            if (e.Button == MouseButtons.Left)
                Ladder.SubmitBet(price, LadderStake(price), BetType, true, false, false, Ladder.Selection, PlaceBetSource.LADDER_STAKE_COLUMN_CLICK);
            else if (e.Button == MouseButtons.Right)
            {
                // Stays set until the menu's Closed handler clears it.
                IsOpeningMenu = true;
                PriceMenu(price).Show(this, e.Location);
            }
        }

        private ContextMenuStrip PriceMenu(double price)
        {
            // Selection, side and stake are captured when the menu opens, so its items act on
            // these values even if the ladder changes before an item is clicked.
            Selection selection = Ladder.Selection;
            BetTypeEnum betType = BetType;
            ContextMenuStrip menu = new ContextMenuStrip();
            string at = " @ " + selection.Market.DisplayLadderPrice(price);
            double stake = LadderStake(price);
            menu.Items.Add(TranslationManager.Translate("Ladder", Side) + " " + TranslationManager.CurrencyDisplay(stake) + at, null,
                delegate { Ladder.SubmitBet(price, stake, betType, true, true, false, selection, PlaceBetSource.LADDER_STAKE_COLUMN_MENU_CLICK); });
            menu.Items.Add(TranslationManager.Translate("Ladder", "Hedge") + at, null,
                delegate { Ladder.UserHedge(price, true, selection, false, PlaceBetSource.LADDER_STAKE_COLUMN_HEDGE_MENU_CLICK); });
            // Net items appear only when the amount is non-zero, and the absolute value is used
            // whatever its sign.
            double net = Math.Abs(selection.BetManager.NetStake);
            if (net > 0)
                menu.Items.Add(TranslationManager.Translate("Ladder", "NET Stake") + " " + TranslationManager.CurrencyDisplay(net) + at, null,
                    delegate { Ladder.SubmitBet(price, net, betType, true, true, false, selection, PlaceBetSource.LADDER_STAKE_COLUMN_NET_MENU_CLICK); });
            double netMinus = Math.Abs(selection.BetManager.NetStakeMinusUnmatched(betType));
            if (netMinus > 0)
                menu.Items.Add(TranslationManager.Translate("Ladder", "NET Stake less Unmatched") + " " + TranslationManager.CurrencyDisplay(netMinus) + at, null,
                    delegate { Ladder.SubmitBet(price, netMinus, betType, true, true, false, selection, PlaceBetSource.LADDER_STAKE_COLUMN_NET_MINUS_MENU_CLICK); });
            // The dispose is queued with BeginInvoke, so it runs after the Closed event has
            // finished rather than inside it.
            menu.Closed += delegate { IsOpeningMenu = false; BeginInvoke((MethodInvoker)menu.Dispose); };
            return menu;
        }
    }

    /// <summary>
    /// The back-side stake column, with its own column dynamics.
    /// </summary>
    public class BackStakeColumn : StakeColumn
    {
        public BackStakeColumn(Ladder ladder) : base(ladder, BetTypeEnum.B)
        {
        }

        public override ColumnDynamics ColumnDynamics
        {
            get { return Ladders.BackStakeColumnDynamics; }
        }
    }

    /// <summary>
    /// The lay-side stake column, with its own column dynamics.
    /// </summary>
    public class LayStakeColumn : StakeColumn
    {
        public LayStakeColumn(Ladder ladder) : base(ladder, BetTypeEnum.L)
        {
        }

        public override ColumnDynamics ColumnDynamics
        {
            get { return Ladders.LayStakeColumnDynamics; }
        }
    }
}
