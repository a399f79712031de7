/*
 * Holds the application-wide user settings, each wrapped in a BOOL or EnhancedType value with a
 * default, and inherits floating-window placement from FloatingControlOptions. After an instance
 * is loaded, Initialise fills empty menu lists, migrates the old bet-confirmation flag, subscribes
 * handlers to the training bank and profit/loss settings, and, under Matchbook, caches the saved
 * markets with negated ids. SetObject copies another instance's values into this one's existing
 * wrappers and reruns the migration. OnPLChange ties hedging to the profit/loss mode.
 */
using System;
using System.Windows.Forms;
using static FenleVio.Forms.Floating_Controls.FloatingForm;
using static FenleVio.Controls.LayoutManager;
using BetfairAPI.Betfair.Sports.Exchange;
using System.Collections.Generic;
using FenleVio.CoreDataTypes;
using System.Drawing;
using BetfairAPI.Betfair_Simulator;

namespace FenleVio.Options
{
	public class ApplicationOptions: FloatingControlOptions
	{
		public enum CaptionDisplayEnum { The_Toy, Betfair_Username, Name, The_Time, Forum_Name };
		public enum CancelBetsOnMarketHedgeEnum { Just_Hedge, Cancel_Bets_Then_Hedge }
		public enum ProfitLossDisplayEnum { Including_Commission, Excluding_Commission	}
		public enum WarnOnMarketCloseEnum { Neither, Unmatched_Bets, Open_Position, Both }
		public enum NationalityEnum { International, Spanish, Italian, Romanian, Sweden, NewZealand, Brasil }
		
		
		public BOOL				ShowLTPFlash						= new BOOL(true);
		public BOOL				ShowPriceChangeFlash				= new BOOL(true);
		public BOOL				ShowSilks							= new BOOL(true);
		public BOOL				ShowStallDraw						= new BOOL(true);
		public BOOL				ShowSaddleColth						= new BOOL(true);
		public BOOL				ConfirmShutdown						= new BOOL(true);
		/// <summary>
		/// Legacy two-state confirmation flag; in this file it only feeds the 1.0 migration in
		/// UpgradeConfirmBets and is copied in SetObject.
		/// </summary>
		public BOOL				ConfirmBets							= new BOOL(true);
		public EnhancedType<BetLayoutTypeEnum>	Layout				= new EnhancedType<BetLayoutTypeEnum>(BetLayoutTypeEnum.Slim);
		public BOOL				ShowAccountBalance					= new BOOL(true);
		public BOOL				ShowHelpOnStartup					= new BOOL(true);
		public EnhancedType<int>GridPrices							= new EnhancedType<int>(3);
		
		public BOOL				ShowNavigatorLines					= new BOOL(true);
		public BOOL				ShowVirtualBets						= new BOOL(true);
		public enum VirtualBetsEnum { Off, Top_3, Full };
		public EnhancedType<VirtualBetsEnum>ShowVirtualBets1						= new EnhancedType<VirtualBetsEnum>(ApplicationOptions.VirtualBetsEnum.Full);
		public BOOL				RemovedRunnerNotification			= new BOOL(true);
		
		public BOOL				TrainingMode						= new BOOL(false);
		public enum OperationModeEnum { Betfair_Live, Betfair_Training_Mode, Betdaq_COM, Betdaq_UK, Matchbook }
		public EnhancedType<OperationModeEnum>OperationMode			= new EnhancedType<OperationModeEnum>(OperationModeEnum.Betfair_Live);

		/// <summary>
		/// Defaults to off; OnPLChange can force it off, but no code here turns it on.
		/// </summary>
		public BOOL				TradeSharkHedging					= new BOOL(false);
		public EnhancedType<HedgeTypeEnum> HedgeType				= new EnhancedType<HedgeTypeEnum>( HedgeTypeEnum.Quick );
		public enum HedgeTypeEnum { Quick, LTP	}

		public EnhancedType<MarketManager.OpenMarketViewEnum> DefaultMarketOpen			= new EnhancedType<MarketManager.OpenMarketViewEnum>(MarketManager.OpenMarketViewEnum.Grid);
		public EnhancedType<MarketManager.OpenMarketViewEnum> DefaultCouponMarketOpen	= new EnhancedType<MarketManager.OpenMarketViewEnum>(MarketManager.OpenMarketViewEnum.Grid);

		public EnhancedType<CaptionDisplayEnum> CaptionDisplay		= new EnhancedType<CaptionDisplayEnum>(CaptionDisplayEnum.The_Toy);
				
		public Point			HelpScreenLocation					= new Point(300,0);
		public Size				HelpScreenSize						= new Size(740,720);

		/// <summary>
		/// These counters start at zero and are neither read nor copied in this file.
		/// </summary>
		public int				DB_Version;
		public int				Bulk_Version;
		public int				Icon_Version;
		public int				Translation_Version;

