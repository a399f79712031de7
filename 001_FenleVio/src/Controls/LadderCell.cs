/*
 * Represents the cells of a price ladder, which repaint themselves onto a shared Graphics surface
 * only when what they show differs from what they last painted. LadderCell holds the row, the
 * column, the price and the background colour, and each subclass reports Changed and implements
 * DrawMe. ChartLadderCell paints vertical bars from its Bars list. After each paint it copies Bars
 * into a snapshot, and Changed compares the two lists bar by bar. TextLadderCell paints text and
 * optional fill bars, caching the last drawn text, colours and bar widths. An unchanged cell is
 * skipped unless IsRefresh is set, and an empty unchanged cell is skipped even then unless its
 * column asks for background redraws.
 */
using FenleVio.Options;
using BetfairAPI.Betfair.Sports;
using DevComponents.DotNetBar;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Web;
using System.Windows.Forms;
using System.Xml.Xsl;
using System.Xml.XPath;

namespace FenleVio.Controls
{
    abstract public class LadderCell
    {
        public Color BackColor = Color.White;   
        
        public double Price;

        public readonly LadderColumnData LadderColumn;

        /// <summary>
        /// Starts as an arbitrary colour that differs from the White default of BackColor, so a new
        /// cell counts as changed and is painted on its first draw.
        /// </summary>
        protected Color LastDrawnBackColor = Color.FromArgb(1, 2, 3);                
        public readonly int Row;
        /// <summary>
        /// Returns 1 when the cell's current state differs from its last painted state, and 0
        /// otherwise.
        /// </summary>
        abstract public int Changed { get; }        
      
        
        /// <summary>
        /// top is the y offset of this row within g; IsRefresh only affects the text cell's skip
        /// checks.
        /// </summary>
        abstract public void DrawMe(Graphics g,int top, int Width, Font Font, bool IsRefresh);

        public LadderCell(LadderColumnData column, int row)
        {
            Row = row;
            LadderColumn = column;
        }
    }

    public class ChartLadderCell : LadderCell
    {
        /// <summary>
        /// Filled by the caller and drawn in list order; each bar's Location is a slot index,
        /// scaled by the chart bar spacing option.
        /// </summary>
        public readonly List<ChartBar> Bars = new List<ChartBar>();
        
        /// <summary>
        /// A copy of Bars taken after each paint, used by Changed to detect differences.
        /// </summary>
        private readonly List<ChartBar> LastDrawnBars = new List<ChartBar>();               

        public ChartLadderCell(LadderColumnData column, int row)
            : base(column, row)
        {           
        }

        /// <summary>
        /// Puts a sentinel bar at Location 9999 into the snapshot, so the next Changed check
        /// returns 1 unless Bars holds exactly one bar at 9999 whose Direction is true.
        /// </summary>
        public void Reset()
        {
            LastDrawnBars.Clear();

            LastDrawnBars.Add(new ChartBar(9999,true));
        }

