/*
 * Maps odds to vertical pixel positions on an in-running selection bar so that higher odds sit
 * nearer the top, and maps mouse positions back to odds. Two scales are used: a tick scale, where
 * each price tick from the market's OddsManager takes a fixed step, and a win scale, where y is
 * proportional to 1/odds. The painting methods take these pixel positions and fill back and lay
 * shading, min/max matched markers, and hedge profit/loss columns. The hedge column methods store
 * their rectangles on the progress control, and the MouseOdds label methods read RedRectangle back
 * so their text avoids that column.
 */
using FenleVio.Options;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;



namespace FenleVio.Controls.InRunning.Strategy
{
    /// <summary>
    /// Declares no instance fields, so one shared instance can serve every control; all per-control
    /// data comes from the InRunningSelectionProgress argument.
    /// </summary>
    public class TopStrategy : TopBottomStrategyBase
    {
        private static TopStrategy instance;
        public static TopStrategy Instance
        {
            get
            {
                // Created on first read and reused after that; the private constructor keeps this
                // the only instance.
                if (instance == null)
                {
                    instance = new TopStrategy();
                }

                return instance;
            }
        }
        private TopStrategy() { }

        /// <summary>
        /// Inverse of getBetFairOddsByPosition: the pixel row counts up from the bottom edge by one
        /// step per tick, and the result is clamped to the range 0 to Height.
        /// </summary>
        protected override int getTickPosition(double odds, InRunningSelectionProgress selectionProgress)
        {
            int position = selectionProgress.Height;
            double calculatedStep = getStep(selectionProgress);

            // The +1 makes the lowest tick (index 0) sit one step above the bottom edge;
            // getBetFairOddsByPosition subtracts the same 1 before calling Price.
            double tick = selectionProgress.Selection.Market.OddsManager.Tick(odds) + 1;

            // Example: Height 400, step 2, Tick returns 9, so tick is 10 and position is 400 - 20
            // = 380; higher odds give larger ticks and smaller y, which is nearer the top.
            position = selectionProgress.Height - Convert.ToInt32(tick*calculatedStep);
            // Odds beyond the top of the scale give a negative position, which is returned as 0.
            if (position >= 0)
            {
                if (position <= selectionProgress.Height)
                {
                    return position;
                }
                else
                {
                    return selectionProgress.Height;
                }
            }
            return 0;
        }

        /// <summary>
        /// Win scale: y is the implied probability times Height, so odds 2.0 on a 400 px bar give
        /// 200 and odds 4.0 give 100; the result is clamped to the range 0 to Height.
        /// </summary>
        protected override int getWinPosition(double odds, InRunningSelectionProgress selectionProgress)
        {
            int position = selectionProgress.Height;
            // For odds of zero or below, the odds value itself is used as the factor, so the
            // product is zero or negative and the method returns 0.
            position = Convert.ToInt32((odds > 0 ? 1 / odds : odds) * Convert.ToDouble(selectionProgress.Height));

            if (position >= 0)
            {
                if (position <= selectionProgress.Height)
                {
                    return position;
                }
                else
                {
                    return selectionProgress.Height;
                }
            }
            return 0;
        }

        protected override void MinMaxRectangleDotted(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress)
        {
            double minPriceMatched = selectionProgress.Selection.MinPriceMatched;
            double maxPriceMatched = selectionProgress.Selection.MaxPriceMatched;

            int middle = selectionProgress.Width / 2;
            int topPosition = getPosition(maxPriceMatched, selectionProgress);
            int buttomPosition = getPosition(minPriceMatched, selectionProgress);

            using (Pen pen = new Pen(Color.Black))
            {
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                // An 8 px wide box centred on the bar, running from the row of the highest matched
                // price down to the row of the lowest; its height is positive only while the max
                // price maps above the min price.
                Rectangle rect = new Rectangle(middle - 4, topPosition, 8, buttomPosition - topPosition);
                pevent.Graphics.DrawRectangle(pen, rect);
            }
        }

