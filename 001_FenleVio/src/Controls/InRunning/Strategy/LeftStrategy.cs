/*
 * Maps odds to pixel positions and back for a selection progress bar laid out with larger odds
 * toward the left. It also paints the bar's stake shading, matched-price range, profit and loss
 * bands and odds labels. On the tick scale, each ladder tick from OddsManager takes getStep
 * pixels, counted in from the right edge. On the win scale, x is the implied probability 1/odds as
 * a share of the width. The position methods and by-position methods invert each other, so a price
 * drawn at x is read back with the mouse at x. Per-control data comes only through the
 * InRunningSelectionProgress argument.
 */
#region Using Directives

using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

using FenleVio.Options;

#endregion

namespace FenleVio.Controls.InRunning.Strategy
{
   /// <summary>
   /// Right-to-left layout; RightStrategy implements the same overrides with left and right
   /// reflected.
   /// </summary>
   public class LeftStrategy : LeftRightStrategyBase
   {
      /// <summary>
      /// Created on the first read of Instance and reused after that; the private constructor
      /// leaves Instance as the only way to get an object.
      /// </summary>
      private static LeftStrategy instance = null;

      public static LeftStrategy Instance
      {
         get
         {
            if (instance == null)
            {
               instance = new LeftStrategy();
            }
            return instance;
         }
      }

      private LeftStrategy()
      {
      }

      /// <summary>
      /// Tick(odds) plus 1 pairs with the tick - 1 in getBetFairOddsByPosition, so the first ladder
      /// price sits one step in from the right edge rather than on it. Example: Width 300, step
      /// 1.5, Tick 9 gives 10 ticks, 15 px, so x is 285. Convert.ToInt32 rounds to nearest (ties to
      /// even) rather than truncating. The clamp pins odds past the end of the ladder to the left
      /// edge.
      /// </summary>
      protected override int getTickPosition(double odds, InRunningSelectionProgress selectionProgress)
      {
         int result = selectionProgress.Width;
         double stepSize = getStep(selectionProgress);
         double execptedTick = selectionProgress.Selection.Market.OddsManager.Tick(odds) + 1;
         result = selectionProgress.Width - Convert.ToInt32(execptedTick *
                                                            stepSize);
         if (result >= 0)
         {
            if (result <= selectionProgress.Width)
            {
               return result;
            }
            else
            {
               return selectionProgress.Width;
            }
         }
         else
         {
            return 0;
         }
      }
      /// <summary>
      /// x = 1/odds × Width, so shorter odds sit further right: on Width 300, odds 2.0 gives 150
      /// and odds 4.0 gives 75. Non-positive odds skip the inversion and give x ≤ 0, which the
      /// clamp turns into 0. The product is converted before clamping, so it must fit in an int or
      /// Convert.ToInt32 throws.
      /// </summary>
      protected override int getWinPosition(double odds, InRunningSelectionProgress selectionProgress)
      {
         int result = selectionProgress.Width;
         result = Convert.ToInt32((odds > 0 ? (1 / odds) : odds) * Convert.ToDouble(selectionProgress.Width));
         if (result >= 0)
         {
            if (result <= selectionProgress.Width)
            {
               return result;
            }
            else
            {
               return selectionProgress.Width;
            }
         }
         else
         {
            return 0;
         }
      }