        public override void DrawMe(Graphics g, int top, int Width, Font Font, bool IsRefresh)
        {           
            // IsRefresh is not consulted here, so a refresh does not repaint a chart cell whose
            // bars are unchanged.
            if (Changed == 0)
                return;
            
            Color DefaultBackColor = LadderColumn.ColumnDefaultBackColor;

            using (Brush b = new SolidBrush(Palette.Colour("Ladder Chart Background")))
            {
                // Clears the whole row to the chart background before drawing the bars, so bars
                // from an earlier paint do not remain.
                g.FillRectangle(b, 0, top, Width - 1, LadderColumn.Ladder.RowHeight);
            }

            int LineWidth = (int)ApplicationOptionsManager.LadderOptions.ChartBarWidth.Value;

            Color BarColour = Color.Black;

            if (LadderColumn.Ladder.Options.ChartBarColour.Value == LadderOptions.ChartBarColourEnum.Red)
            {
                BarColour = Color.Red;
            }

            if (LadderColumn.Ladder.Options.ChartBarColour.Value == LadderOptions.ChartBarColourEnum.Blue)
            {
                BarColour = Color.Blue;
            }

            // When the bar width option is not One, bars and tips reach one pixel further down, so
            // the thicker line still covers the bottom of the row.
            int offset = ApplicationOptionsManager.LadderOptions.ChartBarWidth.Value == LadderOptions.ChartBarWidthEnum.One ? 0 : 1;
           
            using (Pen p = new Pen(Color.Red, LineWidth))
            {
                using (Pen p2 = new Pen(Color.LimeGreen, LineWidth))
                {
                    using (Pen p3 = new Pen(BarColour, LineWidth))
                    {
                        if (LadderColumn.Ladder.Options.ChartDirection.Value == LadderOptions.ChartDirectionEnum.Left_To_Right)
                        {
                            foreach (ChartBar cb in Bars)
                            {
                                // For example, Location 3 with a spacing of 4 gives x = 12,
                                // measured from the left edge.
                                int xx = cb.Location * (int)ApplicationOptionsManager.LadderOptions.ChartBarSpacing.Value;

                                g.DrawLine(p3, xx, top, xx, top + LadderColumn.Ladder.RowHeight - 1 + offset);

                                // A 5-pixel tip runs from yy to yy + 5: at the top in green when
                                // Direction is true, otherwise ending at the bar's bottom end in
                                // red. For example, with RowHeight 18 and offset 0, the lower tip
                                // runs from top + 12 to top + 17.
                                int yy = cb.Direction ? top : top + LadderColumn.Ladder.RowHeight - 6 + offset;

                                if (((bool)ApplicationOptionsManager.LadderOptions.ShowChartTips == true))
                                {
                                    g.DrawLine(cb.Direction ? p2 : p, xx, yy, xx, yy + 5);
                                }
                            }
                        }
                        else
                        {
                            foreach (ChartBar cb in Bars)
                            {
                                // Mirrored from the right edge. For example, Width 60, Location 3
                                // and spacing 4 give x = 60 - 12 - 2 = 46.
                                int xx = Width - cb.Location * (int)ApplicationOptionsManager.LadderOptions.ChartBarSpacing.Value - 2;

                                g.DrawLine(p3, xx, top, xx, top + LadderColumn.Ladder.RowHeight - 1 + offset);

                                int yy = cb.Direction ? top : top + LadderColumn.Ladder.RowHeight - 6 + offset;

                                if (((bool)ApplicationOptionsManager.LadderOptions.ShowChartTips == true))
                                {
                                    g.DrawLine(cb.Direction ? p2 : p, xx, yy, xx, yy + 5);
                                }
                            }
                        }
                    }
                }
            }
            
            // The snapshot is taken only after painting, so the Changed check at the start of the
            // next DrawMe returns 0 until Bars is modified.
            LastDrawnBars.Clear();
            LastDrawnBars.AddRange(Bars);
        }

        public override int Changed
        {
            get
            {
                // Checking the counts first also keeps the indexing of LastDrawnBars within range
                // in the loop below.
                if (Bars.Count != LastDrawnBars.Count)
                    return 1;

                for (int i = 0; i < Bars.Count; i++)
                {
                    // CompareTo returns 0 only when both Location and Direction match.
                    if (Bars[i].CompareTo(LastDrawnBars[i]) != 0)
                        return 1;
                }

                return 0;
            }
        }

        /// <summary>
        /// Immutable once built, since both fields are readonly.
        /// </summary>
        public class ChartBar : IComparable<ChartBar>
        {
            public readonly int Location;

            public readonly bool Direction;

            public ChartBar(int location, bool direction)
            {
                Location = location;

                Direction = direction;
            }

            public ChartBar(ChartBar obj)
            {
                Location = obj.Location;

                Direction = obj.Direction;
            }

            /// <summary>
            /// Orders by Location, then puts a bar with Direction false before one with Direction
            /// true at the same Location.
            /// </summary>
            public int CompareTo(ChartBar obj)
            {
                if (Location > obj.Location)
                    return 1;

                if (Location < obj.Location)
                    return -1;

                if (Direction != obj.Direction)
                {
                    if (Direction)
                    {
                        return 1;
                    }
                    else
                    {
                        return -1;
                    }
                }

                return 0;
            }
        }
    }

    public class TextLadderCell : LadderCell
    {
        /// <summary>
        /// Only honoured when the column's cell format is centre-centre.
        /// </summary>
        public bool DrawBar;

