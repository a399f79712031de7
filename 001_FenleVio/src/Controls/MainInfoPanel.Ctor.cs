/*
 * Builds the whole main info bar in a fixed order: the scrolling panel that holds the info
 * controls, every info control, every floating window, the windows' Show / Hide entries, then the
 * context menu. Each control and window is kept in a field of this class, and all the controls
 * share one LayoutManager, which later fills the context menu. Only once all of them exist does
 * the constructor subscribe to the market, bet, ladder, palette, scheme and layout events. It ends
 * by applying the current colours and control list once.
 */
using System;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;
using FenleVio.Forms.Floating_Controls;
using FenleVio.Forms.Shortcuts;
using FenleVio.Options;
using FenleVio.Sounds;
using BetfairAPI.TaskBase;
using Market = FenleVio.CoreDataTypes.Market;

namespace FenleVio.Controls
{
	public partial class MainInfoPanel
	{
		/// <summary>
		/// Builds the main info bar: the scrolling container of info panels, every panel (each adds
		/// its own "Show / Hide" entry as it is made) and every floating window, then the main menu
		/// through the layout manager, with a "Show / Hide" entry for each window.
		/// </summary>
		public MainInfoPanel()
		{
			// The static Instance refers to this panel before any child is built.
			Instance = this;
			InitializeComponent();
			DoubleBuffered = true;

			LayoutManager = new LayoutManager();
			// Must exist before the info controls below are constructed.
			showHideControlsMenu = new ShowHideControlsMenu(this);
			SubControlsPanel = new InfoControlsContainer(LayoutManager);
			// The controls panel sits at the container's origin, and the AutoScroll container
			// scrolls when the panel grows past its bounds.
			SubControlsPanel.Location = new System.Drawing.Point(0, 0);
			SubControlPanelContainer = new PanelContainer();
			SubControlPanelContainer.Dock = DockStyle.Fill;
			SubControlPanelContainer.AutoScroll = true;
			SubControlPanelContainer.Controls.Add(SubControlsPanel);
			Controls.Add(SubControlPanelContainer);
			// Brought to the front so that, among docked siblings, it is laid out last and fills
			// only the space they leave.
			SubControlPanelContainer.BringToFront();

			// The docked panels, top to bottom in their default order.
			NavigatorControl = new NavigatorControl(LayoutManager, this);
			AccountInfoControl = new AccountInfo.AccountInfoControl(LayoutManager, this);
			EventRulesControl = new MarketInformationControl(LayoutManager, this);
			MarketStauusControl = new MarketStauusControl(LayoutManager, this);
			PlaceBetsControl = new PlaceBetsControl(LayoutManager, this);
			PlaceSPBetsControl = new PlaceSPBetsControl(LayoutManager, this);
			UnmatchedBetsControl = new UnmatchedBetsControl(LayoutManager, this);
			UnmatchedSPBetsControl = new UnmatchedSPBetsControl(LayoutManager, this);
			MatchedBetsControl = new MatchedBetsControl(LayoutManager, this);
			// The profit and loss control also takes PlaceBetsControl, so that control has to be
			// built first.
			ProfitLossControl = new ProfitLossControl(LayoutManager, PlaceBetsControl, this);
			ToolsControl = new ToolsControl(LayoutManager, this);
			PendingBetsControl = new PendingBets.PendingBetsControlObjects.PendingBetsControl(LayoutManager, this);
			SelectionGraphControl = new SelectionGraphControl(LayoutManager, this);
			TradedAndAvailableControl = new TradedAndAvailableControl(LayoutManager, this);
			MarketSPControl = new MarketSPControl(LayoutManager, this);
			RemovedRunnersControl = new NonRunnersControl(LayoutManager, this);
			HorseInfoControl = new HorseInfoControl(LayoutManager, this);
			HorseRacingLiveInfoControl = new HorseRacingLiveInfoControl(LayoutManager, this);
			HorseRacingQuickResultsControl = new HorseRacingQuickResultsControl(LayoutManager, this);
			LadderSelectorControl = new LadderSelectorControl(LayoutManager, this);
			MatchedBettingInfoControl = new MatchedBettingInfoControl(LayoutManager, this);
			OcoInfoControl = new OCO.OcoInfoControl(LayoutManager, this);
			PsychoInfoControl = new psycho.PsychoInfoControl(LayoutManager, this);
			LiveInfoWindow = new LiveInfo.LiveScoresWindow(LayoutManager, this);

			// The floating windows; each starts hidden and is shown from its menu entry.
			SoundManagerForm = new SoundManagerForm();
			// Options are loaded through LoadCoreOptions from a fresh default object, then cast
			// back to the window's own options type.
			FloatingMarketOverviewForm = new FloatingMarketOverviewForm(ObjectOptions<FloatingForm.FloatingControlOptions>.LoadCoreOptions(new FloatingMarketOverviewForm.FloatingMarketOverviewOptions()) as FloatingMarketOverviewForm.FloatingMarketOverviewOptions, new Graphs.MarketOverviewControl());
			FloatingDutchingForm = new Dutching.FloatingDutchingForm(ApplicationOptionsManager.FloatingDutchingOptions, new Dutching.DutchingPanel());
			// The video window is created here only when BetdaqFlag is ProductExchange.Betfair;
			// otherwise it is not made, which is why its menu entry below is guarded.
			if (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betfair) FloatingVideoForm = new Video.FloatingVideoForm(ApplicationOptionsManager.FloatingVideoOptions);
			InRunningForm = new InRunning.InRunningForm(ApplicationOptionsManager.InRunningFormOptions);
			RaceTimeManagerForm = new RaceTimer.RaceTimeManagerForm(ApplicationOptionsManager.RaceTimeManagerFormOptions);
			FloatingHeadToHead = new HeadToHead.FloatingHeadToHead(ApplicationOptionsManager.FloatingHeadToHeadOptions);
			APISettingsForm = new APISettingsForm();
			ColourSchemeManagerForm = new ColourSchemeManagerForm();
			ShortCutForm = new ShortCutForm();
			// The grid stack, tabbed grid and tabbed ladder windows are built here but get no Show
			// / Hide entry.
			StackedGridForm = new GridStackForm(ObjectOptions<FloatingForm.FloatingControlOptions>.LoadCoreOptions(new GridStackForm.StackedGridFormOptions()) as GridStackForm.StackedGridFormOptions);
			TabbedGridForm = new TabbedGridForm(ObjectOptions<FloatingForm.FloatingControlOptions>.LoadCoreOptions(new TabbedGridForm.TabbedGridFormOptions()) as TabbedGridForm.TabbedGridFormOptions);
			TabbedLadderForm = new TabbedLadderForm(ObjectOptions<FloatingForm.FloatingControlOptions>.LoadCoreOptions(new TabbedLadderForm.TabbedLadderFormOptions()) as TabbedLadderForm.TabbedLadderFormOptions);

			// "Show / Hide" entries of the windows: checked while the window shows.
			showHideControlsMenu.DropDownItems.Add(new ToolStripSeparator());
			// Entries appear in the order they are added here, after the separator.
			AddWindowMenuItem(FloatingDutchingForm, "Multi Bet Tool");
			AddWindowMenuItem(InRunningForm, "In-Play Interface");
			AddWindowMenuItem(RaceTimeManagerForm, "Race Time Manager");
			if (FloatingVideoForm != null) AddWindowMenuItem(FloatingVideoForm, "Video");
			AddWindowMenuItem(FloatingHeadToHead, "Head To Head");
			AddWindowMenuItem(FloatingMarketOverviewForm, "Market Overview");
			AddWindowMenuItem(SoundManagerForm, "Sound Manager");
			AddWindowMenuItem(APISettingsForm, "API Settings");
			AddWindowMenuItem(ColourSchemeManagerForm, "Colour Scheme Manager");
			AddWindowMenuItem(ShortCutForm, "Keyboard Shortcuts");

			// The context menu comes last: the Show / Hide submenu first, then the layout
			// manager's entries.
			ContextMenuStrip = new ControlMenu(this);
			// Menu icons come from IconManager's shared image list.
			ContextMenuStrip.ImageList = IconManager.m_ImageList;
			ContextMenuStrip.Items.Add(showHideControlsMenu);
			LayoutManager.PopulateContextMenu(ContextMenuStrip.Items, this);

			// Handlers are attached only after every control and window has been made.
			SubControlsPanel.Resize += SubControlsPanel_Resize;
			MarketChangedx.EventHandlers += SetMarket;
			OnBetTogglex.EventHandlers += OnBetToggle;
			ShowSelection.EventHandlers += OnControlSelectionNameClicked;
			RemovedRunner.EventHandlers += OnRunnerRemoved;
			DoRefresh.EventHandlers += Refresh;
			Market.BetsChanged.EventHandlers += OnBetsChanged;
			Market.MarketClosed.EventHandlers += OnCloseMarket;
			MarketManager.GridShow.EventHandlers += OnShowMarket;
			MarketManager.LadderShow.EventHandlers += OnShowMarket;
			Ladder.currentLadder.OnChanged.EventHandlers += OnLadderEnter;
			Palette.PaletteChanged.EventHandlers += SetColors;
			ProfileSchemeManager.SchemeLoaded.EventHandlers += SetControlList;
			ApplicationOptionsManager.ApplicationOptions.Layout.OnChanged.EventHandlers += OnWidthChange;

			// Run once now for the present palette and scheme, since the handlers above run only
			// on later changes.
			SetColors();
			SetControlList();
		}

		/// <summary>
		/// A window's entry under "Show / Hide": its HideMe option, shown checked when false.
		/// </summary>
		private void AddWindowMenuItem(FloatingForm form, string text)
		{
			// The text is translated in the "Main Info Bar Menu" group.
			showHideControlsMenu.DropDownItems.Add(new EnhancedTypeBoolMenuItem(form.DisplayOptions.HideMe, TranslationManager.Translate("Main Info Bar Menu", text), null, null, true));
		}
	}
}
