/*
 * Keeps a snapshot of the ladder selection's matched bets and paints it as shaded rows in the
 * ladder footer. SetSizingParameters must run before any painting, because it fixes the static row
 * height and width from the footer font, and both RequiredHeight and the row count in OnPaint are
 * built on RowHeight. SetData rebuilds the list from the selection's bet manager and sorts it,
 * newest match first. OnPaint reads only the list SetData last stored, so nothing is fetched while
 * painting.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;
using BetfairAPI.Betfair.Sports.Exchange;

namespace FenleVio.Controls
{
    /// <summary>
    /// The ladder footer's list of the selection's matched bets, newest first: price on the left,
    /// matched amount on the right, in the colour of the side. Sized like the unmatched list.
    /// </summary>
    public class LadderMatchedBetsPanel : Panel
    {
        private static SizeF string_size;
        public static int RowHeight;

        public static int RequiredHeight
        {
            // Room for the footer's bet count of rows plus 4 pixels for the Fixed3D border; for
            // example, 15-pixel rows and a count of 5 give 79.
            get { return RowHeight * FenleVio.Options.ApplicationOptionsManager.LadderOptions.FooterBetCount.Value + 4; }
        }

        public static int RequiredWidth
        {
            get { return (int)string_size.Width + 4; }
        }

        /// <summary>
        /// Measured with the footer font and the widest expected price and amount.
        /// </summary>
        public static void SetSizingParameters()
        {
            string_size = Ladders.SizingGraphics.MeasureString(" 10000.00 999.99", LadderBetsPanel.MyFont);
            // Rounded and kept at least 1, so that once this has run, OnPaint's Height / RowHeight
            // never divides by zero.
            RowHeight = Math.Max(1, (int)Math.Round(string_size.Height));
        }

        private readonly Ladder Ladder;
        private List<BetDisplayLine> MyBets = new List<BetDisplayLine>();

        public LadderMatchedBetsPanel(Ladder ladder)
        {
            Ladder = ladder;
            DoubleBuffered = true;
            BackColor = Color.White;
            Dock = DockStyle.Top;
            BorderStyle = BorderStyle.Fixed3D;
        }

        public void SetData()
        {
            if (Ladder.Selection == null)
            {
                MyBets = new List<BetDisplayLine>();
                return;
            }
            BetDisplayLine.BDL_List lines = new BetDisplayLine.BDL_List(Ladder.Selection.Market.selectionDisplayManager);
            Ladder.Selection.BetManager.GetMatchedBetDisplayItems(lines, Ladder.Selection, true);
            // The comparison runs y against x, which sorts in descending order, so the latest
            // MatchedDate comes first.
            lines.Sort((x, y) => y.MatchedDate.CompareTo(x.MatchedDate));
            MyBets = lines;
        }

        public void DoLayout()
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The reference is taken once, so the loop works on a single list even if SetData
            // replaces MyBets meanwhile.
            List<BetDisplayLine> bets = MyBets;
            // At most one row more than fits is drawn, so a partly visible last row still shows;
            // for example, 79 pixels at 15 a row draws up to 6.
            for (int i = 0; bets != null && i < bets.Count && i < Height / RowHeight + 1; i++)
            {
                using (SolidBrush background = new SolidBrush(FenleVio.Options.Palette.Colour(bets[i].BetType == BetTypeEnum.B ? "Back Detail" : "Lay Detail")))
                {
                    // One pixel less than the row leaves a gap line between rows.
                    e.Graphics.FillRectangle(background, 0, i * RowHeight, Width, RowHeight - 1);
                }
                Rectangle line = new Rectangle(2, i * RowHeight, Width - 6, RowHeight);
                e.Graphics.DrawString(bets[i].Price.ToString(), LadderBetsPanel.MyFont, FenleVio.Options.Palette.Brush("Bet Detail Text"), line, MainInfoPanel.InfoControl.StringFormat_Left_Center);
                e.Graphics.DrawString(TranslationManager.CurrencyDisplay(bets[i].Stake), LadderBetsPanel.MyFont, FenleVio.Options.Palette.Brush("Bet Detail Text"), line, MainInfoPanel.InfoControl.StringFormat_Right_Center);
            }
            base.OnPaint(e);
        }
    }
}