		public enum OnRunnersRemovedEnum { Close_and_Open_Market, Retain_Blank_Runners }
		public EnhancedType<OnRunnersRemovedEnum> OnRunnersRemoved	= new EnhancedType<OnRunnersRemovedEnum>(OnRunnersRemovedEnum.Retain_Blank_Runners);
		
		public EnhancedType<StandardPallettesEnum> CurrentPalette	= new EnhancedType<StandardPallettesEnum>(StandardPallettesEnum.Blue);
		
		
		public EnhancedType<CancelBetsOnMarketHedgeEnum>	CancelBetsOnMarketHedge		= new EnhancedType<CancelBetsOnMarketHedgeEnum>(CancelBetsOnMarketHedgeEnum.Cancel_Bets_Then_Hedge);
		public EnhancedType<CancelBetsOnMarketHedgeEnum>	CancelBetsOnSelectionHedge	= new EnhancedType<CancelBetsOnMarketHedgeEnum>(CancelBetsOnMarketHedgeEnum.Cancel_Bets_Then_Hedge);
		
		public EnhancedType<int>	GraphAutoRefresh						= new EnhancedType<int>(30);
		public enum OnSelectionChangeEnum { Use_Selection_Staking, Keep_Current_Staking }
		public EnhancedType<OnSelectionChangeEnum>	OnSelectionChange		= new EnhancedType<OnSelectionChangeEnum>(OnSelectionChangeEnum.Keep_Current_Staking);
		public EnhancedType<ProfitLossDisplayEnum>	ProfitAndLossDisplayType= new EnhancedType<ProfitLossDisplayEnum>(ProfitLossDisplayEnum.Excluding_Commission);

		public EnhancedType<WarnOnMarketCloseEnum> WarnOnMarketClose	= new EnhancedType<WarnOnMarketCloseEnum>(WarnOnMarketCloseEnum.Neither);
		/// <summary>
		/// Starting balance that SetTrainingModeBank hands to BetfairSimulator whenever this
		/// value's OnChanged fires, once Initialise has subscribed.
		/// </summary>
		public EnhancedType<int>	TrainingModeBank						= new EnhancedType<int>(10000);

		public enum NextRacesInclusionEnum { All_Races, Future_Races_Only }
		public EnhancedType<NextRacesInclusionEnum>	NextRacesInclusion		= new EnhancedType<NextRacesInclusionEnum>(NextRacesInclusionEnum.Future_Races_Only);
		


		public enum ConfirmBetsEnum { Off, Safety, On }
		/// <summary>
		/// Three-state setting that takes over from ConfirmBets; for settings saved as version 1.0
		/// it is derived from the BOOL in UpgradeConfirmBets.
		/// </summary>
		public EnhancedType<ConfirmBetsEnum>	Confirm_Bets			= new EnhancedType<ConfirmBetsEnum>(ConfirmBetsEnum.On);
		/// <summary>
		/// Settings-format version; new instances start at 1.2, so only values loaded as 1.0 are
		/// migrated.
		/// </summary>
		public string Version									= "1.2";
		public string Language									= "EN";
		/// <summary>
		/// Left empty here; Initialise fills both lists with defaults only when they are still
		/// empty, so saved lists survive.
		/// </summary>
		public List<int> BankPercentageMenuItems						= new List<int>();
		public List<int> TrainingModeBankList							= new List<int>();

		public List<UserMarket>	RecentMarkets	= new List<UserMarket>();
		public List<UserMarket> MyMarkets		= new List<UserMarket>();

		public EnhancedType<MainInfoBarMarketSwitch> MainInfoLadderSelect		= new EnhancedType<MainInfoBarMarketSwitch>(FenleVio.Options.ApplicationOptions.MainInfoBarMarketSwitch.Mouse_Over_Selection);
		public EnhancedType<MainInfoBarMarketSwitch> MainInfoGridSelect			= new EnhancedType<MainInfoBarMarketSwitch>(FenleVio.Options.ApplicationOptions.MainInfoBarMarketSwitch.Mouse_Over_Selection);
		
		public BOOL				TsAndCs							= new BOOL(false);

		public enum GridOperationModeEnum { Single, Tabbed, Floating, Stacked }
		public EnhancedType<GridOperationModeEnum>	GridOperationMode = new EnhancedType<GridOperationModeEnum>( GridOperationModeEnum.Floating );

		public RaceTimerOptions RaceTimerOptions				= new RaceTimerOptions();
		
		public EnhancedType<NationalityEnum> Nationality		= new EnhancedType<NationalityEnum>(NationalityEnum.International);
		
		public enum MainInfoBarMarketSwitch { Mouse_Over_Selection, Window_Header_Click }
		
