/*
 * Holds one vertical stack of grid items inside a GridStackControl and keeps its Options in step
 * with what it shows. Options.Rows is the target item count. Changing it runs OnRowsChanged, which
 * trims items from the end or pads with new ones. The add, insert and remove methods adjust Rows
 * and rebuild Options.GridStackItemOptions from the current children. Most of these changes call
 * GridStackControl.DoLayout, which calls DoLayout here; that sizes each item and then takes the
 * parent's RequiredWidth, so every column ends up the same width. Drag and drop and double-click
 * are the user paths for moving and adding items.
 */
using FenleVio.CoreDataTypes;
using FenleVio.Options;
using System.Collections.Generic;
using System.Windows.Forms;

namespace FenleVio.Controls
{
    public class GridStackColumn : Panel
    {
        /// <summary>
        /// Sum of the child heights, or 0 for an empty column; the parent uses it to size itself to
        /// its tallest column.
        /// </summary>
        public int IdealHeight
        {
            get
            {
                int h = 0;
                foreach (Control c in Controls)
                {
                    h += c.Height;
                }
                return h;
            }
        }
        /// <summary>
        /// Widest child RequiredWidth, or 0 when the column is empty. Every child is cast to
        /// GridStackItem, so only items may be added to Controls.
        /// </summary>
        public int RequiredWidth
        {
            get
            {
                int maxwidth = 0;
                foreach (GridStackItem c in Controls)
                {
                    maxwidth = maxwidth > c.RequiredWidth ? maxwidth : c.RequiredWidth;
                }
                return maxwidth;
            }
        }
        /// <summary>
        /// Persisted state: Rows is the target item count, and GridStackItemOptions mirrors the
        /// children in Controls order once SynchRowOptions has run.
        /// </summary>
        public class GridStackColumnOptions
        {
            public EnhancedType<int> Rows = new EnhancedType<int>(0);
            public List<GridStackItem.GridStackItemOptions> GridStackItemOptions =
                new List<GridStackItem.GridStackItemOptions>();
        }
        public readonly GridStackColumnOptions Options;


        public bool HasGrids { get { return Controls.Count > 0; } }
       

        /// <summary>
        /// Options is assigned and the Rows handler attached before any item is added, because
        /// AddGridStackItem writes back through Options.
        /// </summary>
        public GridStackColumn(GridStackColumnOptions options)
        {
            this.AllowDrop = true;
            this.BackColor = FenleVio.Options.Palette.Colour("Main Info Bar Background");
            this.Dock = DockStyle.Right;
            this.Options = options;
            this.Padding = new Padding(1, 1, 1, 0);
            this.Options.Rows.OnChanged.EventHandlers += OnRowsChanged;
            foreach (GridStackItem.GridStackItemOptions y in options.GridStackItemOptions.ToArray())  // we have to get the options like this and do a foreach loop as opposed to doing the foreach loop on the options themselves because the options collection changes as we are loading.
            {
                // Each AddGridStackItem call ends in SynchRowOptions, which clears and refills the
                // list that was snapshotted above.
                AddGridStackItem(y, false);
            }
            // Trims or pads to Rows when the saved list and Rows disagree; for example, Rows 3
            // with 2 saved items adds one empty item.
            OnRowsChanged();
            SetColours();
        }

