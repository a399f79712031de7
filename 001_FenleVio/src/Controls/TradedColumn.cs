/*
 * Draws a ladder's traded-volume column, either as grey-shaded numbers or as horizontal bars, and
 * can also show position in queue when that option is chosen. PopulateColumn refreshes the header
 * and the shared MaxTraded value before the base population runs. Each cell's bar lengths and
 * shade are scaled against that maximum. The column hides itself when traded display is off or the
 * exchange flag is Betdaq.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System;
using FenleVio.Options;
using BetfairAPI.TaskBase;

namespace FenleVio.Controls
{
    public class TradedColumn : PositionInQueueBaseColumn
    {
        public TradedColumn(Ladder ladder) : base(ladder)
        {

        }

        /// <summary>
        /// Largest traded amount on the selection, refreshed in each PopulateColumn; each cell's
        /// amount is divided by it, so bars and shades are relative to the busiest price.
        /// </summary>
        private int MaxTraded;

        public override void SetTextCellAttributes(double price, TextLadderCell cell)
        {
            cell.DrawBar = Ladder.Options.TradedVolumeDisplay.Value == Options.LadderOptions.TradedVolumeDisplayEnum.Bars;
            // With no traded volume, or in number mode, both bar lengths are zeroed so that no
            // leftover bar is drawn.
            if (Ladder.Selection.Traded(cell.Price) == 0 || !cell.DrawBar)
            {
                cell.BarPixels = 0;
                cell.MiniBarPixels = 0;
            }
            else
            {
                // Bar length is the cell's share of MaxTraded times the column width, less 2
                // pixels when vertical cell spacing is on, so the busiest price fills the whole
                // usable width.
                cell.BarPixels = (int)(Math.Round(Ladder.Selection.Traded(cell.Price) / MaxTraded * (Width - (ApplicationOptionsManager.LadderOptions.VerticalCellSpacing.Value ? 2 : 0))));
                cell.MiniBarPixels = 0;
                try
                {
                    // The mini bar counts only volume traded at this price within the configured
                    // recent timespan, scaled the same way; any exception from the lookup leaves
                    // it at zero.
                    double t = Ladder.Selection.tradedAmountAtPriceHistoryManager.AmountAtPriceForLastSeconds(cell.Price, ApplicationOptionsManager.LadderOptions.TradedBarTimespan.Value);
                    if (t > 0)
                    {
                        cell.MiniBarPixels = (int)(Math.Round(t / MaxTraded * (Width - (ApplicationOptionsManager.LadderOptions.VerticalCellSpacing.Value ? 2 : 0))));
                    }
                    else
                    {
                        cell.MiniBarPixels = 0;
                    }

                }
                catch (Exception)
                {
                    cell.MiniBarPixels = 0;
                }
            }

            cell.MyValue = Ladder.Selection.DisplayLadderTraded(Math.Round(price, 2), ColumnDynamics);
            cell.BackColor = CellBackgroundColor(cell);

            // When queue position is set to show inside this column, it is written into the cell
            // after the traded value.
            if (Ladder.Selection != null && Ladder.Options.PIQColumnDisplay == Options.LadderOptions.PIQColumnDisplayEnum.In_Traded_Column)
            {
                SetPositionInQueueCellAttributes(price, cell);
            }
        }

        public override Color CellBackgroundColor(TextLadderCell cell)
        {
            if (Ladder.Options.TradedVolumeDisplay.Value == Options.LadderOptions.TradedVolumeDisplayEnum.Bars)
            {
                return Color.White;
            }
            if (cell.MyValue == "" || MaxTraded == 0)
            {
                return ColumnDefaultBackColor;
            }
            else
            {
                // Shade runs from 240 at no volume down to 175 at MaxTraded, so busier prices are
                // darker; any value outside 0..240 falls back to 240.
                var value = 240 - (int)((Ladder.Selection.Traded(cell.Price) / MaxTraded) * 65);
                if (value < 0 || value > 240)
                {
                    value = 240;
                }
                return Color.FromArgb(value, value, value);
            }
        }

        public override void DoLayout()
        {
            Wrapper.HideMe = !(Wrapper.Visible = Ladder.Options.ShowTraded.Value && (BetfairAPITask.BetdaqFlag.Value != BetfairAPITask.ProductExchange.Betdaq));
            base.DoLayout();
        }

        public override Options.ColumnDynamics ColumnDynamics
        {
            get
            {
                return Ladders.TradedColumnDynamics;
            }
        }

        public override Color ColumnDefaultBackColor
        {
            get
            {
                return Options.Palette.Colour("Ladder Traded Background");
            }
        }

        public override void PopulateColumn(List<double> Odds)
        {
            Header.Text = Ladder.Selection.DisplayTotalTradedLadder;
            // The header gets darker as the total text gains a K or M, and text with an M is also
            // shown in bold.
            if (Header.Text.Contains("M"))
            {
                Header.Font = Ladder.Options.LadderBoldFont;
                Header.BackColor = System.Drawing.Color.FromArgb(175, 175, 175);
            }
            else if (Header.Text.Contains("K"))
            {
                Header.Font = Ladder.Options.LadderStandardFont;
                Header.BackColor = System.Drawing.Color.FromArgb(205, 205, 205);
            }
            else
            {
                Header.Font = Ladder.Options.LadderStandardFont;
                Header.BackColor = System.Drawing.Color.FromArgb(235, 235, 235);
            }
            MaxTraded = Ladder.Selection.MaxTradedAmount;
            base.PopulateColumn(Odds);
        }

    }

}
