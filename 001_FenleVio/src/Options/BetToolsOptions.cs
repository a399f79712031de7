using System.Collections.Generic;

using BetfairAPI.Betfair.Sports.Exchange;
using FenleVio.CoreDataTypes;

namespace FenleVio.Options
{
    /// <summary>
    /// Tick offset: once a bet is matched, a counter bet is placed the given number of ticks away.
    /// </summary>
    public class TickOffsetOptions
    {
        /// <summary>
        /// Raised when the global tick offset is switched on or off or its tick count changes.
        /// </summary>
        public static readonly VoidEvent Updated = new VoidEvent();

        public BOOL Active = new BOOL(false);
        public EnhancedType<int> ticks = new EnhancedType<int>(3);
        /// <summary>
        /// Offsets only once the bet is fully matched, in one counter bet.
        /// </summary>
        public BOOL WaitForFullMatch = new BOOL(false);
        /// <summary>
        /// Sizes the counter bet to green up, rather than with the same stake.
        /// </summary>
        public BOOL Greening = new BOOL(false);
        /// <summary>
        /// Persistence of counter bets on markets with starting price and in-play, starting price
        /// only, and in-play only.
        /// </summary>
        public BetPersistenceTypeEnum DefaultPersistenceSPandIP;
        public BetPersistenceTypeEnum DefaultPersistenceSP;
        public BetPersistenceTypeEnum DefaultPersistenceIP;

        public TickOffsetOptions()
        {
        }

        public TickOffsetOptions(TickOffsetOptions options) : this()
        {
            SetObject(options);
        }

        public void SetObject(TickOffsetOptions options)
        {
            Active.Value = options.Active.Value;
            ticks.Value = options.ticks.Value;
            WaitForFullMatch.Value = options.WaitForFullMatch.Value;
            Greening.Value = options.Greening.Value;
            DefaultPersistenceSPandIP = options.DefaultPersistenceSPandIP;
            DefaultPersistenceSP = options.DefaultPersistenceSP;
            DefaultPersistenceIP = options.DefaultPersistenceIP;
        }
    }

    /// <summary>
    /// Stop loss: when the price moves the given number of ticks against a matched bet, the
    /// position is closed.
    /// </summary>
    public class StopLossOptions
    {
        public BOOL Active = new BOOL(false);
        public EnhancedType<int> StopLossTicks = new EnhancedType<int>(5);
        /// <summary>
        /// The stop follows the best price traded since the match.
        /// </summary>
        public BOOL Trailing = new BOOL(false);
        /// <summary>
        /// Cancels the selection's unmatched bets before the stop bet goes in.
        /// </summary>
        public BOOL CancelBets = new BOOL(false);
        /// <summary>
        /// Ticks beyond the trigger price at which the stop bet is asked.
        /// </summary>
        public EnhancedType<int> PlaceStopAtTicks = new EnhancedType<int>(0);
        /// <summary>
        /// The stop bet greens up the position rather than matching the original stake.
        /// </summary>
        public BOOL Hedged = new BOOL(true);

        public StopLossOptions()
        {
        }

        public StopLossOptions(StopLossOptions options)
        {
            SetObject(options);
        }

        public void SetObject(StopLossOptions options)
        {
            Active.Value = options.Active.Value;
            StopLossTicks.Value = options.StopLossTicks.Value;
            Trailing.Value = options.Trailing.Value;
            CancelBets.Value = options.CancelBets.Value;
            PlaceStopAtTicks.Value = options.PlaceStopAtTicks.Value;
            Hedged.Value = options.Hedged.Value;
        }
    }

    /// <summary>
    /// Fill or kill: a bet still unmatched after the given number of seconds is cancelled.
    /// </summary>
    public class FillOrKillOptions
    {
        public BOOL Active = new BOOL(false);
        public EnhancedType<int> seconds = new EnhancedType<int>(5);

        public FillOrKillOptions()
        {
        }

        public FillOrKillOptions(FillOrKillOptions options)
        {
            SetObject(options);
        }

        public void SetObject(FillOrKillOptions options)
        {
            Active.Value = options.Active.Value;
            seconds.Value = options.seconds.Value;
        }
    }

    /// <summary>
    /// The automatic bet tools. The application-wide instance holds the global settings; each bet
    /// placed with tools carries its own copy.
    /// </summary>
    public class BetToolsOptions : ObjectOptions<BetToolsOptions>
    {
        /// <summary>
        /// Raised when the tools panels should show the settings again.
        /// </summary>
        public static readonly VoidEvent RefreshUI = new VoidEvent();

        public TickOffsetOptions TickOffsetOptions = new TickOffsetOptions();
        public StopLossOptions StopLossOptions = new StopLossOptions();
        public FillOrKillOptions FillOrKillOptions = new FillOrKillOptions();

