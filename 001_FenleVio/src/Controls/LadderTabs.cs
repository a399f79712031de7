/*
 * Hosts ladder views (Ladders) as tabs in a DevComponents SuperTabControl. AddLadders takes a
 * ladder out of its own LadderForm's container and wraps it in a LadderTab inside a new panel and
 * tab item, and RemoveTab takes that pair apart again. When the selected tab changes, the selected
 * ladder's toolbar and toolbar options are loaded into the hosting TabbedLadderForm, and the
 * host's options are first written back to the ladder that was shown before. In Single operation
 * mode the tab strip is hidden, and market changes on the main info panel leave only the ladder
 * for that market. Dragging a tab outside the control switches its ladder to Floating mode.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FenleVio.Controls;
using DevComponents.DotNetBar;
using FenleVio.Options;
using FenleVio.CoreDataTypes;
using DevComponents.DotNetBar.Rendering;

namespace FenleVio.Controls
{
    public class LadderTabs : UserControl, IContextMenuStrip, IHelpFile
    {
        /// <summary>
        /// Static event that carries the market of the selected ladder, raised on every selection
        /// change that leaves a tab selected.
        /// </summary>
        public static readonly VoidEventWithParam<Market> PrimaryMarketSet = new VoidEventWithParam<Market>();

        /// <summary>
        /// Tab strip context menu with submenus bound to the TabStyle and TabColour ladder options;
        /// a change there comes back through the OnChanged handlers subscribed in the constructor.
        /// </summary>
        class LadderTabsContextMenuStrip : FenleVioContextMenuStrip<LadderTabs>
        {
            public LadderTabsContextMenuStrip(LadderTabs LadderTabs)
                : base(LadderTabs)
            {
                Items.Add(new EnhancedTypeEnumSubMenu<eSuperTabStyle>(ApplicationOptionsManager.LadderOptions.TabStyle, "Tab Style", "", "126"));
                Items.Add(new EnhancedTypeEnumSubMenu<eTabItemColor>(ApplicationOptionsManager.LadderOptions.TabColour, "Tab Colour", "", "163"));
            }
        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TabPage tabPage1;
        private DevComponents.DotNetBar.SuperTabControl superTabControl1;

        public VoidEvent ContextMenuChange { get { return contextMenuChange; } }
        /// <summary>
        /// Raised after a selection change or an added ladder, so listeners can read ParentMenu
        /// again.
        /// </summary>
        public readonly VoidEvent contextMenuChange = new VoidEvent();

        public ContextMenuStrip ParentMenu { get { return parentmenu; } }
        /// <summary>
        /// Menu of the currently selected ladder, updated in the selection handler and in
        /// AddLadders; null until a ladder has been shown.
        /// </summary>
        private ContextMenuStrip parentmenu;

        private readonly TabbedLadderForm.TabbedLadderFormOptions Options;

        /// <summary>
        /// True from TabMoving until TabMoved or the next tab mouse-up, so superTabItem_MouseUp can
        /// tell the end of a drag from a plain click.
        /// </summary>
        private bool MovingTab;
        /// <summary>
        /// This getter changes state: it closes and removes every ladder whose form allows closing,
        /// keeps the ones that refuse, and returns false if any refused. With three tabs where one
        /// refuses, two are removed, one stays, and the result is false. The closable ladders are
        /// collected first and removed afterwards, so the control collection is not changed while
        /// it is being looped over.
        /// </summary>
        public bool CanClose
        {
            get
            {
                bool rVal = true;
                List<Ladders> ClosediNdy = new List<Ladders>();
                foreach (Control Control in superTabControl1.Controls)
                {
                    // Only tab panels hold a LadderTab as their first child; any other child
                    // control is skipped.
                    if (Control is SuperTabControlPanel)
                    {
                        Ladders Ladders = ((Control.Controls[0] as LadderTab).Ladders);
                        if (Ladders.MyLadderForm.CanCloseLadder == false) rVal = false;
                        else ClosediNdy.Add(Ladders);
                    }
                }
                foreach (Ladders des in ClosediNdy)
                {
                    des.MyLadderForm.CloseLadder(false);
                    RemoveLadders(des);
                }
                return rVal;
            }
        }

        /// <summary>
        /// Tabs is cast to CollectionBase to get at its Count.
        /// </summary>
        public bool HasLadders { get { return (superTabControl1.Tabs as System.Collections.CollectionBase).Count > 0; } }

        /// <summary>
        /// Ladder shown before the current selection; its toolbar options get the host's values
        /// written back when another tab is selected.
        /// </summary>
        private Ladders LastSelectedLadders;
        /// <summary>
        /// Options comes from the hosting tabbed form and is used here only for its HideMe flag.
        /// The tab strip background is a one-colour array; DoLayout later overwrites index 0 of it.
        /// </summary>
        public LadderTabs(TabbedLadderForm.TabbedLadderFormOptions options)
        {
            Options = options;
            InitializeComponent();
            BackColor = Palette.Colour("Control Back Color");
            MainInfoPanel.MarketChanged.EventHandlers += new VoidEvent.VoidDelegate(OnMainInfoBarMarketChanged);
            ApplicationOptionsManager.LadderOptions.TabStyle.OnChanged.EventHandlers += OnTabStyleChange;
            ApplicationOptionsManager.LadderOptions.TabColour.OnChanged.EventHandlers += OnTabColourChange;
            superTabControl1.TabStripColor.Background.Colors = new Color[] { BackColor };
            superTabControl1.TabStrip.ContextMenuStrip = new LadderTabsContextMenuStrip(this);
        }

        /// <summary>
        /// The style is applied between BeginInit and EndInit, and layout is redone afterwards so
        /// the tab strip takes the new style's sizes.
        /// </summary>
        private void OnTabStyleChange()
        {
            (superTabControl1 as System.ComponentModel.ISupportInitialize).BeginInit();
            superTabControl1.TabStyle = ApplicationOptionsManager.LadderOptions.TabStyle.Value;
            (superTabControl1 as System.ComponentModel.ISupportInitialize).EndInit();
            superTabControl1.PerformLayout();
        }

        /// <summary>
        /// Every existing tab gets the current colour option; AddLadders calls this so a new tab
        /// matches too.
        /// </summary>
        private void OnTabColourChange()
        {
            foreach (SuperTabItem Tab in superTabControl1.Tabs)
                Tab.PredefinedColor = ApplicationOptionsManager.LadderOptions.TabColour.Value;
        }

        /// <summary>
        /// Only a mouse-up that ends a drag counts. The tab floats if it is released outside the
        /// control: X below 0 or beyond Width, Y above -60, or Y below Height - 17. With Height
        /// 585, a release at Y 570 is past 568, so the tab floats. The floating form is placed at
        /// the screen mouse position.
        /// </summary>
        private void superTabItem_MouseUp(object sender, MouseEventArgs e)
        {
            if (MovingTab)
            {
                if (e.X < 0 || e.X > Width || e.Y < -60 || e.Y > Height - 17)
                {
                    SuperTabControlPanel MyLadderTab = (sender as SuperTabItem).AttachedControl as SuperTabControlPanel;
                    LadderTab LadderTab = MyLadderTab.Controls[0] as LadderTab;
                    LadderForm MyLadderForm = LadderTab.Ladders.MyLadderForm;

                    Point PointInParent = new Point(Control.MousePosition.X, Control.MousePosition.Y);
                    MyLadderForm.DisplayOptions.FloatingLocation = PointInParent;
                    MyLadderForm.Location = PointInParent;
                    MyLadderForm.LadderFormOptions.OperationMode.Value = LadderOptions.LadderOperationModeEnum.Floating;
                }
            }
            // Reset on every mouse-up, whether or not the tab was floated.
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

        /// <summary>
        /// Works only when the selected panel holds exactly one child, its LadderTab. The previous
        /// ladder first gets the host's SuppressToolBar and options copied back, so its settings
        /// are kept. After that the host toolbar becomes the new ladder's toolbar: bottom border
        /// unless in Single mode, no side border, and options copied from the ladder. The control
        /// width follows the ladder, and the ladder is laid out again only if its height differs
        /// from IdealLadderHeight.
        /// </summary>
        private void superTabControl1_SelectedTabChanged(object sender, SuperTabStripSelectedTabChangedEventArgs e)
        {
            if (superTabControl1.SelectedPanel != null && superTabControl1.SelectedPanel.Controls.Count == 1)
            {
                LadderTab LadderTab = superTabControl1.SelectedPanel.Controls[0] as LadderTab;
                if (LastSelectedLadders != null && LastSelectedLadders != LadderTab.Ladders)
                {
                    LastSelectedLadders.MyLadderForm.ToolbarHolder.Options.SuppressToolBar = (FindForm() as TabbedLadderForm).ToolbarHolder.Options.SuppressToolBar;
                    LastSelectedLadders.MyLadderForm.ToolbarHolder.Options.SetObject((FindForm() as TabbedLadderForm).ToolbarHolder.Options);
                    LastSelectedLadders.ContextMenuChange.TriggerEvent();
                }
                LastSelectedLadders = LadderTab.Ladders;
                LadderTab.Ladders.ContextMenuChange.TriggerEvent();
                (FindForm() as TabbedLadderForm).ToolbarHolder.ToolBar = LadderTab.Ladders.MyLadderForm.Toolbar;
                (FindForm() as TabbedLadderForm).ToolbarHolder.ToolBar.Active = true;
                (FindForm() as TabbedLadderForm).ToolbarHolder.ToolBar.DrawBottomBorder = ApplicationOptionsManager.LadderOptions.LadderOperationMode.Value != LadderOptions.LadderOperationModeEnum.Single;
                (FindForm() as TabbedLadderForm).ToolbarHolder.ToolBar.DrawSideBorder = false;
                (FindForm() as TabbedLadderForm).ToolbarHolder.Options.SuppressToolBar = LadderTab.Ladders.MyLadderForm.ToolbarHolder.Options.SuppressToolBar;
                (FindForm() as TabbedLadderForm).ToolbarHolder.Options.SetObject(LadderTab.Ladders.MyLadderForm.ToolbarHolder.Options);
                Width = LadderTab.Ladders.Width;
                MainInfoPanel.Instance.OnControlSelectionNameClicked(LadderTab.Ladders.FirstSelection);
                parentmenu = LadderTab.Ladders.ParentMenu;
                if (LadderTab.IdealLadderHeight != LadderTab.Ladders.Height)
                    (superTabControl1.SelectedPanel.Controls[0] as LadderTab).DoLayout();
                contextMenuChange.TriggerEvent();
            }
            // Checked apart from the block above, so the market event fires whenever some tab is
            // selected.
            if (superTabControl1.SelectedTab != null)
            {
                PrimaryMarketSet.TriggerEvent((superTabControl1.SelectedPanel.Controls[0] as LadderTab).Ladders.Market);
            }
        }

        /// <summary>
        /// The built-in close is cancelled so the tab control does not remove the tab itself. The
        /// ladder's form closes the ladder, and the tab is then detached through RemoveLadders, but
        /// only if the panel still has a child at that point.
        /// </summary>
        private void superTabControl1_TabItemClose(object sender, SuperTabStripTabItemCloseEventArgs e)
        {
            e.Cancel = true;
            ((e.Tab as SuperTabItem).AttachedControl.Controls[0] as LadderTab).Ladders.MyLadderForm.CloseLadder(true);
            if ((e.Tab as SuperTabItem).AttachedControl.Controls.Count != 0)
                RemoveLadders(((e.Tab as SuperTabItem).AttachedControl.Controls[0] as LadderTab).Ladders);
        }

        /// <summary>
        /// Only the selected ladder counts; the host is hidden while that ladder redoes its screen
        /// layout.
        /// </summary>
        public void OnBeginLadderScreenReLayout(Ladders Ladders)
        {
            if (superTabControl1.Tabs.Count > 0 && (superTabControl1.SelectedPanel.Controls[0] as LadderTab).Ladders == Ladders)
                Options.HideMe.Value = true;
        }

        /// <summary>
        /// Ends what OnBeginLadderScreenReLayout started: width is taken from the re-laid ladder,
        /// layout is redone, and the host is shown again.
        /// </summary>
        public void OnEndLadderScreenReLayout(Ladders Ladders)
        {
            if (superTabControl1.Tabs.Count > 0 && (superTabControl1.SelectedPanel.Controls[0] as LadderTab).Ladders == Ladders)
            {
                Width = Ladders.Width;
                DoLayout();
                Options.HideMe.Value = false;
            }
        }

        /// <summary>
        /// The tab strip is shown in every mode except Single.
        /// </summary>
        public void OnLadderOperationModeChanged()
        {
            superTabControl1.TabsVisible = ApplicationOptionsManager.LadderOptions.LadderOperationMode.Value != LadderOptions.LadderOperationModeEnum.Single;
            superTabControl1.PerformLayout();
            DoLayout();
        }

        /// <summary>
        /// Runs only in Single mode while visible. It selects the tab whose ladder shows the info
        /// panel's market, or adds that market's ladder if no tab shows it, and then closes every
        /// tab for another market. If the market is null, nothing is added and every tab whose
        /// ladder market is not null is closed; AddLadders refuses ladders without a market.
        /// </summary>
        private void OnMainInfoBarMarketChanged()
        {
            if (ApplicationOptionsManager.LadderOptions.LadderOperationMode.Value == LadderOptions.LadderOperationModeEnum.Single && Visible)
            {
                Market Market = MainInfoPanel.Instance.LayoutManager.Market;
                SuperTabItem FocusTab = null;
                foreach (SuperTabItem Tab in superTabControl1.Tabs)
                    if (Market == (Tab.AttachedControl.Controls[0] as LadderTab).Ladders.Market)
                        FocusTab = Tab;
                if (FocusTab != null)
                    superTabControl1.SelectedTab = FocusTab;
                else if (Market != null)
                    AddLadders(MarketControlManager.GetLadderControl(Market));
                List<Ladders> CloseLadders = new List<Ladders>();
                foreach (SuperTabItem Tab in superTabControl1.Tabs)
                    if (Market != (Tab.AttachedControl.Controls[0] as LadderTab).Ladders.Market)
                        CloseLadders.Add((Tab.AttachedControl.Controls[0] as LadderTab).Ladders);
                foreach (Ladders Ladders in CloseLadders)
                {
                    Ladders.MyLadderForm.CloseLadder(false);
                    RemoveLadders(Ladders);
                }
            }
        }

        /// <summary>
        /// Panels without children are skipped; the first LadderTab found holding the given ladder
        /// returns true.
        /// </summary>
        public bool HasLadder(Ladders Ladders)
        {
            foreach (Control Control in superTabControl1.Controls)
                if (Control.Controls.Count > 0 && (Control.Controls[0] as LadderTab).Ladders == Ladders)
                    return true;
            return false;
        }

        /// <summary>
        /// Selects the panel that holds the given ladder; if no panel holds it, the selection stays
        /// unchanged.
        /// </summary>
        public void SetLadder(Ladders Ladders)
        {
            foreach (Control Control in superTabControl1.Controls)
            {
                if (Control is SuperTabControlPanel && Control.Controls.Count > 0 && (Control.Controls[0] as LadderTab).Ladders == Ladders)
                {
                    superTabControl1.SelectedPanel = Control as SuperTabControlPanel;
                }
            }
        }

        /// <summary>
        /// The host is hidden while the tab is taken apart. The ladder's form gets its own toolbar
        /// back, with a side border and no bottom border, plus the host's current toolbar options.
        /// The MouseUp handler is unhooked, and the tab and panel are removed inside an init block.
        /// The ladder is returned to the caller with RedrawBuffers set, and HideMe becomes true
        /// once no tabs are left.
        /// </summary>
        public Ladders RemoveTab(SuperTabControlPanel SuperTabControlPanel)
        {
            Visible = false;
            Ladders Ladders = (SuperTabControlPanel.Controls[0] as LadderTab).Ladders;
            Ladders.MyLadderForm.ToolbarHolder.ToolBar = Ladders.MyLadderForm.Toolbar;
            Ladders.MyLadderForm.ToolbarHolder.ToolBar.DrawBottomBorder = false;
            Ladders.MyLadderForm.ToolbarHolder.ToolBar.DrawSideBorder = true;
            Ladders.MyLadderForm.ToolbarHolder.Options.SuppressToolBar = (FindForm() as TabbedLadderForm).ToolbarHolder.Options.SuppressToolBar;
            Ladders.MyLadderForm.ToolbarHolder.Options.SetObject((FindForm() as TabbedLadderForm).ToolbarHolder.Options);
            (superTabControl1 as System.ComponentModel.ISupportInitialize).BeginInit();
            SuperTabControlPanel.TabItem.MouseUp -= superTabItem_MouseUp;
            superTabControl1.Tabs.Remove(SuperTabControlPanel.TabItem);
            superTabControl1.Controls.Remove(SuperTabControlPanel);
            (superTabControl1 as System.ComponentModel.ISupportInitialize).EndInit();
            Ladders.contextMenuChange.TriggerEvent();
            Ladders.RedrawBuffers = true;
            Options.HideMe.Value = superTabControl1.Tabs.Count == 0;
            Visible = true;

            return Ladders;
        }

        /// <summary>
        /// Ignores ladders that are already tabbed and ladders with no market, since the tab's text
        /// and icon come from the market.
        /// </summary>
        public void AddLadders(Ladders Ladders)
        {
            if (HasLadder(Ladders) || Ladders.Market == null) return;
            Visible = false;
            Ladders.Visible = false;
            // The current size is kept as the floating size before the ladder leaves its form.
            Ladders.MyFloatingSize = Ladders.Size;
            Ladders.MyLadderForm.Visible = false;
            Ladders.MyLadderForm.ControlContainer.Controls.Remove(Ladders);
            LadderTab LadderTab = new LadderTab(Ladders);
            (superTabControl1 as System.ComponentModel.ISupportInitialize).BeginInit();
            SuperTabControlPanel SuperTabControlPanel = new SuperTabControlPanel();
            SuperTabItem SuperTabItem = new SuperTabItem();

            SuperTabControlPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            // Panel and tab item are linked both ways; RemoveTab reaches the item through the
            // panel's TabItem.
            SuperTabControlPanel.TabItem = SuperTabItem;
            SuperTabItem.AttachedControl = SuperTabControlPanel;
            SuperTabItem.GlobalItem = false;
            SuperTabItem.Text = Ladders.Market.DisplayMarketName;
            SuperTabItem.Icon = Ladders.Market.EventTypeIcon;
            SuperTabItem.MouseUpNotification = true;
            SuperTabControlPanel.Controls.Add(LadderTab);
            superTabControl1.Controls.Add(SuperTabControlPanel);
            superTabControl1.Tabs.AddRange(new DevComponents.DotNetBar.BaseItem[] { SuperTabItem });
            superTabControl1.SelectedPanel = SuperTabControlPanel;
            // Tab height is fixed at 20 and the existing fixed width is kept.
            superTabControl1.FixedTabSize = new Size(superTabControl1.FixedTabSize.Width, 20);
            (superTabControl1 as System.ComponentModel.ISupportInitialize).EndInit();

            // Hooked after EndInit so drags on this tab reach superTabItem_MouseUp; RemoveTab
            // unhooks it.
            SuperTabItem.MouseUp += superTabItem_MouseUp;
            Options.HideMe.Value = false;
            superTabControl1.TabsVisible = ApplicationOptionsManager.LadderOptions.LadderOperationMode.Value != LadderOptions.LadderOperationModeEnum.Single;
            Width = Ladders.Width;
            LadderTab.DoLayout();
            Ladders.AutoCentreAll.TriggerEvent();
            // The new tab is selected, so its ladder's menu becomes the parent menu before
            // listeners are told.
            parentmenu = (superTabControl1.SelectedPanel.Controls[0] as LadderTab).Ladders.ParentMenu;
            contextMenuChange.TriggerEvent();
            Visible = true;
            // The colour and style options are applied again so the new tab looks like the others.
            OnTabColourChange();
            OnTabStyleChange();
        }

        /// <summary>
        /// Every panel whose LadderTab holds the given ladder is removed through RemoveTab.
        /// </summary>
        public void RemoveLadders(Ladders Ladders)
        {
            foreach (Control Control in superTabControl1.Controls)
                if (Control.Controls.Count > 0 && (Control.Controls[0] as LadderTab).Ladders == Ladders)
                    RemoveTab(Control as SuperTabControlPanel);
        }

        /// <summary>
        /// In Single mode the background uses the dark header shade, which the tab strip background
        /// copies; every LadderTab is then laid out again.
        /// </summary>
        public void DoLayout()
        {
            BackColor = ApplicationOptionsManager.LadderOptions.LadderOperationMode.Value == LadderOptions.LadderOperationModeEnum.Single ? Palette.Colour("Header Dark Shade") : Palette.Colour("Control Back Color");
            superTabControl1.TabStripColor.Background.Colors[0] = BackColor;
            foreach (Control Control in superTabControl1.Controls)
                if (Control is SuperTabControlPanel)
                    (Control.Controls[0] as LadderTab).DoLayout();
        }

        /// <summary>
        /// Help topic name returned for IHelpFile.
        /// </summary>
        public string HelpFile
        {
            get { return "Ladder Interface"; }
        }

        /// <summary>
        /// Disposes the designer container along with the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout for the tab control. Its TabMoving, TabMoved, TabItemClose and
        /// SelectedTabChanged events are wired here to the handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            SuperTabColorTable superTabColorTable1 = new SuperTabColorTable();
            SuperTabLinearGradientColorTable superTabLinearGradientColorTable1 = new SuperTabLinearGradientColorTable();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.superTabControl1 = new DevComponents.DotNetBar.SuperTabControl();
            ((System.ComponentModel.ISupportInitialize)(this.superTabControl1)).BeginInit();
            this.SuspendLayout();
            // 
            // tabPage1
            // 
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(959, 521);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // superTabControl1
            // 
            this.superTabControl1.BackColor = System.Drawing.Color.White;
            this.superTabControl1.CloseButtonOnTabsVisible = true;
            this.superTabControl1.ControlBox.CloseBox.Name = "";
            this.superTabControl1.ControlBox.MenuBox.Name = "";
            this.superTabControl1.ControlBox.Name = "";
            this.superTabControl1.ControlBox.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.superTabControl1.ControlBox.MenuBox,
            this.superTabControl1.ControlBox.CloseBox});
            this.superTabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControl1.Location = new System.Drawing.Point(0, 1);
            this.superTabControl1.Margin = new System.Windows.Forms.Padding(0);
            this.superTabControl1.Name = "superTabControl1";
            this.superTabControl1.ReorderTabsEnabled = true;
            this.superTabControl1.SelectedTabFont = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.superTabControl1.SelectedTabIndex = 0;
            this.superTabControl1.Size = new System.Drawing.Size(970, 584);
            this.superTabControl1.TabFont = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.superTabControl1.TabIndex = 2;
            superTabLinearGradientColorTable1.Colors = new System.Drawing.Color[] {
            System.Drawing.Color.Red};
            superTabColorTable1.Background = superTabLinearGradientColorTable1;
            this.superTabControl1.TabStripColor = superTabColorTable1;
            this.superTabControl1.TabStyle = DevComponents.DotNetBar.eSuperTabStyle.VisualStudio2008Dock;
            this.superTabControl1.TabVerticalSpacing = 0;
            this.superTabControl1.Text = "superTabControl1";
            this.superTabControl1.TabMoving += new System.EventHandler<DevComponents.DotNetBar.SuperTabStripTabMovingEventArgs>(this.superTabControl1_TabMoving);
            this.superTabControl1.TabItemClose += new System.EventHandler<DevComponents.DotNetBar.SuperTabStripTabItemCloseEventArgs>(this.superTabControl1_TabItemClose);
            this.superTabControl1.TabMoved += new System.EventHandler<DevComponents.DotNetBar.SuperTabStripTabMovedEventArgs>(this.superTabControl1_TabMoved);
            this.superTabControl1.SelectedTabChanged += new System.EventHandler<DevComponents.DotNetBar.SuperTabStripSelectedTabChangedEventArgs>(this.superTabControl1_SelectedTabChanged);
            // 
            // LadderTabs
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.superTabControl1);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ForeColor = System.Drawing.Color.White;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "LadderTabs";
            this.Padding = new System.Windows.Forms.Padding(0, 1, 0, 0);
            this.Size = new System.Drawing.Size(970, 585);
            ((System.ComponentModel.ISupportInitialize)(this.superTabControl1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