		/// <summary>
		/// Unwrapped fields, copied by plain assignment in SetObject.
		/// </summary>
		public BetPersistenceTypeEnum DefaultPersistenceSP;
		public BetPersistenceTypeEnum DefaultPersistenceIP;
		public BetPersistenceTypeEnum DefaultPersistenceSPandIP;

		public EnhancedType<int> GraphHistory					= new EnhancedType<int>(15);

		public ApplicationOptions()
		{
			// The inherited floating location defaults to the origin, (0,0).
			FloatingLocation = new Point(0,0);
		}

		public void SetTrainingModeBank()
		{
			// Pushes the training bank into the simulator, then requests account funds for the UK
			// exchange type.
			BetfairSimulator.SetAccountBalance(TrainingModeBank.Value);
			BetfairAPIImplementations.AccountFunds.GetAccountFunds(BetfairAPI.BettingExchangeType.UK);
		}

		public void UpgradeConfirmBets()
		{
			// The migration runs only from 1.0 and leaves Version at 1.1; any other version,
			// including the default 1.2, is untouched. Example: a 1.0 file with ConfirmBets false
			// gets Confirm_Bets set to Safety, never Off.
			if (Version == "1.0")
			{
				
				Confirm_Bets.Value =  ConfirmBets ?	ConfirmBetsEnum.On:ConfirmBetsEnum.Safety;
				Version = "1.1";
			}
		}

		public void Initialise()
		{
			if (BankPercentageMenuItems.Count == 0)
			{
				// Added in ascending order and then reversed, so the menu reads 100, 99, 75 and so
				// on down to 2.
				BankPercentageMenuItems.AddRange( new int[] { 2, 5, 10, 15, 20, 25, 33, 50, 66, 75, 99, 100 } );
				BankPercentageMenuItems.Reverse();
			}

			if (TrainingModeBankList.Count == 0)
				TrainingModeBankList.AddRange( new int[] { 10, 25, 50, 100, 200, 300, 400, 500, 1000, 1500, 2000, 5000, 10000, 25000, 50000, 100000 } );
			
			UpgradeConfirmBets();

			// Only later changes to TrainingModeBank push a new bank into the simulator; the
			// current value is not pushed here.
			TrainingModeBank.OnChanged.EventHandlers += new VoidEvent.VoidDelegate(SetTrainingModeBank);
			if (BetfairAPI.TaskBase.BetfairAPITask.BetdaqFlag.Value == BetfairAPI.TaskBase.BetfairAPITask.ProductExchange.Matchbook)
			{
				//The stored ids carry the opposite sign, so they are negated when cached.
				SetMatchbokUserMarketChache( RecentMarkets );
				// Runs after RecentMarkets; a market already cached from that list is skipped here
				// because the cache is keyed by MarketId.
				SetMatchbokUserMarketChache( MyMarkets );
			}
			try
			{
				// Null entries are dropped only from MyMarkets, and only after caching, which
				// skips nulls on its own; any exception from the removal is swallowed.
				MyMarkets.RemoveAll(p => p == null);
			}
			catch(Exception)
			{

			}
			ProfitAndLossDisplayType.OnChanged.EventHandlers += new VoidEvent.VoidDelegate(this.OnPLChange);
			// Called once directly so the rule applies to the loaded value, not only to later
			// changes.
			OnPLChange();
		}

		private void SetMatchbokUserMarketChache(  List<UserMarket> UserMarkets)
		{
			// A market whose MarketId is already cached is skipped, so repeated markets keep the
			// first entry's data. Example: EventId 123 is stored as -123.
			foreach (UserMarket um in UserMarkets)
			{
				//Add to the Matchbook cache of Market Data, with the event ids negated.
				if (um != null && ! MatchbookAPI.UserCahce.UserMarketCache.ContainsKey(um.MarketId))
					MatchbookAPI.UserCahce.UserMarketCache.Add(um.MarketId, new MatchbookAPI.UserCahce.UserMarketCacheData(-um.EventTypeId, -um.EventId, um.EventHierarchy, um.MenuPath, um.SportID));
			}
		}


		/// <summary>
		/// Overrides the base factory so it yields an ApplicationOptions that carries the field
		/// defaults above.
		/// </summary>
		protected override FloatingControlOptions NewObjectOptions() { return (FloatingControlOptions)new ApplicationOptions(); }