        /// <summary>
        /// Rebuilds the options list from scratch in Controls order, so the stored order follows
        /// the child order after inserts and removals.
        /// </summary>
        void SynchRowOptions()
        {
            Options.GridStackItemOptions.Clear();
            foreach (GridStackItem c in Controls)
            {
                Options.GridStackItemOptions.Add(c.Options);
            }
        }
        /// <summary>
        /// Children lay out first so that the parent's RequiredWidth reflects their current widths.
        /// Parent must be a GridStackControl.
        /// </summary>
        public void DoLayout()
        {
            foreach (GridStackItem c in Controls)
            {
                c.DoLayout();
            }
            Width = (this.Parent as GridStackControl).RequiredWidth;
        }
        public void SetColours()
        {
            this.BackColor = FenleVio.Options.Palette.Colour("Main Info Bar Background");

            foreach (GridStackItem c in Controls)
            {
                c.SetColours();
            }
        }
        public void AddGridStackItem(GridStackItem.GridStackItemOptions GridStackItemOptions, bool Increment)
        {
            GridStackItem FSR = new GridStackItem(GridStackItemOptions);
            AddGridStackItem(FSR, Increment);
       
        }
        /// <summary>
        /// Increment keeps Rows equal to the child count. Pass true for a newly added item, and
        /// false when Rows already counts it, as the constructor and OnRowsChanged do.
        /// </summary>
        public void AddGridStackItem(GridStackItem GridStackItem, bool Increment)
        {
            Controls.Add(GridStackItem);

            // BringToFront moves the item to index 0. With Top docking the lowest index is docked
            // last, so the new item appears at the bottom of the stack.
            GridStackItem.BringToFront();
            GridStackItem.MarketControl.Visible = true;
            if (Increment)
            {
                Options.Rows.Value += 1;
            }
            // Parent is still null while this column is being built inside the GridStackControl
            // constructor, so layout is skipped then.
            if (Parent != null)
            {
                (this.Parent as GridStackControl).DoLayout();
            }
            SynchRowOptions();
            Refresh();
            // Runs after layout so the toolbar takes the item's settled width.
            GridStackItem.ToolbarHolder.Width = GridStackItem.Width;
        }
        /// <summary>
        /// Places NewGridStackItem beside PriorGridStackItem by rebuilding Controls in order.
        /// After=true puts New ahead of Prior in the collection, which under Top docking shows it
        /// below Prior.
        /// </summary>
        public void InsertGridStackItem(GridStackItem NewGridStackItem, GridStackItem PriorGridStackItem, bool After)
        {
            // Adding first counts the new item in Rows. It lands at index 0 and is skipped in the
            // loop below, so it reappears only next to Prior.
            AddGridStackItem(NewGridStackItem, true);
            // The copy is taken before Clear so the order survives. For example, [N, A, P, B] with
            // After=true becomes [A, N, P, B].
            Control[] temp = new Control[Controls.Count];
            Controls.CopyTo(temp, 0);
            // Docking is held off while the collection is empty and half rebuilt.
            SuspendLayout();
            Controls.Clear();

            for (int i = 0; i < temp.Length; ++i)
            {
                if (temp[i] != NewGridStackItem && temp[i] != PriorGridStackItem)
                {
                    Controls.Add(temp[i]); ;

                }
                if (temp[i] == PriorGridStackItem)
                {
                    if (After)
                    {
                        Controls.Add(NewGridStackItem);
                    }
                    Controls.Add(PriorGridStackItem);
                    if (!After)
                    {
                        Controls.Add(NewGridStackItem);
                    }
                }
            }
            ResumeLayout();
            SynchRowOptions();

        }
        /// <summary>
        /// Decrements Rows and re-lays out the grid. With dispose=false the item stays alive so a
        /// drag can re-add it elsewhere; RemoveToolBar is used only when disposing.
        /// </summary>
        public void RemoveGridStackItem(GridStackItem GridStackItem, bool dispose, bool RemoveToolBar)
        {

            Controls.Remove(GridStackItem);
            Options.Rows.Value -= 1;
            GridStackItem.MarketControl.Visible = false;
            if (Parent != null)
            {
                (this.Parent as GridStackControl).DoLayout();
            }
            if (dispose)
                {
                GridStackItem.RemoveToolBarOnDispose = RemoveToolBar;
                GridStackItem.Dispose();
            }
   
        }
        /// <summary>
        /// True when any item in this column hosts the given control, compared by reference.
        /// </summary>
        public  bool HasControl(Control Control)
        {
            foreach (var c in Controls)
            {
                if ((c as GridStackItem).HasControl(Control))
                {
                    return true;
                }
            }
            return false;
        }
        public void AddControl(MarketControl MarketControl)
        {
            GridStackItem FSR = new GridStackItem(MarketControl);
            AddGridStackItem(FSR,true);
        }
        /// <summary>
        /// Removes and disposes every item hosting this control. RemoveToolBar decides whether the
        /// toolbar goes back to the market's floating form.
        /// </summary>
        public void RemoveMarketControl(MarketControl MarketControl,bool RemoveToolBar)
        {
            foreach (GridStackItem FSR in this.Controls)
            {
                if (FSR.HasControl(MarketControl))
                {
                    RemoveGridStackItem(FSR, true, RemoveToolBar);
                }
            }
        }
        /// <summary>
        /// Brings the child count to Rows. For example, Rows 2 with 4 items removes the last two,
        /// and Rows 5 with 3 items adds two empty items without changing Rows again.
        /// </summary>
        void OnRowsChanged()
        {
            while (Options.Rows.Value < Controls.Count)
            {
                Controls.RemoveAt(Controls.Count - 1);
            }
            while (Options.Rows.Value > Controls.Count)
            {
                AddGridStackItem(new GridStackItem.GridStackItemOptions(), false);
            }

            {
                SynchRowOptions();
            }
        }
        /// <summary>
        /// Double-click adds an empty item and counts it in Rows.
        /// </summary>
        protected override void OnDoubleClick(System.EventArgs e)
        {
            AddGridStackItem(new GridStackItem.GridStackItemOptions(),true);
            base.OnDoubleClick(e);
        }

        /// <summary>
        /// Only header drags are accepted; anything else gets no drop effect.
        /// </summary>
        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            if (drgevent.Data.GetDataPresent(typeof(SubControlHeader)))
            {
                drgevent.Effect = DragDropEffects.Copy;
            }
            else
            {
                drgevent.Effect = DragDropEffects.None;
            }
            base.OnDragEnter(drgevent);
        }
        /// <summary>
        /// A dropped item header moves that item from its current column, which may be this one, to
        /// the end of this column. The move takes it out of one Rows count and adds it to the
        /// other.
        /// </summary>
        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            if (drgevent.Data.GetDataPresent(typeof(SubControlHeader)))
            {
                SubControlHeader source = (SubControlHeader)(SubControlHeader)drgevent.Data.GetData(typeof(SubControlHeader));
               
                if (source.Panel is GridStackItem)
                {
                    GridStackItem fsi= source.Panel as GridStackItem;
                    (fsi.Parent as GridStackColumn).RemoveGridStackItem(fsi,false,true);
                    this.AddGridStackItem(fsi, true);
                    base.OnDragDrop(drgevent);
                }
            }

        }

    }
}
