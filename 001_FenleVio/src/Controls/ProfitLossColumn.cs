/*
 * Shows, for each ladder price, the profit or loss of the selection at that price. The
 * PLTypeDisplay option chooses hedged book figures or figures for the selection alone. The header
 * shows the same figure at the last matched price. Left-clicking a row trades at that row's price:
 * it places a hedge, or a bet against the current net stake. Moving the mouse shows a hand cursor
 * only where the relevant stake is non-zero. SetProfitLossCellAttributes is public and static and
 * takes the ladder as an argument.
 */
using System;
using FenleVio.Options;
using System.Collections.Generic;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;
using FenleVio.Options;
using System.Drawing;

namespace FenleVio.Controls
{
	public class ProfitLossColumn : LadderColumnData
	{
		public ProfitLossColumn(Ladder ladder)
			: base(ladder)
		{}

        public override Color CellBackgroundColor(TextLadderCell cell)
			{return Color.White;}

        public override void SetTextCellAttributes(double price, TextLadderCell cell)
		{ SetProfitLossCellAttributes(price, cell, Ladder, ColumnDefaultBackColor); }

        public override ColumnDynamics ColumnDynamics
		{ get {return Ladders.PLColumnDynamics;} }

        public override Color ColumnDefaultBackColor
			{ get { return Palette.Colour("Ladder P && L Background"); } }

	    public override void DoLayout()
        {
            // The column and its wrapper are visible only when profit and loss are set to display
            // in their own column.
            Wrapper.HideMe = !(Wrapper.Visible = Ladder.Options.PLColumnDisplay.Value == Options.LadderOptions.PLColumnDisplayEnum.Own_Column);

            base.DoLayout();
        }

        public static void SetProfitLossCellAttributes(double price, TextLadderCell cell, Ladder Ladder, Color DefaultBackColor)
        {
			// The figure is rounded to two decimals, e.g. 3.14159 becomes 3.14, and then passed
			// through GetProfitLossNet for the market.
			double value = Ladder.Options.PLTypeDisplay.Value == Options.LadderOptions.PLTypeDisplayEnum.Hedged_Profit ?
				Math.Round(Ladder.Selection.BookProfitLoss(price), 2) :
				Math.Round(Ladder.Selection.SelectionOnlyProfitLoss(price), 2);

			value = PLDisplayInfo.GetProfitLossNet(value, Ladder.Selection.Market);

            cell.MyValue = TranslationManager.DecimalDisplay(value, false);
			cell.ForeColor = (value >= 0) ? Palette.Colour("Positive Value Color") : Palette.Colour("Negative Value Color");
			// Zero would otherwise take the positive colour, because 0 >= 0, so it is set to gray.
			if (value == 0) cell.ForeColor = Color.Gray;
			cell.BackColor = DefaultBackColor;
		}

        public override void PopulateColumn(List<double> Odds)
		{
			// The base method formats each cell through SetTextCellAttributes before the header is
			// filled.
			base.PopulateColumn(Odds);
			double value = Ladder.Options.PLTypeDisplay.Value == Options.LadderOptions.PLTypeDisplayEnum.Hedged_Profit ?
				Math.Round(Ladder.Selection.BookProfitLoss(Ladder.Selection.LastPriceMatched), 2) :
				Math.Round(Ladder.Selection.SelectionOnlyProfitLoss(Ladder.Selection.LastPriceMatched), 2);

			Header.Text = TranslationManager.DecimalDisplay(value, false);
			Header.ForeColor = (value >= 0) ? Palette.Colour("Positive Value Color") : Palette.Colour("Negative Value Color");
			if (value == 0) Header.ForeColor = Color.Gray;
			Header.BackColor = Color.White;
		}

		protected override void OnClick(EventArgs e)
		{
			int cellIndex = CellIndex((e as MouseEventArgs).Location);
			// Clicks outside the rows only run the base handler.
			if (cellIndex < 0)
			{
				base.OnClick(e);
				return;
			}
			double price = TextCells[cellIndex].Price;
            if ((e as MouseEventArgs).Button == MouseButtons.Left)
            {
                if (Ladder.Options.PLTypeDisplay.Value == FenleVio.Options.LadderOptions.PLTypeDisplayEnum.Hedged_Profit)
                    FenleVio.Controls.Ladder.UserHedge(price, false, Ladder.Selection, false, BetfairAPIImplementations.PlaceBetSource.LADDER_PROFIT_LOSS_COLUMN_CLICK);
                else
                {
                    // The sign of the net stake sets the bet type, which is then inverted. E.g. a
                    // net stake of 10 gives B, which becomes L for 10 at the clicked price. A net
                    // stake of 0 submits nothing.
                    double selectionOnlyNetStakeAt = Ladder.Selection.BetManager.NetStake;

                    BetfairAPI.Betfair.Sports.Exchange.BetTypeEnum betType = selectionOnlyNetStakeAt > 0 ? BetfairAPI.Betfair.Sports.Exchange.BetTypeEnum.B : BetfairAPI.Betfair.Sports.Exchange.BetTypeEnum.L;
                    if (selectionOnlyNetStakeAt != 0)
                        FenleVio.Controls.Ladder.SubmitBet(price, selectionOnlyNetStakeAt, LadderColumnData.InvertedBetType(betType),
                            false, false, false, Ladder.Selection, BetfairAPIImplementations.PlaceBetSource.LADDER_PROFIT_LOSS_COLUMN_CLICK);
                }
            } 
			base.OnClick(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
            try
            {
                int cellindex = CellIndex(e.Location);
                if (cellindex >= 0)
                {
                    string value = TextCells[cellindex].MyValue;
                    bool hedged = Ladder.Options.PLTypeDisplay.Value == FenleVio.Options.LadderOptions.PLTypeDisplayEnum.Hedged_Profit;
                    double price = TextCells[cellindex].Price;

                    // The stake tested is the hedge stake at that price when hedged, otherwise the
                    // net stake.
                    double stake = hedged ?
                        Ladder.Selection.HedgeStake(price) :
                        Ladder.Selection.BetManager.NetStake;

                    Cursor = stake != 0 ? Cursors.Hand : Cursors.Default;
                }
                else Cursor = Cursors.Default;
            }
            catch (Exception ex)
            {
                // Any failure is logged and the cursor is reset, and the base handler still runs.
                ErrorManager.LogException(this, "OnMouseMove", ex);
                Cursor = Cursors.Default;
            }

            base.OnMouseMove(e);
		}
	}
}
