/*
 * Draws one selection's in-running progress column and turns mouse Y positions back into prices.
 * It uses two vertical scales. On the tick scale, each price tick of the market's OddsManager
 * takes step pixels downward. On the probability scale, 1/odds of the height is measured up from
 * the bottom. Stake shading, matched-price boxes and hedge profit/loss columns are filled on the
 * paint Graphics. The hedge columns store their rectangles on the control, and the mouse-odds
 * painters read the red one's X to move hedge text clear of it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using FenleVio.Options;

namespace FenleVio.Controls.InRunning.Strategy
{
	public class BottomStrategy:TopBottomStrategyBase
	{
		/// <summary>
		/// Created on first read of Instance; the constructor is private, so no other instance can
		/// be made.
		/// </summary>
		static BottomStrategy instance;
		public static BottomStrategy Instance 
		{
			get
			{
				if(instance==null)
				{
					instance=new BottomStrategy();
				}
				return instance;
			}
		}

		private BottomStrategy(){}

		

		/// <summary>
		/// Maps odds to a Y offset of (tick index + 1) * step, so index 0 sits one step below the
		/// top; step 2.5 and tick 9 give 25. Results are clamped to 0..Height.
		/// </summary>
		protected override int getTickPosition(double odds, InRunningSelectionProgress selectionProgress)
		{
			int position=selectionProgress.Height;
			double step=this.getStep(selectionProgress);
			// Convert.ToInt32 rounds to the nearest integer, with halves going to the even
			// neighbour.
			position =Convert.ToInt32((selectionProgress.Selection.Market.OddsManager.Tick(odds)+1)*step);

			if(position>=0)
			{
				if(position<=selectionProgress.Height)
				{
					return position;
				}
				else
				{
					return selectionProgress.Height;
				}	
			}
			else
			{
				return 0;
			}
			
		}


		/// <summary>
		/// Measures the implied probability 1/odds up from the bottom. With Height 200, odds 2.0
		/// give 100 and odds 4.0 give 150.
		/// </summary>
		protected override int getWinPosition( double odds, InRunningSelectionProgress selectionProgress)
		{
			int position=selectionProgress.Height;
			double percent;
			// Odds of zero or less are used as the fraction directly: 0 gives Height, and any
			// negative value gives more than Height and is clamped to it.
			if(odds>0)
				percent=1/odds;
			else
				percent=odds;

			percent=selectionProgress.Height-Convert.ToInt32(percent*Convert.ToDouble(selectionProgress.Height));
			position=Convert.ToInt32(percent);


			if(position>=0)
			{
				if(position<=selectionProgress.Height)
				{
					return position;
				}
				else
				{
					return selectionProgress.Height;
				}	
			}
			else
			{
				return 0;
			}
			
		}


		/// <summary>
		/// Outlines an 8-pixel-wide box centred on the column between the positions of the lowest
		/// and highest matched prices. The box runs down from minY by maxY - minY, so it has
		/// positive height only when the maximum price's position lies below the minimum's.
		/// </summary>
		protected override void MinMaxRectangleDotted(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress)
		{
			double minPrice=selectionProgress.Selection.MinPriceMatched;
			double maxPrice=selectionProgress.Selection.MaxPriceMatched;
			int x=selectionProgress.Width/2;

			int maxY=this.getPosition( maxPrice, selectionProgress);
			int minY=this.getPosition( minPrice, selectionProgress);

			using(Pen dashPen=new Pen(Color.Black))
			{
				dashPen.DashStyle=DashStyle.Dot;
				Rectangle rec=new Rectangle(x-4 ,minY ,8 ,maxY-minY);
				pevent.Graphics.DrawRectangle(dashPen,rec);	

			}	
			
		}

		/// <summary>
		/// Same box as MinMaxRectangleDotted, drawn with a solid outline.
		/// </summary>
		protected override void MinMaxRectangle(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress)
		{
			double minPrice=selectionProgress.Selection.MinPriceMatched;
			double maxPrice=selectionProgress.Selection.MaxPriceMatched;
			int x=selectionProgress.Width/2;

			int maxY=this.getPosition( maxPrice, selectionProgress);
			int minY=this.getPosition( minPrice, selectionProgress);

			using(Pen dashPen=new Pen(Color.Black))
			{
				dashPen.DashStyle=DashStyle.Solid;
				Rectangle rec=new Rectangle(x-4 ,minY ,8 ,maxY-minY);
				pevent.Graphics.DrawRectangle(dashPen,rec);	

			}	
			
		}



		/// <summary>
		/// Writes the mouse odds at the top edge and any hedge price 20 pixels below. Text starts
		/// at the centre unless the red hedge rectangle begins in the right half, in which case it
		/// starts at the left edge; Width 100 with red X 50 gives x 0.
		/// </summary>
		protected override void MouseOdds_FINISH(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress)
		{
			int x=selectionProgress.Width/2;
			if(selectionProgress.RedRectangle != null)
			{	
				if(selectionProgress.RedRectangle.Rectangle.Location.X >= (selectionProgress.Width/2))
				{
					x=0;
				}
			}
			Point loc=new Point(x,0);
			using(Brush textBrush=new SolidBrush(Color.Black))
			{
				pevent.Graphics.DrawString(selectionProgress.MouseOdds,selectionProgress.Font,textBrush,loc);
			}	
			
			if(selectionProgress.HedgePrice != null)
			{
				loc=new Point(x,20);
				Brush textBrush;
				// A minus sign anywhere in the hedge text selects the negative colour; the using
				// block below disposes whichever brush is chosen.
				if(selectionProgress.HedgePrice.Contains("-"))
				{
					textBrush=new SolidBrush(Palette.Colour("Negative Value Color"));
				}	
				else
				{
					textBrush=new SolidBrush(Palette.Colour("Positive Value Color"));
				}
				using(textBrush)
				{
					pevent.Graphics.DrawString(selectionProgress.HedgePrice,selectionProgress.Font,textBrush,loc);
				}
			}	
		}


		/// <summary>
		/// Bottom-edge variant: the odds text always sits at the centre, 20 pixels above the
		/// bottom. Only the hedge text, 40 pixels above the bottom, uses the x chosen from the red
		/// rectangle.
		/// </summary>
		protected override void MouseOdds_START(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress)
		{
			int x=selectionProgress.Width/2;
			if(selectionProgress.RedRectangle != null)
			{	
				if(selectionProgress.RedRectangle.Rectangle.Location.X >= (selectionProgress.Width/2))
				{
					x=0;
				}
			}
			Point loc=new Point(selectionProgress.Width/2,selectionProgress.Height-20);
			using(Brush textBrush=new SolidBrush(Color.Black))
			{
				pevent.Graphics.DrawString(selectionProgress.MouseOdds,selectionProgress.Font,textBrush,loc);
			}

			if(selectionProgress.HedgePrice != null)
			{
				loc=new Point(x,selectionProgress.Height-40);
				Brush textBrush;
				if(selectionProgress.HedgePrice.Contains("-"))
				{
					textBrush=new SolidBrush(Palette.Colour("Negative Value Color"));
				}	
				else
				{
					textBrush=new SolidBrush(Palette.Colour("Positive Value Color"));
				}
				using(textBrush)
				{
					pevent.Graphics.DrawString(selectionProgress.HedgePrice,selectionProgress.Font,textBrush,loc);
				}
			}	
			
		}

		/// <summary>
		/// Places the odds text beside the cursor, offset 5 right and 10 up, kept inside the
		/// control.
		/// </summary>
		protected override void MouseOdds_MOUSE(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress)
		{
			// The right limit leaves room for text as wide as "1000" in the control's font.
			int maxX=selectionProgress.Width-((int)(pevent.Graphics.MeasureString("1000",selectionProgress.Font).Width));	
			int minY=0;
			
			// When a hedge price is shown, the odds text stays at least 15 pixels down, because
			// the hedge line is drawn 15 pixels above it.
			if((selectionProgress.HedgePrice!=null)&&(selectionProgress.HedgePrice.Length>0))
			{
				minY=15;
			}	
			
			Point loc=selectionProgress.MousePoint;
			loc.X+=5;
			loc.Y-=10;

			loc.X=loc.X>maxX?maxX:loc.X;
			loc.Y=loc.Y<minY?minY:loc.Y;
			using(Brush textBrush=new SolidBrush(Color.Black))
			{
				pevent.Graphics.DrawString(selectionProgress.MouseOdds,selectionProgress.Font,textBrush,loc);
			}

			
			
			if((selectionProgress.HedgePrice!=null)&&(selectionProgress.HedgePrice.Length>0))
			{
				int x=selectionProgress.Width/2;
				if(selectionProgress.RedRectangle != null)
				{	
					if(selectionProgress.RedRectangle.Rectangle.Location.X >= (selectionProgress.Width/2))
					{
						x=0;
					}
				}
				
				// The hedge line goes 15 pixels above the already clamped odds text, at the centre
				// or left edge as in the other mouse painters.
				loc.Y-=15;
				loc.X=x;
				Brush textBrush;
				if(selectionProgress.HedgePrice.Contains("-"))
				{
					textBrush=new SolidBrush(Palette.Colour("Negative Value Color"));
				}	
				else
				{
					textBrush=new SolidBrush(Palette.Colour("Positive Value Color"));
				}
				using(textBrush)
				{
						pevent.Graphics.DrawString(selectionProgress.HedgePrice,selectionProgress.Font,textBrush,loc);
				}
			}
		}

		/// <summary>
		/// Splits the column into halves. The left half shows lay colours divided at layPosition,
		/// and the right half shows back colours divided at backPosition. Each lower band runs to
		/// the bottom, so the two fills of a half cover its full height.
		/// </summary>
		protected override void PartialStakeShading(PaintEventArgs pevent, double odds, InRunningSelectionProgress selectionProgress, int backPosition, int layPosition)
		{
			int width=selectionProgress.Width/2;

			//lay top
			using(Brush topLayBrush=new SolidBrush(Palette.Colour("Lay Header")))
			{
				Rectangle layRectangle=new Rectangle(0, 0 ,width,layPosition);
				pevent.Graphics.FillRectangle(topLayBrush,layRectangle);
			}

			//lay bottom
			using(Brush bottomLayBrush=new SolidBrush(Palette.Colour("Lay Detail")))
			{
				Rectangle laylosgRectangle=new Rectangle(0, layPosition ,width ,selectionProgress.Height-layPosition);
				pevent.Graphics.FillRectangle(bottomLayBrush,laylosgRectangle);
			}

			//back top
			using(Brush topBackBrush=new SolidBrush(Palette.Colour("Back Detail")))
			{
				Rectangle backtopRectangle=new Rectangle(width, 0 ,width ,backPosition);
				pevent.Graphics.FillRectangle(topBackBrush,backtopRectangle);		
			}

			//back Bottom
			using(Brush bottomBackBrush=new SolidBrush(Palette.Colour("Back Header")))
			{
				Rectangle backbottomRectangle=new Rectangle(width, backPosition ,width ,selectionProgress.Height-backPosition);
				pevent.Graphics.FillRectangle(bottomBackBrush,backbottomRectangle);			
			}
		}


		/// <summary>
		/// Mirror of PartialStakeShading: lay bands on the right half and back bands on the left,
		/// with the same colours and split points.
		/// </summary>
		protected override void PartialStakeShadingSwapped(PaintEventArgs pevent, double odds, InRunningSelectionProgress selectionProgress, int backPosition, int layPosition)
		{
			int width=selectionProgress.Width/2;
			
			//lay top
			using(Brush topLayBrush=new SolidBrush(Palette.Colour("Lay Header")))
			{
				Rectangle layRectangle=new Rectangle(width, 0,width ,layPosition);
				pevent.Graphics.FillRectangle(topLayBrush,layRectangle);		
			}

			//lay bottom
			using(Brush bottomLayBrush=new SolidBrush(Palette.Colour("Lay Detail")))
			{
				Rectangle laylosgRectangle=new Rectangle(width, layPosition ,width ,selectionProgress.Height-layPosition);
				pevent.Graphics.FillRectangle(bottomLayBrush,laylosgRectangle);			
			}

			//back top
			using(Brush topBackBrush=new SolidBrush(Palette.Colour("Back Detail")))
			{
				Rectangle backtopRectangle=new Rectangle(0, 0, width, backPosition);
				pevent.Graphics.FillRectangle(topBackBrush,backtopRectangle);				
			}

			//back Bottom
			using(Brush bottomBackBrush=new SolidBrush(Palette.Colour("Back Header")))
			{
				Rectangle backbottomRectangle=new Rectangle(0, backPosition, width, selectionProgress.Height-backPosition);
				pevent.Graphics.FillRectangle(bottomBackBrush,backbottomRectangle);				
			}
		}


		/// <summary>
		/// Fills the full width: lay header from the top down to layPosition, and back header from
		/// backPosition to the bottom. Rows between the two positions, if any, keep whatever was
		/// painted before.
		/// </summary>
		protected override void BackLayStakeShading(PaintEventArgs pevent, double odds, InRunningSelectionProgress selectionProgress, int backPosition, int layPosition)
		{
			//lay Header
			using(Brush layHeaderBrush=new SolidBrush(Palette.Colour("Lay Header")))
			{
				Rectangle layRectangle=new Rectangle(0, 0, selectionProgress.Width,layPosition);
				pevent.Graphics.FillRectangle(layHeaderBrush,layRectangle);
			}
			//back Header
			using(Brush backHeaderBrush=new SolidBrush(Palette.Colour("Back Header")))
			{
				Rectangle backRectangle=new Rectangle(0, backPosition ,selectionProgress.Width ,selectionProgress.Height-backPosition);
				pevent.Graphics.FillRectangle(backHeaderBrush,backRectangle);	
			}
		}


		/// <summary>
		/// Inverse of getTickPosition: Y/step gives tick index + 1, which is clamped to 1..Ticks,
		/// rounded, and reduced by one for OddsManager.Price. With step 2, Y 21 gives 10.5, which
		/// rounds to even as 10, so Price(9) is returned.
		/// </summary>
		protected override double getBetFairOddsByPosition( MouseEventArgs position, InRunningSelectionProgress selectionProgress)
		{
			

			int ticks=selectionProgress.Selection.Market.OddsManager.Ticks;
			
			double step=this.getStep(selectionProgress);
          
			double result=Convert.ToDouble(position.Y)/step;
        	// Clamping before rounding keeps the index in 0..Ticks-1, even for clicks above the
        	// first tick or below the last.
        	result=result<1?1:(result>ticks?ticks:result);            
			int resultInt=Convert.ToInt32(result);
            
			return selectionProgress.Selection.Market.OddsManager.Price(resultInt-1);
		}

		/// <summary>
		/// Inverse of getWinPosition: the distance from the bottom as a percentage of Height is the
		/// implied probability, and 100 divided by it is the price. Height 200 and Y 150 give 25%
		/// and a price of 4.0.
		/// </summary>
		protected override double getWinOddsByPosition( MouseEventArgs position, InRunningSelectionProgress selectionProgress)
		{
			
			double posY=Convert.ToDouble(selectionProgress.Height-(position.Y));
			double height=Convert.ToDouble(selectionProgress.Height);
			double perc=(posY/height)*100;
			double price=100/perc;
			// Clamped to 1.01..1000 before snapping to a listed price. A click on the bottom edge
			// gives 0%, so the price is infinity and becomes 1000; a click below it gives a
			// negative price, which becomes 1.01.
			price=price<1.01?1.01:(price>1000?1000:price);

			return selectionProgress.Selection.Market.OddsManager.NearestOdds(price);
		}

		/// <summary>
		/// Fills a quarter-width column starting at Width/2: red from the top to position, green
		/// below. Both rectangles are stored on the control. The red one's X of Width/2 makes the
		/// mouse-odds text move to the left edge.
		/// </summary>
		protected override void BackSideRectangle(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress, int position)
		{
			int width=selectionProgress.Width/4;

			using(Brush brush=new SolidBrush(StrategyBase.ProfitLossRedColor))
			{
				Rectangle rectangle=new Rectangle(selectionProgress.Width/2 ,0 ,width ,position);
				pevent.Graphics.FillRectangle(brush,rectangle);
				selectionProgress.RedRectangle =new HedgeRectangle(rectangle,brush);				
			}				
			
			using(Brush brush=new SolidBrush(StrategyBase.ProfitLossGreenColor))
			{
				Rectangle rectangle=new Rectangle(selectionProgress.Width/2 ,position ,width ,selectionProgress.Height-position);
				pevent.Graphics.FillRectangle(brush,rectangle);
				selectionProgress.GreenRectangle =new HedgeRectangle(rectangle,brush);				
			}
		}

		/// <summary>
		/// Same colours in a column starting at Width/4. For widths of 2 or more the red X is then
		/// under Width/2, so the mouse-odds text stays at the centre.
		/// </summary>
		protected override void BackSideRectangleSwapped(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress, int position)
		{
			int width=selectionProgress.Width/4;

			using(Brush brush=new SolidBrush(StrategyBase.ProfitLossRedColor))
			{
				Rectangle rectangle=new Rectangle(width ,0 ,width ,position);
				pevent.Graphics.FillRectangle(brush,rectangle);
				selectionProgress.RedRectangle =new HedgeRectangle(rectangle,brush);				
			}				
			
			using(Brush brush=new SolidBrush(StrategyBase.ProfitLossGreenColor))
			{
				Rectangle rectangle=new Rectangle(width ,position ,width ,selectionProgress.Height-position);
				pevent.Graphics.FillRectangle(brush,rectangle);
				selectionProgress.GreenRectangle =new HedgeRectangle(rectangle,brush);				
			}
		}

		/// <summary>
		/// Reverses the colours, green above position and red below, in the column starting at
		/// Width/4; the stored red rectangle begins at y = position.
		/// </summary>
		protected override void LaySideRectangle(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress, int position)
		{
			int width=selectionProgress.Width/4;

			using(Brush brush=new SolidBrush(StrategyBase.ProfitLossGreenColor))
			{
				Rectangle rectangle=new Rectangle(width ,0 ,width ,position);
				pevent.Graphics.FillRectangle(brush,rectangle);
				selectionProgress.GreenRectangle =new HedgeRectangle(rectangle,brush);				
			}				
			
			using(Brush brush=new SolidBrush(StrategyBase.ProfitLossRedColor))
			{
				Rectangle rectangle=new Rectangle(width ,position ,width ,selectionProgress.Height-position);
				pevent.Graphics.FillRectangle(brush,rectangle);
				selectionProgress.RedRectangle =new HedgeRectangle(rectangle,brush);				
			}
		}

		/// <summary>
		/// Same as LaySideRectangle, with the column starting at Width/2, which sends the
		/// mouse-odds text to the left edge.
		/// </summary>
		protected override void LaySideRectangleSwapped(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress, int position)
		{
			int width=selectionProgress.Width/4;

			using(Brush brush=new SolidBrush(StrategyBase.ProfitLossGreenColor))
			{
				Rectangle rectangle=new Rectangle(selectionProgress.Width/2 ,0 ,width ,position);
				pevent.Graphics.FillRectangle(brush,rectangle);
				selectionProgress.GreenRectangle =new HedgeRectangle(rectangle,brush);				
			}				
			
			using(Brush brush=new SolidBrush(StrategyBase.ProfitLossRedColor))
			{
				Rectangle rectangle=new Rectangle(selectionProgress.Width/2 ,position ,width ,selectionProgress.Height-position);
				pevent.Graphics.FillRectangle(brush,rectangle);
				selectionProgress.RedRectangle =new HedgeRectangle(rectangle,brush);				
			}
		}
	}
}
