/*
 * Lays out grid items in side-by-side columns and keeps Options in step with them. Options.Columns
 * is the target column count. Changing it runs OnColumnsChanged, which adds empty columns or
 * removes columns from the end and deals their items round-robin into the columns left.
 * SynchColumnOptions then records the columns and calls DoLayout. DoLayout sizes every column,
 * makes this control as tall as the tallest column and as wide as Columns times the widest item,
 * and hides the hosting GridStackForm when no rows remain. Market controls enter through
 * AddControl, which takes them off their floating form, and leave through RemoveMarketControl or
 * CanClose.
 */
using FenleVio.CoreDataTypes;
using FenleVio.Options;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace FenleVio.Controls
{
    public class GridStackControl : Panel, IContextMenuStrip, IHelpFile
    {
        /// <summary>
        /// Persisted state: Columns starts at 1, and GridStackColumnOptions mirrors the columns in
        /// Controls order.
        /// </summary>
        public class GridStackControlOptions
        {
            public EnhancedType<int> Columns =
                new EnhancedType<int>(1);
            public List<GridStackColumn.GridStackColumnOptions> GridStackColumnOptions =
                new List<GridStackColumn.GridStackColumnOptions>();
        }
        public readonly GridStackControlOptions Options;
       public readonly VoidEvent contextMenuChange = new VoidEvent();
        public VoidEvent ContextMenuChange
        {
            get
            {
                return contextMenuChange;
            }
        }

        /// <summary>
        /// Context menu with a Columns submenu built on Options.Columns.
        /// </summary>
        class GridStackContextMenuStrip : FenleVioContextMenuStrip<GridStackControl>
        {
            
            public GridStackContextMenuStrip(GridStackControl GridStackControl) : base(GridStackControl)
            {
                Items.Add(new EnhancedTypeIntSubMenu(GridStackControl.Options.Columns,"Columns",1,4, GridStackControl,"208"));
    
            }
        }
        GridStackContextMenuStrip parentmenu;
        public ContextMenuStrip ParentMenu
        {
            get
            {
                return parentmenu;
            }
        }
        public string HelpFile
        {
            get { return "Grid Interface"; }
        }
        /// <summary>
        /// Widest item across all columns, or 0 with no columns; DoLayout multiplies it by the
        /// column count.
        /// </summary>
        public int RequiredWidth
        {
            get
            {
                int maxwidth = 0;
                foreach (GridStackColumn c in Controls)
                {
                    maxwidth = maxwidth > c.RequiredWidth ? maxwidth : c.RequiredWidth;
                }
                return maxwidth;
            }
        }

        /// <summary>
        /// This is not a pure query. Every item whose market form allows it is closed and removed
        /// from the grid. The result is false if any item refused, and the items that could close
        /// are still removed in that case.
        /// </summary>
        public bool CanClose
        {
            get {
                bool canClose = true;
                // Markets are collected first because RemoveMarketControl changes the Controls
                // collections being walked here.
                List<MarketControl> Markets = new List<MarketControl>();
                foreach (GridStackColumn c in Controls)
                {
                    foreach (GridStackItem fsr in c.Controls)
                    {
                        if (!fsr.MarketControl.FloatingForm.CanCloseGrid)
                        {
                            canClose = false;
                        }
                        else
                        {
                            Markets.Add(fsr.MarketControl);
                        }
                    }
                }
                foreach (var s in Markets)
                {
                    s.FloatingForm.CloseGrid(false);
                    RemoveMarketControl(s, true);
                }
            return canClose;
            }
        }
        public bool HasGrids {  get {
                foreach (GridStackColumn c in Controls)
                {
                    if (c.HasGrids)
                    {
                        return true;
                    }
                }
                return false; } }
        public GridStackControl(GridStackControlOptions options)
        {
            this.AllowDrop = true;
            this.Padding = new Padding(0, 0, 0, 1);
            Options = options;
            Options.Columns.OnChanged.EventHandlers += OnColumnsChanged;
            foreach (GridStackColumn.GridStackColumnOptions y in options.GridStackColumnOptions.ToArray())  // we have to get the options like this and do a foreach loop as opposed to doing the foreach loop on the options themselves because the options collection changes as we are loading.
            {
                AddGridStackColumn(y, false);
            }
            // Pads to Options.Columns (1 by default) and rebuilds the options list, which also
            // runs the first DoLayout while Parent is still null.
            OnColumnsChanged();
            // Keeps the colours current whenever the palette changes.
            FenleVio.Options.Palette.PaletteChanged.EventHandlers += SetColours;
            SetColours();
            parentmenu = new GridStackContextMenuStrip(this);

        }
        /// <summary>
        /// Each column lays out before being measured, so IdealHeight and RequiredWidth are up to
        /// date.
        /// </summary>
        public void DoLayout()
        {
            this.SuspendLayout();
            var height = 0;
            var fsrCount = 0;
            foreach (GridStackColumn c in Controls)
            {
                c.DoLayout();
                height = c.IdealHeight > height ? c.IdealHeight : height;
                // Counts the Rows value of each column, not its child controls.
                fsrCount += c.Options.Rows.Value;
            }

            this.Height= height;

            {
                // Every column gets the widest item's width; for example, 3 columns with a widest
                // item of 252 gives 756.
                this.Width = Options.Columns.Value * RequiredWidth;
            }
            this.ResumeLayout();

            // Runs only once parented, and the form must be a GridStackForm. With zero rows in
            // total the form hides itself.
            if (this.Parent!=null)
            {
                (this.FindForm() as GridStackForm).DisplayOptions.HideMe.Value = fsrCount == 0;
            }
        }
        /// <summary>
        /// Rebuilds the stored column options in Controls order, then re-lays out.
        /// </summary>
        void SynchColumnOptions()
        {
            Options.GridStackColumnOptions.Clear();
            foreach (GridStackColumn c in Controls)
            {
                Options.GridStackColumnOptions.Add(c.Options);
            }
            DoLayout();
        }
        public void SetColours()
        {
            this.BackColor = FenleVio.Options.Palette.Colour("Main Info Bar Background");

            foreach (GridStackColumn c in Controls)
            {
                c.SetColours();
            }
        }
         /// <summary>
         /// Increment=true counts a new column into Columns. The constructor and OnColumnsChanged
         /// pass false because Columns already counts the column.
         /// </summary>
         public  void AddGridStackColumn(GridStackColumn.GridStackColumnOptions GridStackColumnOptions,bool Increment)
        {
            GridStackColumn FloatingStackedColumn = new GridStackColumn(GridStackColumnOptions);
            this.Controls.Add(FloatingStackedColumn);
            if (Increment)
            {
                Options.Columns.Value++;
            }
        }
        public void RemoveGridStackColumn(GridStackColumn GridStackColumn)
        {
            this.Controls.Remove(GridStackColumn);
            Options.Columns.Value--;
        }
        /// <summary>
        /// Moves a market control from its floating form into a column. It does nothing if the
        /// control is already in the grid or has no Market. An out-of-range Column falls back to 0;
        /// for example, Column 3 with 2 columns uses the first column.
        /// </summary>
        public void AddControl(MarketControl MarketControl, int Column)
        {
            if (HasControl(MarketControl) || MarketControl.Market == null)
            {
                return;
            }
            // The grid and the control stay hidden while the control changes parent. Its floating
            // size is saved before it leaves the floating form.
            Visible = false;

            MarketControl.Visible = false;
            MarketControl.MyFloatingSize = MarketControl.Size;
            MarketControl.FloatingForm.Visible = false;
            MarketControl.FloatingForm.ControlContainer.Controls.Remove(MarketControl);
            ((Controls[Column >= 0 && Column < Controls.Count ? Column : 0]) as GridStackColumn).AddControl(MarketControl);
            Visible = true;
            MarketControl.Visible = true;
        }
        public bool HasControl(Control Control)
        {
            foreach (var c in Controls)
            {
                if ((c as GridStackColumn).HasControl(Control))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Asks every column to remove and dispose the items hosting this control.
        /// </summary>
        public void RemoveMarketControl(MarketControl MarketControl, bool RemoveToolBar)
        {
            foreach (GridStackColumn fsc in this.Controls)
            {
                fsc.RemoveMarketControl(MarketControl,RemoveToolBar);
            }
        }
        /// <summary>
        /// Grows first by adding empty columns, then shrinks from the end. Removed columns are kept
        /// in lFSC so their items can be moved.
        /// </summary>
        void OnColumnsChanged()
        {
            while (Options.Columns.Value > this.Controls.Count)
            {
                AddGridStackColumn(new GridStackColumn.GridStackColumnOptions(), false);
            }


            List<GridStackColumn> lFSC = new List<GridStackColumn>();
            while (Options.Columns.Value < Controls.Count)
            {
                lFSC.Add(Controls[Controls.Count - 1] as GridStackColumn);
                Controls.RemoveAt(Controls.Count - 1);
            }
            int i = 0;
          

            // Items are dealt round-robin from i=0 across the remaining columns. For example,
            // removed columns holding a, b and c, shrinking to two columns, put a in column 0, b
            // in column 1 and c in column 0. Removed columns are visited last first.
            foreach (GridStackColumn fsc in lFSC)
            {
                if (fsc.Controls.Count > 0)
                {
                    // Copied because RemoveGridStackItem changes fsc.Controls during the loop.
                    Control[] temp = new Control[fsc.Controls.Count];
                    fsc.Controls.CopyTo(temp, 0);
                    foreach (GridStackItem fsr in temp)
                    {
                        // The item is not disposed, so the same item can be added to its new
                        // column.
                        fsc.RemoveGridStackItem(fsr, false,true);
                        (Controls[i % Controls.Count] as GridStackColumn).AddGridStackItem(fsr, true);
                        ++i;
                    }
                }
            }


            {
                SynchColumnOptions();
            }
            }

        /// <summary>
        /// Double-click adds an empty column and counts it in Columns.
        /// </summary>
        protected override void OnDoubleClick(System.EventArgs e)
        {
            AddGridStackColumn(new GridStackColumn.GridStackColumnOptions(), true);
            base.OnDoubleClick(e);
        }

        /// <summary>
        /// Re-lays out the grid when the application grid mode changes; GridStackForm calls this.
        /// </summary>
        public void OnGridOperationModeChanged()
        {
            DoLayout();
        }

    }
}
