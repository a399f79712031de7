/*
 * One cell of the grid: a header, a bottom separator and, when built from a MarketControl, that
 * control plus the toolbar borrowed from its floating form. The MarketControl constructor chains
 * to the options constructor, then takes the control and the toolbar out of the market's form.
 * Dispose hands the toolbar back and detaches the control so that it outlives the item. Height is
 * set in DoLayout, which the owning column calls. Changes to RolledUp or to the toolbar ask the
 * GridStackControl two levels up to re-lay out. Dropping another item's header on this one moves
 * that item beside it.
 */
using FenleVio.CoreDataTypes;
using FenleVio.Options;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace FenleVio.Controls
{
    public class GridStackItem : UserControl, ISubControlHeader
    {
        public readonly GridStackItemOptions Options;
        public readonly SubControlHeader Header;
        public readonly ToolbarHolder ToolbarHolder;
        public readonly MarketControl MarketControl;

        /// <summary>
        /// Always reports docked, and assignments are ignored.
        /// </summary>
        public bool IsDocked
        {
            get { return true; }
            set { }
        }
        /// <summary>
        /// Reads the location of the form hosting this item but writes to the market's own floating
        /// form and to its saved location.
        /// </summary>
        public Point FormLocation
        {
            get { return this.FindForm().Location; }
            set
            {
                this.MarketControl.FloatingForm.DisplayOptions.FloatingLocation = value;
                this.MarketControl.FloatingForm.Location = value;
            }
        }


        /// <summary>
        /// Market width plus 2, so a width of 300 gives 302; this needs a MarketControl.
        /// </summary>
        public int RequiredWidth
        {
            get
            {
                return this.MarketControl.Width + 2;
            }

        }


        /// <summary>
        /// Reference comparison against the hosted market control.
        /// </summary>
        public bool HasControl(Control Control) { return this.MarketControl == Control; }
        public readonly MainInfoPanel.SeparatorPanel SeparatorPanel = new MainInfoPanel.SeparatorPanel();
        public class GridStackItemOptions
        {
            public BOOL HideMe = new BOOL(false);
            public BOOL RolledUp = new BOOL(false);
        }
        /// <summary>
        /// Read by Dispose: true gives the toolbar back to the market's floating form.
        /// </summary>
        public bool RemoveToolBarOnDispose = true;
        /// <summary>
        /// Builds the header and separator only. MarketControl and ToolbarHolder stay null unless
        /// the other constructor is used.
        /// </summary>
        public GridStackItem(GridStackItemOptions options)
        {
            AllowDrop = true;
            this.Dock = DockStyle.Top;
            Header = new SubControlHeader(this);
            Header.ItemCount = -1;
            Header.ShowRefreshLabel = true;
            this.Controls.Add(Header);
            this.Controls.Add(this.SeparatorPanel);
            SeparatorPanel.Height = 1;
            SeparatorPanel.Dock = DockStyle.Bottom;
            this.Options = options;
             SetColours();

            DragDrop += OnDragDrop;
            // Drag enter goes to the header's handler, and drop goes to OnDragDrop below.
            DragEnter += Header.OnDragEnter;
            // OpenHelpFile is static and shared by every header, so OnHelpClicked filters for this
            // item.
            SubControlHeader.OpenHelpFile.EventHandlers += OnHelpClicked;
        }
         
        /// <summary>
        /// Chains to the options constructor first, so the header exists before the market control
        /// is placed below it.
        /// </summary>
        public GridStackItem(MarketControl marketControl) : this(new GridStackItemOptions()) 
        {

           
            this.Controls.Add(marketControl);
            MarketControl = marketControl;
            MarketControl.Top = Header.Height;
            Header.MainText = MarketControl.Market.DisplayMarketName;
            MarketControl.Visible = true;
            Header.ContextMenuStrip = marketControl.ParentMenu;
            // Reuses the floating form's toolbar options and toolbar, so toolbar setting changes
            // reach OnToolBarChange here.
            this.ToolbarHolder = new ToolbarHolder(MarketControl.FloatingForm.DisplayOptions.ToolBarOptions);
            ToolbarHolder.Dock = DockStyle.Top;
            this.Controls.Add(marketControl);
            this.Controls.Add(this.ToolbarHolder);
            ToolbarHolder.BringToFront();
            ToolbarHolder.Options.ToolbarSettings.OnChanged.EventHandlers += OnToolBarChange;
            ToolbarHolder.ToolBar =  marketControl.FloatingForm.Toolbar;
         
            // Adds the toolbar entries to the header menu, which is the market control's own menu.
            ToolbarHolder.UpdateToolbarMenu(this.Header.ContextMenuStrip, this, ToolbarHolder.Options, ToolbarHolder.ToolBar);
            ToolbarHolder.ToolBar.Active = true;
            MarketControl.FloatingForm.SetToolBarMenu();
            
        }

        /// <summary>
        /// Setting it requires the item to sit in a column inside a GridStackControl, which is
        /// re-laid out to apply the new height.
        /// </summary>
        public bool RolledUp
        {
            get
            {
                return this.Options.RolledUp.Value;
            }
            set
            {
                this.Options.RolledUp.Value = value;
                (this.Parent.Parent as GridStackControl).DoLayout();
            }
        }
        /// <summary>
        /// Setting true closes the grid entry on the market's form and removes and disposes this
        /// item from its column; the flag is stored afterwards.
        /// </summary>
        public bool HideMe
        {
            get
            {
                return this.Options.HideMe.Value;
            }
            set
            {
                if (value)
                {
                    MarketControl.FloatingForm.CloseGrid(true);
                    if (this.Parent != null)
                    {
                        (this.Parent as GridStackColumn).RemoveGridStackItem(this, true,true); 
                    }
                }
                this.Options.HideMe.Value = value;
            }
        }
        public string HeaderMainText
        {
            get
            {
                if (this.MarketControl != null)
                {
                    return this.MarketControl.Market.DisplayMarketName;
                }
                return "";
            }
        }
        public string HeaderSubText
        {
            get
            {
                return "";
            }
        }
        /// <summary>
        /// Rolled up, the height is header plus separator. Otherwise it is market + header +
        /// separator + toolbar; for example, 300 + 20 + 1 + 25 = 346. It is 200 with no market
        /// control. The market control sits below the header and toolbar.
        /// </summary>
        public void DoLayout()
        {
            this.ToolbarHolder.Visible = !this.RolledUp;
            this.Height = this.RolledUp ? Header.Height + this.SeparatorPanel.Height : this.MarketControl == null ? 200 : this.MarketControl.Height + Header.Height + this.SeparatorPanel.Height + this.ToolbarHolder.Height;
            this.MarketControl.Top = Header.Height + this.ToolbarHolder.Height;
            this.MarketControl.DoLayout();
        }
        public void SetColours()
        {
            this.BackColor = FenleVio.Options.Palette.Colour("Header Dark Shade");
        }
        /// <summary>
        /// Toolbar changes alter the item height, so the whole grid is re-laid out; this is skipped
        /// before the item is in a column.
        /// </summary>
        public void OnToolBarChange()
        {
            if (this.Parent != null)
            {
                (this.Parent.Parent as GridStackControl).DoLayout();
            }
        }
        private void OnDragEnter(object sender, DragEventArgs drgevent)
        {
            if (drgevent.Data.GetDataPresent(typeof(SubControlHeader)))
            {
                drgevent.Effect = DragDropEffects.Move;
            }
            else
            {
                drgevent.Effect = DragDropEffects.None;
            }
        }

       
        /// <summary>
        /// Move effect for header drags only.
        /// </summary>
        protected override void OnDragEnter(DragEventArgs drgevent)
        {

            if (drgevent.Data.GetDataPresent(typeof(SubControlHeader)))
            {
                drgevent.Effect = DragDropEffects.Move;
            }
            else
            {
                drgevent.Effect = DragDropEffects.None;
            }
            base.OnDragEnter(drgevent); 
        } 
        /// <summary>
        /// Info-panel sources only fire DragDropChange. Another grid item is lifted from its column
        /// without being disposed and is inserted beside this one.
        /// </summary>
        public  void OnDragDrop(object sender, DragEventArgs drgevent)
        {
            if (drgevent.Data.GetDataPresent(typeof(SubControlHeader)))
            {
                SubControlHeader source = (SubControlHeader)(SubControlHeader)drgevent.Data.GetData(typeof(SubControlHeader));
                if (source.Panel is MainInfoPanel.InfoControl)
                {
                    MainInfoPanel.InfoControl.DragDropChange.TriggerEvent(false);
                }
                if (source.Panel is GridStackItem && source.Panel != this)
                {
                    GridStackItem GridStackItem = source.Panel as GridStackItem;
                    // The drop point is converted to client coordinates, and a drop in the lower
                    // half inserts after, that is below. For example, with Height 200, a Y of 150
                    // gives After=true.
                    Point p = this.PointToClient(new Point(drgevent.X, drgevent.Y));

                    (GridStackItem.Parent as GridStackColumn).RemoveGridStackItem(GridStackItem,false, true);

                    (this.Parent as GridStackColumn).InsertGridStackItem(GridStackItem, this, p.Y>(this.Height /2));
                    GridStackItem.MarketControl.Visible = true;
                }
            }
        }
        /// <summary>
        /// The toolbar and market control are detached before base.Dispose, which disposes the
        /// remaining child controls, so both survive the item.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            //Reset the toolbar
            if (RemoveToolBarOnDispose)
            {
                this.MarketControl.FloatingForm.ToolbarHolder.ToolBar = MarketControl.FloatingForm.Toolbar;
            }
            this.Controls.Remove(this.MarketControl);
            // Emptying the holder keeps the shared toolbar from being disposed along with it.
            this.ToolbarHolder.Controls.Clear();
            ContextMenuStrip = null;
            // Unsubscribes so the floating form's options stop calling back into this item.
            ToolbarHolder.Options.ToolbarSettings.OnChanged.EventHandlers -= OnToolBarChange;
            this.Controls.Remove(this.ToolbarHolder);
            ToolbarHolder.Dispose();
            base.Dispose(disposing); 
        }

        /// <summary>
        /// Opens the grid help only for clicks from this item's own header.
        /// </summary>
        private void OnHelpClicked(ISubControlHeader ctrl)
        {
            if (ctrl == this)
            {
                frmLogin.OpenHelpFile.TriggerEvent(new frmLogin.HelpLocater("Control Help", "Grid Interface"));
            }
        }


    }
}