        /// <summary>
        /// Same box as MinMaxRectangleDotted but drawn with a solid outline.
        /// </summary>
        protected override void MinMaxRectangle(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress)
        {
            double minPriceMatched = selectionProgress.Selection.MinPriceMatched;
            double maxPriceMatched = selectionProgress.Selection.MaxPriceMatched;

            int middle = selectionProgress.Width / 2;
            int topPosition = getPosition(maxPriceMatched, selectionProgress);
            int buttomPosition = getPosition(minPriceMatched, selectionProgress);

            using (Pen pen = new Pen(Color.Black))
            {
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                Rectangle rect = new Rectangle(middle - 4, topPosition, 8, buttomPosition - topPosition);
                pevent.Graphics.DrawRectangle(pen, rect);
            }
        }

        /// <summary>
        /// Draws the mouse odds, and the hedge price when there is one, near the bottom edge of the
        /// bar.
        /// </summary>
        protected override void MouseOdds_FINISH(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress)
        {
            int Xposition = selectionProgress.Width/2;
            if (selectionProgress.RedRectangle != null)
            {
                // When the red hedge rectangle starts at or right of the centre, the labels move
                // to the left edge so they do not cover that column.
                if (selectionProgress.RedRectangle.Rectangle.Location.X >= selectionProgress.Width / 2)
                {
                    Xposition = 0;
                }
            }
           // The odds text sits 20 px above the bottom edge, and the hedge text goes a further 20
           // px higher.
           Point finishPoint = new Point(Xposition, selectionProgress.Height - 20);
           using (Brush brush = new SolidBrush(Color.Black))
           {
               pevent.Graphics.DrawString(selectionProgress.MouseOdds,
                              selectionProgress.Font,
                              brush,
                              finishPoint);
           }
           if (selectionProgress.HedgePrice != null)
           {
               finishPoint = new Point(Xposition, selectionProgress.Height - 40);

               // A hedge price containing a minus sign is drawn in the negative colour, and any
               // other hedge price in the positive colour.
               Brush b = selectionProgress.HedgePrice.Contains("-") ? new SolidBrush(Palette.Colour("Negative Value Color")) : new SolidBrush(Palette.Colour("Positive Value Color"));
               using (b)
               {
                   pevent.Graphics.DrawString(selectionProgress.HedgePrice,
                       selectionProgress.Font,
                       b,
                       finishPoint);
               }
           }
        }

        /// <summary>
        /// Mirror of MouseOdds_FINISH at the top edge: the odds text is at y 0 and the hedge text
        /// is at y 20, using the same left or centre column choice.
        /// </summary>
        protected override void MouseOdds_START(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress)
        {
            int Xposition = selectionProgress.Width / 2;
            if (selectionProgress.RedRectangle != null)
            {
                if (selectionProgress.RedRectangle.Rectangle.Location.X >= selectionProgress.Width / 2)
                {
                    Xposition = 0;
                }
            }
            Point startPoint = new Point(Xposition, 0);
            using (Brush brush = new SolidBrush(Color.Black))
            {


                pevent.Graphics.DrawString(selectionProgress.MouseOdds,
                               selectionProgress.Font,
                               brush,
                               startPoint);
            }
            if (selectionProgress.HedgePrice != null)
            {
                startPoint = new Point(Xposition, 20);
                Brush b = selectionProgress.HedgePrice.Contains("-") ? new SolidBrush(Palette.Colour("Negative Value Color")) : new SolidBrush(Palette.Colour("Positive Value Color"));
                using (b)
                {
                    pevent.Graphics.DrawString(selectionProgress.HedgePrice,
                        selectionProgress.Font,
                        b,
                        startPoint);
                }
            }
        }

