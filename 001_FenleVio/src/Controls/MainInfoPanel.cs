/*
 * Hosts the side info panel: a header strip with a balance control above a scrollable stack of
 * sub-controls that follow the market and selection currently shown. Each InfoControl wraps itself
 * in a ControlContainer (header, toolbar holder and separator) inside SubControlsPanel. It also
 * registers in the shared LayoutManager's ordered control lists and subscribes to static events
 * such as MarketChanged. SetMarket, OnShowMarket and OnControlSelectionNameClicked write the
 * market and selection into LayoutManager and fire those events, then Refresh walks every
 * container. There, each InfoControl's Refresh decides whether it is hidden, docked in the stack
 * or shown in its own FloatingForm. Dropping a SubControlHeader reorders
 * LayoutManager.MarketControls, and TableInfoControl adds grid layout and cell-drawing helpers for
 * table-style subclasses.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Web;
using System.Drawing.Drawing2D;
using System.IO;
using System.Resources;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;
using FenleVio.Forms;
using FenleVio.Forms.Floating_Controls;
using FenleVio.Forms.Shortcuts;
using FenleVio.Controls;
using FenleVio.Options;
using FenleVio.Sounds;
using DevComponents.DotNetBar;
using BetfairAPI;
using BetfairAPI.Betfair.Sports;
using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.Constants;
using BetfairAPI.DataTypes;
using BetfairAPI.SportsGolbalTasks;
using BetfairAPI.TaskBase;
using Market = FenleVio.CoreDataTypes.Market;

namespace FenleVio.Controls
{
    public partial class MainInfoPanel : UserControl, IContextMenuStrip, FenleVio.CoreDataTypes.IMarketSuscriber, IHelpFile
    {
		/// <summary>
		/// Read by DefaultCaptionText for the forum-name caption; the expiry text is appended only
		/// when it is non-empty and the terms entry has version 1.
		/// </summary>
		public static string ExpiryDate = "";
        public static string ForumNameDisplay = "";

		/// <summary>
		/// Read by the drag-drop handlers to refresh the whole panel after a reorder, so it must be
		/// set before any header can be dropped.
		/// </summary>
		public static MainInfoPanel Instance;

        private IContainer components = null;
		private Panel panel_header;
		private MainInfoPanelBalanceControl BalanceControl;
		public readonly VoidEvent contextMenuChange = new VoidEvent();

		/// <summary>
		/// Static, so one TriggerEvent reaches every InfoControl: each InfoControl constructor adds
		/// its SetMarket handler here.
		/// </summary>
		public static readonly VoidEvent MarketChanged = new VoidEvent();
		public static readonly VoidEvent SelectionChanged = new VoidEvent();
		public static readonly VoidEventWithParam<PlaceBetToggleEventInfo> OnBetTogglex = new VoidEventWithParam<PlaceBetToggleEventInfo>();
		public static readonly VoidEventWithParam<SelectionDisplayManager> MarketChangedx = new VoidEventWithParam<SelectionDisplayManager>();
		public static readonly VoidEventWithParam<Selection> ShowSelection = new VoidEventWithParam<Selection>();
		public static readonly VoidEventWithParam<Market> RemovedRunner = new VoidEventWithParam<Market>();

		public static readonly VoidEvent DoRefresh = new VoidEvent();

		
		/// <summary>
		/// Shared state for the panel and every sub-control: the current Market, Selection and
		/// SelectionDisplayManager, plus the keyed MarketControls and SelectionControls lists that
		/// set the stacking order.
		/// </summary>
		public readonly LayoutManager LayoutManager;
		public readonly PanelContainer SubControlPanelContainer;
		public readonly ShowHideControlsMenu showHideControlsMenu;
		/// <summary>
		/// When true, InfoControl.Refresh hides every docked control that is not a navigator
		/// control; floating controls stay shown.
		/// </summary>
		public bool NavigatorMode = false;
		/// <summary>
		/// Every InfoControl constructor adds its ControlContainer here and its menu item to
		/// showHideControlsMenu, so both must exist before any sub-control is built.
		/// </summary>
		public readonly InfoControlsContainer SubControlsPanel;
		public readonly UnmatchedSPBetsControl UnmatchedSPBetsControl;
        public readonly UnmatchedBetsControl UnmatchedBetsControl;
		public readonly MatchedBetsControl MatchedBetsControl;
		public readonly PlaceBetsControl PlaceBetsControl;
        public readonly PlaceBetsControl PlaceSPBetsControl;
        public readonly MarketInformationControl EventRulesControl;
		public readonly SelectionGraphControl SelectionGraphControl;
		public readonly NonRunnersControl RemovedRunnersControl;
		public readonly TradedAndAvailableControl TradedAndAvailableControl;
		public readonly MarketSPControl MarketSPControl;
		public readonly ProfitLossControl ProfitLossControl;
		public readonly NavigatorControl NavigatorControl;
		public readonly HorseRacingLiveInfoControl HorseRacingLiveInfoControl;
		public readonly HorseRacingQuickResultsControl HorseRacingQuickResultsControl;
		public readonly MarketStauusControl MarketStauusControl;
		public readonly ToolsControl ToolsControl;
        public readonly PendingBets.PendingBetsControlObjects.PendingBetsControl PendingBetsControl;
        public readonly HorseInfoControl HorseInfoControl;
        public readonly LadderSelectorControl LadderSelectorControl;

        public readonly SoundManagerForm SoundManagerForm;

        public readonly FloatingMarketOverviewForm FloatingMarketOverviewForm;
        public readonly Dutching.FloatingDutchingForm FloatingDutchingForm;
        public readonly Video.FloatingVideoForm FloatingVideoForm = null;
		public readonly InRunning.InRunningForm InRunningForm;
        public readonly RaceTimer.RaceTimeManagerForm RaceTimeManagerForm;
        public readonly OCO.OcoInfoControl OcoInfoControl;
        public readonly psycho.PsychoInfoControl PsychoInfoControl;
		public readonly LiveInfo.LiveScoresWindow LiveInfoWindow;
        public readonly HeadToHead.FloatingHeadToHead FloatingHeadToHead;

        public readonly APISettingsForm APISettingsForm;
        public readonly ColourSchemeManagerForm ColourSchemeManagerForm;
        public readonly ShortCutForm ShortCutForm;
        public readonly GridStackForm StackedGridForm;
        public readonly TabbedGridForm TabbedGridForm;
        public readonly TabbedLadderForm TabbedLadderForm;

        public readonly MatchedBettingInfoControl MatchedBettingInfoControl;

        public readonly AccountInfo.AccountInfoControl AccountInfoControl;

		/// <summary>
		/// Set while Refresh runs so that SubControlsPanel_Resize does not call SetWidth again in
		/// the middle of Refresh's own resizing.
		/// </summary>
		bool IsRefreshing = false;

        protected override void Dispose( bool disposing )
        {
			if( disposing && ( components != null ) )
			{
				components.Dispose();
			}

			// The floating video form is disposed here only when BetdaqFlag selects
			// ProductExchange.Betfair and the form is not already being disposed.
			if((BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betfair) && ! FloatingVideoForm.Disposing) FloatingVideoForm.Dispose();
            
			base.Dispose( disposing );
        }

		/// <summary>
		/// Builds only the 19-pixel header strip. The balance control is docked to the top of
		/// panel_header, which is itself docked to the top of this control.
		/// </summary>
		private void InitializeComponent()
		{
            this.panel_header = new System.Windows.Forms.Panel();
            this.BalanceControl = new FenleVio.Controls.MainInfoPanelBalanceControl();
            panel_header.SuspendLayout();
            this.SuspendLayout();

            panel_header.Controls.Add(BalanceControl);
            panel_header.Dock = System.Windows.Forms.DockStyle.Top;
            panel_header.Location = new System.Drawing.Point(0, 0);
            panel_header.Name = "panel_header";
            panel_header.Size = new System.Drawing.Size(414, 19);
            panel_header.TabIndex = 0;
            // 
            // lbl_Description
            // 
            BalanceControl.Dock = System.Windows.Forms.DockStyle.Top;
            
            BalanceControl.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));

            BalanceControl.Location = new System.Drawing.Point(0, 0);
            BalanceControl.Name = "lbl_Description";
            BalanceControl.Size = new System.Drawing.Size(414, 19);
            BalanceControl.TabIndex = 0;

            this.AutoScroll = false;
            this.Controls.Add(panel_header);
            this.Name = "BetDisplayControl";
            this.Size = new System.Drawing.Size(414, 19);
            panel_header.ResumeLayout(false);
            this.ResumeLayout(false);
        }

		public VoidEvent ContextMenuChange
		{
			get { return contextMenuChange; }
		}

		public ContextMenuStrip ParentMenu
		{
			get { return ContextMenuStrip; }
		}

		public Market Market
		{
			get { return LayoutManager.Market; }
		}

		/// <summary>
		/// Always reports Updated, whatever the market's state.
		/// </summary>
		public BetfairAPI.DataTypes.MarketPricesInfo.UpdateTypeEnum PriceUpdateType
		{
			get { return MarketPricesInfo.UpdateTypeEnum.Updated; }
		}
 
		public string HelpFile { get { return "Main Info Bar"; } }

        #region Convenience Calls

        /// <summary>
        /// Acts only under the Betdaq product flag. It passes -1 when either the selection or the
        /// market is unset, otherwise the selection's id.
        /// </summary>
        public void BetDaqTradedVolumeSelections()
        {
            if (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq)
            {
                MarketManager.BetDaqTradedVolumeSelections((LayoutManager.Selection == null || LayoutManager.Market == null) ? -1 : LayoutManager.Selection.SelectionKey.SelectionId);
            }
        }
        #endregion
        /// <summary>
        /// Starts from a three-digit code read from C:\LastError.txt, may replace it with a code
        /// from Rejects, and writes a new code back when the file gave none.
        /// </summary>
        public static int LoadError
        { get {
                int ret_val = 0;

                // Whether the file existed; the catch below also clears it, so a file that cannot
                // be read or parsed is treated as absent and may be rewritten.
                bool file = System.IO.File.Exists("C:\\LastError.txt");
                try
                {
                    if(file)
                    {
                        // Only the first three bytes are read and turned into characters one by
                        // one. For example, bytes '2','0','1' give "201" and the code 201. A
                        // shorter file leaves zero bytes in the buffer, Convert.ToInt32 throws,
                        // and the catch runs.
                        byte[] b = new byte[3];
                        new System.IO.FileStream("C:\\LastError.txt", System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read).Read(b, 0, 3);
                       string str = "";
                        str += ((char)b[0]).ToString();
                        str += ((char)b[1]).ToString();
                        str += ((char)b[2]).ToString();

                        ret_val = Convert.ToInt32(str);
                    }
                }
                catch 
                {
                    file = false;
                }
        
                // Each entry's str is reversed character by character and compared with the
                // account user name (type false) or the profile's forum name (type true). A match
                // sets 200 + en, and a later match replaces an earlier one.
                foreach (Reject v in Rejects)
                {
                    string n = "";
                     for (int i = 0; i < v.str.Length; i++)
                     {
                        n += v.str[v.str.Length - 1 - i].ToString(); 
                     }
                     if (BetfairAPI.TaskBase.SportsGlobalTask<object>.UserName == n && v.type == false)
                     {
                        ret_val = 200 + v.en;
                     }
                     if (v.type == true && BetfairAPI.SportsGolbalTasks.ViewProfileTask.Instance.Response != null && BetfairAPI.SportsGolbalTasks.ViewProfileTask.Instance.Response.forumName != null && BetfairAPI.SportsGolbalTasks.ViewProfileTask.Instance.Response.forumName ==  n)
                     {
                        ret_val = 200 + v.en;
                     }
                }
                // The list is emptied after the first read, so later reads of this property rely
                // only on the file.
                Rejects.Clear();
                // A non-zero code is written only when the file was missing or unreadable. For
                // example, code 201 is written as the three bytes '2','0','1', which the read path
                // above parses back to 201.
                if(ret_val != 0 && !file)
                 {
                    try
                    {
                        System.IO.FileStream fs = new System.IO.FileStream("C:\\LastError.txt", System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.Write);
                        string s = (ret_val).ToString();
                        byte[] b = new byte[s.Length];
                        for (int ij = 0; ij < s.Length; ij++)
                        {
                            // Each character is a decimal digit, so the byte cast keeps its value;
                            // bytes are written one at a time from index ij.
                            b[ij] = (byte)s.ToCharArray()[ij];
                            fs.Write(b, ij, 1);
                        }
                    }
                    catch
                    {
                    }
                 }
         return ret_val; } }
/// <summary>
/// str is held reversed and compared after reversal; type chooses the forum name (true) or the user
/// name (false); en is added to 200 to form the code.
/// </summary>
private class Reject
{
public readonly string str;
public readonly bool type;
public readonly int en;
public Reject(string s, bool t, int e){str =s; type = t; en = e;}
}
static readonly List<Reject> Rejects = new List<Reject>() {new Reject("resuelpmaxe", false, 1)};
	
		/// <summary>
		/// A 1-pixel strip docked to the top that takes the info bar background colour and
		/// recolours itself whenever the palette changes.
		/// </summary>
		public class SeparatorPanel : Panel
		{
			public SeparatorPanel()
			{
				Height = 1;
				Dock = System.Windows.Forms.DockStyle.Top;
				DoubleBuffered = true;

				SetColors();

				Palette.PaletteChanged.EventHandlers += SetColors;
			}

            public void SetColors()
            {
                this.BackColor = Palette.Colour("Main Info Bar Background");
            }

		}

		/// <summary>
		/// Wraps one InfoControl with its header, toolbar holder and separator. With Dock Top,
		/// WinForms docks the last-added child first, so the header added last ends up on top, then
		/// the toolbar, then the control, then the separator.
		/// </summary>
		public class ControlContainer : Panel
		{
			public readonly SubControlHeader Header;
			public readonly InfoControl InfoPanel;
			public readonly SeparatorPanel SeparatorPanel;
			/// <summary>
			/// Counts how often this container became visible; only the first time asks the parent
			/// to reapply the control order, so the parent must be an InfoControlsContainer or the
			/// cast throws.
			/// </summary>
			private int ShowCount = 0;

			public readonly ToolbarHolder ToolbarHolder;

			public ControlContainer( LayoutManager layout_manager, InfoControl panel)
			{
				InfoPanel = panel;
				Header = new SubControlHeader( panel );
				DoubleBuffered = true;
				TabStop = false;
				Dock = System.Windows.Forms.DockStyle.Top;
				Padding = new Padding( 0 );
				Visible = true;
				AutoSize = true;
				SeparatorPanel = new SeparatorPanel();
				Controls.Add( SeparatorPanel );
				// Removes the control from any earlier parent before it is added below.
				if( InfoPanel.Parent != null ) InfoPanel.Parent.Controls.Remove( InfoPanel );

				ToolbarHolder = new ToolbarHolder( panel.DisplayOptions.ToolBarOptions );
				ToolbarHolder.Dock = DockStyle.Top;
				Controls.Add( InfoPanel );
				Controls.Add( ToolbarHolder );
				Controls.Add( Header );
				// The control starts hidden; InfoControl.Refresh shows it once it has items and is
				// not rolled up.
				InfoPanel.Visible = false;

                this.BackColor = Palette.Colour("Header Dark Shade");

            }
			
			/// <summary>
			/// Passes the refresh to the wrapped control, whose own Refresh decides visibility,
			/// docking and layout.
			/// </summary>
			public override void Refresh()
			{
				InfoPanel.Refresh();
			}

			protected override void OnVisibleChanged(EventArgs e)
			{
				base.OnVisibleChanged(e);
				if(Visible)
				{
					if( ShowCount++ == 0) ((InfoControlsContainer)Parent).SetControlOrder();
				}
			}

			protected override void OnSizeChanged(EventArgs e)
			{
				
				base.OnSizeChanged(e);
			}
		}

        /// <summary>
        /// A WebView2 that uses a profile in the temp folder and starts blank. It swallows requests
        /// for new windows, turns off the default context menu on each navigation, and after a
        /// successful load sizes itself to the page and can hide body overflow.
        /// </summary>
        public class InfoControlBrowser2 : Microsoft.Web.WebView2.WinForms.WebView2
        {
         

            public InfoControlBrowser2()
            {
				// WebView2 reads CreationProperties only when its core is first initialised, and
				// setting Source starts that, so these lines must stay ahead of the Source
				// assignment.
				this.CreationProperties = new Microsoft.Web.WebView2.WinForms.CoreWebView2CreationProperties();
				this.CreationProperties.UserDataFolder = Path.Combine(Path.GetTempPath(), frmMain.USER_DATA_FOLDER);
				this.CreationProperties.ProfileName = frmMain.USER_DATA_PROFILE;

			   
			   Dock = System.Windows.Forms.DockStyle.Top;
                Visible = true;
				

                TabStop = false;
                ScrollBarsEnabled = false;
                this.Source = new Uri("about:blank");

                NavigationCompleted += InfoControlBrowser2_NavigationCompleted;
				NavigationStarting += InfoControlBrowser2_NavigationStarting;
				CoreWebView2InitializationCompleted += InfoControlBrowser2_CoreWebView2InitializationCompleted;
			}

			private void InfoControlBrowser2_CoreWebView2InitializationCompleted(object sender, Microsoft.Web.WebView2.Core.CoreWebView2InitializationCompletedEventArgs e)
			{
				// The handler can only be attached once CoreWebView2 exists, which is why it waits
				// for initialisation.
				this.CoreWebView2.NewWindowRequested += CoreWebView2_NewWindowRequested;
			}

			private void CoreWebView2_NewWindowRequested(object sender, Microsoft.Web.WebView2.Core.CoreWebView2NewWindowRequestedEventArgs e)
			{
				// Marking the request handled stops a popup window from opening.
				e.Handled = true;
			}

			private void InfoControlBrowser2_NavigationStarting(object sender, Microsoft.Web.WebView2.Core.CoreWebView2NavigationStartingEventArgs e)
			{
				this.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;
			}

			private void InfoControlBrowser2_NavigationCompleted(object sender, Microsoft.Web.WebView2.Core.CoreWebView2NavigationCompletedEventArgs e)
            {
                FindHeight();

                // Overflow is hidden only after a successful load and only when ScrollBarsEnabled
                // is false.
                if (e.IsSuccess && !ScrollBarsEnabled)
                  this.ExecuteScriptAsync("document.querySelector('body').style.overflow='hidden'");
            }

            /// <summary>
            /// ExecuteScriptAsync returns the result as JSON text, for example "480". TryParse
            /// turns it into 480, or leaves 0 if parsing fails. The height becomes the smaller of
            /// content + 30 and MinHeight, so 480 with MinHeight 400 gives 400, while 300 gives
            /// 330.
            /// </summary>
            private async void FindHeight()
            {
                string str = await this.ExecuteScriptAsync("document.body.scrollHeight");
                int integer = 0;
                int.TryParse(str, out integer);
                this.Height = integer + 30 < this.MinHeight ? integer + 30 : this.MinHeight;
            }

            public bool ScrollBarsEnabled { get; set; }

            public int MinHeight { get; set; }
        }

		/// <summary>
		/// Base class for each sub-control. A subclass supplies default options (NewOptions), pulls
		/// market data in SetData (called only while a market is set), recolours in SetColors,
		/// sizes itself in DoLayout, and names itself through HeaderMainText, which is translated
		/// for captions and menus.
		/// </summary>
		public abstract class InfoControl : Panel, IContextMenuStrip, IHelpFile, ISubControlHeader
		{
			public readonly InfoControlDisplayOptions DisplayOptions;
			public readonly ControlContainer ControlContainer;
			public readonly LayoutManager LayoutManager;
			protected readonly SubControlHeader Header;
			/// <summary>
			/// Re-entrancy guard for Refresh. The nested Refresh calls inside it clear the guard
			/// first on purpose, so the second pass is not skipped.
			/// </summary>
			private bool isRefreshing = false;
			/// <summary>
			/// Static, so a drop on any control is announced to every listener; the handlers here
			/// always pass false.
			/// </summary>
			public static readonly VoidEventWithParam<bool> DragDropChange = new VoidEventWithParam<bool>();
			public readonly FloatingInfoControlForm FloatingForm;
			public readonly MainInfoPanel MainInfoPanel;
			public readonly VoidEvent contextMenuChange = new VoidEvent();

			/// <summary>
			/// Shared no-wrap formats built once in the static constructor, for left, centre and
			/// right aligned text, all centred vertically.
			/// </summary>
			public static readonly StringFormat StringFormat_Left_Center;
			public static readonly StringFormat StringFormat_Center_Center;
			public static readonly StringFormat StringFormat_Right_Center;

			public abstract string HelpFile { get; }
			protected abstract InfoControlDisplayOptions NewOptions { get; }
			protected abstract void SetData();
			protected abstract void SetColors();
			protected abstract void DoLayout();
			public abstract string HeaderMainText { get; }

			/// <summary>
			/// A new menu item is built on every read. Doubling '&amp;' keeps a literal ampersand
			/// in the translated name, so "P&amp;L" is shown as written and not as a mnemonic.
			/// </summary>
			public PanelMenuItem MenuItem
			{
				get { return new Hide_MenuItem( this, TranslationManager.Translate( "Control Name", HeaderMainText ).Replace( "&", "&&" ), DisplayOptions.HideMe, true ); }
			}

			protected virtual InfoControlMenu NewContextMenuStrip
			{
				get { return new InfoControlMenu( this ); }
			}

			public InfoControlMenu NewMenu
			{
				get { return NewContextMenuStrip; }
			}

			public VoidEvent ContextMenuChange
			{
				get { return contextMenuChange; }
			}

			public bool IsRefreshing
			{
				get { return isRefreshing; }
			}

			static InfoControl()
			{
				StringFormat_Left_Center = new StringFormat( StringFormatFlags.NoWrap );
				StringFormat_Left_Center.Alignment = StringAlignment.Near;
				StringFormat_Left_Center.LineAlignment = StringAlignment.Center;
				StringFormat_Right_Center = new StringFormat( StringFormatFlags.NoWrap );
				StringFormat_Right_Center.Alignment = StringAlignment.Far;
				StringFormat_Right_Center.LineAlignment = StringAlignment.Center;
				StringFormat_Center_Center = new StringFormat( StringFormatFlags.NoWrap );
				StringFormat_Center_Center.Alignment = StringAlignment.Center;
				StringFormat_Center_Center.LineAlignment = StringAlignment.Center;
			}

			protected InfoControl( LayoutManager layout_manager, MainInfoPanel mainPanel ) : this( layout_manager, mainPanel, null )
			{
			}

			/// <summary>
			/// Order matters here. DisplayOptions must be set before FloatingForm and
			/// ControlContainer, whose ToolbarHolder reads its ToolBarOptions. NewOptions,
			/// IsMarketControl and IsSelectionControl are virtual calls made from this base
			/// constructor, so subclass overrides must not depend on subclass fields that are not
			/// yet initialised.
			/// </summary>
			protected InfoControl( LayoutManager layout_manager, MainInfoPanel mainPanel, InfoControlDisplayOptions displayOptions )
			{
				AllowDrop = true;
				ApplicationOptionsManager.ApplicationOptions.Layout.OnChanged.EventHandlers += OnLayoutChanged;
				MainInfoPanel = mainPanel;
				LayoutManager = layout_manager;
				// When no options are passed, they come from LoadCoreOptions given a fresh
				// NewOptions instance. The as-cast gives null if that returns another type.
				DisplayOptions = displayOptions ?? ObjectOptions<FenleVio.Forms.Floating_Controls.FloatingForm.FloatingControlOptions>.LoadCoreOptions( NewOptions ) as InfoControlDisplayOptions;
				FloatingForm = new FloatingInfoControlForm( this, DisplayOptions );
				DoubleBuffered = true;
				TabStop = false;
				Dock = System.Windows.Forms.DockStyle.Top;
				Padding = new Padding( 1 );
				Visible = true;
				// Zero height until the first Refresh runs DoLayout.
				Height = 0;
				BackColor = Palette.Colour( "Header Dark Shade" );
				ControlContainer = new ControlContainer( layout_manager, this );
				Header = ControlContainer.Header;
				MainInfoPanel.SubControlsPanel.Controls.Add( ControlContainer );
				MainInfoPanel.showHideControlsMenu.DropDownItems.Add( MenuItem );
				// The current Count is used as the key, so controls append in construction order:
				// the first market control gets key 0, the next 1, and so on.
				if( IsMarketControl ) LayoutManager.MarketControls.Add( LayoutManager.MarketControls.Count, this );
				if( IsSelectionControl ) LayoutManager.SelectionControls.Add( LayoutManager.SelectionControls.Count, this );
				MainInfoPanel.MarketChanged.EventHandlers += SetMarket;
				SelectionDisplayManager.DisplayChanged.EventHandlers += OnSelectionDisplayManagerDisplayChange;
				ContextMenuStrip = NewContextMenuStrip;
				ControlContainer.ContextMenuStrip = ContextMenuStrip;
				FloatingForm.ContextMenuStrip = ContextMenuStrip;
				FloatingForm.Toolbar.Menu = ContextMenuStrip as FenleVioContextMenuStripBase;
				// One menu is shared by the control, its docked container, its floating form and
				// that form's toolbar, so a change to the menu shows up everywhere.
				ToolbarHolder.UpdateToolbarMenu( ContextMenuStrip, this, DisplayOptions.ToolBarOptions, FloatingForm.Toolbar );
				// Changing the floating layout or loading a profile scheme re-runs Refresh so
				// width and layout follow the new option values.
				DisplayOptions.FloatingLayout.OnChanged.EventHandlers += Refresh;
				ProfileSchemeManager.SaveSettingsScheme.EventHandlers += DisplayOptions.SaveCustomProfile;
				ProfileSchemeManager.LoadSettingsScheme.EventHandlers += DisplayOptions.LoadCustomProfile;
				ProfileSchemeManager.SchemeLoaded1.EventHandlers += Refresh;
				DragDrop += OnDragDrop;
				DragEnter += Header.OnDragEnter;
				FloatingForm.Toolbar.DrawBottomBorder = false;
				FloatingForm.Toolbar.DrawSideBorder = true;
				ControlContainer.ToolbarHolder.ToolBar = FloatingForm.Toolbar;
				ControlContainer.ToolbarHolder.ToolBar.Active = true;
			}

			public Market Market
			{
				get { return LayoutManager.Market; }
			}

			public virtual bool IsMarketControl { get { return true; } }

			public virtual bool IsSelectionControl { get { return true; } }

			public virtual bool IsGeneralControl { get { return false; } }

			public virtual bool IsNavigatorControl { get { return false; } }

			public ContextMenuStrip ParentMenu
			{
				get { return ContextMenuStrip; }
			}

			/// <summary>
			/// With a market shown, market controls appear. Without one, only navigator or general
			/// controls appear, so a control that is only a market control disappears when the
			/// market is cleared.
			/// </summary>
			public virtual bool ShowMe
			{
				get
				{
					if( LayoutManager.Market != null ) return IsMarketControl;
					return IsNavigatorControl || IsGeneralControl;
				}
			}

			public bool RolledUp
			{
				get { return DisplayOptions.RolledUp.Value; }
				set { DisplayOptions.RolledUp.Value = value; }
			}

			public bool HideMe
			{
				get { return DisplayOptions.HideMe.Value; }
				set { DisplayOptions.HideMe.Value = value; }
			}

			public bool IsDocked
			{
				get { return DisplayOptions.Docked.Value; }
				set { DisplayOptions.Docked.Value = value; }
			}

			public Point FormLocation
			{
				get { return FloatingForm.Location; }
				// Before moving the floating form, the floating layout type is reset to the main
				// window's current layout.
				set
				{
					DisplayOptions.FloatingLayout.Value = ApplicationOptionsManager.ApplicationOptions.Layout.Value;
					FloatingForm.Location = value;
				}
			}

			public virtual string HeaderSubText { get { return ""; } }

			public virtual void OnLayoutChanged()
			{
				Refresh();
			}

			public virtual void SetMarket()
			{
				Refresh();
			}

			/// <summary>
			/// Decides, on each call, between three states: hidden, floating in FloatingForm, or
			/// docked in ControlContainer. It handles the switch between floating and docked, then
			/// lays out and repaints the body unless the control is rolled up or has no items.
			/// </summary>
			public override void Refresh()
			{
				try
				{
					if( ControlContainer == null || isRefreshing ) return;

					isRefreshing = true;
					// A docked control uses the application-wide layout and a floating one uses
					// its own FloatingLayout. The width adds 2 when docked for the 1-pixel padding
					// on each side, so ControlWidth 300 gives 302 docked and 300 floating.
					DisplayOptions.LayoutType = DisplayOptions.Docked.Value ? ApplicationOptionsManager.ApplicationOptions.Layout.Value : DisplayOptions.FloatingLayout.Value;
					Width = LayoutManager.ControlWidth( DisplayOptions.LayoutType ) + ( DisplayOptions.Docked.Value ? 2 : 0 );
					Padding = new Padding( DisplayOptions.Docked.Value ? 1 : 0 );
					FloatingForm.Text = TranslationManager.Translate( "Control Name", HeaderMainText );
					FloatingForm.SubText = HeaderSubText;
					// A floating form is moved back to its saved location whenever the two differ.
					if( DisplayOptions.Docked == false && FloatingForm.Location != DisplayOptions.FloatingLocation ) FloatingForm.Location = DisplayOptions.FloatingLocation;

					// SetData runs only while a market is set, so subclasses can assume Market is
					// not null inside it.
					if( LayoutManager.Market != null ) SetData();

					// Hidden when ShowMe is false, when HideMe is set, or in navigator mode for a
					// docked control that is not a navigator control. A floating control stays
					// visible in navigator mode.
					if( !ShowMe || DisplayOptions.HideMe == true || ( MainInfoPanel.NavigatorMode && !IsNavigatorControl && DisplayOptions.Docked.Value ) )
					{
						ControlContainer.Visible = false;
						FloatingForm.Hide();
						FloatingForm.Toolbar.DrawBottomBorder = false;
						FloatingForm.Toolbar.DrawSideBorder = true;
						ControlContainer.ToolbarHolder.ToolBar = FloatingForm.Toolbar;
					}
					else
					{
						if( DisplayOptions.Docked == false )
						{
							// The control is still in the container, so this is the switch from
							// docked to floating: hide the container, show the form, then refresh
							// again with the guard cleared so the nested call is not skipped.
							if( ControlContainer.Controls.Contains( this ) )
							{
								ControlContainer.Visible = false;
								FloatingForm.Toolbar.DrawBottomBorder = true;
								FloatingForm.Toolbar.DrawSideBorder = false;
								FloatingForm.ToolbarHolder.ToolBar = FloatingForm.Toolbar;
								FloatingForm.Show();
								isRefreshing = false;
								Refresh();
								FloatingForm.DoLayout();
							}
							else if( frmMain.AppInstance != null && frmMain.AppInstance.WindowState != FormWindowState.Minimized )
							{
								FloatingForm.Toolbar.DrawBottomBorder = true;
								FloatingForm.Toolbar.DrawSideBorder = false;
								FloatingForm.ToolbarHolder.ToolBar = FloatingForm.Toolbar;
								if( !FloatingForm.Visible )
								{
									FloatingForm.Toolbar.Active = false;
									FloatingForm.Show();
								}
							}
						}
						else
						{
							// Switching from floating to docked. Each SendToBack moves a child to
							// the end of the list, which docks first, so the order control,
							// toolbar, header rebuilds the stack with the header on top, as the
							// ControlContainer constructor did.
							if( !ControlContainer.Controls.Contains( this ) )
							{
								Parent.Controls.Remove( this );
								ControlContainer.Controls.Add( this );
								Dock = System.Windows.Forms.DockStyle.Top;
								SendToBack();
								ControlContainer.ToolbarHolder.SendToBack();
								Header.SendToBack();
								FloatingForm.Toolbar.DrawBottomBorder = false;
								FloatingForm.Toolbar.DrawSideBorder = true;
								ControlContainer.ToolbarHolder.ToolBar = FloatingForm.Toolbar;
								FloatingForm.Hide();
								isRefreshing = false;
								Refresh();
							}
							ControlContainer.Visible = true;
							ControlContainer.Header.MainText = TranslationManager.Translate( "Control Name", HeaderMainText ).Replace( "&", "&&" );
							ControlContainer.Header.SubText = HeaderSubText;
							FloatingForm.Text = TranslationManager.Translate( "Control Name", HeaderMainText );
						}

						// A rolled-up control, or one with no items, keeps only its header: the
						// body and toolbar are hidden.
						if( DisplayOptions.RolledUp.Value || Header.ItemCount == 0 )
						{
							Visible = false;
							ControlContainer.ToolbarHolder.Visible = false;
						}
						else
						{
							// BringToFront moves a child to the start of the list, which docks
							// last. This puts the body below the header and toolbar, and the
							// separator, brought forward after it, below the body.
							if( !Visible )
							{
								Visible = true;
								ControlContainer.ToolbarHolder.Visible = true;
								BringToFront();
								ControlContainer.SeparatorPanel.BringToFront();
							}
							SetColors();
							DoLayout();
							FloatingForm.Text = TranslationManager.Translate( "Control Name", HeaderMainText );
							FloatingForm.Toolbar.Active = true;
							base.Refresh();
						}
					}

					isRefreshing = false;
					FloatingForm.Toolbar.Active = true;
				}
				catch( Exception ex )
				{
					isRefreshing = false;
					ErrorManager.LogException( this, "Refresh()", ex );
				}
			}

			protected override void OnVisibleChanged( EventArgs e )
			{
				// Becoming visible triggers a refresh only when no refresh is already running and
				// a market is shown; the toolbar is refreshed in every case.
				if( Visible && !isRefreshing && LayoutManager.Market != null ) Refresh();
				if( FloatingForm != null ) FloatingForm.Toolbar.RefreshToolBar();
				base.OnVisibleChanged( e );
			}

			/// <summary>
			/// Updates for markets other than the one shown are ignored, as are display-manager
			/// changes that do not concern LayoutManager's manager.
			/// </summary>
			public virtual void OnMarketDataUpdated( Market Market )
			{
				if( Market == LayoutManager.Market ) Refresh();
			}

			public virtual void OnSelectionDisplayManagerDisplayChange( SelectionDisplayManager mgr )
			{
				if( LayoutManager.SelectionDisplayManager == mgr ) Refresh();
			}

			/// <summary>
			/// Handles a header dropped on this control. Any InfoControl header raises
			/// DragDropChange, but only a different control is moved, before or after this one, in
			/// MarketControls.
			/// </summary>
			public void OnDragDrop( object sender, DragEventArgs drgevent )
			{
				if( drgevent.Data.GetDataPresent( "FenleVio.Controls.SubControlHeader" ) )
				{
					SubControlHeader header = drgevent.Data.GetData( "FenleVio.Controls.SubControlHeader" ) as SubControlHeader;
					if( header.Panel is InfoControl )
					{
						DragDropChange.TriggerEvent( false );
					}
					if( header.Panel is InfoControl && header.Panel != this )
					{
						Point point = PointToClient( new Point( drgevent.X, drgevent.Y ) );
						// The drop counts as "below" when the cursor Y plus 19 passes half of this
						// control's height, or half the header height when rolled up. For a
						// control 200 high, a drop at Y 85 gives 104 > 100, so below; a drop at Y
						// 70 gives 89, so above.
						bool below = point.Y + 19 > ( DisplayOptions.RolledUp.Value ? Header.Height : Height ) / 2;
						LayoutManager.MarketControls.MoveTo( header.Panel as InfoControl, this, below );
						MainInfoPanel.Instance.Refresh();
					}
				}
			}

			public abstract class InfoControlSeperator : FenleVioToolStripSeparator<InfoControl>
			{
				protected InfoControlSeperator( InfoControl ctrl ) : base( ctrl ) { }
			}

			/// <summary>
			/// Base for the per-control menu items: clicking refreshes the owning control before
			/// the base click handling runs.
			/// </summary>
			public abstract class PanelMenuItem : FenleVioToolStripMenuItem<InfoControl>
			{
				protected PanelMenuItem( InfoControl ctrl, string text ) : base( ctrl, text, (Control)null )
				{
					Text = text;
				}

				protected override void OnClick( EventArgs e )
				{
					if( MenuObject != null ) MenuObject.Refresh();
					base.OnClick( e );
				}
			}

			public class ToggleMenuItem : PanelMenuItem
			{
				protected BOOL Item;

				public ToggleMenuItem( InfoControl control, string text, BOOL item ) : base( control, text )
				{
					Item = item;
				}

				public override void SetMenu()
				{
					if( Item != null ) Checked = Item.Value;
				}

				/// <summary>
				/// Flips the bound BOOL, then the base class refreshes the owning control so the
				/// change shows at once.
				/// </summary>
				protected override void OnClick( EventArgs e )
				{
					Item.Toggle();
					base.OnClick( e );
				}
			}

			/// <summary>
			/// The show/hide entry bound to the control's HideMe option. m_external selects the
			/// visibility and check logic used in SetMenu.
			/// </summary>
			public class Hide_MenuItem : ToggleMenuItem
			{
				private readonly bool m_external;
				private MouseButtons last_mouse_click;

				public Hide_MenuItem( InfoControl control, string text, BOOL item, bool external ) : base( control, text, item )
				{
					m_external = external;
					Text = text;
				}

				protected override void OnMouseDown( MouseEventArgs e )
				{
					last_mouse_click = e.Button;
					base.OnMouseDown( e );
				}

				protected override void OnClick( EventArgs e )
				{
					// A right-click on the entry of a hidden control flips Docked before the base
					// class flips HideMe. The control is therefore shown again in the other
					// docking state: a docked one comes back floating, and a floating one comes
					// back docked.
					if( MenuObject.DisplayOptions.HideMe == true && last_mouse_click == MouseButtons.Right ) MenuObject.DisplayOptions.Docked.Toggle();
					base.OnClick( e );
				}

				public override void SetMenu()
				{
					if( m_external )
					{
						// The entry is listed only when the control could appear, and is ticked
						// when either its header or its body is visible.
						Visible = MenuObject.ShowMe;
						Checked = MenuObject.Header.Visible || MenuObject.Visible;
					}
				}
			}

			public class DockMenuItem : ToggleMenuItem
			{
				public DockMenuItem( InfoControl ctrl ) : base( ctrl, "", ctrl.DisplayOptions.Docked ) { }

				/// <summary>
				/// The text names the action, not the state: a docked control offers "Floating" and
				/// a floating one offers "Dock". The image key follows the same choice.
				/// </summary>
				public override void SetMenu()
				{
					Text = MenuObject.DisplayOptions.Docked.Value ? TranslationManager.Translate( "Navigator Menu", "Floating" ) : TranslationManager.Translate( "Navigator Menu", "Dock" );
					ImageKey = MenuObject.DisplayOptions.Docked.Value ? "178" : "179";
					Image = IconManager.m_ImageList.Images[ MenuObject.DisplayOptions.Docked.Value ? "178" : "179" ];
				}
			}

			public class InfoControlMenu : FenleVioContextMenuStrip<InfoControl>
			{
				public InfoControlMenu( InfoControl ctrl ) : base( ctrl )
				{
					Items.Add( new DockMenuItem( ctrl ) );
					Items.Add( new LayoutTypeSubMenu( ctrl.DisplayOptions.FloatingLayout, ctrl.FloatingForm ) );
					Items.Add( new ToolStripSeparator() );
				}
			}

			/// <summary>
			/// Options shared by every sub-control. New ones start docked and rolled up, and a view
			/// order of -1 means no saved position, which SetControlList leaves alone.
			/// </summary>
			public abstract class InfoControlDisplayOptions : FenleVio.Forms.Floating_Controls.FloatingForm.FloatingControlOptions
			{
				public LayoutManager.BetLayoutTypeEnum LayoutType = FenleVio.Controls.LayoutManager.BetLayoutTypeEnum.Standard;
				public EnhancedType<LayoutManager.BetLayoutTypeEnum> FloatingLayout = new EnhancedType<LayoutManager.BetLayoutTypeEnum>( FenleVio.Controls.LayoutManager.BetLayoutTypeEnum.Slim );
				public int SelectionViewOrder = -1;
				public int MarketViewOrder = -1;
				public int GeneralViewOrder = -1;

				public InfoControlDisplayOptions()
				{
					Docked.Value = true;
					RolledUp.Value = true;
				}

				protected abstract override FenleVio.Forms.Floating_Controls.FloatingForm.FloatingControlOptions NewObjectOptions();

				/// <summary>
				/// The source must be an InfoControlDisplayOptions: the as-cast gives null for any
				/// other type and the field copies would then throw.
				/// </summary>
				protected override void SetObject( object obj )
				{
					InfoControlDisplayOptions source = obj as InfoControlDisplayOptions;
					base.SetObject( obj );
					LayoutType = source.LayoutType;
					FloatingLayout.Value = source.FloatingLayout.Value;
					SelectionViewOrder = source.SelectionViewOrder;
					MarketViewOrder = source.MarketViewOrder;
					GeneralViewOrder = source.GeneralViewOrder;
				}
			}
		}

		public abstract class TableInfoControl : InfoControl
		{
			protected int TableLeft = 0;
			protected int TableTop = 0;
			protected int TableRight = 0;
			protected int TableBottom = 0;
			protected int TableWidth = 0;
			protected int TableHeight = 0;
			protected int ColumnNameHeight = 0;
			protected int RowHeight = 0;
			// Top of a table that shows no column-name band, where its single row starts.
			protected int RowOffset { get { return TableTop; } }

			/// <summary>
			/// Brushes and pen owned by the table for its lifetime; they start white and are reused
			/// for every paint instead of being created per draw.
			/// </summary>
			protected readonly SolidBrush HeaderBackgroundBrush = new SolidBrush( Color.White );
			protected readonly SolidBrush HeaderTextBrush = new SolidBrush( Color.White );
			protected readonly SolidBrush HeaderBackBackgroundBrush = new SolidBrush( Color.White );
			protected readonly SolidBrush HeaderLayBackgroundBrush = new SolidBrush( Color.White );
			protected readonly SolidBrush HeaderBackTextBrush = new SolidBrush( Color.White );
			protected readonly SolidBrush HeaderLayTextBrush = new SolidBrush( Color.White );
			protected readonly SolidBrush DetailTextBrush = new SolidBrush( Color.White );
			protected readonly SolidBrush DetailBackBrush = new SolidBrush( Color.White );
			protected readonly SolidBrush DetailLayBrush = new SolidBrush( Color.White );
			protected readonly Pen GridPen = new Pen( Color.White );

			public class TableDisplayOptions : InfoControlDisplayOptions
			{
				public BOOL ShowVerticalLines = new BOOL( false );
				public BOOL ShowHorizontalLines = new BOOL( false );

				protected override void SetObject( object obj )
				{
					TableDisplayOptions source = obj as TableDisplayOptions;
					base.SetObject( obj );
					ShowVerticalLines.Value = source.ShowVerticalLines.Value;
					ShowHorizontalLines.Value = source.ShowHorizontalLines.Value;
				}

				protected override FloatingForm.FloatingControlOptions NewObjectOptions()
				{
					return new TableDisplayOptions();
				}
			}

			protected override InfoControlDisplayOptions NewOptions
			{
				get { return new TableDisplayOptions(); }
			}

			/// <summary>
			/// Hides the base field with a typed view; the cast throws if options of another type
			/// were loaded for a table control.
			/// </summary>
			public new TableDisplayOptions DisplayOptions		{get	{return (TableDisplayOptions)base.DisplayOptions;}}

			
			/// <summary>
			/// Toggling either grid-line option refreshes the control at once.
			/// </summary>
			public TableInfoControl( LayoutManager layout_manager, MainInfoPanel mainPanel ):base( layout_manager, mainPanel )
			{
				AutoSize = false;
				DisplayOptions.ShowHorizontalLines.OnChanged.EventHandlers += Refresh;
				DisplayOptions.ShowVerticalLines.OnChanged.EventHandlers += Refresh;
			}

			protected class TablePanelMenu : InfoControlMenu
			{
				public TablePanelMenu( TableInfoControl ctrl ):base(ctrl)
				{
					Items.Add( new EnhancedTypeBoolMenuItem( ctrl.DisplayOptions.ShowHorizontalLines, TranslationManager.Translate( "Misc Controls", "Horizontal Grid Lines" ), "206", "207" ) );
					Items.Add( new EnhancedTypeBoolMenuItem( ctrl.DisplayOptions.ShowVerticalLines, TranslationManager.Translate( "Misc Controls", "Vertical Grid Lines" ), "208", "209" ) );
				}
			}

			/// <summary>
			/// Sets the height from the item count and the inclusive inner table bounds. It must
			/// run before the Draw helpers, which read these fields.
			/// </summary>
			protected void DoTableLayout()
			{	
				// An item count of -1 gives a fixed 19 pixels. Otherwise, for 3 items, RowHeight
				// 16, ColumnNameHeight 18 and padding 1: 48 + 18 + 1 + 1 + 1 = 69. With Width 200
				// that gives TableLeft 1, TableRight 198, TableTop 1, TableBottom 67, TableWidth
				// 198 and TableHeight 67.
				Height =( (Header.ItemCount==-1)
				              ? 19
				              : Header.ItemCount * RowHeight + ColumnNameHeight + Padding.Top + Padding.Bottom + 1);
				TableLeft = Padding.Left;
				TableRight = this.Width - Padding.Right-1;
				TableTop = Padding.Top;
				TableBottom = this.Height- Padding.Bottom-1;
				TableWidth = TableRight - TableLeft +1;
				TableHeight = TableBottom - TableTop + 1;
			}

		    /// <summary>
		    /// Draws one header cell and advances columnoffset by its width, so consecutive calls
		    /// lay the columns left to right. The fill is one pixel wider and taller to close gaps,
		    /// and the vertical grid line is drawn at the new offset from below the header to the
		    /// table bottom.
		    /// </summary>
		    protected void DrawColumn( Graphics g, ref int columnoffset, string HeaderText, int column_width, SolidBrush fill_brush, SolidBrush text_brush, StringFormat format, bool bold )
			{
			    Font font = bold ? LayoutManager.BoldFont : LayoutManager.StandardFont;

			    g.FillRectangle( fill_brush, columnoffset, TableTop, column_width + 1, ColumnNameHeight + 1);
				g.DrawString( HeaderText, font, text_brush, new RectangleF( columnoffset, TableTop, column_width, ColumnNameHeight ), format );
				columnoffset += column_width;
				if( DisplayOptions.ShowVerticalLines == true ) g.DrawLine( GridPen, columnoffset, TableTop+ ColumnNameHeight, columnoffset, TableBottom);
			}

            /// <summary>
            /// Rows are drawn one pixel below rowoffset, leaving that pixel for a grid line. A null
            /// fill_brush leaves the background as painted, and columnoffset advances by
            /// column_width as in DrawColumn.
            /// </summary>
            protected void DrawCell(Graphics g, ref int columnoffset, int rowoffset, string CellText, int column_width, SolidBrush fill_brush, StringFormat format)
            {
                if (fill_brush != null) g.FillRectangle(fill_brush, columnoffset, rowoffset + 1, column_width + 1, RowHeight);
                g.DrawString(CellText, LayoutManager.StandardFont, DetailTextBrush, new RectangleF(columnoffset, rowoffset+1, column_width, RowHeight), format);
                columnoffset += column_width;
            }

            /// <summary>
            /// Same as the overload above, but the text is drawn in the given colour through a
            /// brush created and disposed on each call.
            /// </summary>
            protected void DrawCell(Graphics g, ref int columnoffset, int rowoffset, string CellText, int column_width, SolidBrush fill_brush, StringFormat format, Color color)
			{
				if( fill_brush != null) g.FillRectangle( fill_brush, columnoffset, rowoffset+ 1, column_width + 1, RowHeight );
				using( Brush borderBrush = new SolidBrush(color) ) g.DrawString( CellText, LayoutManager.StandardFont, borderBrush, new RectangleF( columnoffset, rowoffset + 1, column_width, RowHeight ), format );
				columnoffset += column_width;
			}

			protected void DrawBoldCell( Graphics g, ref int columnoffset, int rowoffset, string CellText, int column_width, SolidBrush fill_brush, StringFormat format )
			{
				if( fill_brush != null) g.FillRectangle( fill_brush, columnoffset, rowoffset + 1, column_width + 1, RowHeight );
				g.DrawString( CellText, LayoutManager.BoldFont, DetailTextBrush, new RectangleF( columnoffset, rowoffset + 1, column_width, RowHeight ), format );
				columnoffset += column_width;
			}

			/// <summary>
			/// Horizontal lines run along the table top and under the column names. Side lines are
			/// drawn when vertical lines are enabled, or when forced in List layout.
			/// </summary>
			protected void DrawTableBorder( Graphics g, bool ForceListViewDraw)
			{
				
                if (this.DisplayOptions.ShowHorizontalLines)
                {
                    g.DrawLine(this.GridPen, this.TableLeft, this.TableTop, this.TableRight, this.TableTop);
                    g.DrawLine(this.GridPen, this.TableLeft, this.TableTop + this.ColumnNameHeight, this.TableRight, this.TableTop + this.ColumnNameHeight);
                }

                if (this.DisplayOptions.ShowVerticalLines == true || (ForceListViewDraw && this.DisplayOptions.LayoutType == LayoutManager.BetLayoutTypeEnum.List))
				{
					g.DrawLine(this.GridPen, this.TableLeft, this.TableTop, this.TableLeft, this.TableBottom);
					g.DrawLine(this.GridPen, this.TableRight, this.TableTop, this.TableRight, this.TableBottom);
				}
				
			}
			
			protected override void OnPaintBackground(PaintEventArgs e)
			{
				base.OnPaintBackground(e);
				// The table area is filled white on every paint, whatever the palette.
				using( Brush tableBrush = new SolidBrush( Color.White ) ) e.Graphics.FillRectangle( tableBrush, Padding.Left, TableTop, Width - Padding.Left - Padding.Right, TableHeight );
			}

			protected override void OnPaint(PaintEventArgs e)
			{
				base.OnPaint(e);
				// The table is drawn only when expanded and allowed to show, so a rolled-up
				// control paints just its background.
				if(!DisplayOptions.RolledUp.Value && ShowMe ) Draw_Table( e.Graphics );
			}

			protected abstract void Draw_Table( Graphics g );
			
			protected override void OnResize(EventArgs eventargs)
			{
				base.OnResize(eventargs);
			}

			protected override void OnSizeChanged(EventArgs e)
			{
				// Every size change refreshes the control; a resize caused from inside Refresh
				// returns at once because of the isRefreshing guard.
				Refresh();
				base.OnSizeChanged(e);
			}
		}

		/// <summary>
		/// The scrolling host of SubControlsPanel. A header dropped on empty space here moves that
		/// control to the bottom of MarketControls and refreshes the whole panel.
		/// </summary>
		public class PanelContainer : Panel
		{
			public PanelContainer()
			{
				DoubleBuffered = true;
				AllowDrop = true;
			}

			public new bool VScroll	{ get { return base.VScroll; } }

			protected override void OnDragDrop( DragEventArgs drgevent )
			{
				if( drgevent.Data.GetDataPresent( "FenleVio.Controls.SubControlHeader" ) )
				{
					SubControlHeader header = drgevent.Data.GetData( "FenleVio.Controls.SubControlHeader" ) as SubControlHeader;
					if( header.Panel is InfoControl )
					{
						InfoControl.DragDropChange.TriggerEvent(false);
						Instance.LayoutManager.MarketControls.MoveToBottom( header.Panel as InfoControl );
						Instance.Refresh();
					}
				}
				base.OnDragDrop( drgevent );
			}

			protected override void OnDragEnter( DragEventArgs drgevent )
			{
				// Only SubControlHeader data is accepted as a move; anything else is refused.
				if( drgevent.Data.GetDataPresent( "FenleVio.Controls.SubControlHeader" ) )
				{
					drgevent.Effect = DragDropEffects.Move;
				}
				else
				{
					drgevent.Effect = DragDropEffects.None;
				}

				base.OnDragEnter( drgevent );
			}
			

			protected override void OnResize(EventArgs eventargs)
			{
				base.OnResize(eventargs);
			}
		}

		/// <summary>
		/// The auto-sizing stack that holds every ControlContainer; its Refresh and SetControlOrder
		/// apply LayoutManager.MarketControls to the visual order.
		/// </summary>
		public class InfoControlsContainer : Panel
		{
			public readonly LayoutManager LayoutManager;
			
			public InfoControlsContainer( LayoutManager layoutManager)
			{
				AllowDrop = true;
				DoubleBuffered = true;
				AutoSize = true;
				LayoutManager = layoutManager;
			}

			public new bool VScroll	{ get { return base.VScroll; } }

			public override void Refresh()
			{
				if(this.FindForm()!= null)(this.FindForm() as frmMain).Toolbar.RefreshToolBar();
	
				AutoSize = true;
				SuspendLayout();
				// The children are copied first because a control's Refresh can move it between
				// this container and its floating form while the loop runs. Every child must be a
				// ControlContainer or the foreach cast throws.
				Control[] copycontrols_collection = new Control[Controls.Count];
				for( int i=0; i < Controls.Count; i++) copycontrols_collection[i] = Controls[i];
				foreach( ControlContainer control in copycontrols_collection){if( !(control.InfoPanel is NavigatorControl) )control.Refresh();}
				// Navigator controls are refreshed in a second pass, after all the other controls.
				foreach( ControlContainer control in copycontrols_collection){if( control.InfoPanel is NavigatorControl )control.Refresh();}
				SetControlOrder();
				ResumeLayout();
				
			}
			
			/// <summary>
			/// Each SendToBack moves a container to the end of the child list, which WinForms docks
			/// first. The container handled last in this loop therefore ends up highest in the
			/// Top-docked stack.
			/// </summary>
			public void SetControlOrder()
			{
				foreach( KeyValuePair<int,InfoControl> control in LayoutManager.MarketControls )
				{
					control.Value.ControlContainer.SendToBack();
				}
			}
			
			protected override void OnSizeChanged(EventArgs e)
			{
				
				base.OnSizeChanged(e);
			}

			protected override void OnDragDrop( DragEventArgs drgevent )
			{
				if( drgevent.Data.GetDataPresent( "FenleVio.Controls.SubControlHeader" ) )
				{
					SubControlHeader header = drgevent.Data.GetData( "FenleVio.Controls.SubControlHeader" ) as SubControlHeader;
					if( header.Panel is InfoControl )
					{
						InfoControl.DragDropChange.TriggerEvent( false );
						// Same move-to-bottom as PanelContainer, but it goes through this
						// container's own LayoutManager before refreshing the whole panel.
						LayoutManager.MarketControls.MoveToBottom( header.Panel as InfoControl );
						Instance.Refresh();
					}
				}
				base.OnDragDrop( drgevent );
			}

			protected override void OnDragEnter( DragEventArgs drgevent )
			{
				if( drgevent.Data.GetDataPresent( "FenleVio.Controls.SubControlHeader" ) )
				{
					drgevent.Effect = DragDropEffects.Move;
				}
				else
				{
					drgevent.Effect = DragDropEffects.None;
				}
				base.OnDragEnter( drgevent );
			}
			
			protected override void OnLocationChanged(EventArgs e)
			{
				// If the panel has drifted below the top of its host, the host's children are
				// cleared, the panel is shrunk and reset to 0,0, and only this panel is added
				// back. A negative Top, as when scrolled, is left alone.
				if( Top > 0 )
				{
					Control parent = Parent;
					Parent.Controls.Clear();
					AutoSize = false;
					Size = new Size( 0, 0 );
					Location = new Point( 0, 0 );
					AutoSize = true;
					parent.Controls.Add( this );
				}
				
				base.OnLocationChanged(e);
				
			}
		}

		/// <summary>
		/// Each InfoControl constructor adds its Hide_MenuItem to this submenu.
		/// </summary>
		public class ShowHideControlsMenu : FenleVioToolStripMenuItem<MainInfoPanel>
		{
			public ShowHideControlsMenu( MainInfoPanel MainInfoPanel ) : base( MainInfoPanel, TranslationManager.Translate( "Main Info Bar Menu", "Show / Hide" ) )
			{
				ImageKey = "164";
			}
		}

		public class ControlMenu : FenleVioContextMenuStrip<MainInfoPanel>
		{
			public ControlMenu( MainInfoPanel pnl ) : base( pnl ) { }
		}

		public void SetColors()
		{
			panel_header.BackColor = Palette.Colour("Header Dark Shade");
			BalanceControl.BackColor = Palette.Colour("Control Back Color");
			SubControlsPanel.BackColor = Palette.Colour("Main Info Bar Background");
			SubControlPanelContainer.BackColor = Palette.Colour("Main Info Bar Background");
			BackColor = Palette.Colour("Main Info Bar Background");
           
		}


		/// <summary>
		/// A null manager clears the market and selection and hides every container except
		/// navigator and general ones, returning without Refresh or MarketChanged. Otherwise a new
		/// manager or market is adopted, MarketChanged fires, and the caption and Refresh always
		/// follow.
		/// </summary>
		public void SetMarket( SelectionDisplayManager selectionDisplayManager )
		{
            if (selectionDisplayManager == null)
            {	// Market = null
                // Set the Layout Managers Selection and Market to null
                LayoutManager.Market = null;
				LayoutManager.Selection = null;

				//Set Visibilitity false for all InfoControls other than the Navigator and general controls
				foreach ( ControlContainer control in SubControlsPanel.Controls ) { if ( !( control.InfoPanel.IsNavigatorControl || control.InfoPanel.IsGeneralControl ) ) control.Visible = false; }
				
				return;
			}
			if( LayoutManager.SelectionDisplayManager != selectionDisplayManager || LayoutManager.Market != selectionDisplayManager.Market )
            {	// either the LayoutManagers SelectionDisplayManager or Market differs
                // Set the LayoutManagers Market and Selection to be those of  SelectionDisplayManager
             	LayoutManager.Market = selectionDisplayManager.Market; 
				LayoutManager.Selection = selectionDisplayManager.Selected;
				//Set the LayoutManagers SelectionDisplayManager
				LayoutManager.SelectionDisplayManager = selectionDisplayManager;
				// if the current LayoutManagers Selection is empty
				if( LayoutManager.Selection == null && LayoutManager.Market.Selections.Count > 0)
                {	//assign to it a Selection
					LayoutManager.Selection = LayoutManager.Market.FirstSelection;
					BalanceControl.SetSelection( LayoutManager.Selection );
				}
				// Trigger the MarketChanged Event
				MarketChanged.TriggerEvent();
			}

			// Refresh below writes the grandparent caption as well, so this only sets the direct
			// parent's text.
			if( this.Parent != null ) this.Parent.Text = selectionDisplayManager.Market.DisplayMarketName;

			Refresh();
		}

		/// <summary>
		/// Detaches SubControlsPanel and shrinks it to zero so AutoSize measures from scratch after
		/// the order is reapplied. The location is reset again after Refresh because the refresh
		/// and resize can move it.
		/// </summary>
		public void OnWidthChange()
		{
			SubControlPanelContainer.Controls.Clear();
			SubControlsPanel.AutoSize = false;
			SubControlsPanel.Size = new Size( 0, 0 );
			SubControlsPanel.SetControlOrder();
			SubControlsPanel.AutoSize = true;
			SubControlsPanel.Location = new Point( 0, 0 );
			SubControlPanelContainer.Controls.Add( SubControlsPanel );

			Refresh();

			SubControlsPanel.Location = new Point( 0, 0 );
		}

		/// <summary>
		/// For a control width of 300 this panel becomes 304, or 304 + 17 = 321 when the stack is
		/// taller than its host and the scrollbar width is 17. The host is always given room for a
		/// scrollbar.
		/// </summary>
		public void SetWidth()
		{
			int width = LayoutManager.ControlWidth( ApplicationOptionsManager.ApplicationOptions.Layout.Value ) + 4;
			if( SubControlsPanel.Height > SubControlPanelContainer.Height ) width += SystemInformation.VerticalScrollBarWidth;

			Width = width;

			SubControlsPanel.Width = LayoutManager.ControlWidth( ApplicationOptionsManager.ApplicationOptions.Layout.Value ) + 2;
			SubControlPanelContainer.Width = SubControlsPanel.Width + SystemInformation.VerticalScrollBarWidth;
			SubControlsPanel.AutoScroll = false;
		}

		/// <summary>
		/// Applies each control's saved view order to MarketControls and SelectionControls;
		/// controls with order -1 keep their place. Values are copied first because Swap changes
		/// the lists while the loop runs.
		/// </summary>
		public void SetControlList()
		{
			InfoControl[] ctrllist = new InfoControl[LayoutManager.MarketControls.Count];
			LayoutManager.MarketControls.Values.CopyTo( ctrllist, 0 );
			foreach( InfoControl control in ctrllist )if( control.DisplayOptions.MarketViewOrder != -1 )LayoutManager.MarketControls.Swap( LayoutManager.MarketControls.Keys[LayoutManager.MarketControls.IndexOfValue( control )], control.DisplayOptions.MarketViewOrder, false );

			ctrllist = new InfoControl[LayoutManager.SelectionControls.Count];
			LayoutManager.SelectionControls.Values.CopyTo( ctrllist, 0 );
			foreach( InfoControl control in ctrllist )if( control.DisplayOptions.SelectionViewOrder != -1 )LayoutManager.SelectionControls.Swap( LayoutManager.SelectionControls.Keys[LayoutManager.SelectionControls.IndexOfValue( control )], control.DisplayOptions.SelectionViewOrder, false );

			LayoutManager.InfoControlsList.ListChanged.TriggerEvent();
			Refresh();
		}

		/// <summary>
		/// Rewrites the window caption with the time only when no market is shown, the time caption
		/// is chosen, and the text has changed.
		/// </summary>
		public void SetCaptionClock()
		{
			if( LayoutManager != null && LayoutManager.Market == null && ApplicationOptionsManager.ApplicationOptions.CaptionDisplay.Value == ApplicationOptions.CaptionDisplayEnum.The_Time && Parent != null && Parent.Parent != null && Parent.Parent.Text != DefaultCaptionText() ) Parent.Parent.Text = DefaultCaptionText();
		}
		

		/// <summary>
		/// Picks the caption from CaptionDisplay. An unset forum name, or any other choice, falls
		/// through to the profile's full name. Forum names get " - " and the expiry appended only
		/// when the "Terms" entry has version 1.
		/// </summary>
		public static string DefaultCaptionText()
		{
			if (ApplicationOptionsManager.ApplicationOptions.CaptionDisplay.Value == ApplicationOptions.CaptionDisplayEnum.The_Toy) return "DalleVel " + VersionConstant.Version + " - " + BetfairAPI.TaskBase.BetfairAPITask.BetdaqFlag.Value.ToString();
		

			if( ApplicationOptionsManager.ApplicationOptions.CaptionDisplay.Value == ApplicationOptions.CaptionDisplayEnum.The_Time ) return DateTime.Now.ToShortTimeString() + "  " + DateTime.Now.ToLongDateString();

			if( ApplicationOptionsManager.ApplicationOptions.CaptionDisplay.Value == ApplicationOptions.CaptionDisplayEnum.Betfair_Username ) return SportsGlobalTask<object>.UserName;

			if( ApplicationOptionsManager.ApplicationOptions.CaptionDisplay.Value == ApplicationOptions.CaptionDisplayEnum.Forum_Name && ForumNameDisplay.Length > 0 )
            {
                string datestr = ExpiryDate.Length > 0 ? " - " + ExpiryDate : ExpiryDate;
                DB_To_XML_Converter.VersionsData tnc = ApplicationOptionsManager.versionsFile.versionsTable.FindById("Terms");
                if (tnc != null && tnc.Version == 1)
                {
                    return ForumNameDisplay + datestr;
                }
                else return ForumNameDisplay;
            }
            
			return ViewProfileTask.Instance.FullName;
		}

		/// <summary>
		/// The window caption shows the market name, or the default caption when no market is set.
		/// IsRefreshing brackets the sub-control refresh and SetWidth so the resize handler stays
		/// idle meanwhile.
		/// </summary>
		public override void Refresh()
		{
			if( Parent != null && Parent.Parent != null) if( LayoutManager.Market == null ) Parent.Parent.Text = DefaultCaptionText(); else Parent.Parent.Text = LayoutManager.Market.DisplayMarketName;

			IsRefreshing = true;
			SuspendLayout();

			SubControlsPanel.Refresh();
			SetWidth();

			ResumeLayout();
			IsRefreshing = false;
		}

		#region Selection / Bet panel management

		/// <summary>
		/// A toggle from another display manager first switches the market. In single-selection
		/// mode, a toggle on a different runner switches the selection and clears the placement
		/// panel for its category: E clears PlaceBetsControl, any other clears PlaceSPBetsControl.
		/// </summary>
		public void OnBetToggle( PlaceBetToggleEventInfo info )
		{
			if( LayoutManager.SelectionDisplayManager != info.SelectionDisplayManager )
			{
				SetMarket( info.SelectionDisplayManager );
				if( LayoutManager.SingleSelectionOnly ) OnControlSelectionNameClicked( info.Selection );
			}

			// Layout of both placement panels is suspended across the event so each lays out once
			// after all handlers have run.
			PlaceBetsControl.SuspendLayout();
			PlaceSPBetsControl.SuspendLayout();
			if( LayoutManager.SingleSelectionOnly && LayoutManager.Selection != null && info.Selection != LayoutManager.Selection )
			{
				OnControlSelectionNameClicked( info.Selection );
				if( info.BetCategoryType == BetCategoryTypeEnum.E )
				{
					PlaceBetsControl.HideAll();
				}
				else
				{
					PlaceSPBetsControl.HideAll();
				}
			}

			PlaceBetControl.OnBetToggle.TriggerEvent( info );
			PlaceBetsControl.ResumeLayout();
			PlaceSPBetsControl.ResumeLayout();
		}

		

		#endregion SelectionDisplayManager / Bet panel management

		private void SubControlsPanel_Resize( object sender, EventArgs e )
		{
			if( !IsRefreshing )
			{
				// Resizes caused by Refresh are ignored; other resizes redo the container layout
				// and recompute widths.
				SubControlPanelContainer.PerformLayout();
				SetWidth();
			}
		}

		private void OnBetsChanged( Market Market )
		{
			if( Market == this.LayoutManager.Market )
			{
				Refresh();
			}
		}
		
		/// <summary>
		/// Acts only for the market shown. If the navigator is set to appear after a close, it is
		/// unhidden and expanded, with SuppressMainInfoBarRefresh set between the two option
		/// changes. The market is then cleared, the panel refreshed and MarketChanged fired.
		/// </summary>
		private void OnCloseMarket( Market Market )
		{
			if( Market == this.LayoutManager.Market )
			{
				if( NavigatorControl.DisplayOptions.AfterMarketClose == NavigatorControl.AfterMarketCloseEnum.Show )
				{
					NavigatorControl.DisplayOptions.HideMe.Value = false;
					NavigatorControl.SuppressMainInfoBarRefresh = true;
					NavigatorControl.DisplayOptions.RolledUp.Value = false;
				}

				BalanceControl.SetNoMarket();
				this.LayoutManager.Market = null;
				Refresh();
				MarketChanged.TriggerEvent();
			}
		}
		
		
		/// <summary>
		/// Ignores null and the runner already shown. A runner from another market switches the
		/// market first; then the selection-dependent controls are refreshed and SelectionChanged
		/// fires.
		/// </summary>
		public void OnControlSelectionNameClicked( FenleVio.CoreDataTypes.Selection Selection )
		{
			if( LayoutManager.Selection != Selection && Selection != null )
			{
				if(LayoutManager.Market != Selection.Market) OnShowMarket( Selection.Market );
				this.LayoutManager.Selection = Selection;
			
				if( this.LayoutManager.Selection == null  )this.LayoutManager.Selection = this.LayoutManager.Market.FirstSelection;
				BalanceControl.SetSelection( Selection );
				this.SelectionGraphControl.Refresh();
				this.TradedAndAvailableControl.Refresh();
				this.HorseInfoControl.Refresh();

				SelectionChanged.TriggerEvent();

				if (MatchedBettingInfoControl != null) MatchedBettingInfoControl.Refresh();

            }
		}

		private void OnLadderEnter()
		{
			// Follows the hovered ladder's runner when the option is Mouse_Over_Selection;
			// otherwise only when that runner belongs to the market already shown.
			if( Ladder.CurrentLadder != null && Ladder.CurrentLadder.Selection != null && ( ApplicationOptionsManager.ApplicationOptions.MainInfoLadderSelect == ApplicationOptions.MainInfoBarMarketSwitch.Mouse_Over_Selection || Ladder.CurrentLadder.Selection.Market == Market ) ) {
                OnControlSelectionNameClicked( Ladder.CurrentLadder.Selection );
            }
		}

		private void OnShowMarket(FenleVio.CoreDataTypes.Market Market)
		{
			// Runs for a different market, or for the same market while a selection is set.
			// LayoutManager.Market is written first, so SetMarket's own check then only reacts to
			// a change of display manager.
			if(this.LayoutManager.Market != Market || LayoutManager.Selection != null)
			{
				this.LayoutManager.Market = Market;
				BalanceControl.SetMarket(Market);
				SetMarket(Market.selectionDisplayManager);
			}
		}

		private void OnRunnerRemoved( Market mkt )
		{
			// The dialog is modal and appears only when the removed-runner notification option is
			// on.
			if( (BOOL)ApplicationOptionsManager.ApplicationOptions.RemovedRunnerNotification == true ) new YesNoMessageBox( TranslationManager.Translate( "Misc Controls", "Removed Runner(s)" ) + " " + mkt.DisplayMarketName
				, TranslationManager.Translate( "Misc Controls", "One or more runners have been removed from the market." )
				, TranslationManager.Translate( "Misc Controls", "Betfair may have removed or re-priced some of your current bets." )
				, TranslationManager.Translate( "Misc Controls", "Any tools you have set on your Bets have been automatically cancelled." ) ).ShowDialog();
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
		}
	}
}