      /// <summary>
      /// Outlines, with a dotted pen, the span between the highest and lowest matched prices as an
      /// 8 px band from centerHeight - 4 to centerHeight + 4. The width is xCloseOdd - xFarOdds
      /// because on this layout the higher price maps further left in both position methods above.
      /// </summary>
      protected override void MinMaxRectangleDotted(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress)
      {
         double minPrice = selectionProgress.Selection.MinPriceMatched;
         double maxPrice = selectionProgress.Selection.MaxPriceMatched;
         int centerHeight = (selectionProgress.Height / 2);

         int xFarOdds = getPosition(maxPrice, selectionProgress);
         int xCloseOdd = getPosition(minPrice, selectionProgress);
         using (Pen p = new Pen(Color.Black))
         {
            p.DashStyle = DashStyle.Dot;
            Rectangle rect = new Rectangle(xFarOdds, centerHeight - 4, xCloseOdd - xFarOdds, 8);
            pevent.Graphics.DrawRectangle(p, rect);
         }
      }
      /// <summary>
      /// Same band as MinMaxRectangleDotted; the two differ only in DashStyle.
      /// </summary>
      protected override void MinMaxRectangle(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress)
      {
         double minPrice = selectionProgress.Selection.MinPriceMatched;
         double maxPrice = selectionProgress.Selection.MaxPriceMatched;
         int centerHeight = (selectionProgress.Height / 2);

         int xFarOdds = getPosition(maxPrice, selectionProgress);
         int xCloseOdd = getPosition(minPrice, selectionProgress);
         using (Pen p = new Pen(Color.Black))
         {
            p.DashStyle = DashStyle.Solid;
            Rectangle rect = new Rectangle(xFarOdds, centerHeight - 4, xCloseOdd - xFarOdds, 8);
            pevent.Graphics.DrawRectangle(p, rect);
         }
      }
      /// <summary>
      /// Places the labels top-right: odds 30 px in from the right edge, and a non-null hedge value
      /// 70 px in, so it sits to the left of the odds.
      /// </summary>
      protected override void MouseOdds_FINISH(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress)
      {
         Point point = new Point(selectionProgress.Width - 30, 0);
         using (Brush brush = new SolidBrush(Color.Black))
         {

            pevent.Graphics.DrawString(selectionProgress.MouseOdds, selectionProgress.Font, brush, point);
         }
         // Only null is tested here, while MouseOdds_MOUSE also skips an empty hedge string.
         if (selectionProgress.HedgePrice != null)
         {
            point = new Point(selectionProgress.Width - 70, 0);
            // The colour depends only on whether the text contains a minus sign anywhere:
            // "Negative Value Color" if it does, "Positive Value Color" otherwise.
            using (Brush brush = selectionProgress.HedgePrice.Contains("-") ? new SolidBrush(Palette.Colour("Negative Value Color")) : new SolidBrush(Palette.Colour("Positive Value Color")))
            {
               pevent.Graphics.DrawString(selectionProgress.HedgePrice, selectionProgress.Font, brush, point);
            }
         }
      }
      /// <summary>
      /// Top-left placement: odds at (0,0) and the hedge value at x 40. This is where RightStrategy
      /// puts its FINISH labels.
      /// </summary>
      protected override void MouseOdds_START(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress)
      {
         Point point = new Point(0, 0);
         using (Brush brush = new SolidBrush(Color.Black))
         {
            pevent.Graphics.DrawString(selectionProgress.MouseOdds, selectionProgress.Font, brush, point);
         }
         if (selectionProgress.HedgePrice != null)
         {
            point = new Point(40, 0);
            using (Brush brush =  selectionProgress.HedgePrice.Contains("-") ? new SolidBrush(Palette.Colour("Negative Value Color")) : new SolidBrush(Palette.Colour("Positive Value Color")))
            {
               pevent.Graphics.DrawString(selectionProgress.HedgePrice, selectionProgress.Font, brush, point);
            }
         }
      }
      /// <summary>
      /// Draws the labels beside the cursor, 5 px right and 10 px above MousePoint, then limits X
      /// to Width minus the measured width of "1000" in the control's font. Y has a floor of 15
      /// when a non-empty hedge value will be drawn 15 px higher, so that label stays at y ≥ 0.
      /// Example: mouse (10,5) with a hedge gives (15,-5), then y is raised to 15; odds are drawn
      /// at y 15 and hedge at y 0.
      /// </summary>
      protected override void MouseOdds_MOUSE(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress)
      {
         int length = (int)pevent.Graphics.MeasureString("1000", selectionProgress.Font).Width;

         int displacementX = selectionProgress.Width - length;

         int displacementY = 0;

         if (selectionProgress.HedgePrice != null && selectionProgress.HedgePrice.Length > 0)
         {
            displacementY = 15;
         }

         // Point is a struct, so moving this copy leaves the control's MousePoint unchanged.
         Point point = selectionProgress.MousePoint;
         point.X += 5;
         point.Y -= 10;

         point.X = point.X > displacementX ? displacementX : point.X;
         point.Y = point.Y < displacementY ? displacementY : point.Y;

         using (Brush brush = new SolidBrush(Color.Black))
         {
            pevent.Graphics.DrawString(selectionProgress.MouseOdds, selectionProgress.Font, brush, point);
         }
         if (selectionProgress.HedgePrice != null && selectionProgress.HedgePrice.Length > 0)
         {
            point.Y -= 15;
            using (Brush brush = selectionProgress.HedgePrice.Contains("-") ? new SolidBrush(Palette.Colour("Negative Value Color")) : new SolidBrush(Palette.Colour("Positive Value Color")))
            {
               pevent.Graphics.DrawString(selectionProgress.HedgePrice, selectionProgress.Font, brush, point);
            }
         }

      }

