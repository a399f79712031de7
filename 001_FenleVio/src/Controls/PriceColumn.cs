/*
 * Central price column of the ladder. Each text cell shows the selection's display price, coloured
 * for the last traded price and for crossover prices, and can also be passed to
 * SetPositionInQueueCellAttributes. The header shows either the last traded amount or the last
 * matched price. When the selection has unmatched bets, clicking the header cancels them.
 */
using System;
using FenleVio.Options;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;
using FenleVio.Options;
using System.Drawing;

namespace FenleVio.Controls
{
	public class PriceColumn : PositionInQueueBaseColumn
	{
		public PriceColumn(Ladder ladder)
			: base(ladder)
		{
			BackColor = Color.LightGray;
            Header.Click += new EventHandler(Header_Click);
        }

        public override void SetTextCellAttributes(double price, TextLadderCell cell)
		{
			cell.MyValue = Ladder.Selection.Market.DisplayLadderPrice(price);
			cell.BackColor = CellBackgroundColor(cell);
			cell.ForeColor = CellForegroundColor(cell);
			// With the amount display set to the price column and the flash active, the last
			// traded row shows the traded amount instead of its price.
			if (Ladder.Options.LastTradedAmountDisplay.Value == Options.LadderOptions.LastTradedAmountDisplayEnum.Price_Column && Ladder.Selection != null)
				if (cell.Price == Ladder.LastTradedPrice && Ladder.ShowLTPFlash) cell.MyValue = Ladder.lastTradedAmountDisplay;

			if (Ladder.Selection != null)
				if (Ladder.Options.PIQColumnDisplay.Value == Options.LadderOptions.PIQColumnDisplayEnum.In_Price_Column)
					SetPositionInQueueCellAttributes(price, cell);
		}

		public override Color CellBackgroundColor(TextLadderCell cell)
		{
			// The last traded colour beats the crossover colour, which beats the status default.
			if (cell.Price == Ladder.LastTradedPrice)
				return Ladder.LTP_Color(ColumnDefaultBackColor);
			if (Ladder.Selection.Market.OddsManager.IsCrossoverOdds(cell.Price)) return CrossoverColor(Ladder.Selection);
			return ColumnDefaultBackColor;
		}

        public Color CellForegroundColor(TextLadderCell cell)
		{
			if (cell.Price == Ladder.LastTradedPrice)
				return Ladder.LTP_Text_Color(DefaultPriceForeColor(Ladder.Selection));
			return DefaultPriceForeColor(Ladder.Selection);
		}

		public override void DoLayout()
		{
            // The column's parent is shown unless bets are displayed in the price column, and
            // HideMe is set to the opposite.
            Wrapper.HideMe = !(Parent.Visible = Ladder.Options.BetDisplay.Value != Options.LadderOptions.BetDisplayEnum.In_Price_Column);

			base.DoLayout();

			Header.BackColor = Ladder.LTP_Color(ColumnDefaultBackColor);
			if (Ladder.Selection != null)
				Header.Text = Ladder.Selection.DisplayLastTradedPrice;
		}

		public override ColumnDynamics ColumnDynamics
		{ get { return Ladders.PriceColumnDynamics; } }

		public override Color ColumnDefaultBackColor
		{ get { return LadderColumnData.DefaultPriceBackColor(Ladder.Selection); } }

        public override void UpdateLadders(bool primary_ladder)
        {
		    base.UpdateLadders(primary_ladder);
            // A last traded price of 0 resets the header back colour. Otherwise the header is
            // coloured as the last traded price and shows either the traded amount or the last
            // matched price, depending on the option.
            if (Ladder.LastTradedPrice == 0)
                Header.BackColor = ColumnDefaultBackColor;
            else
            {
			    Header.BackColor = Ladder.LTP_Color(ColumnDefaultBackColor);
			    Header.ForeColor = Ladder.LTP_Text_Color(DefaultPriceForeColor(Ladder.Selection));

                if (Ladder.Options.LastTradedAmountDisplay.Value == Options.LadderOptions.LastTradedAmountDisplayEnum.Price_Header)
                    Header.Text = Ladder.lastTradedAmountDisplay;
                else Header.Text = Ladder.Selection.Market.DisplayLadderPrice(Ladder.Selection.LastPriceMatched);
            }

            // A hand cursor shows that a header click will cancel bets.
            if (Ladder.HasUnmatchedBacks || Ladder.HasUnmatchedLays)
                Header.Cursor = Cursors.Hand;
            else Header.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Cancels all bets on this selection, and only when it has unmatched backs or lays.
        /// </summary>
        void Header_Click(object sender, EventArgs e)
        {
            if (Ladder.HasUnmatchedBacks || Ladder.HasUnmatchedLays)
                Ladder.Selection.Market.CancelAllBets(Market.CancelBetsEnum.Cancel_All_Bets, true, Ladder.Selection);
        }
    }
}