        protected override void MouseOdds_MOUSE(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress)
        {
            // The right limit leaves room for a four-character label, measured as the string
            // "1000" in the control font, so the text near the cursor stays inside the bar.
            int rightScreenPosition = selectionProgress.Width - (int)pevent.Graphics.MeasureString("1000", selectionProgress.Font).Width;
            int upScreenPosition = 0;
            if (selectionProgress.HedgePrice != null && selectionProgress.HedgePrice.Length > 0)
            {
                // With a hedge line to show, the odds label stays at least 15 px down so the hedge
                // text can be drawn 15 px above it without going off the top.
                upScreenPosition = 15;
            }

            Point mousePoint = selectionProgress.MousePoint;
            // Offsets the label 5 px right of the cursor and 10 px above it, then clamps it.
            // Example with a hedge price: cursor (50, 12) becomes (55, 2), Y is clamped to 15, and
            // the hedge text is drawn at y 0.
            mousePoint.X += 5;
            mousePoint.Y -= 10;
            mousePoint.X = mousePoint.X > rightScreenPosition ? rightScreenPosition : mousePoint.X;
            mousePoint.Y = mousePoint.Y < upScreenPosition ? upScreenPosition : mousePoint.Y;
            using (Brush brush = new SolidBrush(Color.Black))
            {
                pevent.Graphics.DrawString(selectionProgress.MouseOdds,
                               selectionProgress.Font,
                               brush,
                               mousePoint);
            }
            if (selectionProgress.HedgePrice != null && selectionProgress.HedgePrice.Length > 0)
            {
                int Xposition = selectionProgress.Width / 2;
                if (selectionProgress.RedRectangle != null)
                {
                    if (selectionProgress.RedRectangle.Rectangle.Location.X >= selectionProgress.Width / 2)
                    {
                        Xposition = 0;
                    }
                }
                // The hedge label keeps the clamped height minus 15, but its x comes from the
                // centre or left edge rule, not from the cursor.
                mousePoint.Y -= 15;
                mousePoint.X = Xposition;
                Brush b = selectionProgress.HedgePrice.Contains("-") ? new SolidBrush(Palette.Colour("Negative Value Color")) : new SolidBrush(Palette.Colour("Positive Value Color"));
                using (b)
                {
                    pevent.Graphics.DrawString(selectionProgress.HedgePrice,
                        selectionProgress.Font,
                        b,
                        mousePoint);
                }
            }
        }

        /// <summary>
        /// Left half shows lay colours, with Lay Detail above layPosition and Lay Header below it;
        /// right half shows back colours, with Back Header above backPosition and Back Detail below
        /// it.
        /// </summary>
        protected override void PartialStakeShading(PaintEventArgs pevent, double odds, InRunningSelectionProgress selectionProgress, int backPosition, int layPosition)
        {
            int width = selectionProgress.Width / 2;
  
            using (Brush brush = new SolidBrush(Palette.Colour("Lay Detail")))
            {
                Rectangle rect = new Rectangle(0, 0, width, layPosition);
                pevent.Graphics.FillRectangle(brush, rect);
            }
            using (Brush brush = new SolidBrush(Palette.Colour("Lay Header")))
            {
                Rectangle rect = new Rectangle(0, layPosition, width, selectionProgress.Height - layPosition);
                pevent.Graphics.FillRectangle(brush, rect);
            }

            using (Brush brush = new SolidBrush(Palette.Colour("Back Detail")))
            {
                Rectangle rect = new Rectangle(width, backPosition, width, selectionProgress.Height - backPosition);
                pevent.Graphics.FillRectangle(brush, rect);
            }
            using (Brush brush = new SolidBrush(Palette.Colour("Back Header")))
            {
                Rectangle rect = new Rectangle(width, 0, width, backPosition);
                pevent.Graphics.FillRectangle(brush, rect);
            }
        }

