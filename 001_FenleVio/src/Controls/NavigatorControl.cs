/*
 * Builds the market navigator panel: a selector that hosts several market tree views, its context
 * menu of navigator options, and the sizing rules that make it either fill the docked info bar or
 * size itself inside a floating window. NavigatorControl wires the selector's height and change
 * events, market-open events and the display-option change events to its handlers, so a change to
 * Docked, RolledUp or HideMe recomputes MainInfoPanel.NavigatorMode and the dock styles. A market
 * opened elsewhere sets SuppressMainInfoBarRefresh, which the next display-type change reads and
 * clears. DoLayout computes the control height first, then MaxTreeHeight from it, and lays out the
 * selector last.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;
using static FenleVio.CoreDataTypes.MarketManager;
using FenleVio.Forms;
using FenleVio.Forms.Floating_Controls;
using FenleVio.Options;
using BetfairAPI.ApiNg_Proxy;
using BetfairAPI.TaskBase;
using DB_To_XML_Converter;
using DB_To_XML_Converter.Utils;

namespace FenleVio.Controls
{
    public class NavigatorControl : MainInfoPanel.InfoControl
    {
        /// <summary>
        /// Static and shared by every navigator instance; raising it lays out each instance that is
        /// floating.
        /// </summary>
        public static readonly VoidEvent TriggerLayout = new VoidEvent();
        /// <summary>
        /// Height left for the trees below the selector; DoLayout overwrites it on each layout.
        /// </summary>
        public static int MaxTreeHeight = 0;

        public enum AfterMarketOpenEnum
        {
            Do_Nothing = 0,
            Roll_Up = 1,
            Hide = 2
        }

        public enum AfterMarketCloseEnum
        {
            Do_Nothing = 0,
            Show = 1,
        }

        /// <summary>
        /// Owns the tree views; the constructor adds both them and the selector to Controls.
        /// </summary>
        private readonly NavigatorSelector NavigatorSelector;
        private bool LastDockStatus;
        public bool SuppressMainInfoBarRefresh;

        /// <summary>
        /// Rebuilt through NewContextMenuStrip; which items exist depends on the exchange flag as
        /// read at construction time.
        /// </summary>
        public class NavigatorMenu : MainInfoPanel.InfoControl.InfoControlMenu
        {
            private readonly EnhancedTypeBoolMenuItem PublishMenu =
                new EnhancedTypeBoolMenuItem(PublishTrigger, "Publish Event Icons", "97", "97");

            private class EventTypesInTree : EnhancedTypeBoolMenuItem
            {
                public EventTypesInTree(NavigatorControl control, BOOL value) : base(control,
                    TranslationManager.Translate("Form Action", "Event Types In Tree"), value, "323", "322")
                {
                }

                /// <summary>
                /// Keeps the item visible only while the selected tree is the all-markets tree, and
                /// hides it when no selector exists yet.
                /// </summary>
                public override void SetMenu()
                {
                    base.SetMenu();
                    Visible = ((NavigatorControl)MenuControl).NavigatorSelector != null &&
                              ((NavigatorControl)MenuControl).NavigatorSelector.SelectedTree is AllMarketsTreeView;
                }
            }

            private class FreeTextSearch : EnhancedTypeBoolMenuItem
            {
                public FreeTextSearch(NavigatorControl control, BOOL value) : base(control,
                    TranslationManager.Translate("Navigator Menu", "Show Free Text Search"), value, "320", "321")
                {
                }

                /// <summary>
                /// Shown only when the selected tree is the matches tree, and hidden when no
                /// selector exists yet.
                /// </summary>
                public override void SetMenu()
                {
                    base.SetMenu();
                    Visible = ((NavigatorControl)MenuControl).NavigatorSelector != null &&
                              ((NavigatorControl)MenuControl).NavigatorSelector.SelectedTree is MatchesTreeview;
                }
            }

            private class SearchMenu : FenleVioToolStripMenuItem<int>
            {
                public SearchMenu() : base(0, TranslationManager.Translate("Navigator Menu", "Search Betfair"))
                {
                    ImageKey = "238";
                }

                protected override void OnClick(EventArgs e)
                {
                    // Opens the help entry "Search" under the Betdaq link section when the flag is
                    // Betdaq, otherwise under the Betfair one.
                    frmLogin.OpenHelpFile.TriggerEvent(new frmLogin.HelpLocater(
                        BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq
                            ? "Betdaq Links"
                            : "Betfair Links", "Search"));

                    base.OnClick(e);
                }
            }

            private class RefreshFromBetfairMenu : FenleVioToolStripMenuItem<int>
            {
                public RefreshFromBetfairMenu() : base(0,
                    TranslationManager.Translate("Navigator Tree Menu", "Refresh From Betfair"))
                {
                    ImageKey = "42";
                }

                protected override void OnClick(EventArgs e)
                {
                    // Only a Betfair session refreshes; for any other exchange value the click
                    // just falls through to the base handler.
                    if (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betfair)
                    {
                        // Announced before the worker starts, so listeners learn of the refresh
                        // before any data changes.
                        NavigatorSelector.EventTypesRefreshing.TriggerEvent();
                        // The refresh runs on a background thread so the menu click returns at
                        // once, and the thread does not keep the process alive on exit.
                        var refresher =
                            new Thread(DataRefresh) { IsBackground = true };
                        refresher.Start();
                    }

                    base.OnClick(e);
                }

                private void DataRefresh()
                {
                    LeftHandMarketTask.Instance.RefreshData();
                    // Raised on the worker thread, only after RefreshData returns.
                    NavigatorSelector.EventTypesRefreshed.TriggerEvent();
                }
            }

            /// <summary>
            /// Static, so every NavigatorMenu shares one trigger; a change of its value runs
            /// OnPublishIcons.
            /// </summary>
            private static readonly BOOL PublishTrigger = new BOOL();

            /// <summary>
            /// Publishes the icon file: bumps its version entry in the downloaded Versions.xml,
            /// saves it, compresses Icon.xml and pushes the results to two upload targets. Any
            /// exception stops the sequence at that step and is shown with its stack trace.
            /// </summary>
            private void OnPublishIcons()
            {
                try
                {
                    // Versions.xml is fetched first so the increment starts from the published
                    // copy rather than a stale local one.
                    FileUtil.DownloadFile("Versions.xml", frmMain.SettingsDir);
                    var versions =
                        XMLFile<VersionsFile>.Load(new VersionsFile(), frmMain.SettingsDir + "Versions.xml");
                    versions.versionsTable.IncrementById("Icon.xml");
                    ((XMLFile<VersionsFile>)versions).Save(frmMain.SettingsDir);
                    FileUtil.GZipCompress(frmMain.SettingsDir + "Icon.xml", ".gz.bak");
                    // The archive is uploaded under the .bak name and renamed afterwards, so
                    // Icon.xml.gz is replaced only once the full upload has finished.
                    FileUtil.UploadFile(frmMain.SettingsDir + "Icon.xml.gz.bak", "FenleVio");
                    FileUtil.RenameFtpFile("Icon.xml.gz.bak", "Icon.xml.gz", "FenleVio");
                    FileUtil.UploadFile(frmMain.SettingsDir + "Icon.xml.gz.bak", "mirror.example");
                    FileUtil.RenameFtpFile("Icon.xml.gz.bak", "Icon.xml.gz", "mirror.example");
                    // Versions.xml goes up last, after both icon archives are in place on both
                    // targets.
                    FileUtil.UploadFile(frmMain.SettingsDir + "Versions.xml", "FenleVio");
                    FileUtil.UploadFile(frmMain.SettingsDir + "Versions.xml", "mirror.example");
                }
                catch (Exception ex)
                {
                    OnTopMessageBox.Show(ex.StackTrace, ex.Message);
                }
            }

            /// <summary>
            /// Adds the items top to bottom: search and separator unless on Betdaq, refresh only on
            /// Betfair, then the open and close behaviour submenus, the next-races submenu unless
            /// on Betdaq, and the tree option toggles with the publish item at the end.
            /// </summary>
            public NavigatorMenu(NavigatorControl ctrl) : base(ctrl)
            {
                PublishTrigger.OnChanged.EventHandlers += OnPublishIcons;
                // The two flag tests differ, so an exchange value that is neither Betfair nor
                // Betdaq gets the search item but no refresh item.
                if (BetfairAPITask.BetdaqFlag.Value != BetfairAPITask.ProductExchange.Betdaq)
                {
                    Items.Add(new SearchMenu());
                    Items.Add(new ToolStripSeparator());
                }

                if (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betfair)
                {
                    Items.Add(new RefreshFromBetfairMenu());
                }

                Items.Add(
                    new EnhancedTypeEnumSubMenu<FenleVio.CoreDataTypes.MarketManager.OpenMarketViewEnum>(
                        ApplicationOptionsManager.ApplicationOptions.DefaultMarketOpen,
                        TranslationManager.Translate("Navigator Menu", "Default Market Open"), "Navigator Menu",
                        "177"));
                Items.Add(
                    new EnhancedTypeEnumSubMenu<AfterMarketOpenEnum>(
                        ctrl.DisplayOptions.AfterMarketOpen,
                        TranslationManager.Translate("Navigator Menu", "On Market Open.."), "Navigator Menu",
                        "175"));
                Items.Add(
                    new EnhancedTypeEnumSubMenu<AfterMarketCloseEnum>(
                        ctrl.DisplayOptions.AfterMarketClose,
                        TranslationManager.Translate("Navigator Menu", "On Market Close.."), "Navigator Menu",
                        "176"));

                if (BetfairAPITask.BetdaqFlag.Value != BetfairAPITask.ProductExchange.Betdaq)
                {
                    Items.Add(
                        new EnhancedTypeEnumSubMenu<ApplicationOptions.NextRacesInclusionEnum>(
                            ApplicationOptionsManager.ApplicationOptions.NextRacesInclusion,
                            TranslationManager.Translate("Navigator Menu", "Next Races Menu Shows.."),
                            "Navigator Menu", "9"));
                }

                Items.Add(new ToolStripSeparator());
                Items.Add(new EventTypesInTree(ctrl, ctrl.DisplayOptions.EventTypesInTree));
                Items.Add(new EnhancedTypeBoolMenuItem(ApplicationOptionsManager.ApplicationOptions.ShowNavigatorLines,
                    TranslationManager.Translate("Navigator Menu", "Show Tree Lines"), "320", "321"));
                Items.Add(new FreeTextSearch(ctrl, ctrl.DisplayOptions.FreeTextSearchVisible));
                Items.Add(PublishMenu);
            }

            /// <summary>
            /// Publish is shown only to admin users, checked each time the menu opens rather than
            /// once at construction.
            /// </summary>
            protected override void OnOpening(System.ComponentModel.CancelEventArgs e)
            {
                PublishMenu.Visible = frmMain.AdminUser;
                base.OnOpening(e);
            }
        }


        protected override MainInfoPanel.InfoControl.InfoControlMenu NewContextMenuStrip
        {
            get { return new NavigatorMenu(this); }
        }

        public class NavigatorDisplayOptions : MainInfoPanel.InfoControl.InfoControlDisplayOptions
        {
            /// <summary>
            /// Default after opening a market is to roll the navigator up.
            /// </summary>
            public EnhancedType<AfterMarketOpenEnum> AfterMarketOpen = new EnhancedType<AfterMarketOpenEnum>(
                AfterMarketOpenEnum.Roll_Up);

            public EnhancedType<AfterMarketCloseEnum> AfterMarketClose = new EnhancedType<AfterMarketCloseEnum>(
                AfterMarketCloseEnum.Show);

            public BOOL EventTypesInTree = new BOOL(true);
            /// <summary>
            /// Plain fields are stored and copied by SetObject; nothing in this class reads them.
            /// </summary>
            public int SwitchComboIndex;
            public string AllMarketsEventType = "";
            public BOOL FreeTextSearchVisible = new BOOL(false);

            /// <summary>
            /// Copies every option from another NavigatorDisplayOptions. The cast gives null for
            /// any other type, which fails on the first field read.
            /// </summary>
            protected override void SetObject(object obj)
            {
                var disp = obj as NavigatorDisplayOptions;
                base.SetObject(obj);
                AfterMarketOpen.Value = disp.AfterMarketOpen.Value;
                AfterMarketClose.Value = disp.AfterMarketClose.Value;
                EventTypesInTree.Value = disp.EventTypesInTree.Value;
                SwitchComboIndex = disp.SwitchComboIndex;
                AllMarketsEventType = disp.AllMarketsEventType;
                FreeTextSearchVisible.Value = disp.FreeTextSearchVisible.Value;
            }

            protected override FloatingForm.FloatingControlOptions NewObjectOptions()
            {
                return new NavigatorDisplayOptions();
            }
        }

        /// <summary>
        /// Narrows the base options to the navigator type; the cast holds because NewOptions
        /// creates a NavigatorDisplayOptions.
        /// </summary>
        public new NavigatorDisplayOptions DisplayOptions
        {
            get { return (NavigatorDisplayOptions)base.DisplayOptions; }
        }

        protected override MainInfoPanel.InfoControl.InfoControlDisplayOptions NewOptions
        {
            get { return new NavigatorDisplayOptions(); }
        }


        public NavigatorControl(LayoutManager layout_manager, MainInfoPanel mainPanel) : base(layout_manager,
            mainPanel)
        {
            // The cast gives null if the context menu is not a NavigatorMenu; the selector gets
            // whatever results.
            NavigatorSelector = new NavigatorSelector(DisplayOptions, ContextMenuStrip as NavigatorMenu);
            Name = "Market Navigator";
            Header.ItemCount = -1;
            // The tree views are added before the selector so both sit in this control's Controls.
            Controls.AddRange(NavigatorSelector.TreeViews);
            Controls.Add(NavigatorSelector);
            NavigatorSelector.HeightChange.EventHandlers += Refresh;
            NavigatorSelector.Changed.EventHandlers += DoLayout;
            // Subscribes to a static event, so every opened market reaches this instance whatever
            // its source.
            EventsTreeview.MarketSelected.EventHandlers += OnMarketOpened;

            ControlContainer.SeparatorPanel.Visible = false;
            DisplayOptions.RolledUp.OnChanged.EventHandlers += OnDisplayTypeChange;
            DisplayOptions.Docked.OnChanged.EventHandlers += OnDisplayTypeChange;
            DisplayOptions.HideMe.OnChanged.EventHandlers += OnDisplayTypeChange;

            MainInfoPanel.OnBetTogglex.EventHandlers += SwitchOffNavigatorMode;


            TriggerLayout.EventHandlers += OnTriggerLayout;

            // Each new instance starts visible and unrolled at the floating maximum height,
            // whatever the saved HideMe and RolledUp values were.
            Height = DisplayOptions.FloatingMaxHeight;
            DisplayOptions.HideMe.Value = false;
            DisplayOptions.RolledUp.Value = false;
            // Navigator mode starts from Docked alone, since HideMe and RolledUp were just forced
            // false.
            MainInfoPanel.NavigatorMode = DisplayOptions.Docked.Value;
            BackColor = NavigatorSelector.BackColor;
            FloatingForm.BackColor = BackColor;
            NavigatorSelector.DoLayout();
            ProfileSchemeManager.SchemeLoaded1.EventHandlers += OnSchemeLoaded;
        }

        /// <summary>
        /// On a bet toggle, a docked and open navigator rolls up to make room; floating or already
        /// rolled-up ones are left alone.
        /// </summary>
        private void SwitchOffNavigatorMode(object info)
        {
            if (DisplayOptions.Docked == true && DisplayOptions.RolledUp == false)
            {
                DisplayOptions.RolledUp.Value = true;
            }
        }

        /// <summary>
        /// Recomputes navigator mode and the dock styles; layout is suspended on the panel,
        /// container and control first and resumed on all three at the end, so the steps between
        /// apply as one layout pass.
        /// </summary>
        private void OnDisplayTypeChange()
        {
            MainInfoPanel.SubControlsPanel.SuspendLayout();
            ControlContainer.SuspendLayout();
            SuspendLayout();

            // Navigator mode holds only while docked, not rolled up and not hidden; any one of the
            // three flips it off.
            MainInfoPanel.NavigatorMode = DisplayOptions.Docked.Value && !DisplayOptions.RolledUp.Value &&
                                          !DisplayOptions.HideMe.Value;

            // In navigator mode the tree fills the panel and handles its own scrolling, so the
            // panel's scroll bars are switched off.
            MainInfoPanel.SubControlsPanel.AutoScroll = !MainInfoPanel.NavigatorMode;
            if (!SuppressMainInfoBarRefresh)
            {
                MainInfoPanel.Refresh();
            }

            // The suppression lasts for one display change only and is cleared whether or not it
            // was used.
            SuppressMainInfoBarRefresh = false;

            // Leaving navigator mode stacks the control at the top like the other info controls
            // and shows its separator.
            if (!MainInfoPanel.NavigatorMode)
            {
                Dock = DockStyle.Top;
                ControlContainer.Dock = DockStyle.Top;
                ControlContainer.SeparatorPanel.Visible = true;
                ControlContainer.SeparatorPanel.BringToFront();
            }

            MainInfoPanel.SubControlsPanel.ResumeLayout();
            ControlContainer.ResumeLayout();
            ResumeLayout();
            LastDockStatus = DisplayOptions.Docked.Value;
        }

        /// <summary>
        /// Applies the AfterMarketOpen choice. A market opened from any source other than the
        /// navigator always rolls the navigator up, even with Do_Nothing. Example: Hide with a
        /// non-navigator source sets HideMe and RolledUp both true.
        /// </summary>
        private void OnMarketOpened(OpenMarketInfo info)
        {
            // Set before the early return, so even a Do_Nothing open suppresses the next info bar
            // refresh.
            SuppressMainInfoBarRefresh = true;
            if (DisplayOptions.AfterMarketOpen == AfterMarketOpenEnum.Do_Nothing &&
                info.OpenMarketSource == FenleVio.CoreDataTypes.MarketManager.OpenMarketSourceEnum.Navigator)
            {
                return;
            }

            if (DisplayOptions.AfterMarketOpen == AfterMarketOpenEnum.Hide)
            {
                DisplayOptions.HideMe.Value = true;
            }

            if (DisplayOptions.AfterMarketOpen == AfterMarketOpenEnum.Roll_Up)
            {
                DisplayOptions.RolledUp.Value = true;
            }

            if (info.OpenMarketSource != FenleVio.CoreDataTypes.MarketManager.OpenMarketSourceEnum.Navigator)
            {
                DisplayOptions.RolledUp.Value = true;
            }

            Refresh();
        }


        /// <summary>
        /// Docked navigators take their height from the info bar in DoLayout, so only floating ones
        /// need laying out on this event.
        /// </summary>
        private void OnTriggerLayout()
        {
            if (!DisplayOptions.Docked.Value)
            {
                DoLayout();
            }
        }

        /// <summary>
        /// Two toggles leave RolledUp where it started while running its change handlers twice,
        /// OnDisplayTypeChange among them, so the display state is rebuilt after a scheme load.
        /// </summary>
        public void OnSchemeLoaded()
        {
            DisplayOptions.RolledUp.Toggle();
            DisplayOptions.RolledUp.Toggle();
        }

        public override string HeaderMainText
        {
            get { return "Market Navigator"; }
        }

        public override bool IsNavigatorControl
        {
            get { return true; }
        }

        public override bool ShowMe
        {
            // Hidden whenever the user is not logged in, whatever the base decides.
            get { return base.ShowMe && frmMain.LoggedIn.Value; }
        }

        public override string HelpFile
        {
            get { return "Market Navigator"; }
        }


        public override void Refresh()
        {
            base.Refresh();
        }

        protected override void SetColors()
        {
            BackColor = Palette.Colour("Control Back Color");
            ControlContainer.BackColor =
                Palette.Colour("Main Info Bar Background");
            // Every child, the tree views and the selector included, gets the control back colour;
            // the selector then sets its own colours afterwards.
            foreach (Control c in Controls)
            {
                c.BackColor = Palette.Colour("Control Back Color");
            }

            NavigatorSelector.SetColors();
        }

        protected override void SetData()
        {
        }

        /// <summary>
        /// Sets this control's height, then MaxTreeHeight from that height, then lays out the
        /// selector, which reads MaxTreeHeight.
        /// </summary>
        protected override void DoLayout()
        {
            if (MainInfoPanel.NavigatorMode)
            {
                ControlContainer.SeparatorPanel.Visible = false;
                // Making the control visible may throw during layout; that exception is ignored so
                // the layout still runs.
                try { Visible = true; } catch (Exception) { }
            }

            if (!DisplayOptions.Docked.Value)
            {
                // Floating: the control grows to what the selector needs, capped by the floating
                // maximum minus the window caption. Example: a maximum of 600 and a caption of 23
                // cap it at 577; needing 700 gives 577, needing 400 gives 400.
                int reqd = NavigatorSelector.RequiredHeight;
                int maxHeight = DisplayOptions.FloatingMaxHeight - SystemInformation.CaptionHeight;

                if (reqd > maxHeight)
                {
                    int width = LayoutManager.ControlWidth(DisplayOptions.LayoutType);
                    // This branch runs only when not docked, so the border is 0 here.
                    int border = DisplayOptions.Docked.Value ? 2 : 0;
                    Size = new Size(width + border, maxHeight);
                }
                else
                {
                    Height = reqd;
                }
            }
            else
            {
                // Docked: fills the sub-control container below the header and the toolbar.
                Height = MainInfoPanel.SubControlPanelContainer.Height -
                         Header.Height - ControlContainer.ToolbarHolder.Height;
            }

            NavigatorSelector.SendToBack();
            NavigatorSelector.Refresh();

            if (DisplayOptions.Docked)
            {
                // Docked trees get whatever height the selector leaves inside this control.
                MaxTreeHeight = Height - NavigatorSelector.Height;
            }
            else
            {
                // Floating trees are bounded by the floating maximum instead of the current
                // height, minus the selector and a fixed 23.
                MaxTreeHeight = DisplayOptions.FloatingMaxHeight - NavigatorSelector.Height - 23;
            }

            NavigatorSelector.DoLayout();
            FloatingForm.Toolbar.RefreshToolBar();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
        }
    }
}
