/*
 * Holds the half that the in-play bar strategies share. StrategyBase implements IStrategy by
 * choosing between the tick and win scales and picking the icon's price. From the options it also
 * decides which variant of shading, min/max box and mouse odds runs, and it manages the hedge
 * zones. Concrete layouts fill in the abstract methods that turn prices into pixels and draw each
 * shape. InRunningSelectionProgress calls these from its paint and mouse handlers, and HedgedBet
 * tests moves and clicks against the zones left in RedRectangle and GreenRectangle after a paint.
 * HedgeRectangle records one such zone and its colour.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;
using FenleVio.Options;
using BetfairAPI.Betfair.Sports.Exchange;

namespace FenleVio.Controls.InRunning.Strategy
{
	/// <summary>
	/// A profit or loss zone drawn by a strategy, kept so the mouse can be tested against it.
	/// </summary>
	public class HedgeRectangle
	{
		public readonly Rectangle Rectangle;
		public readonly Color Color;

		public HedgeRectangle(Rectangle rectangle, Brush brush)
		{
			Rectangle = rectangle;
			// Only a SolidBrush carries a single colour; any other brush leaves Color.Empty.
			Color = brush is SolidBrush solid ? solid.Color : Color.Empty;
		}

		public bool Contains(Point point)
		{
			// Follows Rectangle.Contains: points on the left and top edges are inside, points on
			// the right and bottom edges are not.
			return Rectangle.Contains(point);
		}
	}

	/// <summary>
	/// The parts every layout shares: the scale choice, the paint order of each layer and the
	/// hedge zones. The layouts supply the positions and the shapes.
	/// </summary>
	public abstract class StrategyBase : IStrategy
	{
		public static Color ProfitLossRedColor = Color.FromArgb(255, 128, 128);
		public static Color ProfitLossGreenColor = Color.FromArgb(128, 255, 128);

		#region IStrategy Members

		public abstract Point Point(double odds, InRunningSelectionProgress selectionProgress);
		public abstract void PaintIconOdds(PaintEventArgs pevent, double odds, InRunningSelectionProgress selectionProgress);
		public abstract void PaintBackLay(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress);
		public abstract void PaintStartingPrice(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress);
		public abstract void SizeControl(InRunningSelectionProgress selectionProgress);
		public abstract double getStep(InRunningSelectionProgress selectionProgress);
		public abstract BetTypeEnum getBetTypeEnum(MouseEventArgs mouseEvent, InRunningSelectionProgress selectionProgress);
		public abstract void PaintScale(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress);

		/// <summary>
		/// The win scale spreads prices by their implied chance, the tick scale one step per tick.
		/// </summary>
		public virtual int getPosition(double odds, InRunningSelectionProgress selectionProgress)
		{
			// getPosition and getOddsByPosition test the same option, Tick against every other
			// value. That keeps a price drawn at a pixel and the price read back from that pixel
			// on the same scale.
			if (selectionProgress.Options.GraphScaleOptions.Value == GraphScaleOptionsEnum.Tick)
				return getTickPosition(odds, selectionProgress);
			return getWinPosition(odds, selectionProgress);
		}

		public virtual double getOddsByPosition(MouseEventArgs position, InRunningSelectionProgress selectionProgress)
		{
			if (selectionProgress.Options.GraphScaleOptions.Value == GraphScaleOptionsEnum.Tick)
				return getBetFairOddsByPosition(position, selectionProgress);
			return getWinOddsByPosition(position, selectionProgress);
		}

		/// <summary>
		/// The price the runner's icon sits at: best back, best lay or last traded.
		/// </summary>
		public virtual double getOdds(InRunningSelectionProgress selectionProgress)
		{
			// Any option other than best back or best lay uses the last traded price. A price of 0
			// or less means no icon and no icon price.
			Selection selection = selectionProgress.Selection;
			switch (selectionProgress.Options.OddsOptions.Value)
			{
				case OddsOptionsEnum.Best_Back:
					return selection.BestBackPrice;
				case OddsOptionsEnum.Best_Lay:
					return selection.BestLayPrice;
				default:
					return selection.LastPriceMatched;
			}
		}

		public virtual void PaintIcon(PaintEventArgs pevent, double odds, InRunningSelectionProgress selectionProgress)
		{
			if (odds <= 0) return;
			// The strategy's point becomes the icon's top-left corner. The silk is drawn only when
			// the option asks for it and the runner has an image. Otherwise a circle is filled
			// brown for the horse option, or in the back header colour, and outlined in black.
			Point point = Point(odds, selectionProgress);
			Rectangle rect = new Rectangle(point, selectionProgress.IconSize);
			Image silk = selectionProgress.Options.RunningIconOptions.Value == RunningIconOptionsEnum.Silk ? selectionProgress.Selection.SilkImage : null;
			if (silk != null)
			{
				pevent.Graphics.DrawImage(silk, rect);
				return;
			}
			using (Brush brush = new SolidBrush(selectionProgress.Options.RunningIconOptions.Value == RunningIconOptionsEnum.Horse ? Color.SaddleBrown : Palette.Colour("Back Header")))
				pevent.Graphics.FillEllipse(brush, rect);
			pevent.Graphics.DrawEllipse(Pens.Black, rect);
		}

		public virtual void PaintMinMaxRectangle(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress)
		{
			// No box is drawn until a maximum matched price exists. Option values other than
			// Dotted and Solid also draw nothing.
			if (selectionProgress.Selection.MaxPriceMatched <= 0) return;
			switch (selectionProgress.Options.ShowMinMaxRect.Value)
			{
				case MinMaxRectOptionsEnum.Dotted:
					MinMaxRectangleDotted(pevent, selectionProgress);
					break;
				case MinMaxRectOptionsEnum.Solid:
					MinMaxRectangle(pevent, selectionProgress);
					break;
			}
		}

		/// <summary>
		/// Shades the back and lay sides at the best back and best lay prices; full shading colours
		/// each half whole.
		/// </summary>
		public virtual void PaintStakeShading(PaintEventArgs pevent, double odds, InRunningSelectionProgress selectionProgress)
		{
			// The back and lay positions are computed once here and handed to whichever variant
			// runs. Full shading wins over profit/loss shading, which wins over partial shading.
			// Only full and partial shading have swapped variants; the profit/loss one ignores
			// SwapBackLay.
			int backPosition = getPosition(selectionProgress.Selection.BestBackPrice, selectionProgress);
			int layPosition = getPosition(selectionProgress.Selection.BestLayPrice, selectionProgress);
			bool swapped = selectionProgress.Options.SwapBackLay.Value;

			if (selectionProgress.Options.FullStakeShading.Value)
			{
				if (swapped) FullStakeShadingSwapped(pevent, odds, selectionProgress, backPosition, layPosition);
				else FullStakeShading(pevent, odds, selectionProgress, backPosition, layPosition);
			}
			else if (selectionProgress.Options.ProfitLossOptions.Value)
			{
				BackLayStakeShading(pevent, odds, selectionProgress, backPosition, layPosition);
			}
			else
			{
				if (swapped) PartialStakeShadingSwapped(pevent, odds, selectionProgress, backPosition, layPosition);
				else PartialStakeShading(pevent, odds, selectionProgress, backPosition, layPosition);
			}
		}

		public virtual void PaintMouseOdds(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress)
		{
			// Nothing is drawn while the mouse is off the bar, because the bar clears MouseOdds on
			// leave. Option values other than the three listed also draw nothing.
			if (string.IsNullOrEmpty(selectionProgress.MouseOdds)) return;
			switch (selectionProgress.Options.MouseOddsOptions.Value)
			{
				case MouseOddsOptionsEnum.Finish:
					MouseOdds_FINISH(pevent, selectionProgress);
					break;
				case MouseOddsOptionsEnum.Start:
					MouseOdds_START(pevent, selectionProgress);
					break;
				case MouseOddsOptionsEnum.Mouse:
					MouseOdds_MOUSE(pevent, selectionProgress);
					break;
			}
		}

		/// <summary>
		/// Draws the hedge zones around the break-even price: a back position uses the back side, a
		/// lay position the lay side. With no position nothing is drawn and the zones are cleared.
		/// </summary>
		public virtual void PaintProfitLoss(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress)
		{
			// The zones are cleared first, so a disabled option or a flat book leaves no stale
			// zone that a click could still hedge on.
			selectionProgress.RedRectangle = null;
			selectionProgress.GreenRectangle = null;
			if (!selectionProgress.Options.ProfitLossOptions.Value) return;

			Selection selection = selectionProgress.Selection;
			double payout = selection.BetManager.IfWinTotalPayout;
			double breakEven = selection.ProfitLossPoint();
			// A payout of 0, or no positive break-even price, means there is no position to hedge.
			// A positive payout uses the back-side zone and a negative payout the lay-side zone,
			// each with a swapped variant.
			if (payout == 0 || breakEven <= 0) return;

			int position = getPosition(breakEven, selectionProgress);
			bool swapped = selectionProgress.Options.SwapBackLay.Value;
			if (payout > 0)
			{
				if (swapped) BackSideRectangleSwapped(pevent, selectionProgress, position);
				else BackSideRectangle(pevent, selectionProgress, position);
			}
			else
			{
				if (swapped) LaySideRectangleSwapped(pevent, selectionProgress, position);
				else LaySideRectangle(pevent, selectionProgress, position);
			}
		}

		/// <summary>
		/// Over a hedge zone the text shows the profit or loss of hedging at the price under the
		/// mouse; elsewhere it is cleared.
		/// </summary>
		public virtual void HedgePriceByPosition(MouseEventArgs position, InRunningSelectionProgress selectionProgress)
		{
			// Example: over a zone at odds 3.5, the text is BookProfitLoss(3.5) formatted by
			// DecimalDisplay with its flag set. Outside both zones it is null.
			if (HedgedBet(position, selectionProgress))
			{
				double odds = getOddsByPosition(position, selectionProgress);
				selectionProgress.HedgePrice = TranslationManager.DecimalDisplay(selectionProgress.Selection.BookProfitLoss(odds), true);
			}
			else
			{
				selectionProgress.HedgePrice = null;
			}
		}

		public virtual bool HedgedBet(MouseEventArgs position, InRunningSelectionProgress selectionProgress)
		{
			Point point = new Point(position.X, position.Y);
			// Either zone counts and a null zone is skipped, so when neither zone exists this
			// returns false.
			return (selectionProgress.RedRectangle != null && selectionProgress.RedRectangle.Contains(point))
				|| (selectionProgress.GreenRectangle != null && selectionProgress.GreenRectangle.Contains(point));
		}

		public virtual void PaintBorder(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress)
		{
			// Width - 1 and Height - 1 keep the pen's right and bottom lines inside the control,
			// since DrawRectangle covers one pixel more than the size it is given.
			pevent.Graphics.DrawRectangle(Pens.Black, 0, 0, selectionProgress.Width - 1, selectionProgress.Height - 1);
		}

		#endregion

		/// <summary>
		/// Each layout supplies these. getPosition and getOddsByPosition choose between the tick
		/// and win pair, and the paint dispatchers above choose among the shading, box, mouse-odds
		/// and hedge-side variants.
		/// </summary>
		protected abstract int getTickPosition(double odds, InRunningSelectionProgress selectionProgress);
		protected abstract int getWinPosition(double odds, InRunningSelectionProgress selectionProgress);
		protected abstract void MinMaxRectangleDotted(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress);
		protected abstract void MinMaxRectangle(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress);
		protected abstract void MouseOdds_FINISH(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress);
		protected abstract void MouseOdds_START(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress);
		protected abstract void MouseOdds_MOUSE(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress);
		protected abstract void FullStakeShading(PaintEventArgs pevent, double odds, InRunningSelectionProgress selectionProgress, int backPosition, int layPosition);
		protected abstract void FullStakeShadingSwapped(PaintEventArgs pevent, double odds, InRunningSelectionProgress selectionProgress, int backPosition, int layPosition);
		protected abstract void PartialStakeShading(PaintEventArgs pevent, double odds, InRunningSelectionProgress selectionProgress, int backPosition, int layPosition);
		protected abstract void PartialStakeShadingSwapped(PaintEventArgs pevent, double odds, InRunningSelectionProgress selectionProgress, int backPosition, int layPosition);
		protected abstract void BackLayStakeShading(PaintEventArgs pevent, double odds, InRunningSelectionProgress selectionProgress, int backPosition, int layPosition);
		protected abstract double getBetFairOddsByPosition(MouseEventArgs position, InRunningSelectionProgress selectionProgress);
		protected abstract double getWinOddsByPosition(MouseEventArgs position, InRunningSelectionProgress selectionProgress);
		protected abstract void BackSideRectangle(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress, int position);
		protected abstract void BackSideRectangleSwapped(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress, int position);
		protected abstract void LaySideRectangle(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress, int position);
		protected abstract void LaySideRectangleSwapped(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress, int position);
	}
}