		protected override void SetObject(object obj)
		{
			// obj must be an ApplicationOptions; otherwise the as-cast gives null and the first
			// field read through ao throws.
			ApplicationOptions ao = obj as ApplicationOptions;

			base.SetObject(obj);
			// Values go into this instance's existing wrappers rather than replacing them, so
			// handlers that Initialise attached to their OnChanged events stay attached.
			// OperationMode, TrainingMode, TrainingModeBank, Nationality, Language, the version
			// counters and both market lists are not copied.
			this.ShowLTPFlash.Value						= ao.ShowLTPFlash.Value;
			this.ShowPriceChangeFlash.Value				= ao.ShowPriceChangeFlash.Value;
			this.ShowSilks.Value						= ao.ShowSilks.Value;
			this.ShowStallDraw.Value					= ao.ShowStallDraw.Value;
			this.ShowSaddleColth.Value					= ao.ShowSaddleColth.Value;
			this.ConfirmShutdown.Value					= ao.ConfirmShutdown.Value;
			this.ConfirmBets.Value						= ao.ConfirmBets.Value;
			Layout.Value								= ao.Layout.Value;
			this.ShowAccountBalance.Value				= ao.ShowAccountBalance.Value;
			this.ShowHelpOnStartup.Value				= ao.ShowHelpOnStartup.Value;
			GridPrices.Value							= ao.GridPrices.Value;
			
			this.ShowNavigatorLines.Value				= ao.ShowNavigatorLines.Value;
			this.ShowVirtualBets.Value					= ao.ShowVirtualBets.Value;
			ShowVirtualBets1.Value						= ao.ShowVirtualBets1.Value;
			this.RemovedRunnerNotification.Value		= ao.RemovedRunnerNotification.Value;

			this.TradeSharkHedging.Value				= ao.TradeSharkHedging.Value;
			HedgeType.Value								= ao.HedgeType.Value;
			DefaultMarketOpen.Value						= ao.DefaultMarketOpen.Value;
			DefaultCouponMarketOpen.Value				= ao.DefaultCouponMarketOpen.Value;
			CaptionDisplay.Value						= ao.CaptionDisplay.Value;

			this.DefaultPersistenceSP					= ao.DefaultPersistenceSP;
			this.DefaultPersistenceIP					= ao.DefaultPersistenceIP;
			this.DefaultPersistenceSPandIP				= ao.DefaultPersistenceSPandIP;

			this.OnRunnersRemoved.Value					= ao.OnRunnersRemoved.Value;

			CurrentPalette.Value						= ao.CurrentPalette.Value;

			
			CancelBetsOnMarketHedge.Value				= ao.CancelBetsOnMarketHedge.Value;
			CancelBetsOnSelectionHedge.Value			= ao.CancelBetsOnSelectionHedge.Value;

			GraphAutoRefresh.Value						= ao.GraphAutoRefresh.Value;
			OnSelectionChange.Value						= ao.OnSelectionChange.Value;
			ProfitAndLossDisplayType.Value				= ao.ProfitAndLossDisplayType.Value;

			WarnOnMarketClose.Value						= ao.WarnOnMarketClose.Value;

			NextRacesInclusion.Value					= ao.NextRacesInclusion.Value;
			
			Confirm_Bets.Value							= ao.Confirm_Bets.Value;

			// Version is copied after Confirm_Bets, so for a 1.0 source the migration overwrites
			// the copied Confirm_Bets using the copied ConfirmBets.
			Version										= ao.Version;
			UpgradeConfirmBets();


			HelpScreenLocation							= ao.HelpScreenLocation;
			HelpScreenSize								= ao.HelpScreenSize;

			// Cleared unconditionally, so an empty source list leaves this list empty too.
			BankPercentageMenuItems.Clear();
			BankPercentageMenuItems.AddRange( ao.BankPercentageMenuItems );
			
			// Cleared only when the source has entries: an empty source keeps this list as it is,
			// and a non-empty one replaces it.
			if (ao.TrainingModeBankList.Count > 0)
				TrainingModeBankList.Clear();
			
			TrainingModeBankList.AddRange( ao.TrainingModeBankList );

			MainInfoLadderSelect.Value					= ao.MainInfoLadderSelect.Value;
			MainInfoGridSelect.Value					= ao.MainInfoGridSelect.Value;


			GridOperationMode.Value						= ao.GridOperationMode.Value;


				// The nested race timer settings are copied through their own SetObject.
				RaceTimerOptions.SetObject( ao.RaceTimerOptions );
			GraphHistory.Value							= ao.GraphHistory.Value;
		}
		
		private void OnPLChange()
		{
			// Both conditions must hold: with Matchbook and commission excluded, hedging is forced
			// off. In every other case the flag is left as it is, and switching back never turns
			// it on again.
			if ((BetfairAPI.TaskBase.BetfairAPITask.BetdaqFlag.Value == BetfairAPI.TaskBase.BetfairAPITask.ProductExchange.Matchbook) &&
				(ProfitAndLossDisplayType.Value == ProfitLossDisplayEnum.Excluding_Commission))
			{
				TradeSharkHedging.Value = false;
			}
		}
	}
}