        /// <summary>
        /// Same split as PartialStakeShading with the halves exchanged: back colours on the left
        /// and lay colours on the right.
        /// </summary>
        protected override void PartialStakeShadingSwapped(PaintEventArgs pevent, double odds, InRunningSelectionProgress selectionProgress, int backPosition, int layPosition)
        {
            int width = selectionProgress.Width / 2;

            using (Brush brush = new SolidBrush(Palette.Colour("Back Detail")))
            {
                Rectangle rect = new Rectangle(0, backPosition, width, selectionProgress.Height - backPosition);
                pevent.Graphics.FillRectangle(brush, rect);
            }
            using (Brush brush = new SolidBrush(Palette.Colour("Back Header")))
            {
                Rectangle rect = new Rectangle(0, 0, width, backPosition);
                pevent.Graphics.FillRectangle(brush, rect);
            }

            using (Brush brush = new SolidBrush(Palette.Colour("Lay Detail")))
            {
                Rectangle rect = new Rectangle(width, 0, width, layPosition);
                pevent.Graphics.FillRectangle(brush, rect);
            }
            using (Brush brush = new SolidBrush(Palette.Colour("Lay Header")))
            {
                Rectangle rect = new Rectangle(width, layPosition, width, selectionProgress.Height - layPosition);
                pevent.Graphics.FillRectangle(brush, rect);
            }
        }

        /// <summary>
        /// Full-width bands: Lay Header from layPosition down to the bottom, then Back Header from
        /// the top to backPosition. Because back is filled second, it covers lay where the two
        /// bands overlap, and any gap between them is left unpainted.
        /// </summary>
        protected override void BackLayStakeShading(PaintEventArgs pevent, double odds, InRunningSelectionProgress selectionProgress, int backPosition, int layPosition)
        {
            using (Brush brush = new SolidBrush(Palette.Colour("Lay Header")))
            {
                Rectangle rect = new Rectangle(0, layPosition, selectionProgress.Width, selectionProgress.Height - layPosition);
                pevent.Graphics.FillRectangle(brush, rect);
            }
            using (Brush brush = new SolidBrush(Palette.Colour("Back Header")))
            {
                Rectangle rect = new Rectangle(0, 0, selectionProgress.Width, backPosition);
                pevent.Graphics.FillRectangle(brush, rect);
            }
        }

        /// <summary>
        /// Inverse of getTickPosition: it converts the distance from the bottom edge into a tick
        /// count and returns the price of that tick.
        /// </summary>
        protected override double getBetFairOddsByPosition(MouseEventArgs position, InRunningSelectionProgress selectionProgress)
        {
            int numberOfTicks = selectionProgress.Selection.Market.OddsManager.Ticks;
            double calculatedStep = getStep(selectionProgress);
            // Example: Height 400, step 2, mouse y 380 gives 20 / 2 = 10 ticks, and Price(9) is
            // returned, which matches the +1 in getTickPosition.
            double tickPosition = Convert.ToDouble((selectionProgress.Height - position.Y)) / calculatedStep;
            // Clamped to the range 1 to Ticks, so clicks below the first step or above the top
            // tick still resolve to the lowest or highest price.
            tickPosition = tickPosition < 1 ? 1 : tickPosition > numberOfTicks ? numberOfTicks : tickPosition;
            // Convert.ToInt32 rounds to the nearest whole tick, with halves going to the even
            // number.
            int tick = Convert.ToInt32(tickPosition);

            return selectionProgress.Selection.Market.OddsManager.Price(tick - 1);
        }

        /// <summary>
        /// Inverse of getWinPosition: the odds come out as Height / y. Example: y 200 on a 400 px
        /// bar is 50%, which gives odds 2.0, and NearestOdds snaps that to a valid price.
        /// </summary>
        protected override double getWinOddsByPosition(MouseEventArgs position, InRunningSelectionProgress selectionProgress)
        {
            double pos = Convert.ToDouble(position.Y);
            double height = Convert.ToDouble(selectionProgress.Height);
            double posPercent = (pos / height) * 100.0;
            // At y 0 the percentage is 0 and the division gives positive infinity, which the clamp
            // below turns into 1000.
            double posOdds = 100.0 / posPercent;
            // Keeps the value in the range 1.01 to 1000 before it is snapped to a price.
            posOdds = posOdds < 1.01 ? 1.01 : posOdds > 1000 ? 1000 : posOdds;
            return selectionProgress.Selection.Market.OddsManager.NearestOdds(posOdds);
        }

