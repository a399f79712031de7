/*
 * Hosts market grids as tabs in a SuperTabControl, with each MarketControl wrapped in a GridTab
 * inside a SuperTabControlPanel paired with a SuperTabItem. AddMarketControl takes a MarketControl
 * out of its floating form and builds the panel and tab, while RemoveTab and RemoveMarketControl
 * undo that and can hand the toolbar back to the floating form. On selection change the owning
 * TabbedGridForm's toolbar holder switches to the selected grid's toolbar and options, and
 * ParentMenu follows the selected grid. In Single grid mode the tab strip is hidden, and a market
 * change in the main info panel leaves at most the matching grid as a tab. Dragging a tab outside
 * the control switches that grid to Floating mode.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using FenleVio.Forms.Floating_Controls;
using DevComponents.DotNetBar;
using FenleVio.CoreDataTypes;
using FenleVio.Options;
using DevComponents.DotNetBar.Rendering;

namespace FenleVio.Controls
{
    public partial class GridTabs : UserControl, IContextMenuStrip, IHelpFile
    {
        #region Events
        /// <summary>
        /// Raised whenever parentmenu is reassigned, on selection change and after adding a grid,
        /// so listeners can pick up the new menu.
        /// </summary>
        public readonly VoidEvent contextMenuChange = new VoidEvent();
        public VoidEvent ContextMenuChange { get { return contextMenuChange; } }
        /// <summary>
        /// Shared by all instances; raised with the Market of the selected grid after each
        /// selection change.
        /// </summary>
        public readonly static VoidEventWithParam<Market> PrimaryMarketSet = new VoidEventWithParam<Market>();
        #endregion

        #region Properties
        /// <summary>
        /// Copied from the selected grid's MarketControl.ParentMenu; null until a grid is added or
        /// selected.
        /// </summary>
        private ContextMenuStrip parentmenu;
        public ContextMenuStrip ParentMenu { get { return parentmenu; } }
        public string HelpFile
        {
            get { return "Grid Interface"; }
        }

        /// <summary>
        /// This getter has side effects: every grid whose floating form allows closing is closed
        /// and removed straight away, and false is returned if any grid refused.
        /// </summary>
        public bool CanClose
        {
            get
            {
                bool ret = true;
                List<MarketControl> ToRemove = new List<MarketControl>();

                // Do we really want to close the grids, check first.

                foreach (Control C in superTabControl1.Controls)
                {
                    // Only SuperTabControlPanel children hold a GridTab as their first control.
                    if (C is SuperTabControlPanel)
                    {
                        MarketControl MarketControl = (C.Controls[0] as GridTab).MarketControl;
                        if (!MarketControl.FloatingForm.CanCloseGrid) { ret = false; }
                        else
                        {
                            ToRemove.Add(MarketControl);
                        }
                    }
                }

                // Removal runs after the scan so the Controls collection is not changed while it
                // is being enumerated.
                foreach (MarketControl MarketControl in ToRemove)
                {
                    MarketControl.FloatingForm.CloseGrid(false);
                    RemoveMarketControl(MarketControl, true);
                }

                return ret;
            }
        }

        /// <summary>
        /// True while at least one tab exists.
        /// </summary>
        public bool HasGrids
        {
            get
            {
                return superTabControl1.Tabs.Count > 0;
            }
        }

        /// <summary>
        /// Its HideMe value is raised when no tabs remain or while the selected grid is being
        /// relaid out, and cleared otherwise.
        /// </summary>
        private readonly TabbedGridForm.TabbedGridFormOptions Options;
        /// <summary>
        /// Set by TabMoving and cleared by TabMoved and by superTabItem_MouseUp, so a mouse-up
        /// counts as a drag out only while a move is in progress.
        /// </summary>
        private bool MovingTab;
        /// <summary>
        /// The grid selected before the current one, so its floating form can get the toolbar
        /// options back when another tab is selected.
        /// </summary>
        private MarketControl LastSelectedMarketControl;
        #endregion

        #region Init

        public GridTabs(TabbedGridForm.TabbedGridFormOptions options)
        {
            Options = options;
            InitializeComponent();
            BackColor = Palette.Colour("Control Back Color");
            // Lets Single mode follow the market chosen in the main info panel.
            MainInfoPanel.MarketChanged.EventHandlers += new VoidEvent.VoidDelegate(OnMainInfoBarMarketChanged);

            ApplicationOptionsManager.LadderOptions.TabStyle.OnChanged.EventHandlers += new VoidEvent.VoidDelegate(OnTabStyleChange);
            ApplicationOptionsManager.LadderOptions.TabColour.OnChanged.EventHandlers += new VoidEvent.VoidDelegate(OnTabColourChange);

            // The tab strip background is set to the control's own colour so the strip blends with
            // it.
            superTabControl1.TabStripColor.Background.Colors = new Color[] { BackColor };

            // Tabs are shown in every grid operation mode except Single.
            superTabControl1.TabsVisible = (ApplicationOptions.GridOperationModeEnum)ApplicationOptionsManager.ApplicationOptions.GridOperationMode.Value != ApplicationOptions.GridOperationModeEnum.Single;

            superTabControl1.TabStrip.ContextMenuStrip = new GridTabsContextMenuStrip(this);
		}
        #endregion

        #region Event Handlers

        private void OnTabStyleChange()
        {
            // The style change is wrapped in BeginInit and EndInit and followed by a layout pass
            // so the strip is redrawn with the new style.
            superTabControl1.BeginInit();
            superTabControl1.TabStyle = ApplicationOptionsManager.LadderOptions.TabStyle.Value;
            superTabControl1.EndInit();
            superTabControl1.PerformLayout();
        }

        /// <summary>
        /// Applies the chosen colour to every existing tab; DoLayout calls this too.
        /// </summary>
        private void OnTabColourChange()
        {
            foreach (var item in superTabControl1.Tabs)
            { (item as SuperTabItem).PredefinedColor = ApplicationOptionsManager.LadderOptions.TabColour.Value; }
        }

        private void superTabItem_MouseUp(object sender, MouseEventArgs e)
        {
            if (MovingTab)
            {
                // A tab dropped outside this box floats its grid, for example with Height 585 a
                // drop at Y 569 or below, or more than 60 pixels above the origin, counts as
                // outside.
                if (e.X < 0 || e.X > Width || e.Y < -60 || e.Y > Height - 17)
                {
                    // Walks from the tab item to its panel, the GridTab inside it and the grid's
                    // floating form.
                    FloatingMarketControlForm FloatingMarketControlForm = ((((sender as SuperTabItem).AttachedControl as SuperTabControlPanel).Controls[0] as GridTab).MarketControl).FloatingForm;

                    // The floating form is placed at the current screen mouse position, both in
                    // its saved options and on screen.
                    Point ScreenPointFromForm = new Point(MousePosition.X, MousePosition.Y);
                    FloatingMarketControlForm.DisplayOptions.FloatingLocation = ScreenPointFromForm;
                    FloatingMarketControlForm.Location = ScreenPointFromForm;
                    (FloatingMarketControlForm.DisplayOptions as FloatingMarketControlForm.FloatingMarketControlOptions)
                        .OperationMode.Value = ApplicationOptions.GridOperationModeEnum.Floating;
                }
            }
            // Cleared on every mouse-up so a later click without a drag does not float a grid.
            MovingTab = false;
        }

        private void superTabControl1_TabMoving(object sender, SuperTabStripTabMovingEventArgs e)
        {
            MovingTab = true;
        }

        private void superTabControl1_TabMoved(object sender, SuperTabStripTabMovedEventArgs e)
        {
            MovingTab = false;
        }

        private void superTabControl1_SelectedTabChanged(object sender, SuperTabStripSelectedTabChangedEventArgs e)
        {
            // Only acts when the selected panel holds exactly one control, its GridTab.
            if (superTabControl1.SelectedPanel != null && superTabControl1.SelectedPanel.Controls.Count == 1)
            {
                GridTab GridTab = superTabControl1.SelectedPanel.Controls[0] as GridTab;
                // The previously selected grid's floating form takes back the shared toolbar
                // options and its context menu listeners are told to refresh.
                if (LastSelectedMarketControl != null && LastSelectedMarketControl != GridTab.MarketControl)
                {
                    LastSelectedMarketControl.FloatingForm.ToolbarHolder.Options.SuppressToolBar =
                        (FindForm() as TabbedGridForm).ToolbarHolder.Options.SuppressToolBar;
                    LastSelectedMarketControl.FloatingForm.ToolbarHolder.Options.SetObject((FindForm() as TabbedGridForm).ToolbarHolder.Options);
                    LastSelectedMarketControl.ContextMenuChange.TriggerEvent();
                }
                // The tabbed form's toolbar holder then shows the new grid's toolbar, styled with
                // a bottom border and no side border, and takes on that grid's toolbar settings.
                LastSelectedMarketControl = GridTab.MarketControl;
                GridTab.MarketControl.ContextMenuChange.TriggerEvent();
                (FindForm() as TabbedGridForm).ToolbarHolder.ToolBar = GridTab.MarketControl.FloatingForm.Toolbar;
                (FindForm() as TabbedGridForm).ToolbarHolder.ToolBar.Active = true;
                (FindForm() as TabbedGridForm).ToolbarHolder.ToolBar.DrawBottomBorder = true;
                (FindForm() as TabbedGridForm).ToolbarHolder.ToolBar.DrawSideBorder = false;
                (FindForm() as TabbedGridForm).ToolbarHolder.Options.SuppressToolBar =
                    GridTab.MarketControl.FloatingForm.ToolbarHolder.Options.SuppressToolBar;
                (FindForm() as TabbedGridForm).ToolbarHolder.Options.SetObject(GridTab.MarketControl.FloatingForm.ToolbarHolder.Options);
                // ParentMenu follows the selected grid before listeners are notified.
                parentmenu=GridTab.MarketControl.ParentMenu;
                DoLayout();
                contextMenuChange.TriggerEvent();
                // Tells the main info panel which selection of this grid is now in use.
                MainInfoPanel.Instance.OnControlSelectionNameClicked(GridTab.MarketControl.FirstSelection);
            }

            if (superTabControl1.SelectedTab != null)
            {
                // Broadcasts the selected grid's market to all PrimaryMarketSet subscribers.
                PrimaryMarketSet.TriggerEvent((superTabControl1.SelectedPanel.Controls[0] as GridTab).MarketControl.Market);
            }
        }

        private void superTabControl1_TabItemClose(object sender, SuperTabStripTabItemCloseEventArgs e)
        {
            e.Cancel = true; // So we delete, and remove from the list, ourselves.
            ((((e.Tab as SuperTabItem).AttachedControl.Controls[0] as GridTab).MarketControl) as MarketControl)
                .FloatingForm.CloseGrid(true);
            // If the panel no longer holds the GridTab once CloseGrid has run, there is nothing
            // left to remove here.
            if ((e.Tab as SuperTabItem).AttachedControl.Controls.Count < 1) return;
            RemoveMarketControl((((e.Tab as SuperTabItem).AttachedControl.Controls[0] as GridTab).MarketControl) as MarketControl, true);

        }

        /// <summary>
        /// Only hides this control when the grid being relaid out is the one in the selected tab;
        /// OnEndMarketControlcreenReLayout shows it again.
        /// </summary>
        public void OnBeginMarketControlcreenReLayout(MarketControl MarketControl)
        {
            // Hide ourselves if we don't need to be visible.
            if (superTabControl1.Tabs.Count > 0 && (superTabControl1.SelectedPanel.Controls[0] as GridTab).MarketControl == MarketControl)
            {
                Options.HideMe.Value = true;
            }

        }

        /// <summary>
        /// Sizes to the grid's width and lays out again before clearing HideMe, so the control
        /// reappears at its new size.
        /// </summary>
        public void OnEndMarketControlcreenReLayout(MarketControl MarketControl)
        {
            if (superTabControl1.Tabs.Count > 0 && (superTabControl1.SelectedPanel.Controls[0] as GridTab).MarketControl == MarketControl)
            {
                // Re-Size ourselves to a sensible width.		
                Width = MarketControl.Width;

                DoLayout();
                Options.HideMe.Value = false;

            }
        }

        /// <summary>
        /// Shows or hides the tab strip for the new mode, then lays out again because the height
        /// depends on whether the strip is shown.
        /// </summary>
        public void OnGridOperationModeChanged()
        {
            superTabControl1.TabsVisible = (ApplicationOptions.GridOperationModeEnum)ApplicationOptionsManager.ApplicationOptions.GridOperationMode.Value != ApplicationOptions.GridOperationModeEnum.Single;
            superTabControl1.PerformLayout();
            DoLayout();
        }

        #endregion
        #region Misc Private Functions

        private void OnMainInfoBarMarketChanged()
        {
            // Runs only in Single mode and while this control is visible.
            if (ApplicationOptionsManager.ApplicationOptions.GridOperationMode.Value == ApplicationOptions.GridOperationModeEnum.Single && Visible)
            {
                Market M = MainInfoPanel.Instance.LayoutManager.Market;

                SuperTabItem FoundItem = null;

                foreach (var item in superTabControl1.Tabs)
                {
                    if (M == ((item as SuperTabItem).AttachedControl.Controls[0] as GridTab).MarketControl.Market)
                    {
                        FoundItem = item as SuperTabItem;
                    }
                }

                // An existing tab for the market is selected; otherwise a grid for it is fetched
                // from MarketControlManager and added, which also selects it.
                if (FoundItem != null)
                { superTabControl1.SelectedTab = FoundItem; }
                else
                {
                    if (M != null)
                    {
                        AddMarketControl(MarketControlManager.GetGridControl(M));
                    }
                }

                // Loop Through and do no longer required items.
                List<MarketControl> ToRemove = new List<MarketControl>();
                // Every tab whose market differs is closed, so one tab at most is left; when the
                // info panel has no market every tab goes, since AddMarketControl never adds a
                // grid without a market.
                foreach (SuperTabItem item in superTabControl1.Tabs)
                {
                    if (M != ((item as SuperTabItem).AttachedControl.Controls[0] as GridTab).MarketControl.Market)
                    {
                        ToRemove.Add(((item as SuperTabItem).AttachedControl.Controls[0] as GridTab).MarketControl);
                    }
                }

                foreach (MarketControl MarketControl in ToRemove)
                {
                    MarketControl.FloatingForm.CloseGrid(false);
                    RemoveMarketControl(MarketControl, true);
                }
            }
        }
        #endregion

        #region

        /// <summary>
        /// Matches by MarketControl reference against the GridTab inside each panel that has
        /// children.
        /// </summary>
        public bool HasGrid(MarketControl MarketControl)
        {
            foreach (Control C in superTabControl1.Controls)
            {
                if (C.Controls.Count > 0 && (C.Controls[0] as GridTab).MarketControl == MarketControl)
                { return true; }
            }
            return false;
        }

        /// <summary>
        /// Selects the panel holding the given grid; if none matches the selection is left as it
        /// is.
        /// </summary>
        public void SetGrid(MarketControl MarketControl)
        {
            foreach (Control C in superTabControl1.Controls)
            {
                if (C is SuperTabControlPanel && C.Controls.Count > 0 && (C.Controls[0] as GridTab).MarketControl == MarketControl)
                { superTabControl1.SelectedPanel = C as SuperTabControlPanel; }
            }
        }

        /// <summary>
        /// The control is hidden while the tab is taken down and shown again at the end; the
        /// detached MarketControl is returned to the caller.
        /// </summary>
        public MarketControl RemoveTab(SuperTabControlPanel SuperTabControlPanel, bool RemoveToolBar)
        {
            Visible = false;
            MarketControl MarketControl = (SuperTabControlPanel.Controls[0] as GridTab).MarketControl;

            // When asked, the grid's own floating form gets its toolbar back, drawn with a side
            // border and no bottom border, and takes over the tabbed form's current toolbar
            // settings.
            if (RemoveToolBar)
            {
                MarketControl.FloatingForm.ToolbarHolder.ToolBar = MarketControl.FloatingForm.Toolbar;
                MarketControl.FloatingForm.ToolbarHolder.ToolBar.DrawBottomBorder = false;
                MarketControl.FloatingForm.ToolbarHolder.ToolBar.DrawSideBorder = true;
                MarketControl.FloatingForm.ToolbarHolder.Options.SuppressToolBar =
                    (FindForm() as TabbedGridForm).ToolbarHolder.Options.SuppressToolBar;
                MarketControl.FloatingForm.ToolbarHolder.Options.SetObject((FindForm() as TabbedGridForm).ToolbarHolder.Options);
                MarketControl.ContextMenuChange.TriggerEvent();
            }

            superTabControl1.BeginInit();

            // Unhooks the handler attached in AddMarketControl so a removed tab keeps no reference
            // to this control.
            SuperTabControlPanel.TabItem.MouseUp -= new MouseEventHandler(superTabItem_MouseUp);

            superTabControl1.Tabs.Remove(SuperTabControlPanel.TabItem);

            superTabControl1.Controls.Remove(SuperTabControlPanel);

            superTabControl1.EndInit();
            // HideMe is raised when the last tab has gone.
            Options.HideMe.Value = superTabControl1.Tabs.Count == 0;
            Visible = true;
            return MarketControl;
        }

        public void AddMarketControl(MarketControl MarketControl)
        {
            if (HasGrid(MarketControl) || MarketControl.Market == null) { return; } // If already created a grid, do nothing

            // Both this control and the grid stay hidden while the tab is built, and the grid's
            // current size is kept as its floating size.
            Visible = false;
            MarketControl.Visible = false;
            MarketControl.MyFloatingSize = MarketControl.Size;
            MarketControl.FloatingForm.Visible = false;
            // The grid is taken out of its floating form's container before a GridTab is built
            // around it.
            MarketControl.FloatingForm.ControlContainer.Controls.Remove(MarketControl);

            GridTab GridTab = new GridTab(MarketControl);
            superTabControl1.BeginInit();

            SuperTabControlPanel SuperTabControlPanel = new SuperTabControlPanel();
            SuperTabItem SuperTabItem = new SuperTabItem();

            SuperTabControlPanel.Dock = DockStyle.Fill;
            // Panel and tab item must refer to each other; other handlers go from a tab item to
            // its panel through AttachedControl.
            SuperTabControlPanel.TabItem = SuperTabItem;
            SuperTabItem.AttachedControl = SuperTabControlPanel;
            SuperTabItem.GlobalItem = false;
            SuperTabItem.Text = MarketControl.Market.DisplayMarketName;
            SuperTabItem.Icon = MarketControl.Market.EventTypeIcon;
            SuperTabItem.MouseUpNotification = true;

            SuperTabControlPanel.Controls.Add(GridTab);

            superTabControl1.Controls.Add(SuperTabControlPanel);
            superTabControl1.Tabs.AddRange(new BaseItem[] {SuperTabItem});
            superTabControl1.SelectedPanel = SuperTabControlPanel;
            // Keeps the current fixed tab width and forces the tab height to 20.
            superTabControl1.FixedTabSize = new Size(superTabControl1.FixedTabSize.Width, 20);
            superTabControl1.EndInit();
            // Attached after EndInit; superTabItem_MouseUp uses it to detect a tab dropped outside
            // the control.
            SuperTabItem.MouseUp += new MouseEventHandler(superTabItem_MouseUp);

            Options.HideMe.Value = false;
            superTabControl1.TabsVisible = (ApplicationOptions.GridOperationModeEnum)ApplicationOptionsManager.ApplicationOptions.GridOperationMode.Value != ApplicationOptions.GridOperationModeEnum.Single;

            // This control takes the grid's width, and ParentMenu is taken from the newly selected
            // grid.
            Width = MarketControl.Width;
            GridTab.DoLayout();
            parentmenu = (superTabControl1.SelectedPanel.Controls[0] as GridTab).MarketControl.ParentMenu;
            contextMenuChange.TriggerEvent();
            Visible = true;
        }

        /// <summary>
        /// Every panel whose GridTab holds this grid is removed and the grid is left hidden.
        /// </summary>
        public void RemoveMarketControl(MarketControl MarketControl, bool RemoveToolBar)
        {
            foreach (Control C in superTabControl1.Controls)
            {
                if (C.Controls.Count > 0 && (C.Controls[0] as GridTab).MarketControl == MarketControl)
                {
                    RemoveTab(C as SuperTabControlPanel, RemoveToolBar);
                    MarketControl.Visible = false;
                }
            }
        }

        public void DoLayout()
        {
            superTabControl1.TabStrip.Height = 22; // Always at 22
            // Single mode uses the darker header shade as background, other modes the normal
            // control colour, and the tab strip background follows it.
            BackColor = (ApplicationOptions.GridOperationModeEnum)ApplicationOptionsManager.ApplicationOptions.GridOperationMode.Value == 
                ApplicationOptions.GridOperationModeEnum.Single ? Palette.Colour("Header Dark Shade") : Palette.Colour("Control Back Color");
            superTabControl1.TabStripColor.Background.Colors[0] = BackColor;

            // With tabs, width comes from the selected grid and height from its ideal grid height,
            // plus the 22-pixel strip outside Single mode; for example an ideal height of 500
            // gives 522.
            if (superTabControl1.Tabs.Count > 0)
            {
                GridTab gridTab = superTabControl1.SelectedPanel.Controls[0] as GridTab;
                Width = gridTab.MarketControl.Width;
                if ((ApplicationOptions.GridOperationModeEnum)ApplicationOptionsManager.ApplicationOptions.GridOperationMode.Value == ApplicationOptions.GridOperationModeEnum.Single)
                {
                    Height = gridTab.IdealGridHeight;
                }
                else
                {
                    Height = gridTab.IdealGridHeight + superTabControl1.TabStrip.Height;
                }

            }

            // Every panel's GridTab is laid out, not only the selected one.
            foreach (Control C in superTabControl1.Controls)
            {
                if (C is SuperTabControlPanel)
                {
                    (C.Controls[0] as GridTab).DoLayout();
                }
            }

            // Tab colour and style are reapplied after layout so every tab uses the current
            // options.
            OnTabColourChange();
            OnTabStyleChange();
        }
        #endregion

        #region Context Menu stuff
            /// <summary>
            /// Context menu for the tab strip with two submenus bound to the tab style and tab
            /// colour options; changing them fires the OnChanged events this control subscribes to
            /// in its constructor.
            /// </summary>
            private class GridTabsContextMenuStrip : FenleVioContextMenuStrip<GridTabs>
            {
                public GridTabsContextMenuStrip(GridTabs GridTabs)
                    : base(GridTabs)
                {
					Items.Add(new EnhancedTypeEnumSubMenu<eSuperTabStyle>(ApplicationOptionsManager.LadderOptions.TabStyle, "Tab Style", "", "126"));
                    Items.Add(new EnhancedTypeEnumSubMenu<eTabItemColor>(ApplicationOptionsManager.LadderOptions.TabColour, "Tab Colour", "", "163"));
                }
            }
        #endregion Context Menu stuff
    }
}