        /// <summary>
        /// Bar widths in pixels, clamped to the cell's inner width when drawn.
        /// </summary>
        public int BarPixels = 10;
        public int MiniBarPixels = 10;

        private int LastBarPixels;
        private int LastMiniBarPixels;

        public Color BarColour = Color.LightGreen;

        public bool HasPositionInQueue;

        public double QeuePercent;

        public bool HasBet;

        public bool HasStopLoss;

        public string MyValue;

        protected BetfairAPI.Betfair.Sports.Exchange.BetTypeEnum betType;

        public BetfairAPI.Betfair.Sports.Exchange.BetTypeEnum BetType
        {
            get { return betType; }
            set { betType = value; }
        }

        public Color ForeColor = Color.Black;
        private string LastDrawnValue = "";
        private Color LastDrawnForeColor = Color.FromArgb(1, 2, 3);

        public TextLadderCell(LadderColumnData column, int row)
            : base(column, row)
        {
            MyValue = "";
        }

        public override int Changed
        {
            get
            {
                // Reports a change if any of the five cached values differs from its current
                // value.
                if (!(LastDrawnValue == MyValue && LastDrawnBackColor == BackColor && LastDrawnForeColor == ForeColor && 
                    LastBarPixels == BarPixels && LastMiniBarPixels == MiniBarPixels))
                    return 1;

                return 0;
            }
        }

