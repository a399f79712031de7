/*
 * Holds the application's option groups as static read-only fields. Most are built by passing a
 * fresh instance to that type's LoadCoreOptions; a few are data files read from the settings
 * directory with Load or LoadFromDat. Field initialisers run in the order written, and the static
 * constructor runs after all of them, so it can use every field. It then finishes setting up the
 * groups and wires change handlers. It subscribes each group's profile save and load handlers,
 * refills missing or short stake-button lists with defaults, and reads two URLs from the bulk
 * file. Save writes the option groups back in one pass.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using FenleVio;
using FenleVio.Forms.Shortcuts;
using FenleVio.Controls;
using FenleVio.Controls.Video;
using FenleVio.Controls.InRunning;
using FenleVio.Controls.OCO;
using FenleVio.Controls.RaceTimer;
using FenleVio.Controls.psycho;
using FenleVio.Controls.Dutching;
using FenleVio.Controls.HeadToHead;
using DB_To_XML_Converter;
using BetfairAPI.Betdaq.Proxy.Tasks;
using FloatingDutchingOptions = FenleVio.Controls.Dutching.FloatingDutchingForm.FloatingDutchingOptions;
using FloatingVideoOptions = FenleVio.Controls.Video.FloatingVideoForm.FloatingVideoOptions;
using FloatingHeadToHeadOptions = FenleVio.Controls.HeadToHead.FloatingHeadToHead.FloatingHeadToHeadOptions;
using InRunningFormOptions = FenleVio.Controls.InRunning.InRunningForm.InRunningFormOptions;
using RaceTimeManagerFormOptions = FenleVio.Controls.RaceTimer.RaceTimeManagerForm.RaceTimeManagerFormOptions;

namespace FenleVio.Options
{
	/// <summary>
	/// Only static members, so the type acts as a global settings store. The first access to any
	/// member runs every field initialiser and then the static constructor, once per application
	/// domain.
	/// </summary>
	public class ApplicationOptionsManager
	{
		#region Bet Window Management
		/// <summary>
		/// Each field takes the object returned by LoadCoreOptions, which is given a new default
		/// instance to fill. Whatever LoadCoreOptions returns is what the rest of the program
		/// shares.
		/// </summary>
		public static readonly WeightOfMoneyOptions WeightOfMoneyOptions = WeightOfMoneyOptions.LoadCoreOptions(new WeightOfMoneyOptions());
		public static readonly BetSubmissionOptions BetSubmissionOptions = BetSubmissionOptions.LoadCoreOptions(new BetSubmissionOptions());
		public static readonly SelectionSortOptions SelectionSortOptions = SelectionSortOptions.LoadCoreOptions(new SelectionSortOptions());
		#endregion Bet Window Management

		#region General Options
		/// <summary>
		/// The cast is needed because LoadCoreOptions returns a broader type for this group, as it
		/// does for the other cast fields below. If the runtime type did not match, the
		/// InvalidCastException would fail type initialisation. Every later access to this class
		/// would then throw TypeInitializationException.
		/// </summary>
		public static readonly ApplicationOptions ApplicationOptions = (ApplicationOptions)ApplicationOptions.LoadCoreOptions(new ApplicationOptions());
		public static readonly APICallOptions APICallOptions = APICallOptions.LoadCoreOptions(new APICallOptions());
		public static readonly DefaultStakingOptions DefaultStakingOptions = DefaultStakingOptions.LoadCoreOptions(new DefaultStakingOptions());
		public static readonly BetToolsOptions BetToolsOptions = BetToolsOptions.LoadCoreOptions(new BetToolsOptions());
		public static readonly BetToolsDropListOptions BetToolsDropListOptions = BetToolsDropListOptions.LoadCoreOptions(new BetToolsDropListOptions());
		
		public static readonly CouponDrawOptions CouponDrawOptions = CouponDrawOptions.LoadCoreOptions(new CouponDrawOptions());
		public static readonly DefaultStakes DefaultStakes = DefaultStakes.LoadCoreOptions(new DefaultStakes());
		public static readonly FloatingCouponControlOptions FloatingCouponControlOptions = (FloatingCouponControlOptions)FloatingCouponControlOptions.LoadCoreOptions(new FloatingCouponControlOptions());
		
		public static readonly FloatingChartFormOptions FloatingChartFormOptions = FloatingChartFormOptions.LoadCoreOptions(new FloatingChartFormOptions());
		public static readonly LadderOptions LadderOptions = LadderOptions.LoadCoreOptions(new LadderOptions());
		public static readonly GraphOptions GraphOptions = GraphOptions.LoadCoreOptions(new GraphOptions());
		public static readonly ChartsDropListOptions ChartsDropListOptions = ChartsDropListOptions.LoadCoreOptions(new ChartsDropListOptions());

		public static readonly FloatingDutchingOptions FloatingDutchingOptions = (FloatingDutchingOptions)FloatingDutchingOptions.LoadCoreOptions(new FloatingDutchingOptions());
		public static readonly FloatingVideoOptions FloatingVideoOptions = (FloatingVideoOptions)FloatingVideoOptions.LoadCoreOptions(new FloatingVideoOptions());
		public static readonly FloatingHeadToHeadOptions FloatingHeadToHeadOptions = (FloatingHeadToHeadOptions)FloatingHeadToHeadOptions.LoadCoreOptions(new FloatingHeadToHeadOptions());
		
		/// <summary>
		/// The file name is joined to frmMain.SettingsDir by plain concatenation, so SettingsDir
		/// must already end with a path separator. For example, "C:\\cfg\\" gives
		/// "C:\\cfg\\xl.dat", but "C:\\cfg" would give "C:\\cfgxl.dat".
		/// </summary>
		public static readonly TranslationFile TranslationFile = TranslationFile.LoadFromDat(new TranslationFile(), frmMain.SettingsDir + "xl.dat");
		public static readonly BulkFile BulkFile = BulkFile.Load(new BulkFile(), frmMain.SettingsDir + "Bulk.xml");
		public static readonly IconFile IconFile = IconFile.Load(new IconFile(), frmMain.SettingsDir + "Icon.xml");
		public static readonly VersionsFile versionsFile = VersionsFile.Load(new VersionsFile(), frmMain.SettingsDir + "Versions.xml");
		public static readonly ShortCutWindowOptions ShortCutWindowOptions = ShortCutWindowOptions.LoadCoreOptions(new ShortCutWindowOptions());
		public static readonly InRunningFormOptions InRunningFormOptions = (InRunningFormOptions)InRunningFormOptions.LoadCoreOptions(new InRunningFormOptions());
		public static readonly RaceTimeManagerFormOptions RaceTimeManagerFormOptions = (RaceTimeManagerFormOptions)RaceTimeManagerFormOptions.LoadCoreOptions(new RaceTimeManagerFormOptions());
		public static readonly OcoInfoControlOptions OcoInfoControlOptions = OcoInfoControlOptions.LoadCoreOptions(new OcoInfoControlOptions());
		public static readonly PsychoRandomOptions PsychoRandomOptions = PsychoRandomOptions.LoadCoreOptions(new PsychoRandomOptions());
		public static readonly AllBetsControlControlOptions AllBetsControlControlOptions = (AllBetsControlControlOptions)AllBetsControlControlOptions.LoadCoreOptions(new AllBetsControlControlOptions());
		/// <summary>
		/// Unlike the groups above, CouponOptions is built by its own parameterless Load rather
		/// than from a passed-in instance.
		/// </summary>
		public static readonly CouponOptions CouponOptions = CouponOptions.Load();

		/// <summary>
		/// Starts empty. The static constructor fills it through ResetColumnOrdering, after
		/// LadderOptions has been loaded by the initialiser above.
		/// </summary>
		public static readonly LadderColumnOrderingManager ColumnOrdering = new LadderColumnOrderingManager();

		/// <summary>
		/// Rebuilds the ladder column map from scratch. It clears it and then adds each of the nine
		/// column option objects under its current ColumnOrder value. Call it again after any
		/// ColumnOrder changes, so the map is not left keyed by the old positions.
		/// </summary>
		public static void ResetColumnOrdering()
		{
			ColumnOrdering.Clear();
			ColumnOrdering.Add(LadderOptions.BackBetColumnOptions.ColumnOrder.Value, LadderOptions.BackBetColumnOptions);
			ColumnOrdering.Add(LadderOptions.BackStakeColumnOptions.ColumnOrder.Value, LadderOptions.BackStakeColumnOptions);
			ColumnOrdering.Add(LadderOptions.ChartColumnOptions.ColumnOrder.Value, LadderOptions.ChartColumnOptions);
			ColumnOrdering.Add(LadderOptions.LayBetColumnOptions.ColumnOrder.Value, LadderOptions.LayBetColumnOptions);
			ColumnOrdering.Add(LadderOptions.LayStakeColumnOptions.ColumnOrder.Value, LadderOptions.LayStakeColumnOptions);
			ColumnOrdering.Add(LadderOptions.PLColumnOptions.ColumnOrder.Value, LadderOptions.PLColumnOptions);
			ColumnOrdering.Add(LadderOptions.PIQColumnOptions.ColumnOrder.Value, LadderOptions.PIQColumnOptions);
			ColumnOrdering.Add(LadderOptions.PriceColumnOptions.ColumnOrder.Value, LadderOptions.PriceColumnOptions);
			ColumnOrdering.Add(LadderOptions.TradedColumnOptions.ColumnOrder.Value, LadderOptions.TradedColumnOptions);
		}

		/// <summary>
		/// Every field above is already initialised when this runs, so the order of the steps here
		/// only matters between the steps themselves.
		/// </summary>
		static ApplicationOptionsManager()
		{
			BetToolsOptions.Initialise();
			BetToolsDropListOptions.Initialise();
			ApplicationOptions.Initialise();
			CouponDrawOptions.Initialise();
			GraphOptions.Initialise();
			ChartsDropListOptions.Initialise();
			// Sets HideMe to true on every start, whatever value was loaded from storage.
			FloatingVideoOptions.HideMe.Value = true;
			APICallOptions.SetMinExchangeTimes();
			OcoInfoControlOptions.Initialise();
			APICallOptions.SetHandlers();

			// Subscribing first and then calling OnLadderPriceDisplayChanged once applies the
			// loaded PriceDisplay value straight away. Without that call, it would only take
			// effect after the user's next change.
			LadderOptions.StandardLayout.OnChanged.EventHandlers += LadderOptions.OnStandardLayoutChanged;
			LadderOptions.PriceDisplay.OnChanged.EventHandlers += APICallOptions.OnLadderPriceDisplayChanged;
			APICallOptions.OnLadderPriceDisplayChanged();

			// Must follow the LadderOptions setup above, because it reads each column's
			// ColumnOrder value as loaded.
			ResetColumnOrdering();

			// A stored position with either coordinate below -5000 is moved to the origin. For
			// example, (-32000, 120) fails the X test and becomes (0, 0), while (-4000, -4000) is
			// kept.
			if (ApplicationOptions.HelpScreenLocation.X < -5000 || ApplicationOptions.HelpScreenLocation.Y < -5000)
			{
				ApplicationOptions.HelpScreenLocation = new Point(0, 0);
			}
			// Each group adds a paired save and load handler to the ProfileSchemeManager events,
			// so that a settings scheme covers it. ChartsDropListOptions,
			// RaceTimeManagerFormOptions and CouponOptions are not subscribed here, so they do not
			// take part through these events. A new option group needs both lines added to join
			// in.
			ProfileSchemeManager.SaveSettingsScheme.EventHandlers += WeightOfMoneyOptions.SaveCustomProfile;
			ProfileSchemeManager.LoadSettingsScheme.EventHandlers += WeightOfMoneyOptions.LoadCustomProfile;
			ProfileSchemeManager.SaveSettingsScheme.EventHandlers += BetSubmissionOptions.SaveCustomProfile;
			ProfileSchemeManager.LoadSettingsScheme.EventHandlers += BetSubmissionOptions.LoadCustomProfile;
			ProfileSchemeManager.SaveSettingsScheme.EventHandlers += SelectionSortOptions.SaveCustomProfile;
			ProfileSchemeManager.LoadSettingsScheme.EventHandlers += SelectionSortOptions.LoadCustomProfile;

			ProfileSchemeManager.SaveSettingsScheme.EventHandlers += ApplicationOptions.SaveCustomProfile;
			ProfileSchemeManager.LoadSettingsScheme.EventHandlers += ApplicationOptions.LoadCustomProfile;
			ProfileSchemeManager.SaveSettingsScheme.EventHandlers += APICallOptions.SaveCustomProfile;
			ProfileSchemeManager.LoadSettingsScheme.EventHandlers += APICallOptions.LoadCustomProfile;
			ProfileSchemeManager.SaveSettingsScheme.EventHandlers += LadderOptions.SaveCustomProfile;
			ProfileSchemeManager.LoadSettingsScheme.EventHandlers += LadderOptions.LoadCustomProfile;
			ProfileSchemeManager.SaveSettingsScheme.EventHandlers += DefaultStakingOptions.SaveCustomProfile;
			ProfileSchemeManager.LoadSettingsScheme.EventHandlers += DefaultStakingOptions.LoadCustomProfile;
			ProfileSchemeManager.SaveSettingsScheme.EventHandlers += BetToolsOptions.SaveCustomProfile;
			ProfileSchemeManager.LoadSettingsScheme.EventHandlers += BetToolsOptions.LoadCustomProfile;
			ProfileSchemeManager.SaveSettingsScheme.EventHandlers += BetToolsDropListOptions.SaveCustomProfile;
			ProfileSchemeManager.LoadSettingsScheme.EventHandlers += BetToolsDropListOptions.LoadCustomProfile;
			ProfileSchemeManager.SaveSettingsScheme.EventHandlers += CouponDrawOptions.SaveCustomProfile;
			ProfileSchemeManager.LoadSettingsScheme.EventHandlers += CouponDrawOptions.LoadCustomProfile;
			ProfileSchemeManager.SaveSettingsScheme.EventHandlers += DefaultStakes.SaveCustomProfile;
			ProfileSchemeManager.LoadSettingsScheme.EventHandlers += DefaultStakes.LoadCustomProfile;
			ProfileSchemeManager.SaveSettingsScheme.EventHandlers += FloatingCouponControlOptions.SaveCustomProfile;
			ProfileSchemeManager.LoadSettingsScheme.EventHandlers += FloatingCouponControlOptions.LoadCustomProfile;
			ProfileSchemeManager.SaveSettingsScheme.EventHandlers += FloatingChartFormOptions.SaveCustomProfile;
			ProfileSchemeManager.LoadSettingsScheme.EventHandlers += FloatingChartFormOptions.LoadCustomProfile;
			ProfileSchemeManager.SaveSettingsScheme.EventHandlers += GraphOptions.SaveCustomProfile;
			ProfileSchemeManager.LoadSettingsScheme.EventHandlers += GraphOptions.LoadCustomProfile;
			ProfileSchemeManager.SaveSettingsScheme.EventHandlers += ShortCutWindowOptions.SaveCustomProfile;
			ProfileSchemeManager.LoadSettingsScheme.EventHandlers += ShortCutWindowOptions.LoadCustomProfile;
			ProfileSchemeManager.SaveSettingsScheme.EventHandlers += FloatingDutchingOptions.SaveCustomProfile;
			ProfileSchemeManager.LoadSettingsScheme.EventHandlers += FloatingDutchingOptions.LoadCustomProfile;
			ProfileSchemeManager.SaveSettingsScheme.EventHandlers += FloatingHeadToHeadOptions.SaveCustomProfile;
			ProfileSchemeManager.LoadSettingsScheme.EventHandlers += FloatingHeadToHeadOptions.LoadCustomProfile;
			ProfileSchemeManager.SaveSettingsScheme.EventHandlers += FloatingVideoOptions.SaveCustomProfile;
			ProfileSchemeManager.LoadSettingsScheme.EventHandlers += FloatingVideoOptions.LoadCustomProfile;
			ProfileSchemeManager.SaveSettingsScheme.EventHandlers += InRunningFormOptions.SaveCustomProfile;
			ProfileSchemeManager.LoadSettingsScheme.EventHandlers += InRunningFormOptions.LoadCustomProfile;
			ProfileSchemeManager.SaveSettingsScheme.EventHandlers += OcoInfoControlOptions.SaveCustomProfile;
			ProfileSchemeManager.LoadSettingsScheme.EventHandlers += OcoInfoControlOptions.LoadCustomProfile;
			ProfileSchemeManager.SaveSettingsScheme.EventHandlers += PsychoRandomOptions.SaveCustomProfile;
			ProfileSchemeManager.LoadSettingsScheme.EventHandlers += PsychoRandomOptions.LoadCustomProfile;
			ProfileSchemeManager.SaveSettingsScheme.EventHandlers += AllBetsControlControlOptions.SaveCustomProfile;
			ProfileSchemeManager.LoadSettingsScheme.EventHandlers += AllBetsControlControlOptions.LoadCustomProfile;

			// The counts are never negative, so the sum is zero only when all four lists are
			// empty. Defaults are seeded only in that case. If any one list has an entry, for
			// example Stakes holding a single 7.0, no list is seeded, and the other three stay
			// empty.
			if (
				DefaultStakes.Stakes.Count +
				DefaultStakes.Liabilities.Count +
				DefaultStakes.TickProfits.Count +
				DefaultStakes.BookProfits.Count == 0
				)
			{
				DefaultStakes.BookProfits.Add(0.5);
				DefaultStakes.BookProfits.Add(1.0);
				DefaultStakes.BookProfits.Add(1.5);
				DefaultStakes.TickProfits.Add(1.0);
				DefaultStakes.TickProfits.Add(2.0);
				DefaultStakes.TickProfits.Add(3.0);
				DefaultStakes.Stakes.Add(2.0);
				DefaultStakes.Stakes.Add(5.0);
				DefaultStakes.Stakes.Add(10.0);
				DefaultStakes.Stakes.Add(20.0);
				DefaultStakes.Stakes.Add(50.0);
				DefaultStakes.Stakes.Add(100.0);
				DefaultStakes.Stakes.Add(200.0);
				DefaultStakes.Liabilities.Add(100.0);
				DefaultStakes.Liabilities.Add(200.0);
				DefaultStakes.Liabilities.Add(300.0);
				DefaultStakes.Liabilities.Add(400.0);
			}

			// Any list with fewer than 20 entries, even 19 customised ones, is cleared and
			// replaced by the defaults. Lists of 20 or more are kept as they are. The values are
			// written ascending and then reversed, so the button order runs from 1000.0 first down
			// to 10.0 last.
			if (DefaultStakes.StakesButton.Count < 20)
			{
				DefaultStakes.StakesButton.Clear();
				DefaultStakes.StakesButton.AddRange(new double[] { 10.0, 20.0, 25.0, 50.0, 75.0, 100.0, 125.0, 150.0, 175.0, 200.0, 250.0, 300.0, 350.0, 400.0, 450.0, 500.0, 600.0, 750.0, 800.0, 1000.0  });
				DefaultStakes.StakesButton.Reverse();
			}

			// Same rule as the stake buttons. After Reverse, the liability buttons run from 1000.0
			// first down to 50.0 last.
			if (DefaultStakes.LiabilitiesButton.Count < 20)
			{
				DefaultStakes.LiabilitiesButton.Clear();
				DefaultStakes.LiabilitiesButton.AddRange(new double[] { 50.0, 100.0, 150.0, 200.0, 250.0, 300.0, 350.0, 400.0, 450.0, 500.0, 550.0, 600.0, 650.0, 700.0, 750.0, 800.0, 850.0, 900.0, 950.0, 1000.0});
				DefaultStakes.LiabilitiesButton.Reverse();
			}

			// Same rule. After Reverse, the tick-profit buttons run from 10 first down to 0.5
			// last.
			if (DefaultStakes.TickProfitsButton.Count < 20)
			{
				DefaultStakes.TickProfitsButton.Clear();
				DefaultStakes.TickProfitsButton.AddRange(new double[] { 0.5, 1, 1.5, 2, 2.5, 3, 3.5, 4, 4.5, 5, 5.5, 6, 6.5, 7, 7.5, 8, 8.5, 9, 9.5, 10 });
				DefaultStakes.TickProfitsButton.Reverse();
			}

			// Same rule. The steps are uneven, 0.25 apart up to 1.5 and then 0.5 apart, ending at
			// 8.5. After Reverse, 8.5 comes first and 0.25 last.
			if (DefaultStakes.BookProfitsButton.Count < 20)
			{
				DefaultStakes.BookProfitsButton.Clear();
				DefaultStakes.BookProfitsButton.AddRange(new double[] { 0.25, 0.5, 0.75, 1, 1.25, 1.5, 2, 2.5, 3, 3.5, 4, 4.5, 5, 5.5, 6, 6.5, 7, 7.5, 8, 8.5 });
				DefaultStakes.BookProfitsButton.Reverse();
			}

			// Twenty entries mixing all four staking types. After Reverse, the list starts with
			// (900, Liability) and ends with (10, Stake). Anything from 0 to 19 existing entries
			// is discarded.
			if (DefaultStakes.EnhancedButton.Count < 20)
			{
				DefaultStakes.EnhancedButton.Clear();
				DefaultStakes.EnhancedButton.Add(new EnhancedStaking(10, StakingTypeEnum.Stake));
				DefaultStakes.EnhancedButton.Add(new EnhancedStaking(20, StakingTypeEnum.Stake));
				DefaultStakes.EnhancedButton.Add(new EnhancedStaking(30, StakingTypeEnum.Stake));
				DefaultStakes.EnhancedButton.Add(new EnhancedStaking(50, StakingTypeEnum.Stake));
				DefaultStakes.EnhancedButton.Add(new EnhancedStaking(100, StakingTypeEnum.Liability));
				DefaultStakes.EnhancedButton.Add(new EnhancedStaking(200, StakingTypeEnum.Liability));
				DefaultStakes.EnhancedButton.Add(new EnhancedStaking(300, StakingTypeEnum.Liability));
				DefaultStakes.EnhancedButton.Add(new EnhancedStaking(1, StakingTypeEnum.Tick_Profit));
				DefaultStakes.EnhancedButton.Add(new EnhancedStaking(2, StakingTypeEnum.Tick_Profit));
				DefaultStakes.EnhancedButton.Add(new EnhancedStaking(1, StakingTypeEnum.Book_Profit));
				DefaultStakes.EnhancedButton.Add(new EnhancedStaking(2, StakingTypeEnum.Book_Profit));
				DefaultStakes.EnhancedButton.Add(new EnhancedStaking(100, StakingTypeEnum.Stake));
				DefaultStakes.EnhancedButton.Add(new EnhancedStaking(200, StakingTypeEnum.Stake));
				DefaultStakes.EnhancedButton.Add(new EnhancedStaking(300, StakingTypeEnum.Stake));
				DefaultStakes.EnhancedButton.Add(new EnhancedStaking(400, StakingTypeEnum.Liability));
				DefaultStakes.EnhancedButton.Add(new EnhancedStaking(500, StakingTypeEnum.Liability));
				DefaultStakes.EnhancedButton.Add(new EnhancedStaking(600, StakingTypeEnum.Liability));
				DefaultStakes.EnhancedButton.Add(new EnhancedStaking(700, StakingTypeEnum.Liability));
				DefaultStakes.EnhancedButton.Add(new EnhancedStaking(800, StakingTypeEnum.Liability));
				DefaultStakes.EnhancedButton.Add(new EnhancedStaking(900, StakingTypeEnum.Liability));
				DefaultStakes.EnhancedButton.Reverse();
			}
			// A list longer than 20 is emptied here, so the next check sees 0 and refills it. A
			// list of exactly 20 is the only one kept as stored. For example, 25 entries become 0
			// and then the 20 defaults, and 20 entries stay untouched.
			if (InRunningFormOptions.StakeButtonValues.Count > 20)
			{
				InRunningFormOptions.StakeButtonValues.Clear();
			}
			// The 20 defaults replace whatever the list already holds.
			if (InRunningFormOptions.StakeButtonValues.Count < 20)
			{
				// When the list still holds 1 to 19 entries, this Clear drops them before the
				// defaults go in. Unlike the DefaultStakes lists, these values are added already
				// in display order and are not reversed: stakes run from 1000 down to 2, then
				// liabilities from 2 up to 1000.
				InRunningFormOptions.StakeButtonValues.Clear();
				InRunningFormOptions.StakeButtonValues.Add(new StakeButtonValue(1000, StakingTypeEnum.Stake));
				InRunningFormOptions.StakeButtonValues.Add(new StakeButtonValue(500, StakingTypeEnum.Stake));
				InRunningFormOptions.StakeButtonValues.Add(new StakeButtonValue(100, StakingTypeEnum.Stake));
				InRunningFormOptions.StakeButtonValues.Add(new StakeButtonValue(50, StakingTypeEnum.Stake));
				InRunningFormOptions.StakeButtonValues.Add(new StakeButtonValue(40, StakingTypeEnum.Stake));
				InRunningFormOptions.StakeButtonValues.Add(new StakeButtonValue(30, StakingTypeEnum.Stake));
				InRunningFormOptions.StakeButtonValues.Add(new StakeButtonValue(20, StakingTypeEnum.Stake));
				InRunningFormOptions.StakeButtonValues.Add(new StakeButtonValue(10, StakingTypeEnum.Stake));
				InRunningFormOptions.StakeButtonValues.Add(new StakeButtonValue(5, StakingTypeEnum.Stake));
				InRunningFormOptions.StakeButtonValues.Add(new StakeButtonValue(2, StakingTypeEnum.Stake));
				InRunningFormOptions.StakeButtonValues.Add(new StakeButtonValue(2, StakingTypeEnum.Liability));
				InRunningFormOptions.StakeButtonValues.Add(new StakeButtonValue(5, StakingTypeEnum.Liability));
				InRunningFormOptions.StakeButtonValues.Add(new StakeButtonValue(10, StakingTypeEnum.Liability));
				InRunningFormOptions.StakeButtonValues.Add(new StakeButtonValue(20, StakingTypeEnum.Liability));
				InRunningFormOptions.StakeButtonValues.Add(new StakeButtonValue(30, StakingTypeEnum.Liability));
				InRunningFormOptions.StakeButtonValues.Add(new StakeButtonValue(40, StakingTypeEnum.Liability));
				InRunningFormOptions.StakeButtonValues.Add(new StakeButtonValue(50, StakingTypeEnum.Liability));
				InRunningFormOptions.StakeButtonValues.Add(new StakeButtonValue(100, StakingTypeEnum.Liability));
				InRunningFormOptions.StakeButtonValues.Add(new StakeButtonValue(500, StakingTypeEnum.Liability));
				InRunningFormOptions.StakeButtonValues.Add(new StakeButtonValue(1000, StakingTypeEnum.Liability));
			}

			// Only rows whose Category is exactly "BetdaqScrape" are used, since string ==
			// compares ordinally and is case-sensitive. Type "MI" sets the market-information URL
			// and "SI" sets the silks URL, and any other type is ignored. Each match overwrites
			// the static field, so with two "MI" rows the later one wins. With none, the field
			// keeps whatever value it already had.
			foreach (XMLROW r in BulkFile.TextReplacementTable.Rows)
			{
				TextReplacementData replacement = (TextReplacementData)r;
				if (replacement.Category == "BetdaqScrape")
				{
					if (replacement.Type == "MI")
					{
						MarketTask.MarketInformationURL = replacement.ReplacementText;
					}
					else if (replacement.Type == "SI")
					{
						SilksTask.SilksURL = replacement.ReplacementText;
					}
				}
			}
		}

		#endregion General Options

		/// <summary>
		/// Writes the option groups back one after another with no exception handling, so a throw
		/// from one call skips every call after it. The data files loaded above through Load and
		/// LoadFromDat (TranslationFile, BulkFile, IconFile, versionsFile) are not written here.
		/// Calling Save before any other member first runs the full static initialisation.
		/// </summary>
		public static void Save()
		{
			SelectionSortOptions.SaveCoreOptions();
			WeightOfMoneyOptions.SaveCoreOptions();
			BetSubmissionOptions.SaveCoreOptions();

			ApplicationOptions.SaveCoreOptions();
			APICallOptions.SaveCoreOptions();
			LadderOptions.SaveCoreOptions();
			// MarketOptions is not a field of this class; only its save is driven from here.
			FenleVio.Controls.MultiMarketOptions.MarketOptions.Save();
			DefaultStakingOptions.SaveCoreOptions();
			BetToolsOptions.SaveCoreOptions();
			BetToolsDropListOptions.SaveCoreOptions();
			// Saves whichever palette scheme is current at the moment Save runs, not a scheme held
			// by this class.
			Palette.GetCurrentScheme().SaveCoreOptions();
			CouponDrawOptions.SaveCoreOptions();
			DefaultStakes.SaveCoreOptions();
			FloatingChartFormOptions.SaveCoreOptions();
			GraphOptions.SaveCoreOptions();
			ChartsDropListOptions.SaveCoreOptions();
			ShortCutWindowOptions.SaveCoreOptions();
			FloatingDutchingOptions.SaveCoreOptions();
			FloatingVideoOptions.SaveCoreOptions();
			InRunningFormOptions.SaveCoreOptions();
			RaceTimeManagerFormOptions.SaveCoreOptions();
			OcoInfoControlOptions.SaveCoreOptions();
			PsychoRandomOptions.SaveCoreOptions();
			AllBetsControlControlOptions.SaveCoreOptions();
			FloatingHeadToHeadOptions.SaveCoreOptions();
			// CouponOptions is saved last, after all the SaveCoreOptions groups above.
			CouponOptions.SaveCoreOptions();
		}
	}
}
