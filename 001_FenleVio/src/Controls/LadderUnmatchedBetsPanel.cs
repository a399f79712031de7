/*
 * Paints a panel docked at the top of a ladder, with one row for each unmatched bet of the
 * ladder's selection. Each row has a cancel image, a price or SP label on the left and an amount
 * on the right, over a back or lay colour. SetSizingParameters must run before any painting or
 * mouse handling, because OnPaint, OnMouseMove and OnClick all divide by the static RowHeight and
 * offset by ImageOffset. SetData loads MyBets from the selection, or sets it to null when there is
 * none. A left click on a row's image starts an asynchronous cancel of that bet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

namespace FenleVio.Controls
{
    public class LadderUnmatchedBetsPanel : Panel
    {
        /// <summary>
        /// Gives room for the configured footer bet count plus 4 pixels; for example, RowHeight 17
        /// and a count of 3 give 55.
        /// </summary>
        public static int RequiredHeight
        {
            get { return RowHeight * FenleVio.Options.ApplicationOptionsManager.LadderOptions.FooterBetCount.Value + 4; }
        }

        /// <summary>
        /// Truncates the measured sample-row width and adds 4 pixels; it stays zero until
        /// SetSizingParameters has run.
        /// </summary>
        public static int RequiredWidth
        {
            get{ return (int)string_size.Width + 4; }
        }

        private readonly Ladder Ladder;

        /// <summary>
        /// Rows are drawn top to bottom in list order; every loop checks for null, which SetData
        /// sets when there is no selection.
        /// </summary>
        public List<FenleVio.CoreDataTypes.Bet> MyBets = new List<FenleVio.CoreDataTypes.Bet>();

        public LadderUnmatchedBetsPanel(Ladder ladder)
        {
            DoubleBuffered = true;
            BackColor = System.Drawing.Color.White;
            Dock = DockStyle.Top;

            Ladder = ladder;

            this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
        }


        #region Stuff to do with Sizing etc.
        private static SizeF string_size;
        public static int RowHeight;

        /// <summary>
        /// Example: a measured height of 13.6 rounds to 14, and a 16-pixel image raises RowHeight
        /// to 17, so ImageOffset is (17-16)/2 = 0 by integer division.
        /// </summary>
        public static void SetSizingParameters()
        {
            string_size = Ladders.SizingGraphics.MeasureString(" X 10000.00 999.99", LadderBetsPanel.MyFont);
            RowHeight = (int)Math.Round(string_size.Height);
            if (RowHeight < BetControl.Cancel_X_Image.Height + 1) RowHeight = BetControl.Cancel_X_Image.Height + 1;
            ImageOffset = (RowHeight - BetControl.Cancel_X_Image.Height) / 2;
        }
        #endregion

        private static int ImageOffset;


        protected override void OnPaint(PaintEventArgs e)
        {
            // Drawing stops at Height/RowHeight + 1 rows, so a partly visible last row is still
            // drawn; a height of 50 with rows of 17 allows 3 rows.
            if (MyBets != null)
                for (int i = 0; i < MyBets.Count && i < (this.Height / RowHeight)+1; i++)
                {
                    using (System.Drawing.SolidBrush BackgroundBrush = new SolidBrush((MyBets[i].BetType == BetfairAPI.Betfair.Sports.Exchange.BetTypeEnum.B) ? FenleVio.Options.Palette.Colour("Back Detail") : FenleVio.Options.Palette.Colour("Lay Detail")))
                    {
                        // Filling RowHeight - 1 pixels leaves a one-pixel gap between rows.
                        e.Graphics.FillRectangle(BackgroundBrush, 0, (i * RowHeight), this.Width, RowHeight - 1);

                        e.Graphics.DrawImage(FenleVio.Controls.BetControl.Cancel_X_Image, 0, (i * RowHeight) + ImageOffset);

                        // If the category is none of E, M or L, both strings stay empty and only
                        // the background and image appear.
                        string Left = "";
                        string Right = "";

                        if (MyBets[i].BetCategoryType == BetfairAPI.Betfair.Sports.Exchange.BetCategoryTypeEnum.E)
                        {
                            Left = MyBets[i].Price.ToString();
                            Right = CoreDataTypes.TranslationManager.CurrencyDisplay(MyBets[i].RemainingSize);
                        }

                        if (MyBets[i].BetCategoryType == BetfairAPI.Betfair.Sports.Exchange.BetCategoryTypeEnum.M)
                        {
                            // M rows show the requested size, not the remaining size.
                            Left = "SP";
                            Right =  CoreDataTypes.TranslationManager.CurrencyDisplay(MyBets[i].RequestedSize);
                        }

                        if (MyBets[i].BetCategoryType == BetfairAPI.Betfair.Sports.Exchange.BetCategoryTypeEnum.L)
                        {
                            // L rows put > for a back bet and < for a lay bet before the price.
                            Left = "SP " + ((MyBets[i].BetType == BetfairAPI.Betfair.Sports.Exchange.BetTypeEnum.B) ? ">" : "<") + MyBets[i].Price.ToString();
                            Right = CoreDataTypes.TranslationManager.CurrencyDisplay(MyBets[i].RequestedSize);
                        }

                        // Both strings share one rectangle that starts at x = 16, past the image,
                        // and differ only in alignment.
                        e.Graphics.DrawString(Left, LadderBetsPanel.MyFont, FenleVio.Options.Palette.Brush("Bet Detail Text"), new System.Drawing.Rectangle(16, (i * RowHeight), this.Width - 20, RowHeight), FenleVio.Controls.MainInfoPanel.InfoControl.StringFormat_Left_Center);

                        e.Graphics.DrawString(Right, LadderBetsPanel.MyFont, FenleVio.Options.Palette.Brush("Bet Detail Text"), new System.Drawing.Rectangle(16, (i * RowHeight), this.Width - 20, RowHeight), FenleVio.Controls.MainInfoPanel.InfoControl.StringFormat_Right_Center);
                    }
                }


            base.OnPaint(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            bool Hand = false;


            for (int i = 0; MyBets != null && i < MyBets.Count && i < (this.Height / RowHeight)+1; i++)
            {
                // The pointer counts as over a row only within that row's cancel image; this uses
                // the same row limit as painting.
                if (new Rectangle(e.Location, new Size(1,1)).IntersectsWith(new Rectangle(0, (i * RowHeight) + ImageOffset, FenleVio.Controls.BetControl.Cancel_X_Image.Width, FenleVio.Controls.BetControl.Cancel_X_Image.Height)))
                {
                    Hand = true;
                }
            }

            
            this.Cursor = (Hand) ? System.Windows.Forms.Cursors.Hand : System.Windows.Forms.Cursors.Default;

            base.OnMouseMove(e);
        }


        protected override void OnClick(EventArgs e)
        {
            // The click only reaches the loop when it comes as MouseEventArgs with the left
            // button; any other click is ignored.
            System.Windows.Forms.MouseEventArgs Args = e as System.Windows.Forms.MouseEventArgs;

            if (Args != null && Args.Button == MouseButtons.Left)
                for (int i = 0; MyBets != null && i < MyBets.Count && i < (this.Height / RowHeight) + 1; i++)
                {
                    if (new Rectangle(Args.Location, new Size(1, 1)).IntersectsWith(new Rectangle(0, (i * RowHeight) + ImageOffset, FenleVio.Controls.BetControl.Cancel_X_Image.Width, FenleVio.Controls.BetControl.Cancel_X_Image.Height)))
                    {
                        // Only the cancel task is started here; MyBets and the display are left
                        // unchanged.
                        new BetfairAPIImplementations.CancelBets(Ladder.Selection.Market, MyBets[i]).ExecuteTaskAsync();
                    }
                }

            base.OnClick(e);
        }

        public void SetData()
        {
            if (Ladder.Selection != null)
            {
                MyBets = Ladder.Selection.BetManager.UnmatchedBets;
                // List.Reverse works in place on the list UnmatchedBets returned, so rows show
                // that list in reverse order.
                MyBets.Reverse();
            }
            else MyBets = null;
        }

        public void DoLayout()
        {
        }
    }
}