        /// <summary>
        /// One set of tools for every selection; off, each selection has its own.
        /// </summary>
        public BOOL UseGlobalTools = new BOOL(true);
        public BOOL ShowInactiveTools = new BOOL(true);
        public BOOL CancelOnSelectionHedge = new BOOL(false);
        public BOOL CancelOnMarketHedge = new BOOL(false);
        /// <summary>
        /// Tool bets take the market's default persistence instead of the tick offset's own.
        /// </summary>
        public BOOL UseDefaultBetPersistence = new BOOL(false);
        public BOOL ShowTickOffsetAsPending = new BOOL(false);

        public BetToolsOptions()
        {
        }

        /// <summary>
        /// A copy of the given options.
        /// </summary>
        public BetToolsOptions(BetToolsOptions options)
        {
            SetObject(options);
        }

        /// <summary>
        /// A copy of the given options for a bet on the selection: without global tools, the
        /// selection's own tool settings are taken.
        /// </summary>
        public BetToolsOptions(BetToolsOptions options, Selection selection) : this(options)
        {
            if (options.UseGlobalTools.Value == false && selection != null)
            {
                SelectionToolsSettings settings = selection.SelectionToolsSettings;
                FillOrKillOptions.Active.Value = settings.FillOrKill.Active.Value;
                FillOrKillOptions.seconds.Value = settings.FillOrKill.Number.Value;
                TickOffsetOptions.Active.Value = settings.TickOffset.Active.Value;
                TickOffsetOptions.ticks.Value = settings.TickOffset.Number.Value;
                StopLossOptions.Active.Value = settings.StopLoss.Active.Value;
                StopLossOptions.StopLossTicks.Value = settings.StopLoss.Number.Value;
            }
        }

        protected override BetToolsOptions NewObjectOptions()
        {
            return new BetToolsOptions();
        }

        protected override void SetObject(object obj)
        {
            BetToolsOptions options = obj as BetToolsOptions;
            TickOffsetOptions.SetObject(options.TickOffsetOptions);
            StopLossOptions.SetObject(options.StopLossOptions);
            FillOrKillOptions.SetObject(options.FillOrKillOptions);
            UseGlobalTools.Value = options.UseGlobalTools.Value;
            ShowInactiveTools.Value = options.ShowInactiveTools.Value;
            CancelOnSelectionHedge.Value = options.CancelOnSelectionHedge.Value;
            CancelOnMarketHedge.Value = options.CancelOnMarketHedge.Value;
            UseDefaultBetPersistence.Value = options.UseDefaultBetPersistence.Value;
            ShowTickOffsetAsPending.Value = options.ShowTickOffsetAsPending.Value;
        }

        /// <summary>
        /// Called once the application-wide instance is loaded: a change of any switch shown in the
        /// tools panels asks them to show the settings again, and a change of the tick offset is
        /// announced.
        /// </summary>
        public void Initialise()
        {
            foreach (BOOL value in new BOOL[] { TickOffsetOptions.Active, StopLossOptions.Active, FillOrKillOptions.Active, UseGlobalTools, ShowInactiveTools })
            {
                value.OnChanged.EventHandlers += RefreshUI.TriggerEvent;
            }
            TickOffsetOptions.Active.OnChanged.EventHandlers += TickOffsetOptions.Updated.TriggerEvent;
            TickOffsetOptions.ticks.OnChanged.EventHandlers += TickOffsetOptions.Updated.TriggerEvent;
        }

        /// <summary>
        /// A hedge that cancels a selection's tools: with global tools, the tools are global, so
        /// they are switched off.
        /// </summary>
        public void CancelToolsOnHedge()
        {
            if (UseGlobalTools.Value)
            {
                TickOffsetOptions.Active.Value = false;
                StopLossOptions.Active.Value = false;
                FillOrKillOptions.Active.Value = false;
            }
            RefreshUI.TriggerEvent();
        }
    }

    /// <summary>
    /// The values offered in the tools' drop-down lists: seconds for fill or kill, ticks for stop
    /// loss and tick offset.
    /// </summary>
    public class BetToolsDropListOptions : ObjectOptions<BetToolsDropListOptions>
    {
        public List<int> FillOrKill = new List<int>();
        public List<int> StopLoss = new List<int>();
        public List<int> TickOffset = new List<int>();

        protected override BetToolsDropListOptions NewObjectOptions()
        {
            return new BetToolsDropListOptions();
        }

        protected override void SetObject(object obj)
        {
            BetToolsDropListOptions options = obj as BetToolsDropListOptions;
            FillOrKill.Clear();
            FillOrKill.AddRange(options.FillOrKill);
            StopLoss.Clear();
            StopLoss.AddRange(options.StopLoss);
            TickOffset.Clear();
            TickOffset.AddRange(options.TickOffset);
            Initialise();
        }

        /// <summary>
        /// Fills an empty list with its default values.
        /// </summary>
        public void Initialise()
        {
            if (FillOrKill.Count == 0)
            {
                FillOrKill.AddRange(new int[] { 1, 2, 3, 4, 5, 10, 15, 20, 30, 60 });
            }
            if (StopLoss.Count == 0)
            {
                StopLoss.AddRange(new int[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 15, 20 });
            }
            if (TickOffset.Count == 0)
            {
                TickOffset.AddRange(new int[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 15, 20 });
            }
        }
    }
}
