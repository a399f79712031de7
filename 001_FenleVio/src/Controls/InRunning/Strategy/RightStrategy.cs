/*
 * Mirror of LeftStrategy for a progress bar with larger odds toward the right. On the tick scale,
 * x is (Tick + 1) × getStep from the left edge; on the win scale, x is Width minus 1/odds of the
 * width. Apart from MouseOdds_MOUSE, which matches LeftStrategy's exactly, each override reflects
 * its counterpart left for right. The by-position methods still invert the position methods, while
 * shading, hedge bands and labels swap sides. Per-control data comes only through the
 * InRunningSelectionProgress argument, and the hedge-band painters store their rectangles back on
 * it.
 */
#region Using Directives

using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

#endregion

using FenleVio.Options;

namespace FenleVio.Controls.InRunning.Strategy
{
   /// <summary>
   /// Left-to-right counterpart of LeftStrategy.
   /// </summary>
   public class RightStrategy : LeftRightStrategyBase
   {
      /// <summary>
      /// Created on the first read of Instance and then reused; the private constructor keeps
      /// Instance the only source.
      /// </summary>
      private static RightStrategy instance = null;

      public static RightStrategy Instance
      {
         get
         {
            if (instance == null)
            {
               instance = new RightStrategy();
            }
            return instance;
         }
      }

