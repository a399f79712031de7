/*
 * Draws a horizontal in-running price graph where odds map to an x position and the control's
 * height is split into two bet-type bands. Point clamps the mapped position and centres the icon
 * on the middle line, and PaintIconOdds labels the icon from that point. getBetTypeEnum reads a
 * mouse click's band the same way the shading methods colour the bands, with the SwapBackLay
 * option flipping both. getStep turns the control width into pixels per unit of the chosen scale,
 * and the painting methods place the starting-price line and tick marks through the same
 * getPosition mapping.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;
using FenleVio.Controls.InRunning;
using BetfairAPI.Betfair.Sports.Exchange;

namespace FenleVio.Controls.InRunning.Strategy
{
	public abstract class LeftRightStrategyBase : StrategyBase, IStrategy
	{

		#region IStrategy Members

		public override Point Point(double odds, InRunningSelectionProgress selectionProgress)
		{


			// The x coordinate for these odds; the clamp below pulls it back inside the control
			// when it falls off either edge.
			int position = getPosition(odds, selectionProgress);

			int height = selectionProgress.Height/2;

			if(position > selectionProgress.Width)
				position = selectionProgress.Width - selectionProgress.IconSize.Height/2;
			else if(position < 0)
				position = selectionProgress.IconSize.Height/2;

			
			// Subtracting half the icon size centres the icon on the clamped x and on the vertical
			// middle line.
			return new Point(position-selectionProgress.IconSize.Width/2,height - selectionProgress.IconSize.Height/2);
			
		}

		/// <summary>
		/// The top band gets the lay colour and the bottom band the back colour, matching the
		/// halves getBetTypeEnum reports when SwapBackLay is off.
		/// </summary>
		protected override void FullStakeShading(PaintEventArgs pevent, double odds, InRunningSelectionProgress selectionProgress, int backPosition, int layPosition)
		{
			
			int height = selectionProgress.Height/2;

			using (Brush brush = new SolidBrush(Options.Palette.Colour("Lay Header")))
			{

				Rectangle layRectangle = new Rectangle(0,0,selectionProgress.Width,height);
		
				pevent.Graphics.FillRectangle(brush, layRectangle);


			}

			using (Brush brush = new SolidBrush(Options.Palette.Colour("Back Header")))
			{
				Rectangle backRectangle = new Rectangle(0,height,selectionProgress.Width,height);
		
				pevent.Graphics.FillRectangle(brush, backRectangle);
				
			}

		}

		/// <summary>
		/// Mirror of FullStakeShading: back on top and lay below, matching getBetTypeEnum when
		/// SwapBackLay is on.
		/// </summary>
		protected override void FullStakeShadingSwapped(PaintEventArgs pevent, double odds, InRunningSelectionProgress selectionProgress, int backPosition, int layPosition)
		{
			
			int height = selectionProgress.Height/2;

			using (Brush brush = new SolidBrush(Options.Palette.Colour("Lay Header")))
			{
				Rectangle layRectangle = new Rectangle(0,height,selectionProgress.Width,height);
		
				pevent.Graphics.FillRectangle(brush, layRectangle);
			}

			using (Brush brush = new SolidBrush(Options.Palette.Colour("Back Header")))
			{

				Rectangle backRectangle = new Rectangle(0,0,selectionProgress.Width,height);
				
				pevent.Graphics.FillRectangle(brush, backRectangle);
				
			}
		}

		
		
		public override void PaintIconOdds(PaintEventArgs pevent, double odds, InRunningSelectionProgress selectionProgress)
		{
			Point iconPoint = this.Point(odds, selectionProgress);

			using (Brush brush = new SolidBrush(Color.Black))
			{
				switch(selectionProgress.Options.MouseOddsDisplayOptions.Value)
				{
					case MouseOddsDisplayOptionsEnum.Price:
						// The label sits one icon width to the right of the icon's top-left corner
						// and half an icon height above it.
						pevent.Graphics.DrawString(odds.ToString(), selectionProgress.Font, brush,new Point(iconPoint.X+selectionProgress.IconSize.Width,iconPoint.Y-selectionProgress.IconSize.Height/2));
						break;
					case MouseOddsDisplayOptionsEnum.Implied_Percentage:
						double impliedPercentage = 0;
						// For odds of 4 this gives 0.25, shown as 25%; zero or negative odds are
						// passed through unchanged rather than divided.
						if(odds > 0)
							impliedPercentage = 1/odds;
						else
							impliedPercentage = odds;

						// Infinite or NaN values produce no label at all.
						if(!double.IsInfinity(impliedPercentage) && !double.IsNaN(impliedPercentage))
						{
							string impliedRate = TranslationManager.DecimalDisplay(impliedPercentage * 100, false) + "%";

							pevent.Graphics.DrawString(impliedRate, selectionProgress.Font, brush, new Point(iconPoint.X+selectionProgress.IconSize.Width,iconPoint.Y-selectionProgress.IconSize.Height/2));
						}
						break;
				}
			}
		}

		public override void PaintBackLay(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress)
		{
			
			int height = selectionProgress.Height/2;		

			// Draw the middle line
			using (Pen dottedBlackPen = new Pen(Color.Black))
			{

				dottedBlackPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
				
				// The dotted line marks the boundary between the two bet-type bands.
				pevent.Graphics.DrawLine(dottedBlackPen, 0, height, selectionProgress.Width, height);
			}

		}

		public override void PaintStartingPrice(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress)
		{
			if(selectionProgress.Options.ShowSP.Value && selectionProgress.Selection.Market.BSPMarket)
			{
				// The actual starting price is snapped to the nearest valid price so it lands on
				// the same scale as the graph.
				double nearest = selectionProgress.Selection.Market.OddsManager.NearestOdds(selectionProgress.Selection.SPInfo.ActualSPPrice);

				// Without a market delay use the near price
				if(selectionProgress.Selection.Market.Delay == 0)
				{
					nearest = selectionProgress.Selection.Market.OddsManager.NearestOdds(selectionProgress.Selection.SPInfo.NearSPPrice);
				}

				using(Pen pen = new Pen(Color.Green))
				{

					// A 2-pixel green line spans the full height of the control at the starting
					// price's x position.
					pen.Width = 2;
					pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
				
					int point  = getPosition(nearest, selectionProgress);
			
					pevent.Graphics.DrawLine(pen, new Point(point, 0), new Point(point, selectionProgress.Height));
				}
		
			}
		}

		public override void SizeControl(InRunningSelectionProgress selectionProgress)
		{
			// The graph runs horizontally, so the configured selection width becomes the control's
			// height.
			selectionProgress.Height = selectionProgress.Options.SelectionWidth.Value;
		}

		public override double getStep(InRunningSelectionProgress selectionProgress)
		{

			switch(selectionProgress.Options.GraphScaleOptions.Value)
			{

				case GraphScaleOptionsEnum.Win:
					// Pixels per percent: a 400-pixel-wide control gives 4.
					return (Convert.ToDouble(selectionProgress.Width)/Convert.ToDouble(100));
				case GraphScaleOptionsEnum.Tick:
					// Pixels per tick: 400 pixels over 350 ticks gives about 1.14.
					return (Convert.ToDouble(selectionProgress.Width)/Convert.ToDouble(selectionProgress.Selection.Market.OddsManager.Ticks));

			}

			// Any other scale option uses one pixel per unit.
			return 1;
		
			
		}
		

		//  Returns the bet type based on co-ordinates of the mouse
		// For back /lay display
		public override BetTypeEnum getBetTypeEnum(MouseEventArgs mouseEvent, InRunningSelectionProgress selectionProgress)
		{

			int height = selectionProgress.Height/2;		

			// When swapped, the top half means back and the bottom half lay; otherwise the other
			// way round, as in the two shading methods.
			if(selectionProgress.Options.SwapBackLay.Value)
			{
				if(mouseEvent.Y < height)
				{
					return BetTypeEnum.B;			
				}
				else
				{
					return BetTypeEnum.L;
				}
			}			
			else
			{
				if(mouseEvent.Y < height)
				{
					return BetTypeEnum.L;			
				}
				else
				{
					return BetTypeEnum.B;
				}				
			}

		}

		public override void PaintScale(System.Windows.Forms.PaintEventArgs pevent, InRunningSelectionProgress selectionProgress)
		{

			int ticktStep = selectionProgress.Options.TickStep.Value;

			if(selectionProgress.Options.TickScaleOptions.Value)
			{

				// Get the number of ticks
				int ticks = selectionProgress.Selection.Market.OddsManager.Ticks;

				using (Pen redPen = new Pen(Color.Black))
				{
					redPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
				
					// With a tick step of 10 and 350 ticks, marks are drawn at ticks 10 to 340,
					// reading prices at indices 9 to 339.
					for(int tick = ticktStep;tick<ticks;tick+=ticktStep)
					{
						double tickPrice = selectionProgress.Selection.Market.OddsManager.Price(tick - 1);

						int point = getPosition(tickPrice, selectionProgress);
							
						// Each tick gets a 4-pixel mark at the top edge and another at the bottom
						// edge, leaving the middle of the graph clear.
						pevent.Graphics.DrawLine(redPen, new Point(point, 0), new Point(point, 4));
						// Draw line
						pevent.Graphics.DrawLine(redPen, new Point(point, selectionProgress.Height-4), new Point(point, selectionProgress.Height));
						
					}
				}
			}

		}

		#endregion
	}
}