        /// <summary>
        /// Hedge column in the third quarter of the width, starting at the centre: green above
        /// position and red below it. Both rectangles are stored on the control for later hit tests
        /// and label placement.
        /// </summary>
        protected override void BackSideRectangle(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress, int position)
        {
            int width = selectionProgress.Width / 4;

            using (Brush brush = new SolidBrush(ProfitLossGreenColor))
            {
                Rectangle rect = new Rectangle(selectionProgress.Width / 2, 0, width, position);
                pevent.Graphics.FillRectangle(brush, rect);
                // Because the red rectangle here starts at Width/2, the MouseOdds methods will
                // move their labels to the left edge.
                selectionProgress.GreenRectangle = new HedgeRectangle(rect, brush);
            }
            using (Brush brush = new SolidBrush(ProfitLossRedColor))
            {
                Rectangle rect = new Rectangle(selectionProgress.Width / 2, position, width, selectionProgress.Height - position);
                pevent.Graphics.FillRectangle(brush, rect);
                selectionProgress.RedRectangle = new HedgeRectangle(rect, brush);
            }
        }

        /// <summary>
        /// Same green-above, red-below column, placed in the second quarter (x = Width/4), so the
        /// MouseOdds labels stay at the centre.
        /// </summary>
        protected override void BackSideRectangleSwapped(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress, int position)
        {
            int width = selectionProgress.Width / 4;

            using (Brush brush = new SolidBrush(ProfitLossGreenColor))
            {
                Rectangle rect = new Rectangle(width, 0, width, position);
                pevent.Graphics.FillRectangle(brush, rect);
                selectionProgress.GreenRectangle = new HedgeRectangle(rect, brush);
            }
            using (Brush brush = new SolidBrush(ProfitLossRedColor))
            {
                Rectangle rect = new Rectangle(width, position, width, selectionProgress.Height - position);
                pevent.Graphics.FillRectangle(brush, rect);
                selectionProgress.RedRectangle = new HedgeRectangle(rect, brush);
            }
        }

        /// <summary>
        /// Lay side swaps the colours: red above position and green below, in the second quarter of
        /// the width.
        /// </summary>
        protected override void LaySideRectangle(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress, int position)
        {
            int width = selectionProgress.Width / 4;

            using (Brush brush = new SolidBrush(ProfitLossRedColor))
            {
                Rectangle rect = new Rectangle(width, 0, width, position);
                pevent.Graphics.FillRectangle(brush, rect);
                selectionProgress.RedRectangle = new HedgeRectangle(rect, brush);
            }
            using (Brush brush = new SolidBrush(ProfitLossGreenColor))
            {
                Rectangle rect = new Rectangle(width, position, width, selectionProgress.Height - position);
                pevent.Graphics.FillRectangle(brush, rect);
                selectionProgress.GreenRectangle = new HedgeRectangle(rect, brush);
            }
        }

        /// <summary>
        /// Lay colours in the third quarter starting at the centre; since red then starts at
        /// Width/2, the labels move to the left edge.
        /// </summary>
        protected override void LaySideRectangleSwapped(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress, int position)
        {
            int width = selectionProgress.Width / 4;

            using (Brush brush = new SolidBrush(ProfitLossRedColor))
            {
                Rectangle rect = new Rectangle(selectionProgress.Width / 2, 0, width, position);
                pevent.Graphics.FillRectangle(brush, rect);
                selectionProgress.RedRectangle = new HedgeRectangle(rect, brush);
            }
            using (Brush brush = new SolidBrush(ProfitLossGreenColor))
            {
                Rectangle rect = new Rectangle(selectionProgress.Width / 2, position, width, selectionProgress.Height - position);
                pevent.Graphics.FillRectangle(brush, rect);
                selectionProgress.GreenRectangle = new HedgeRectangle(rect, brush);
            }
        }
    }
}