        public override void DrawMe(Graphics g, int top, int Width, Font Font, bool IsRefresh)
        {
            Color DefaultBackColor = LadderColumn.ColumnDefaultBackColor;            
        
            // A non-refresh draw of an unchanged cell does nothing.
            if (!IsRefresh && LastDrawnValue == MyValue && LastDrawnBackColor == BackColor && LastDrawnForeColor == ForeColor && 
                LastMiniBarPixels == MiniBarPixels && LastBarPixels == BarPixels)
                return;

            // Even on a refresh, an empty, unchanged cell is skipped unless its column sets
            // DrawBackgroundOnRefresh.
            if (MyValue == "" && LastDrawnValue == MyValue && LastDrawnBackColor == BackColor && LastDrawnForeColor == ForeColor &&
                LastMiniBarPixels == MiniBarPixels && LastBarPixels == BarPixels && LadderColumn.DrawBackgroundOnRefresh == false)
                return;
            
            // A null value returns before the cache is updated, so the cell stays unpainted and
            // still counts as changed.
            if (MyValue == null)
                return;

            // The cache is updated before painting, so the next check sees the cell as drawn
            // whichever format branch runs.
            LastDrawnValue = MyValue;
            LastDrawnBackColor = BackColor;
            LastDrawnForeColor = ForeColor;

            LastMiniBarPixels = MiniBarPixels;
            LastBarPixels = BarPixels;

            // offsetx insets the cell from the top and shrinks its height by two pixels; offsety
            // insets it from the left and shrinks its width.
            int offsetx = (bool)ApplicationOptionsManager.LadderOptions.HorizontalCellSpacing ? 1 : 0;
            int offsety = (bool)ApplicationOptionsManager.LadderOptions.VerticalCellSpacing ? 1 : 0;

            int TextTop = top;
            // For example, RowHeight 18 with horizontal spacing on gives a height of 18 - 1 - 2 =
            // 15.
            int Height = LadderColumn.Ladder.RowHeight - 1 - offsetx * 2;

            // Text in fonts smaller than 6.75 points is raised one pixel.
            if (LadderColumn.Ladder.Options.LadderFontSize.Value < 6.75)
            {
                TextTop--;
            }

            int DesiredColumnMargin = LadderColumn.ColumnDynamics.ColumnMargin;
            
            // The three formats are tested separately, so a format matching none of them paints
            // nothing.
            if (LadderColumn.ColumnDynamics.CellFormat == MainInfoPanel.InfoControl.StringFormat_Center_Center)
            {
                using (Brush b = new SolidBrush(BackColor))
                {
                    g.FillRectangle(b, offsety, top + offsetx, Width - 1 - offsety * 2, Height);
                }

                if (DrawBar)
                {
                    int barLeft = offsety;
                    int barTop = top + offsetx;
                    // Clamped to the inner width. For example, Width 60 with offsety 1 gives an
                    // inner width of 58, so BarPixels 80 draws 58 pixels.
                    int barRight = BarPixels <= Width - 1 - offsety * 2 ? BarPixels : Width - 1 - offsety * 2;
                    int miniBarRightEnd = MiniBarPixels <= Width - 1 - offsety * 2 ? MiniBarPixels : Width - 1 - offsety * 2;
                    int barHeight = Height;

                    using (Brush b = new SolidBrush(BarColour))
                    {
                        g.FillRectangle(b, barLeft, barTop, barRight, barHeight);
                    }

                    // The mini bar is painted in green over the main bar, from the same left edge.
                    if (miniBarRightEnd > 0)
                    {
                        using (Brush b = new SolidBrush(Color.Green))
                        {
                            g.FillRectangle(b, barLeft, barTop, miniBarRightEnd, barHeight);
                        }
                    }
                }

                using (Brush b = new SolidBrush(ForeColor))
                {
                    g.DrawString(MyValue.ToString(), Font, b, new Rectangle(-2, TextTop, Width + 2, LadderColumn.Ladder.RowHeight),
                            LadderColumn.ColumnDynamics.CellFormat);
                }
            }
            if (LadderColumn.ColumnDynamics.CellFormat == MainInfoPanel.InfoControl.StringFormat_Right_Center)
            {
                // Measured text width plus the column margin minus one. It equals margin - 1 only
                // when the measured width truncates to zero.
                int TextWidth = (int)g.MeasureString(MyValue.ToString(), Font).Width + LadderColumn.ColumnDynamics.ColumnMargin - 1;

                if (TextWidth == LadderColumn.ColumnDynamics.ColumnMargin - 1)
                {
                    // With no measurable text, the whole row takes BackColor instead of the column
                    // default.
                    DefaultBackColor = BackColor;
                }

                // Fills the area left of the text: white when BackColor is white, otherwise the
                // column default colour.
                using (Brush b = new SolidBrush(BackColor == Color.White ? Color.White : DefaultBackColor))
                {
                    g.FillRectangle(b, offsety, top + offsetx, Width - TextWidth - offsety, Height);
                }

                using (Brush b = new SolidBrush(BackColor))
                {
                    // Fills only the text area, at the right edge, with BackColor.
                    g.FillRectangle(b, Width - TextWidth - offsety, top + offsetx, TextWidth - 1 - offsety, Height);
                }

                using (Brush b = new SolidBrush(ForeColor))
                {
                    // The layout rectangle stops margin - 1 pixels short of the right edge, so
                    // right-aligned text keeps that gap.
                    g.DrawString(MyValue.ToString(), Font, b, new Rectangle(0, TextTop, Width - DesiredColumnMargin + 1, LadderColumn.Ladder.RowHeight),
                            LadderColumn.ColumnDynamics.CellFormat);
                }
            }
            if (LadderColumn.ColumnDynamics.CellFormat == MainInfoPanel.InfoControl.StringFormat_Left_Center)
            {
                int TextWidth = (int)g.MeasureString(MyValue.ToString(), Font).Width + LadderColumn.ColumnDynamics.ColumnMargin - 1;

                if (TextWidth == LadderColumn.ColumnDynamics.ColumnMargin - 1)
                {
                    DefaultBackColor = BackColor;
                }

                // The left-aligned case mirrors the right one: BackColor behind the text, and the
                // default colour to its right.
                using (Brush b = new SolidBrush(BackColor))
                {
                    g.FillRectangle(b, offsety, top + offsetx, TextWidth - 1 - offsety, Height);
                }

                using (Brush b = new SolidBrush(BackColor == Color.White ? Color.White : DefaultBackColor))
                {
                    g.FillRectangle(b, TextWidth - 1 - offsety, top + offsetx, Width - TextWidth - 1 - offsety, Height);
                }

                using (Brush b = new SolidBrush(ForeColor))
                {
                    // The text starts margin - 1 pixels in from the left edge.
                    g.DrawString(MyValue.ToString(), Font, b, new Rectangle(DesiredColumnMargin - 1, TextTop, Width - DesiredColumnMargin, LadderColumn.Ladder.RowHeight),
                            LadderColumn.ColumnDynamics.CellFormat);
                }
            }
        }
    }
}
