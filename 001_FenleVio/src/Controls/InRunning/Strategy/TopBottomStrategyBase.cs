using System;
using System.Drawing;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;
using BetfairAPI.Betfair.Sports.Exchange;

namespace FenleVio.Controls.InRunning.Strategy
{
	/// <summary>
	/// Vertical layout: a price maps to a y position along the height, and the width is split
	/// into two halves, lay on the left and back on the right.
	/// </summary>
	public abstract class TopBottomStrategyBase : StrategyBase, IStrategy
	{
		#region IStrategy Members

		public override Point Point(double odds, InRunningSelectionProgress selectionProgress)
		{
			int position = getPosition(odds, selectionProgress);
			int width = selectionProgress.Width / 2;

			// Positions past either end of the bar are pulled back inside so the icon stays
			// visible.
			if (position > selectionProgress.Height)
				position = selectionProgress.Height - selectionProgress.IconSize.Height / 2;
			else if (position < 0)
				position = selectionProgress.IconSize.Height / 2;

			return new Point(width - selectionProgress.IconSize.Width / 2, position - selectionProgress.IconSize.Height / 2);
		}

		protected override void FullStakeShading(PaintEventArgs pevent, double odds, InRunningSelectionProgress selectionProgress, int backPosition, int layPosition)
		{
			int width = selectionProgress.Width / 2;
			using (Brush brush = new SolidBrush(Options.Palette.Colour("Lay Header")))
				pevent.Graphics.FillRectangle(brush, new Rectangle(0, 0, width, selectionProgress.Height));
			using (Brush brush = new SolidBrush(Options.Palette.Colour("Back Header")))
				pevent.Graphics.FillRectangle(brush, new Rectangle(width, 0, width, selectionProgress.Height));
		}

		protected override void FullStakeShadingSwapped(PaintEventArgs pevent, double odds, InRunningSelectionProgress selectionProgress, int backPosition, int layPosition)
		{
			int width = selectionProgress.Width / 2;
			using (Brush brush = new SolidBrush(Options.Palette.Colour("Lay Header")))
				pevent.Graphics.FillRectangle(brush, new Rectangle(width, 0, width, selectionProgress.Height));
			using (Brush brush = new SolidBrush(Options.Palette.Colour("Back Header")))
				pevent.Graphics.FillRectangle(brush, new Rectangle(0, 0, width, selectionProgress.Height));
		}

		public override void PaintIconOdds(PaintEventArgs pevent, double odds, InRunningSelectionProgress selectionProgress)
		{
			Point iconPoint = this.Point(odds, selectionProgress);
			string text = null;
			switch (selectionProgress.Options.MouseOddsDisplayOptions.Value)
			{
				case MouseOddsDisplayOptionsEnum.Price:
					text = odds.ToString();
					break;
				case MouseOddsDisplayOptionsEnum.Implied_Percentage:
					double impliedPercentage = odds > 0 ? 1 / odds : odds;
					if (!double.IsInfinity(impliedPercentage) && !double.IsNaN(impliedPercentage))
						text = TranslationManager.DecimalDisplay(impliedPercentage * 100, false) + "%";
					break;
			}
			// The text sits to the right of the icon, level with it.
			if (text != null)
				pevent.Graphics.DrawString(text, selectionProgress.Font, Brushes.Black, new Point(iconPoint.X + selectionProgress.IconSize.Width, iconPoint.Y));
		}

		public override void PaintBackLay(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress)
		{
			int width = selectionProgress.Width / 2;
			// Draw the middle line
			using (Pen dottedBlackPen = new Pen(Color.Black))
			{
				dottedBlackPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
				pevent.Graphics.DrawLine(dottedBlackPen, width, 0, width, selectionProgress.Height);
			}
		}

		public override void PaintStartingPrice(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress)
		{
			if (selectionProgress.Options.ShowSP.Value && selectionProgress.Selection.Market.BSPMarket)
			{
				double nearest = selectionProgress.Selection.Market.OddsManager.NearestOdds(selectionProgress.Selection.SPInfo.ActualSPPrice);

				// Without a market delay use the near price
				if (selectionProgress.Selection.Market.Delay == 0)
					nearest = selectionProgress.Selection.Market.OddsManager.NearestOdds(selectionProgress.Selection.SPInfo.NearSPPrice);

				using (Pen pen = new Pen(Color.Green))
				{
					pen.Width = 2;
					int point = getPosition(nearest, selectionProgress);
					pevent.Graphics.DrawLine(pen, new Point(0, point), new Point(selectionProgress.Width, point));
				}
			}
		}

		public override void SizeControl(InRunningSelectionProgress selectionProgress)
		{
			// In this layout the SelectionWidth option sets the bar's width.
			selectionProgress.Width = selectionProgress.Options.SelectionWidth.Value;
		}

		/// <summary>
		/// Pixels per scale unit along the height: per percent on the win scale, per tick on the
		/// tick scale.
		/// </summary>
		public override double getStep(InRunningSelectionProgress selectionProgress)
		{
			switch (selectionProgress.Options.GraphScaleOptions.Value)
			{
				case GraphScaleOptionsEnum.Win:
					return Convert.ToDouble(selectionProgress.Height) / Convert.ToDouble(100);
				case GraphScaleOptionsEnum.Tick:
					return Convert.ToDouble(selectionProgress.Height) / Convert.ToDouble(selectionProgress.Selection.Market.OddsManager.Ticks);
			}
			return 1;
		}

		// Returns the bet type based on co-ordinates of the mouse
		public override BetTypeEnum getBetTypeEnum(MouseEventArgs mouseEvent, InRunningSelectionProgress selectionProgress)
		{
			int width = selectionProgress.Width / 2;
			if (selectionProgress.Options.SwapBackLay.Value)
				return mouseEvent.X < width ? BetTypeEnum.B : BetTypeEnum.L;
			return mouseEvent.X < width ? BetTypeEnum.L : BetTypeEnum.B;
		}

		public override void PaintScale(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress)
		{
			int ticktStep = selectionProgress.Options.TickStep.Value;
			if (selectionProgress.Options.TickScaleOptions.Value && ticktStep > 0)
			{
				int ticks = selectionProgress.Selection.Market.OddsManager.Ticks;
				using (Pen pen = new Pen(Color.Black))
				{
					pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
					// A mark every TickStep ticks as 4-pixel stubs at the left and right edges.
					for (int tick = ticktStep; tick < ticks; tick += ticktStep)
					{
						int point = getPosition(selectionProgress.Selection.Market.OddsManager.Price(tick - 1), selectionProgress);
						pevent.Graphics.DrawLine(pen, new Point(0, point), new Point(4, point));
						pevent.Graphics.DrawLine(pen, new Point(selectionProgress.Width - 4, point), new Point(selectionProgress.Width, point));
					}
				}
			}
		}

		#endregion
	}
}