      /// <summary>
      /// Lay fills the top half, split at layPosition into Lay Detail (left) and Lay Header
      /// (right). Back fills the bottom half, split at backPosition into Back Header (left) and
      /// Back Detail (right). Each half is Height/2 rows, so an odd Height leaves the last row
      /// unpainted; for example, Height 21 covers rows 0–19.
      /// </summary>
      protected override void PartialStakeShading(PaintEventArgs pevent, double odds, InRunningSelectionProgress selectionProgress, int backPosition, int layPosition)
      {
         int centerHeight = (selectionProgress.Height / 2);
         using (Brush brush = new SolidBrush(Palette.Colour("Lay Detail")))
         {
            Rectangle layRect = new Rectangle(0, 0, layPosition, centerHeight);
            pevent.Graphics.FillRectangle(brush, layRect);
         }

         using (Brush brush = new SolidBrush(Palette.Colour("Lay Header")))
         {
            Rectangle layRect = new Rectangle(layPosition, 0,
                                            selectionProgress.Width - layPosition, centerHeight);
            pevent.Graphics.FillRectangle(brush, layRect);
         }
         using (Brush brush = new SolidBrush(Palette.Colour("Back Detail")))
         {
            Rectangle backRect = new Rectangle(backPosition, centerHeight,

                                             selectionProgress.Width - backPosition, centerHeight);
            pevent.Graphics.FillRectangle(brush, backRect);
         }
         using (Brush brush = new SolidBrush(Palette.Colour("Back Header")))
         {
            Rectangle backRect = new Rectangle(0, centerHeight, backPosition, centerHeight);
            pevent.Graphics.FillRectangle(brush, backRect);
         }
      }

      /// <summary>
      /// The halves are exchanged to match the Swapped hedge bands, which also put back above the
      /// midline. Back goes on top (Back Header left of backPosition, Back Detail right) and lay
      /// below (Lay Detail left of layPosition, Lay Header right).
      /// </summary>
      protected override void PartialStakeShadingSwapped(PaintEventArgs pevent,double odds, InRunningSelectionProgress selectionProgress, int backPosition, int layPosition)
      {
         int centerHeight = (selectionProgress.Height / 2);
         using (Brush brush = new SolidBrush(Palette.Colour("Back Header")))
         {
            Rectangle backRect = new Rectangle(0, 0, backPosition, centerHeight);
            pevent.Graphics.FillRectangle(brush, backRect);
         }
         using (Brush brush = new SolidBrush(Palette.Colour("Back Detail")))
         {
            Rectangle backRect = new Rectangle(backPosition, 0,

                                             selectionProgress.Width - backPosition, centerHeight);
            pevent.Graphics.FillRectangle(brush, backRect);
         }
         using (Brush brush = new SolidBrush(Palette.Colour("Lay Detail")))
         {
            Rectangle layRect = new Rectangle(0, centerHeight, layPosition, centerHeight);
            pevent.Graphics.FillRectangle(brush, layRect);
         }

         using (Brush brush = new SolidBrush(Palette.Colour("Lay Header")))
         {
            Rectangle layRect = new Rectangle(layPosition, centerHeight,
																				selectionProgress.Width - layPosition, centerHeight);
            pevent.Graphics.FillRectangle(brush, layRect);
         }
      }