      private RightStrategy()
      {
      }
      /// <summary>
      /// x = (Tick(odds) + 1) × step from the left edge, so the first ladder price sits one step
      /// in. Example: step 1.5, Tick 9 gives 10 ticks, so x is 15. Convert.ToInt32 rounds to
      /// nearest (ties to even). The clamp pins odds beyond the end of the ladder to the right
      /// edge.
      /// </summary>
      protected override int getTickPosition(double odds, InRunningSelectionProgress selectionProgress)
      {
         int result = selectionProgress.Width;
         double stepSize = getStep(selectionProgress);
         result = Convert.ToInt32((selectionProgress.Selection.Market.OddsManager.Tick(odds) + 1) *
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
      /// x = Width − (1/odds × Width), so shorter odds sit further left: on Width 300, odds 4.0
      /// gives 300 − 75 = 225 and odds 2.0 gives 150. Non-positive odds skip the inversion, making
      /// x ≥ Width, which the clamp turns into Width.
      /// </summary>
      protected override int getWinPosition(double odds, InRunningSelectionProgress selectionProgress)
      {
         int result = selectionProgress.Width;
         double exepctedOdds = odds > 0 ? 1 / odds : odds;
         result = selectionProgress.Width - Convert.ToInt32(exepctedOdds * Convert.ToDouble(selectionProgress.Width));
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
      /// The 8 px dotted band starts at the min-price x and is xFarOdds − xCloseOdd wide, because
      /// here the higher price maps further right.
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
            Rectangle rect = new Rectangle(xCloseOdd, centerHeight - 4, xFarOdds - xCloseOdd, 8);
            pevent.Graphics.DrawRectangle(p, rect);
         }
      }
      /// <summary>
      /// Solid-pen twin of MinMaxRectangleDotted.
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
            Rectangle rect = new Rectangle(xCloseOdd, centerHeight - 4, xFarOdds - xCloseOdd, 8);
            pevent.Graphics.DrawRectangle(p, rect);
         }
      }
      /// <summary>
      /// Places the labels top-left: odds at (0,0) and a non-null hedge value at x 40. The hedge
      /// value uses the negative palette colour when its text contains a minus sign.
      /// </summary>
      protected override void MouseOdds_FINISH(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress)
      {
         Point point = new Point(0, 0);
         using (Brush brush = new SolidBrush(Color.Black))
         {

            pevent.Graphics.DrawString(selectionProgress.MouseOdds, selectionProgress.Font, brush, point);
         }
         if (selectionProgress.HedgePrice != null)
         {
            point = new Point(40, 0);
            using (Brush brush = selectionProgress.HedgePrice.Contains("-") ? new SolidBrush(Palette.Colour("Negative Value Color")) : new SolidBrush(Palette.Colour("Positive Value Color")))
            {
               pevent.Graphics.DrawString(selectionProgress.HedgePrice, selectionProgress.Font, brush, point);
            }
         }
      }
      /// <summary>
      /// Top-right placement: odds 30 px and hedge 70 px in from the right edge. This is where
      /// LeftStrategy puts its FINISH labels.
      /// </summary>
      protected override void MouseOdds_START(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress)
      {
         Point point = new Point(selectionProgress.Width - 30, 0);
         using (Brush brush = new SolidBrush(Color.Black))
         {
            pevent.Graphics.DrawString(selectionProgress.MouseOdds, selectionProgress.Font, brush, point);
         }
         if (selectionProgress.HedgePrice != null)
         {
            point = new Point(selectionProgress.Width - 70, 0);
            using (Brush brush = selectionProgress.HedgePrice.Contains("-") ? new SolidBrush(Palette.Colour("Negative Value Color")) : new SolidBrush(Palette.Colour("Positive Value Color")))
            {
               pevent.Graphics.DrawString(selectionProgress.HedgePrice, selectionProgress.Font, brush, point);
            }
         }
      }
      /// <summary>
      /// Same cursor-following placement as LeftStrategy: offset (+5, −10), X capped at Width minus
      /// the measured width of "1000", and Y floored at 15 when a hedge value is shown. Example:
      /// Width 300, "1000" measuring 28 px, mouse (290,40) gives (295,30), and x is capped at 272.
      /// </summary>
      protected override void MouseOdds_MOUSE(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress)
      {
         int length = (int)pevent.Graphics.MeasureString("1000", selectionProgress.Font).Width;

         int displacementX = selectionProgress.Width- length;

         int displacementY = 0;

         if (selectionProgress.HedgePrice != null && selectionProgress.HedgePrice.Length > 0)
         {
            displacementY = 15;
         }

         // A copy of the struct, so the adjustments below do not move the control's MousePoint.
         Point point = selectionProgress.MousePoint;
         point.X += 5;
         point.Y -= 10;

         point.X = point.X > displacementX ? displacementX : point.X;
         point.Y = point.Y < displacementY ? displacementY : point.Y;

         using (Brush brush = new SolidBrush(Color.Black))
         {
            pevent.Graphics.DrawString(selectionProgress.MouseOdds, selectionProgress.Font, brush, point);
         }
         // The hedge label goes 15 px above the odds label; the Y floor set above keeps it at y ≥
         // 0.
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
      /// Lay fills the top half: Lay Header from 0 to layPosition, Lay Detail on to the right edge.
      /// Back fills the bottom half: Back Detail from 0 to backPosition, Back Header on to the
      /// right edge. This is LeftStrategy's shading reflected, so header colours lie on the
      /// opposite side of each split. Halves are Height/2 rows, so an odd Height leaves the bottom
      /// row unpainted.
      /// </summary>
      protected override void PartialStakeShading(PaintEventArgs pevent, double odds, InRunningSelectionProgress selectionProgress, int backPosition, int layPosition)
      {
         int centerHeight = (selectionProgress.Height / 2);
         using (Brush brush = new SolidBrush(Palette.Colour("Lay Header")))
         {
            Rectangle layRect = new Rectangle(0, 0, layPosition, centerHeight);
            pevent.Graphics.FillRectangle(brush, layRect);
         }

         using (Brush brush = new SolidBrush(Palette.Colour("Lay Detail")))
         {
            Rectangle layRect = new Rectangle(layPosition, 0,
                                              selectionProgress.Width - layPosition, centerHeight);
            pevent.Graphics.FillRectangle(brush, layRect);
         }
         using (Brush brush = new SolidBrush(Palette.Colour("Back Detail")))
         {
            Rectangle backRect = new Rectangle(0, centerHeight, backPosition, centerHeight);
            pevent.Graphics.FillRectangle(brush, backRect);
         }
         using (Brush brush = new SolidBrush(Palette.Colour("Back Header")))
         {
            Rectangle backRect = new Rectangle(backPosition, centerHeight,
                                             selectionProgress.Width - backPosition, centerHeight);
            pevent.Graphics.FillRectangle(brush, backRect);
         }
      }
      /// <summary>
      /// Halves are exchanged to match the back-on-top Swapped hedge bands. Back goes on top (Back
      /// Detail left of backPosition, Back Header right) and lay below (Lay Header left of
      /// layPosition, Lay Detail right).
      /// </summary>
      protected override void PartialStakeShadingSwapped(PaintEventArgs pevent, double odds, InRunningSelectionProgress selectionProgress, int backPosition, int layPosition)
      {
         int centerHeight = (selectionProgress.Height / 2);
         using (Brush brush = new SolidBrush(Palette.Colour("Back Detail")))
         {
            Rectangle backRect = new Rectangle(0, 0, backPosition, centerHeight);
            pevent.Graphics.FillRectangle(brush, backRect);
         }
         using (Brush brush = new SolidBrush(Palette.Colour("Back Header")))
         {
            Rectangle backRect = new Rectangle(backPosition, 0,
                                             selectionProgress.Width - backPosition, centerHeight);
            pevent.Graphics.FillRectangle(brush, backRect);
         }
         using (Brush brush = new SolidBrush(Palette.Colour("Lay Header")))
         {
            Rectangle layRect = new Rectangle(0, centerHeight, layPosition, centerHeight);
            pevent.Graphics.FillRectangle(brush, layRect);
         }

         using (Brush brush = new SolidBrush(Palette.Colour("Lay Detail")))
         {
            Rectangle layRect = new Rectangle(layPosition, centerHeight,
                                             selectionProgress.Width - layPosition, centerHeight);
            pevent.Graphics.FillRectangle(brush, layRect);
         }
      }

      /// <summary>
      /// Full height: Lay Header from the left edge to layPosition, then Back Header from
      /// backPosition to the right edge. Back therefore covers lay where they overlap, and any gap
      /// keeps what was painted before.
      /// </summary>
      protected override void BackLayStakeShading(PaintEventArgs pevent, double odds,
                                                  InRunningSelectionProgress selectionProgress,
                                                  int backPosition, int layPosition)
      {
         using (Brush brush = new SolidBrush(Palette.Colour("Lay Header")))
         {
            Rectangle layRect = new Rectangle(0, 0, layPosition, selectionProgress.Height);
            pevent.Graphics.FillRectangle(brush, layRect);
         }
         using (Brush brush = new SolidBrush(Palette.Colour("Back Header")))
         {
            Rectangle backRect = new Rectangle(backPosition, 0,
                                             selectionProgress.Width - backPosition, selectionProgress.Height);
            pevent.Graphics.FillRectangle(brush, backRect);
         }
      }

      /// <summary>
      /// Inverse of getTickPosition: X / step, clamped to 1..Ticks and then rounded, with tick − 1
      /// undoing the +1. Example: step 1.5, X 15 gives 10, so Price(9), the price drawn at 15.
      /// Points left of the first step read as Price(0), and points past the last tick read as the
      /// final price.
      /// </summary>
      protected override double getBetFairOddsByPosition(MouseEventArgs position,
                                                         InRunningSelectionProgress selectionProgress)
      {
         int ticks = selectionProgress.Selection.Market.OddsManager.Ticks;
         double stepSize = getStep(selectionProgress);
         double exepctedTick = Convert.ToDouble(position.X) / stepSize;
         exepctedTick = exepctedTick < 1 ? 1 : exepctedTick > ticks ? ticks : exepctedTick;
         int tick = Convert.ToInt32(exepctedTick);
         return selectionProgress.Selection.Market.OddsManager.Price(tick - 1);
      }

      /// <summary>
      /// Measures from the right edge: odds = Width / (Width − X). Width 300, X 225 gives 25%, so
      /// 4.0, matching getWinPosition. X equal to Width gives infinite odds and X past Width gives
      /// negative odds; the clamp maps these to 1000 and 1.01, then NearestOdds snaps to a ladder
      /// price.
      /// </summary>
      protected override double getWinOddsByPosition(MouseEventArgs position, InRunningSelectionProgress selectionProgress)
      {
         double xPos = Convert.ToDouble(selectionProgress.Width-position.X);
         double width = Convert.ToDouble(selectionProgress.Width);
         double percent = xPos / width * 100;
         double odds = 100 / percent;
         odds = odds < 1.01 ? 1.01 : odds > 1000 ? 1000 : odds;
         return selectionProgress.Selection.Market.OddsManager.NearestOdds(odds);
      }

      /// <summary>
      /// Back band in the third quarter (from Height/2, Height/4 tall): red from 0 to position,
      /// green to the right edge, the reverse of LeftStrategy's colour order. Both rectangles are
      /// stored on the control with their brushes.
      /// </summary>
      protected override void BackSideRectangle(PaintEventArgs pevent,
                                             InRunningSelectionProgress selectionProgress, int position)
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
      /// <summary>
      /// The red-left/green-right back band moves to the second quarter (from Height/4), under the
      /// back half of PartialStakeShadingSwapped.
      /// </summary>
      protected override void BackSideRectangleSwapped(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress, int position)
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
      /// Lay band in the second quarter: green from 0 to position, red to the right edge.
      /// GreenRectangle holds the left rectangle and RedRectangle the right.
      /// </summary>
      protected override void LaySideRectangle(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress, int position)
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
      /// The green-left/red-right lay band moves to the third quarter, below the midline with the
      /// lay shading of PartialStakeShadingSwapped.
      /// </summary>
      protected override void LaySideRectangleSwapped(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress, int position)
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
   }
}
