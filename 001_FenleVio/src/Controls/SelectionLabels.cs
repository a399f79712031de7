/*
 * Defines the labels of a grid row as Label subclasses that the row paints and hit-tests itself
 * through DrawMe and HandleClick. SelectionLabel does the shared work. Update sets Text from the
 * abstract GetText, or empties it when there is no selection. DrawMe fills the back colour and
 * writes the text with padding and alignment, on one line with an ellipsis. Contains tests a point
 * against the label's own bounds. Each subclass picks the selection's display string and, where
 * needed, sets its colours in Update and decides whether it takes a click.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;
using FenleVio.Options;
using BetfairAPI.Betfair.Sports.Exchange;

namespace FenleVio.Controls.SelectionLabels
{
    /// <summary>
    /// A label of a grid row. The row paints its labels itself (DrawMe onto the row's graphics,
    /// shifted by the offset of the control holding them) and passes clicks in (HandleClick);
    /// Update takes the text and colours from the selection.
    /// </summary>
    public abstract class SelectionLabel : Label
    {
        protected SelectionLabel()
        {
            // Transparent by default, so DrawMe fills nothing unless a subclass sets a colour.
            BackColor = Color.Transparent;
        }

        /// <summary>
        /// The text of this label for a selection.
        /// </summary>
        protected abstract string GetText(Selection selection);

        public virtual void Update(Selection selection)
        {
            // With no selection the text is empty, so DrawMe draws only the background.
            Text = selection == null ? "" : GetText(selection);
        }

        public virtual void Reset()
        {
            Text = "";
        }

        /// <summary>
        /// Whether a click at this point (in the holder's coordinates) is this label's.
        /// </summary>
        public virtual bool HandleClick(Point location, Selection selection)
        {
            // By default a label takes no click.
            return false;
        }

        protected bool Contains(Point location)
        {
            // Tested against Location without the paint offset, so the point must be in the
            // holder's coordinates.
            return new Rectangle(Location, Size).Contains(location);
        }

        public virtual void DrawMe(Graphics graphics, Point offset)
        {
            Rectangle rectangle = new Rectangle(Left + offset.X, Top + offset.Y, Width, Height);
            // Only a colour with some opacity is filled; a transparent one leaves the row's own
            // background showing.
            if (BackColor != Color.Transparent && BackColor.A != 0)
                using (Brush back = new SolidBrush(BackColor))
                    graphics.FillRectangle(back, rectangle);
            // Empty text stops after the background.
            if (string.IsNullOrEmpty(Text)) return;
            // The text area shrinks by the padding: a 60 by 20 box with padding 2 on every side
            // writes into 56 by 16.
            rectangle = new Rectangle(rectangle.X + Padding.Left, rectangle.Y + Padding.Top, rectangle.Width - Padding.Horizontal, rectangle.Height - Padding.Vertical);
            using (Brush fore = new SolidBrush(ForeColor))
            using (StringFormat format = Format(TextAlign))
                graphics.DrawString(Text, Font, fore, rectangle, format);
        }

        private static StringFormat Format(ContentAlignment alignment)
        {
            // Kept to one line and cut with an ellipsis when too long.
            StringFormat format = new StringFormat { Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap };
            string name = alignment.ToString();
            // Alignment is read from the enum name: MiddleRight starts with neither Top nor
            // Bottom, so it is centred vertically, and it ends with Right, so it goes to the far
            // side.
            format.LineAlignment = name.StartsWith("Top") ? StringAlignment.Near : name.StartsWith("Bottom") ? StringAlignment.Far : StringAlignment.Center;
            format.Alignment = name.EndsWith("Left") ? StringAlignment.Near : name.EndsWith("Right") ? StringAlignment.Far : StringAlignment.Center;
            return format;
        }

        protected static Color SignColour(bool positive)
        {
            // The profit and loss labels use this to colour their text by sign.
            return positive ? Palette.Colour("Positive Value Color") : Palette.Colour("Negative Value Color");
        }
    }

    /// <summary>
    /// A price box of the grid: the price at a depth (position 0 the best) on one side.
    /// </summary>
    public class PriceLabel : SelectionLabel
    {
        public readonly int m_position;
        public readonly BetTypeEnum m_betType;
        /// <summary>
        /// Whether this box holds the last traded price; Update sets it and DrawMe reads it.
        /// </summary>
        private bool LastTraded;

        public PriceLabel(int position, BetTypeEnum betType)
        {
            m_position = position;
            m_betType = betType;
            Font = new Font("Tahoma", 8.5F, FontStyle.Bold);
            TextAlign = ContentAlignment.MiddleCenter;
        }

        protected override string GetText(Selection selection)
        {
            return selection.DisplayPrice(m_position, m_betType);
        }

        public override void Update(Selection selection)
        {
            base.Update(selection);
            LastTraded = selection != null && selection.IsLastTraded(m_position, m_betType);
            bool back = m_betType == BetTypeEnum.B;
            // The best price, position 0, gets the button colour, and deeper prices get the shadow
            // colour of their side.
            BackColor = Palette.Colour(m_position == 0 ? (back ? "Back Button" : "Lay Button") : (back ? "Back Shadow" : "Lay Shadow"));
            ForeColor = Palette.Colour(back ? "Back Button Text" : "Lay Button Text");
        }

        public override void Reset()
        {
            base.Reset();
            // A cleared box is not framed.
            LastTraded = false;
        }

        public override bool HandleClick(Point location, Selection selection)
        {
            // Only a box whose price at this depth is above zero takes a click.
            return Contains(location) && selection != null && selection.GetPrice(m_position, m_betType) > 0;
        }

        /// <summary>
        /// The box whose price traded last is framed.
        /// </summary>
        public override void DrawMe(Graphics graphics, Point offset)
        {
            base.DrawMe(graphics, offset);
            // Drawn over the box with a 2-pixel pen, inset by one pixel, so the frame stays within
            // the box.
            if (LastTraded)
                using (Pen pen = new Pen(Palette.Colour("LTP Last"), 2))
                    graphics.DrawRectangle(pen, Left + offset.X + 1, Top + offset.Y + 1, Width - 2, Height - 2);
        }
    }

    /// <summary>
    /// The amount available under a price box.
    /// </summary>
    public class AvailableStakeLabel : SelectionLabel
    {
        public readonly int m_position;
        public readonly BetTypeEnum m_betType;

        public AvailableStakeLabel(int position, BetTypeEnum betType)
        {
            m_position = position;
            m_betType = betType;
            Font = new Font("Tahoma", 7F);
            TextAlign = ContentAlignment.MiddleCenter;
        }

        protected override string GetText(Selection selection)
        {
            return selection.DisplayAvailableStake(m_position, m_betType);
        }

        public override void Update(Selection selection)
        {
            base.Update(selection);
            bool back = m_betType == BetTypeEnum.B;
            // Same colours as the price box at this depth and side.
            BackColor = Palette.Colour(m_position == 0 ? (back ? "Back Button" : "Lay Button") : (back ? "Back Shadow" : "Lay Shadow"));
            ForeColor = Palette.Colour(back ? "Back Button Text" : "Lay Button Text");
        }

        public override bool HandleClick(Point location, Selection selection)
        {
            // Whether it is clickable depends on the price at this depth being above zero, not on
            // the amount shown.
            return Contains(location) && selection != null && selection.GetPrice(m_position, m_betType) > 0;
        }
    }

    public class DescriptionLabel : SelectionLabel
    {
        protected override string GetText(Selection selection)
        {
            return selection.DisplayName;
        }
    }

    public class LastTradedPriceLabel : SelectionLabel
    {
        protected override string GetText(Selection selection)
        {
            return selection.DisplayLastTradedPrice;
        }
    }

    public class SelectionTotalTradedLabel : SelectionLabel
    {
        protected override string GetText(Selection selection)
        {
            return selection.DisplayTotalTraded;
        }
    }

    public class WeightOfMoneyLabel : SelectionLabel
    {
        protected override string GetText(Selection selection)
        {
            return selection.DisplayWeightOfMoney;
        }
    }

    /// <summary>
    /// The amount traded on the last refresh.
    /// </summary>
    public class RecentlyTradedAmountLabel : SelectionLabel
    {
        protected override string GetText(Selection selection)
        {
            return selection.LastTradedAmount;
        }
    }

    /// <summary>
    /// Ticks between the best back and lay prices.
    /// </summary>
    public class SpreadTicksLabel : SelectionLabel
    {
        protected override string GetText(Selection selection)
        {
            return selection.DisplaySpreadTicks;
        }
    }

    public class IfWinLabel : SelectionLabel
    {
        protected override string GetText(Selection selection)
        {
            return selection.DisplayIfWinPL;
        }

        public override void Update(Selection selection)
        {
            base.Update(selection);
            // With no selection the previous colour stays, and the text is empty then.
            if (selection != null) ForeColor = SignColour(selection.IfWinPositive);
        }
    }

    public class IfLossLabel : SelectionLabel
    {
        protected override string GetText(Selection selection)
        {
            return selection.DisplayIfLossPL;
        }

        public override void Update(Selection selection)
        {
            base.Update(selection);
            if (selection != null) ForeColor = SignColour(selection.IfLossPositive);
        }
    }

    /// <summary>
    /// The stake that greens the selection up at the current price; a click on it hedges.
    /// </summary>
    public class HedgeStakeLabel : SelectionLabel
    {
        protected override string GetText(Selection selection)
        {
            return selection.DisplayHedgeStake;
        }

        public override bool HandleClick(Point location, Selection selection)
        {
            // Clickable only while the hedge stake is nonzero.
            return Contains(location) && selection != null && selection.QuickHedgeStake != 0.0;
        }
    }

    /// <summary>
    /// The selection's profit once hedged; a click on it hedges.
    /// </summary>
    public class BookProfitLossLabel : SelectionLabel
    {
        protected override string GetText(Selection selection)
        {
            return selection.DisplayBookProfitLoss;
        }

        public override void Update(Selection selection)
        {
            base.Update(selection);
            // Coloured by the net book profit from PLDisplayInfo; zero counts as positive.
            if (selection != null) ForeColor = SignColour(PLDisplayInfo.GetProfitLossNet(selection.BookProfitLoss(), selection.Market) >= 0);
        }

        public override bool HandleClick(Point location, Selection selection)
        {
            // Same rule as the hedge stake label: a click counts only while the hedge stake isn't
            // zero.
            return Contains(location) && selection != null && selection.QuickHedgeStake != 0.0;
        }
    }
}
