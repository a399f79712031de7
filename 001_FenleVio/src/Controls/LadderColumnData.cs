/*
 * Abstract base for one vertical ladder column. It owns a list of row cells, a header label and a
 * wrapper panel that holds both, and paints through an off-screen back buffer.
 * DrawBackgroundBitmap renders the background into a bitmap kept on ColumnDynamics.
 * ResetBackBuffers copies that bitmap into the private BackBuffer and redraws every cell.
 * UpdateLadders later redraws and invalidates only the band of rows whose cells report changes.
 * OnPaint copies the buffer to the screen, so nothing appears until ResetBackBuffers has created
 * it. Subclasses supply the cell type, colours, ColumnDynamics and per-cell attributes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FenleVio;
using BetfairAPI;
using FenleVio.Options;
using BetfairAPI.Betfair.Sports.Exchange;
using FenleVio.CoreDataTypes;
using BetfairAPI.TaskBase;

namespace FenleVio.Controls
{
    public abstract class LadderColumnData : UserControl, IDoLayout
    {
        public readonly Ladders Ladders;
        public readonly Ladder Ladder;

        public readonly LadderColumnHeader Header = null;

        /// <summary>
        /// Thin label docked at the top of the wrapper. Its paint draws a right-edge line and top
        /// and bottom lines before the base label painting. Its context menu is read from the
        /// owning column's ColumnDynamics while the header is being built.
        /// </summary>
        public class LadderColumnHeader : Label
        {
            LadderColumnData ColumnData = null;

            public const int HeaderHeight = 10;

            public LadderColumnHeader(LadderColumnData columnData)
            {
                ColumnData = columnData;

                BackColor = Palette.Colour("Control Back Color");
                Dock = DockStyle.Top;
                Height = HeaderHeight;
                DoubleBuffered = true;

                ContextMenuStrip = (ContextMenuStrip) columnData.ColumnDynamics.ColumnDynamicsMenu;
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                using (Pen pen = new Pen(Color.Black))
                {
                    e.Graphics.DrawLine(pen, this.Width - 1, 0, this.Width - 1, this.Height);
                    e.Graphics.DrawLine(pen, 0, 0, this.Width, 0);
                    e.Graphics.DrawLine(pen, 0, this.Height - 1, this.Width, this.Height - 1);
                }
                base.OnPaint(e);
            }
        }

        /// <summary>
        /// Panel that holds the column and its header. DoLayout forwards layout to each child that
        /// implements IDoLayout. Derived DoLayout overrides set HideMe to match their visibility
        /// option.
        /// </summary>
        public class LadderColumn : Panel, IDoLayout
        {
            public bool HideMe = false;
            public LadderColumn()
            {
                DoubleBuffered = true;
                Dock = DockStyle.Left;
                Width = 50;
                BackColor = Color.Black;
            }

            public void DoLayout()
            {
                foreach (Control control in Controls)
                    if (control is IDoLayout)
                        (control as IDoLayout).DoLayout();
            }
        }

        /// <summary>
        /// The field initializer runs before the constructor body, so Wrapper already exists when
        /// the constructor adds controls to it.
        /// </summary>
        public readonly LadderColumn Wrapper = new LadderColumn();

        public LadderColumnData(Ladder ladder)
        {
            Ladder = ladder;
            Ladders = Ladder.LadderRow.Ladders;

            // The header is built after Ladders is assigned, because its constructor reads
            // ColumnDynamics, which derived classes resolve through Ladders.
            Header = new LadderColumnHeader(this);

            Wrapper.Height = Ladder.Height;
            // Adding the Fill-docked column before the Top-docked header lets the header take its
            // strip first and the column fill the rest.
            Wrapper.Controls.Add(this);
            Wrapper.Controls.Add(Header);

            Dock = DockStyle.Fill;
            BackColor = Ladder.BackColor;
            DoubleBuffered = true;

            // Hovering the header runs the column's own enter and leave handlers, so the header
            // also counts as part of this column.
            Header.MouseEnter += new EventHandler(OnMouseEnter);
            Header.MouseLeave += new EventHandler(OnMouseLeave);

            // Changes to text alignment or font style rebuild the buffers through
            // ColumnFormatChange.
            ColumnDynamics.LadderColumnOptions.TextAlignment.OnChanged.EventHandlers += new VoidEvent.VoidDelegate(ColumnFormatChange);
            ColumnDynamics.LadderColumnOptions.FontStyle.OnChanged.EventHandlers += new VoidEvent.VoidDelegate(ColumnFormatChange);
        }

	    /// <summary>
	    /// Per-column image of all cells. ResetBackBuffers creates it and grows it,
	    /// UpdateBackBuffer draws into it, OnPaint copies from it and Dispose frees it.
	    /// </summary>
	    private Bitmap BackBuffer;

        protected override void Dispose(bool disposing)
        {
            if (disposing && BackBuffer != null) 
                BackBuffer.Dispose();

            base.Dispose(disposing);
        }

        public abstract ColumnDynamics ColumnDynamics { get; }
        public abstract Color ColumnDefaultBackColor { get; }

        /// <summary>
        /// Reuses the bitmap stored on ColumnDynamics only if it is at least Width wide and Height
        /// + 100 tall. Otherwise it disposes that bitmap and allocates one of exactly that size,
        /// e.g. a 50x600 column needs a 50x700 bitmap. The background is then redrawn into the
        /// bitmap and stored back.
        /// </summary>
        public void DrawBackgroundBitmap()
        {
            // Bitmap rejects zero or negative sizes, so a collapsed column draws nothing.
            if (Width <= 0 || Height <= 0) return;

            Bitmap newBackgroundBitmap = ColumnDynamics.BackgroundBitmap;

            if (newBackgroundBitmap != null)
                if (newBackgroundBitmap.Width < Width || newBackgroundBitmap.Height < Height + 100)
                {
                    newBackgroundBitmap.Dispose();
                    newBackgroundBitmap = null;
                }

            if (newBackgroundBitmap == null) newBackgroundBitmap = new Bitmap(Width, Height + 100);

            DrawBackBufferBackground(newBackgroundBitmap);

            ColumnDynamics.SetBackgroundBitmap(newBackgroundBitmap);
        }

        /// <summary>
        /// Ensures there is one cell per row and grows BackBuffer when the column outgrows it; the
        /// buffer is never shrunk here. It then stamps the stored background at the top-left and
        /// redraws every cell with refresh set to true. DrawBackgroundBitmap must have stored a
        /// background on ColumnDynamics first, because the copy reads it.
        /// </summary>
        public void ResetBackBuffers()
	    {
            AddNewCells();

		    if (Width == 0 || Height <= 0) return;

		    if (BackBuffer != null)
			    if (BackBuffer.Width < Width || BackBuffer.Height < Height) 
			    {
				    BackBuffer.Dispose(); 
				    BackBuffer = null;
			    }

		    if (BackBuffer == null)
			    BackBuffer = new Bitmap(Width, Height);

		    // The background is 100 pixels taller than the column, and whatever falls outside the
		    // buffer is clipped.
		    Graphics graphics = Graphics.FromImage(BackBuffer);
		    graphics.DrawImageUnscaled(ColumnDynamics.BackgroundBitmap, 0, 0);
		    graphics.Dispose();		

		    UpdateBackBuffer(true);
	    }

	    /// <summary>
	    /// Cells in row order, with index 0 drawn at the top. AddNewCells grows the list to match
	    /// Ladder.Rows and nothing removes from it, so it can hold more cells than there are rows.
	    /// </summary>
	    readonly List<LadderCell> cells = new List<LadderCell>();

        /// <summary>
        /// The new cell receives TextCells.Count as its index. ChartColumn overrides this to create
        /// chart cells.
        /// </summary>
        public virtual LadderCell NewLadderCell { get{ return new TextLadderCell(this, TextCells.Count); } }

        /// <summary>
        /// Each read builds a new filtered list in row order, so PopulateColumn reads it once into
        /// a local.
        /// </summary>
        protected virtual List<TextLadderCell> TextCells
	    { get {
		    List<TextLadderCell> textCells = new List<TextLadderCell>();
		    Array.ForEach(cells.ToArray(), 
			    delegate(LadderCell cell) 
			    { if (cell is TextLadderCell) textCells.Add(cell as TextLadderCell); });
		    return textCells;
	    } }

        protected virtual List<ChartLadderCell> ChartCells
	    { get {
		    List<ChartLadderCell> chartCells = new List<ChartLadderCell>();
		    Array.ForEach(cells.ToArray(), 
			    delegate(LadderCell cell) 
			    { if (cell is ChartLadderCell) chartCells.Add(cell as ChartLadderCell); });
		    return chartCells;
	    } }

        /// <summary>
        /// Returns L for B and B for any other value.
        /// </summary>
        public static BetTypeEnum InvertedBetType(BetTypeEnum BetType)
	    {
		    return (BetType == BetTypeEnum.B) ? BetTypeEnum.L : BetTypeEnum.B;
	    }

        /// <summary>
        /// Draws the first Ladder.Rows cells one RowHeight apart, offset by one pixel, e.g. with
        /// RowHeight 16 row 2 starts at y = 33. The font combines the ladder font with this
        /// column's style. The refresh flag is passed to each DrawMe; ResetBackBuffers passes true
        /// and UpdateLadders passes false.
        /// </summary>
        private void UpdateBackBuffer(bool refresh)
        {
	    	Graphics backbuffergraphics = Graphics.FromImage(BackBuffer);
		    using (Font font = new Font(Ladder.Options.LadderStandardFont, ColumnDynamics.LadderColumnOptions.FontStyle.Value))
			    for (int cellindex = 0; cellindex < Ladder.Rows; cellindex++)
				    cells[cellindex].DrawMe(backbuffergraphics, cellindex * Ladder.RowHeight + 1, Width, font, refresh);
		    backbuffergraphics.Dispose();
        }

	    public virtual void UpdateLadders(bool primary_ladder)
	    {
            AddNewCells();

            // Auto-centring applies only to non-chart columns, and only when there are rows, the
            // AutoCentre option is on and the last traded price is non-zero.
            if
            (
                !(this is ChartColumn) &&
			    Ladder.Rows > 0 &&
			    Ladder.Options.AutoCentre.Value &&
			    Ladder.LastTradedPrice != 0
            )
            {
                // In the BetdaqFlag branch the tests use the best lay and best back prices rather
                // than the last traded price. Both tests can call AutoCentre in the same update.
                if (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq)
                {
                    if (Ladder.Selection != null)
                        if (!Ladder.IsLastLadder)
                        {
                            //  Check if the best lay price for a Betdaq Binary Selection has gone somewhere outside the ladder
                            if (Ladder.Selection.BestLayPrice != 0 && Ladder.Selection.BestLayPrice <= cells[Ladder.Rows - 1].Price)
                                Ladder.AutoCentre();

                            //  Check if the best back price for a Betdaq Binary Selection has gone somewhere outside the ladder
                            if (Ladder.Selection.BestBackPrice != 0 && Ladder.Selection.BestBackPrice >= cells[0].Price)
                                Ladder.AutoCentre();
                        }
                }
                else if (Ladder.LastTradedPrice >= cells[0].Price || Ladder.LastTradedPrice <= cells[Ladder.Rows - 1].Price)
                    if (!Ladder.IsLastLadder)
                        Ladder.AutoCentre();
            }

		    // Finds the smallest and largest indices of changed cells; bottomrow stays -1 when
		    // nothing changed. E.g. changes in rows 3 and 7 invalidate from y = 3 × RowHeight with
		    // a height of 5 × RowHeight + 1, which also covers the unchanged rows in between.
		    int toprow = 1000000;
		    int bottomrow = -1;
		    for (int i = 0; i < Ladder.Rows; i++)
			    if (cells[i].Changed != 0)
			    {
				    toprow = (i < toprow) ? i : toprow;
				    bottomrow = (i > bottomrow) ? i : bottomrow;
			    }
		    // Before the first ResetBackBuffers there is no buffer, so changes are not drawn.
		    if (bottomrow != -1 && BackBuffer != null)
		    {
			    UpdateBackBuffer(false);
			    Invalidate(new Rectangle(0, toprow * Ladder.RowHeight, Width, (bottomrow - toprow + 1) * Ladder.RowHeight + 1));
		    }        
	}

        /// <summary>
        /// Fills the bitmap white, then picks one of three styles from the global cell spacing
        /// options. With no spacing, the column is filled solid and given a right-edge line, then
        /// either a line under every row, a single top line, or a black top line for chart columns.
        /// With spacing, a chart column gets only a black top line over white, and other columns
        /// get one filled, outlined rectangle per row. The chart branches return before the final
        /// Refresh.
        /// </summary>
        protected void DrawBackBufferBackground(Bitmap Buffer)
	    {
            using (Graphics backbuffergraphics = Graphics.FromImage(Buffer))
		    {
			    using (Brush brush = new SolidBrush(Color.White))
				    backbuffergraphics.FillRectangle(brush, 0, 0, Width, Buffer.Height);				

			    if (!FenleVio.Options.ApplicationOptionsManager.LadderOptions.HorizontalCellSpacing.Value && !FenleVio.Options.ApplicationOptionsManager.LadderOptions.VerticalCellSpacing.Value)
			    {
					    using (Brush brush = new SolidBrush(ColumnDefaultBackColor))
						    backbuffergraphics.FillRectangle(brush, 0, 0, Width, Buffer.Height);

					    backbuffergraphics.DrawLine(Ladder.LinePen, Width - 1, 0, Width - 1, Buffer.Height);
					    if (this is ChartColumn)
					    {
						    using (Pen pen = new Pen(Color.Black))
							    backbuffergraphics.DrawLine(pen, 0, 0, Width, 0);
						    return;
					    }
					    else if (DrawHorizontalLines)
						    for (int row = 0; row <= Buffer.Height / Ladder.RowHeight + 1; row++) 
							    backbuffergraphics.DrawLine(Ladder.LinePen, 0, row * Ladder.RowHeight, Width - 1, row * Ladder.RowHeight);
					    else backbuffergraphics.DrawLine(Ladder.LinePen, 0, 0, Width - 1, 0);
			    }
			    else if (this is ChartColumn)
			    {
				    using (Pen pen = new Pen(Color.Black))
					    backbuffergraphics.DrawLine(pen, 0, 0, Width, 0);
				    return;
			    }
			    else
			    {
				    // Each enabled spacing option insets the rectangle by one pixel on that axis.
				    // E.g. at width 50, vertical spacing gives x = 0 and width 48; without it, x =
				    // -1 and width 50, so the left edge falls outside the bitmap.
				    int verticalslack = FenleVio.Options.ApplicationOptionsManager.LadderOptions.VerticalCellSpacing.Value ? 1 : 0;
				    int horizontalslack = FenleVio.Options.ApplicationOptionsManager.LadderOptions.HorizontalCellSpacing.Value ? 1 : 0;
				    using (Brush brush = new SolidBrush(ColumnDefaultBackColor))
					    for (int row = 0; row <= Buffer.Height / Ladder.RowHeight + 1; row++) 
					    {
						    backbuffergraphics.FillRectangle(brush, -1 + verticalslack, row * Ladder.RowHeight + horizontalslack, Width - 2 * verticalslack, Ladder.RowHeight - 2 * horizontalslack);
						    backbuffergraphics.DrawRectangle(Ladder.LinePen, -1 + verticalslack, row * Ladder.RowHeight + horizontalslack, Width - 2 * verticalslack, Ladder.RowHeight - 2 * horizontalslack);
					    }
			    }

		    }
		    Refresh();
	    }

        /// <summary>
        /// Left empty so the default background erase does not paint the back colour under the
        /// buffer copy.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        /// <summary>
        /// Copies only the clip rectangle, at the same pixel coordinates. With no buffer yet,
        /// nothing is painted, including the base painting.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (BackBuffer != null)
            {
                e.Graphics.DrawImage(BackBuffer, e.ClipRectangle, e.ClipRectangle, GraphicsUnit.Pixel);
                base.OnPaint(e);
            }
        }

        /// <summary>
        /// The header absorbs the leftover pixels so that whole rows fill the rest. E.g. a wrapper
        /// of 335 with RowHeight 16 gives MaxRows = 325 / 16 = 20 and a header of 335 - 320 = 15.
        /// The header height therefore ranges from HeaderHeight up to HeaderHeight + RowHeight - 1.
        /// </summary>
        public virtual void DoLayout()
        {
            int HeaderHeight = LadderColumnHeader.HeaderHeight;
            int MaxRows = (Wrapper.Height - HeaderHeight) / Ladder.RowHeight;

            Header.Height = Wrapper.Height - MaxRows * Ladder.RowHeight;
            Wrapper.Width = ColumnWidth;
            Header.TextAlign = ContentAlignment.MiddleCenter;
            Header.Font = Ladder.Options.LadderBoldFont;
            Header.Text = "";
            Header.BackColor = Palette.Colour("Control Back Color");
        }

        void ColumnFormatChange()
        {
            // While the standard layout is being applied, the rebuild is skipped.
            if (!ApplicationOptionsManager.LadderOptions.SettingStandardLayout)
            {
                ResetBackBuffers();
                Refresh();
            }
        }

        /// <summary>
        /// Market status takes precedence: suspended, closed and in-play each return their own
        /// colour, and a null selection or any other status gets the plain crossover colour. The
        /// next two methods follow the same pattern for the default back and fore colours.
        /// </summary>
        protected static Color CrossoverColor(Selection selection)
        {
            if (selection != null)
            {
                if (selection.Market.MarketStatus == MarketStatusEnum.SUSPENDED) return Palette.Colour("Market Status - Suspended");
                else if (selection.Market.MarketStatus == MarketStatusEnum.CLOSED) return Palette.Colour("Market Status - Closed");
                else if (selection.Market.MarketStatus == MarketStatusEnum.INPLAY) return Palette.Colour("Ladder Price Column {Crossover In Play}");
            }
            return Palette.Colour("Ladder Price Column {Crossover}");
	    }

	    protected static Color DefaultPriceBackColor(Selection selection)
	    {
		    if (selection != null)
		    {
			    if (selection.Market.MarketStatus == MarketStatusEnum.SUSPENDED) return Palette.Colour("Market Status - Suspended");
			    else if (selection.Market.MarketStatus == MarketStatusEnum.CLOSED) return Palette.Colour("Market Status - Closed");
			    else if (selection.Market.MarketStatus == MarketStatusEnum.INPLAY) return Palette.Colour("Ladder Price Column {In Play}");
		    }
		    return Palette.Colour("Ladder Price Column");
	    }

	    protected static Color DefaultPriceForeColor(Selection selection)
	    {
		    if (selection != null)
		    {
			    if (selection.Market.MarketStatus == MarketStatusEnum.SUSPENDED) return Palette.Colour("Market Status - Suspended Text");
			    else if (selection.Market.MarketStatus == MarketStatusEnum.CLOSED) return Palette.Colour("Market Status - Closed Text");
			    else if (selection.Market.MarketStatus == MarketStatusEnum.INPLAY) return Palette.Colour("Ladder Price Column {In Play} Text");
		    }
		    return Palette.Colour("Ladder Price Column Text");
	    }

	    /// <summary>
	    /// Appends cells until there is one per row and never removes any, so reducing Rows leaves
	    /// extra cells unused.
	    /// </summary>
	    protected void AddNewCells()
	    { while (Ladder.Rows > cells.Count) cells.Add(NewLadderCell); }

	    /// <summary>
	    /// Assigns prices by index, stopping at the shorter of the text cells and Odds, then lets
	    /// the subclass format each cell. With no selection, the cells keep their earlier prices.
	    /// </summary>
	    public virtual void PopulateColumn(List<double> Odds)
	    {
		    AddNewCells();

		    if (Ladder.Selection != null)
		    {
			    List<TextLadderCell> textcells = TextCells;
			    for (int index = 0; index < textcells.Count && index < Odds.Count; index++)
			    {
				    textcells[index].Price = Odds[index];
				    SetTextCellAttributes(Odds[index], textcells[index]);
			    }
		    }
	    }

	    public virtual void SetTextCellAttributes(double price, TextLadderCell cell)
	    {}

	    public virtual Color CellBackgroundColor(TextLadderCell cell)
	    { return ColumnDefaultBackColor; }

	    /// <summary>
	    /// Divides the y coordinate by RowHeight, e.g. y = 50 with RowHeight 16 gives row 3. Points
	    /// above the column or below its height give -1. Rows past the last text cell clamp to the
	    /// last one, and with no text cells the result is -1.
	    /// </summary>
	    protected int CellIndex(Point MouseLocation)
	    {
		    if (MouseLocation.Y < 0 || MouseLocation.Y > Height) return -1;

		    int index = MouseLocation.Y / Ladder.RowHeight;
		    return index < TextCells.Count ? index : TextCells.Count - 1;
	    }

	    /// <summary>
	    /// Makes this ladder and column current, clears IsOpeningMenu and gives the stake box
	    /// focus. The enter, click, move and hover overrides all call it, so every pointer event
	    /// refreshes this state.
	    /// </summary>
	    public void OnMouseEnter(object sender, EventArgs e)
	    {
		    IsOpeningMenu = false;
		    Ladder.CurrentLadder = Ladder;
		    Ladder.CurrentColumn = this;

		    if (!Ladder.Header.StakeBox.Focused) { Ladder.Header.StakeBox.Focus(); 
	    }
	    }

        protected override void OnMouseEnter(EventArgs e)
        {
            OnMouseEnter(this, e);
            base.OnMouseEnter(e);
        }

        /// <summary>
        /// Clears the current ladder and column only while this ladder is still current and no menu
        /// is opening. It then always raises a what-if event with zero values for this ladder.
        /// </summary>
        public void OnMouseLeave(object sender, EventArgs e)
        {
            if (Ladder.CurrentLadder == Ladder && !IsOpeningMenu)
            {
                Ladder.CurrentLadder = null;
                Ladder.CurrentColumn = null;
            }

            LadderHeader.WhatIf.TriggerEvent(new LadderHeaderWhatIf(Ladder, 0, 0));
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            OnMouseLeave(this, e);

            base.OnMouseLeave(e);
        }

        protected override void OnClick(EventArgs e)
        {
		    OnMouseEnter(this, e);
            base.OnClick(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            OnMouseEnter(this, e);
            base.OnMouseMove(e);
        }

        protected override void OnMouseHover(EventArgs e)
        {
            // Null event arguments are fine because the handler never reads them.
            OnMouseEnter(this, null);
            base.OnMouseHover(e);
        }

        /// <summary>
        /// DoLayout uses this value as the wrapper width.
        /// </summary>
        public virtual int ColumnWidth { get { return ColumnDynamics.ColumnWidth; } }

        /// <summary>
        /// In the no-spacing style, chooses a line under every row instead of a single top line;
        /// ChartColumn turns it off.
        /// </summary>
        protected bool DrawHorizontalLines = true;

        public virtual bool DrawBackgroundOnRefresh { get { return false; } }
        /// <summary>
        /// While set, leaving the column keeps this ladder current; OnMouseEnter clears it.
        /// </summary>
        protected bool IsOpeningMenu = false;
    }
}