      /// <summary>
      /// Full-height shading: Lay Header from layPosition to the right edge, Back Header from the
      /// left edge to backPosition. Any strip between them keeps what was painted earlier. Back is
      /// filled last, so if backPosition passes layPosition the back colour covers the overlap.
      /// </summary>
      protected override void BackLayStakeShading(PaintEventArgs pevent, double odds,
                                               InRunningSelectionProgress selectionProgress, int backPosition, int layPosition)
      {
         using (Brush brush = new SolidBrush(Palette.Colour("Lay Header")))
         {
            Rectangle layRect = new Rectangle(layPosition, 0, selectionProgress.Width - layPosition, selectionProgress.Height);
            pevent.Graphics.FillRectangle(brush, layRect);
         }

         using (Brush brush = new SolidBrush(Palette.Colour("Back Header")))
         {
            Rectangle backRect = new Rectangle(0, 0, backPosition, selectionProgress.Height);
            pevent.Graphics.FillRectangle(brush, backRect);
         }
      }
      /// <summary>
      /// Inverse of getTickPosition. The distance from the right edge divided by the step gives a
      /// tick count, clamped to 1..Ticks before rounding; Price(tick - 1) then undoes the +1.
      /// Example: Width 300, step 1.5, X 285 gives 10, so Price(9), the price getTickPosition
      /// placed at 285. Points right of the first step read as Price(0).
      /// </summary>
      protected override double getBetFairOddsByPosition(MouseEventArgs position,
                                                      InRunningSelectionProgress selectionProgress)
      {

         int ticks = selectionProgress.Selection.Market.OddsManager.Ticks;
         double stepSize = getStep(selectionProgress);
         double exepctedTick = Convert.ToDouble(selectionProgress.Width - position.X) / stepSize;
         exepctedTick = exepctedTick < 1 ? 1 : exepctedTick > ticks ? ticks : exepctedTick;

         int tick = Convert.ToInt32(exepctedTick);
         return selectionProgress.Selection.Market.OddsManager.Price(tick - 1);
      }
      /// <summary>
      /// Inverse of getWinPosition: odds = 100/percent, which equals Width/X. X 150 on Width 300
      /// gives 50%, so 2.0. X 0 gives infinite odds and a negative X gives negative odds; the clamp
      /// maps these to 1000 and 1.01 before NearestOdds snaps to a ladder price.
      /// </summary>
      protected override double getWinOddsByPosition(MouseEventArgs position, InRunningSelectionProgress selectionProgress)
      {
         double xPos = Convert.ToDouble(position.X);
         double width = Convert.ToDouble(selectionProgress.Width);
         double percent = xPos / width * 100;
         double odds = 100 / percent;
         odds = odds < 1.01 ? 1.01 : odds > 1000 ? 1000 : odds;
         return selectionProgress.Selection.Market.OddsManager.NearestOdds(odds);
      }
      /// <summary>
      /// Back profit/loss band in the third quarter of the height (from Height/2, Height/4 tall):
      /// ProfitLossGreenColor from 0 to position, ProfitLossRedColor from position to the right
      /// edge. Both rectangles are stored on the control with their brushes; the green one is the
      /// rectangle built in redRect.
      /// </summary>
      protected override void BackSideRectangle(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress, int position)
      {
         int h = selectionProgress.Height / 4;
         using (Brush brush = new SolidBrush(ProfitLossGreenColor))
         {
            Rectangle redRect = new Rectangle(0, selectionProgress.Height / 2, position, h);
            pevent.Graphics.FillRectangle(brush, redRect);
            selectionProgress.GreenRectangle = new HedgeRectangle(redRect, brush);
         }

         using (Brush brush = new SolidBrush(ProfitLossRedColor))
         {
            Rectangle greenRect = new Rectangle(position, selectionProgress.Height / 2, selectionProgress.Width - position, h);
            pevent.Graphics.FillRectangle(brush, greenRect);
            selectionProgress.RedRectangle = new HedgeRectangle(greenRect, brush);
         }
      }
      /// <summary>
      /// The green-left/red-right back band moves to the second quarter (from Height/4), under the
      /// back-on-top shading of PartialStakeShadingSwapped.
      /// </summary>
      protected override void BackSideRectangleSwapped(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress, int position)
      {
         int h = selectionProgress.Height / 4;
         using (Brush brush = new SolidBrush(ProfitLossGreenColor))
         {
            Rectangle redRect = new Rectangle(0, h, position, h);
            pevent.Graphics.FillRectangle(brush, redRect);
            selectionProgress.GreenRectangle = new HedgeRectangle(redRect, brush);
         }

         using (Brush brush = new SolidBrush(ProfitLossRedColor))
         {
            Rectangle greenRect = new Rectangle(position, h, selectionProgress.Width - position, h);
            pevent.Graphics.FillRectangle(brush, greenRect);
            selectionProgress.RedRectangle = new HedgeRectangle(greenRect, brush);
         }
      }
      /// <summary>
      /// Lay band in the second quarter, with colours reversed from the back band: red from 0 to
      /// position, green to the right edge. RedRectangle and GreenRectangle are set to match.
      /// </summary>
      protected override void LaySideRectangle(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress, int position)
      {
         int h = selectionProgress.Height / 4;
         using (Brush brush = new SolidBrush(ProfitLossRedColor))
         {
            Rectangle redRect = new Rectangle(0, h, position, h);
            pevent.Graphics.FillRectangle(brush, redRect);
            selectionProgress.RedRectangle = new HedgeRectangle(redRect, brush);
         }

         using (Brush brush = new SolidBrush(ProfitLossGreenColor))
         {
            Rectangle greenRect = new Rectangle(position, h, selectionProgress.Width - position, h);
            pevent.Graphics.FillRectangle(brush, greenRect);
            selectionProgress.GreenRectangle = new HedgeRectangle(greenRect, brush);
         }
      }
      /// <summary>
      /// The red-left/green-right lay band moves to the third quarter, below the midline with the
      /// lay shading of PartialStakeShadingSwapped.
      /// </summary>
      protected override void LaySideRectangleSwapped(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress, int position)
      {
         int h = selectionProgress.Height / 4;
         using (Brush brush = new SolidBrush(ProfitLossRedColor))
         {
            Rectangle redRect = new Rectangle(0, selectionProgress.Height / 2, position, h);
            pevent.Graphics.FillRectangle(brush, redRect);
            selectionProgress.RedRectangle = new HedgeRectangle(redRect, brush);
         }

         using (Brush brush = new SolidBrush(ProfitLossGreenColor))
         {
            Rectangle greenRect = new Rectangle(position, selectionProgress.Height / 2, selectionProgress.Width - position, h);
            pevent.Graphics.FillRectangle(brush, greenRect);
            selectionProgress.GreenRectangle = new HedgeRectangle(greenRect, brush);
         }
      }
   }
}
