/*
 * Holds ladder display and behaviour settings as EnhancedType and BOOL wrappers, plus nine
 * per-column option objects and race timer options, together with the named preset layouts that
 * overwrite many of those settings at once. The constructor lays the Toy Plus core values over the
 * field initialisers. SetObject copies every wrapped value from another instance one field at a
 * time. OnStandardLayoutChanged sends StandardLayout to one preset method, raises the shared
 * StandardLayoutChanged and colour scheme events, then resets StandardLayout to None. The font
 * properties cache Tahoma fonts and rebuild them when the matching size setting changes, and
 * PLPosition picks a profit figure according to PLTypeDisplay.
 */
using System;
using System.Drawing;

using BetfairAPI.DataTypes;
using BetfairAPI.TaskBase;

using FenleVio.CoreDataTypes;

using DevComponents.DotNetBar;


namespace FenleVio.Options
{
    /// <summary>
    /// The generic argument is the class itself, and the base's NewObjectOptions and SetObject are
    /// overridden below to create and fill LadderOptions instances.
    /// </summary>
    public class LadderOptions : ObjectOptions<LadderOptions>

    {
        /// <summary>
        /// Static, so one event object is shared by every LadderOptions instance.
        /// OnStandardLayoutChanged fires it only after a preset has written all its values, so
        /// listeners see the finished layout.
        /// </summary>
        public static readonly VoidEvent StandardLayoutChanged = new VoidEvent();


        /// <summary>
        /// Selects a preset layout. The StandardLayout field below starts at Financial, but the
        /// constructor applies the Toy Plus core values, so a new instance does not hold Financial
        /// preset values despite that default. BetRaider runs SetBetTrader4 and
        /// BetRaider_Nickolution runs SetBetTraderEvolotion.
        /// </summary>
        public enum StandardLayoutEnum
        {
            /// <summary>
            /// None is the resting value: OnStandardLayoutChanged returns at once on it and sets
            /// StandardLayout back to it after applying any other member.
            /// </summary>
            None,
            The_Toy,
            The_Toy_Plus,
            In_Play,
            Financial,
            BetRaider,
            BetRaider_Nickolution,
            Bet_Devil,
            Bet_Devil_Reverse,
            The_Geek
        }


        //Behaviour
        
        public EnhancedType<StandardLayoutEnum> StandardLayout = new EnhancedType<StandardLayoutEnum>(StandardLayoutEnum.Financial);
        /// <summary>
        /// The Dual_Column initialiser is overwritten with In_Price_Column by the constructor's
        /// call to TheToyPlusCore, and every preset writes this setting.
        /// </summary>
        public enum BetDisplayEnum
        {
            Dual_Column, Single_Column, In_Price_Column
        }
        public EnhancedType<BetDisplayEnum> BetDisplay = new EnhancedType<BetDisplayEnum>(BetDisplayEnum.Dual_Column);
        public enum LastTradedAmountDisplayEnum
        {
            Off, Stake_Column, Price_Column, Price_Header
        }
        /// <summary>
        /// Presets choose only Stake_Column or Price_Column; no preset sets Off or Price_Header.
        /// </summary>
        public EnhancedType<LastTradedAmountDisplayEnum> LastTradedAmountDisplay = new EnhancedType<LastTradedAmountDisplayEnum>(LastTradedAmountDisplayEnum.Stake_Column);
        public enum HeaderLinesEnum
        {
            _2_Line, _3_Line
        }
        public EnhancedType<HeaderLinesEnum> HeaderLines = new EnhancedType<HeaderLinesEnum>(HeaderLinesEnum._2_Line);
        public enum LTPFlashEnum
        {
            Off, Yellow, Traffic_Light
        }
        /// <summary>
        /// No preset writes LTPFlash or LTPFlashPersistence, so they keep their initialiser values
        /// or whatever SetObject copied in.
        /// </summary>
        public EnhancedType<LTPFlashEnum> LTPFlash = new EnhancedType<LTPFlashEnum>(LTPFlashEnum.Traffic_Light);
        public enum PLColumnDisplayEnum
        {
            Own_Column, In_Bet_Column, Off
        }
        /// <summary>
        /// Presets use Own_Column and In_Bet_Column; Off is chosen only by SetTheGeek.
        /// </summary>
        public EnhancedType<PLColumnDisplayEnum> PLColumnDisplay = new EnhancedType<PLColumnDisplayEnum>(PLColumnDisplayEnum.Own_Column);
        public enum PIQColumnDisplayEnum
        {
            Own_Column, In_Traded_Column, In_Price_Column, Off
        }
        /// <summary>
        /// Every preset sets this to Off and gives PIQColumnOptions column order 9.
        /// </summary>
        public EnhancedType<PIQColumnDisplayEnum> PIQColumnDisplay = new EnhancedType<PIQColumnDisplayEnum>(PIQColumnDisplayEnum.Off);
        public enum PLTypeDisplayEnum
        {
            Selection_Profit, Hedged_Profit
        }
        /// <summary>
        /// Read by PLPosition, where Hedged_Profit switches the result from the bet manager's net
        /// stake to the selection's hedge stake at a given price.
        /// </summary>
        public EnhancedType<PLTypeDisplayEnum> PLTypeDisplay = new EnhancedType<PLTypeDisplayEnum>(PLTypeDisplayEnum.Selection_Profit);
        public enum ChartDirectionEnum
        {
            Left_To_Right, Right_To_Left
        }
        public EnhancedType<ChartDirectionEnum> ChartDirection = new EnhancedType<ChartDirectionEnum>(ChartDirectionEnum.Left_To_Right);
        /// <summary>
        /// Uses an update type from MarketPricesInfo instead of a local enum. In this class only
        /// the initialiser and SetObject write it.
        /// </summary>
        public EnhancedType<MarketPricesInfo.UpdateTypeEnum> PriceDisplay = new EnhancedType<MarketPricesInfo.UpdateTypeEnum>(MarketPricesInfo.UpdateTypeEnum.Updated);
        public enum BetSubmissionEnum
        {
            Market_Make, Market_Take
        }
        /// <summary>
        /// SetBetDevil is the only preset that sets Market_Take. That choice and the swapped back
        /// and lay bet columns are all that separate it from SetBetDevilReverse.
        /// </summary>
        public EnhancedType<BetSubmissionEnum> BetSubmission = new EnhancedType<BetSubmissionEnum>(BetSubmissionEnum.Market_Make);
        public enum CancelAllBetsAtPriceEnum
        {
            Single_Click, Double_Click
        }
        /// <summary>
        /// No preset touches this setting; only the initialiser and SetObject give it a value.
        /// </summary>
        public EnhancedType<CancelAllBetsAtPriceEnum> CancelBetsAtPrice = new EnhancedType<CancelAllBetsAtPriceEnum>(CancelAllBetsAtPriceEnum.Single_Click);
        public enum ChartBarWidthEnum
        {
            /// <summary>
            /// Members carry explicit values, so casting gives the numbers 1 and 2 directly. The
            /// same enum serves both bar width and bar spacing.
            /// </summary>
            One = 1, Two = 2
        }
        public EnhancedType<ChartBarWidthEnum> ChartBarWidth = new EnhancedType<ChartBarWidthEnum>(ChartBarWidthEnum.Two);
        /// <summary>
        /// Each preset that writes bar settings gives spacing the same value as width, so these
        /// defaults (width Two, spacing One) are the only unequal pair this class sets.
        /// </summary>
        public EnhancedType<ChartBarWidthEnum> ChartBarSpacing = new EnhancedType<ChartBarWidthEnum>(ChartBarWidthEnum.One);
        public enum ChartBarColourEnum
        {
            Red, Blue, Black
        }
        /// <summary>
        /// SetBetTraderEvolotion also picks Black, the other presets that write bar colour pick
        /// Blue, and SetBetTrader4 leaves it unchanged. No preset picks Red.
        /// </summary>
        public EnhancedType<ChartBarColourEnum> ChartBarColour = new EnhancedType<ChartBarColourEnum>(ChartBarColourEnum.Black);
        public enum BFGraphPositionEnum
        {
            Left, Right, Top, Bottom, Off
        }
        /// <summary>
        /// Gated on BetfairAPITask.BetdaqFlag. Presets set a visible position only when the flag is
        /// 0, and SetObject stores Off when it is not. With a nonzero flag, therefore, this stays
        /// Off through construction, every preset and every copy.
        /// </summary>
        public EnhancedType<BFGraphPositionEnum> BFGraphPosition = new EnhancedType<BFGraphPositionEnum>(BFGraphPositionEnum.Off);
        public enum FooterBetOrderEnum
        {
            Matched_then_Unmatched, Unmatched_then_Matched
        }
        /// <summary>
        /// Every preset sets Unmatched_then_Matched, the same value as the initialiser.
        /// </summary>
        public EnhancedType<FooterBetOrderEnum> FooterBetOrder = new EnhancedType<FooterBetOrderEnum>(FooterBetOrderEnum.Unmatched_then_Matched);
        public enum BetMoveBehaviourEnum
        { 
            The_Toy, Bet_Devil
        }
        /// <summary>
        /// Only the two Bet Devil presets choose Bet_Devil; all the others use The_Toy.
        /// </summary>
        public EnhancedType<BetMoveBehaviourEnum> BetMoveBehaviour = new EnhancedType<BetMoveBehaviourEnum>(BetMoveBehaviourEnum.The_Toy);
        public enum OnZeroNetStakeEnum
        {
            Do_Nothing, Set_To_Last_Stake
        }
        /// <summary>
        /// No preset writes this setting, so Set_To_Last_Stake remains unless SetObject or outside
        /// code changes it.
        /// </summary>
        public EnhancedType<OnZeroNetStakeEnum> OnZeroNetStake = new EnhancedType<OnZeroNetStakeEnum>(OnZeroNetStakeEnum.Set_To_Last_Stake);
        public enum StakeButtonsEnum
        {
            Off, Top, Bottom
        }
        public EnhancedType<StakeButtonsEnum> StakeButtons = new EnhancedType<StakeButtonsEnum>(StakeButtonsEnum.Off);
        /// <summary>
        /// Declared before its enum type, which C# allows because member order does not affect type
        /// lookup. Presets leave it untouched.
        /// </summary>
        public EnhancedType<StakeButtonTypeEnum> StakeButtonType = new EnhancedType<StakeButtonTypeEnum>(StakeButtonTypeEnum.Staking_Type);
        public enum StakeButtonTypeEnum
        {
            Staking_Type, Custom
        }
        public enum StreamingChartsEnum
        {
            Off, In_Chart_Column, Top, Bottom, Very_Bottom
        }
        /// <summary>
        /// Presets pick Off, Top or Bottom; none of them chooses In_Chart_Column or Very_Bottom.
        /// </summary>
        public EnhancedType<StreamingChartsEnum> StreamingCharts = new EnhancedType<StreamingChartsEnum>(StreamingChartsEnum.Off);
        public enum TradedVolumeDisplayEnum
        {
            Shading, Bars
        }
        public EnhancedType<TradedVolumeDisplayEnum> TradedVolumeDisplay = new EnhancedType<TradedVolumeDisplayEnum>(TradedVolumeDisplayEnum.Shading);
        public enum LadderOperationModeEnum
        {
            Single, Tabbed, Floating
        }
        /// <summary>
        /// No preset writes the operation mode, tab style or tab colour. The last two use
        /// DotNetBar's own enum types.
        /// </summary>
        public EnhancedType<LadderOperationModeEnum> LadderOperationMode = new EnhancedType<LadderOperationModeEnum>(LadderOperationModeEnum.Floating);
        public EnhancedType<eSuperTabStyle> TabStyle = new EnhancedType<eSuperTabStyle>(eSuperTabStyle.VisualStudio2008Dock);
        public EnhancedType<eTabItemColor> TabColour = new EnhancedType<eTabItemColor>(eTabItemColor.Blue);

        //Size
        public EnhancedType<int> HorizontalSpacing = new EnhancedType<int>(0);
        /// <summary>
        /// Presets set vertical spacing to 3 or 6 and horizontal spacing to 0 or 3. The
        /// HorizontalCellSpacing and VerticalCellSpacing flags further down are separate settings,
        /// and every preset turns both off.
        /// </summary>
        public EnhancedType<int> VerticalSpacing = new EnhancedType<int>(1);
        /// <summary>
        /// Compared with the Size of the cached fonts in LadderStandardFont and LadderBoldFont, so
        /// changing this makes the next read build new fonts. Presets use 8 or 8.5.
        /// </summary>
        public EnhancedType<float> LadderFontSize = new EnhancedType<float>(8);
        public EnhancedType<float> HeaderFontSize = new EnhancedType<float>(10.5f);
        /// <summary>
        /// Drives StakeButtonStandardFont and StakeButtonBoldFont the same way that HeaderFontSize
        /// drives the header pair.
        /// </summary>
        public EnhancedType<float> StakeButtonsFontSize = new EnhancedType<float>(10.5f);
        public EnhancedType<float> FooterFontSize = new EnhancedType<float>(8);
        public EnhancedType<int> TradedBarTimespan = new EnhancedType<int>(0);
        public BOOL ShowScrollButtons = new BOOL(true);
        public BOOL ShowTraded = new BOOL(true);
        /// <summary>
        /// MaxRows, MaxColumns, TradedBarTimespan and ShowScrollButtons's neighbours AutoCentre and
        /// PL_On_SeparateLine are not written by any preset; only SetObject copies them.
        /// </summary>
        public EnhancedType<int> MaxRows = new EnhancedType<int>(1);
        public EnhancedType<int> MaxColumns = new EnhancedType<int>(3); //Does not include the extras for Traded, P/L
        public BOOL PL_On_SeparateLine = new BOOL(true); //Does not apply in modes "Own Column" or "Off"
        public BOOL AutoCentre = new BOOL(true);
        public BOOL FullStakeShading = new BOOL(true);
        /// <summary>
        /// Presets set this to 3 (SetFinancial), 6, or 10 (SetInPlay and SetTheGeek).
        /// </summary>
        public EnhancedType<int> MouseWheelScroll = new EnhancedType<int>(2);

        //General
        public EnhancedType<int> LTPFlashPersistence = new EnhancedType<int>(700);
        /// <summary>
        /// Only SetInPlay and SetTheGeek turn this off; every other preset turns it on.
        /// </summary>
        public BOOL ShowWhatIf = new BOOL(true);
        /// <summary>
        /// Presets use 0 (SetInPlay), 30 (SetTheGeek), 50 or 100 (SetFinancial and
        /// SetBetTraderEvolotion).
        /// </summary>
        public EnhancedType<int> ChartWidth = new EnhancedType<int>(50);
        public BOOL HorizontalCellSpacing = new BOOL(true);
        public BOOL VerticalCellSpacing = new BOOL(true);
        /// <summary>
        /// AutoCentreOffset, CentreLaddersAtInPlay, NetStakeInHeader and KeyboardShortcuts are left
        /// alone by every preset.
        /// </summary>
        public EnhancedType<int> AutoCentreOffset = new EnhancedType<int>(0);
        public BOOL CentreLaddersAtInPlay = new BOOL(false);
        public BOOL ShowChartTips = new BOOL(true);
        public BOOL NetStakeInHeader = new BOOL(true);
        public BOOL KeyboardShortcuts = new BOOL(false);
        /// <summary>
        /// Among the presets, only SetBetTraderEvolotion sets this to true.
        /// </summary>
        public BOOL SingleClickBetMove = new BOOL(false);
        /// <summary>
        /// Presets set 4, except TheToy, which sets 2, the same as the initialiser.
        /// </summary>
        public EnhancedType<int> FooterBetCount = new EnhancedType<int>(2);
        /// <summary>
        /// Each preset sets this and FooterMatchedBets to the same value: true in SetBetTrader4,
        /// TheToyPlusCore, SetFinancial and SetBetTraderEvolotion, and false in the rest.
        /// </summary>
        public BOOL FooterUnmatchedBets = new BOOL(false);
        public BOOL FooterMatchedBets = new BOOL(false);
        /// <summary>
        /// True in TheToy, TheToyPlusCore, SetInPlay and SetTheGeek; false in the other presets.
        /// </summary>
        public BOOL RoundBets = new BOOL(true);
        public BOOL ShowJockeyTrainer = new BOOL(false);
        /// <summary>
        /// Presets set 50 (SetBetTrader4), 75 (SetFinancial) or 100, and they set it even when they
        /// turn StreamingCharts Off.
        /// </summary>
        public EnhancedType<int> StreamingChartHeight = new EnhancedType<int>(50);
        public BOOL BFChartInverse = new BOOL(false);

        /// <summary>
        /// A plain string defaulting to "Auto". No preset writes it, and SetObject copies it like
        /// the other settings.
        /// </summary>
        public EnhancedType<string> BetdaqChartPeriod = new EnhancedType<string>("Auto");

        /// <summary>
        /// No preset writes GlobalOrdering, BFChartInverse or ShowJockeyTrainer.
        /// </summary>
        public BOOL GlobalOrdering = new BOOL(false);


        //Columns and Colours

        public LadderColumnOptions PriceColumnOptions =       new LadderColumnOptions(1);
        /// <summary>
        /// The nine column option objects each get a distinct constructor argument from 1 to 9.
        /// Every preset assigns their ColumnOrder values as a permutation of 1 to 9, so no two
        /// columns share an order after a preset runs.
        /// </summary>
        public LadderColumnOptions ChartColumnOptions =       new LadderColumnOptions(2);
        public LadderColumnOptions BackBetColumnOptions =     new LadderColumnOptions(3);
        public LadderColumnOptions LayBetColumnOptions =      new LadderColumnOptions(4);
        public LadderColumnOptions BackStakeColumnOptions =   new LadderColumnOptions(5);
        public LadderColumnOptions LayStakeColumnOptions =    new LadderColumnOptions(6);
        public LadderColumnOptions TradedColumnOptions =      new LadderColumnOptions(7);
        public LadderColumnOptions PLColumnOptions =          new LadderColumnOptions(8);
        public LadderColumnOptions PIQColumnOptions =         new LadderColumnOptions(9);

        /// <summary>
        /// A nested options object. SetObject passes it the source's RaceTimerOptions through that
        /// object's own SetObject.
        /// </summary>
        public RaceTimerOptions RaceTimerOptions = new RaceTimerOptions();

        /// <summary>
        /// These three readonly wrappers keep the same object for the instance's lifetime, and
        /// SetObject does not copy them. OnStandardLayoutChanged toggles CentreAllLadders after
        /// every applied preset.
        /// </summary>
        public readonly BOOL CentreAllLadders = new BOOL();
        public readonly EnhancedType<Color> LineColor = new EnhancedType<Color>(Color.Black);
        public readonly BOOL RedrawBackBuffers = new BOOL(true);


        




        /// <summary>
        /// Field initialisers run before this body, so TheToyPlusCore overrides many of them. It
        /// reads BetdaqFlag at construction time, so BFGraphPosition becomes Bottom only if the
        /// flag is 0 at that moment. Only the core is called, so creating an instance writes no
        /// Palette colours.
        /// </summary>
        public LadderOptions()
        {
            TheToyPlusCore();
        }


        /// <summary>
        /// Returns a fresh instance. It goes through the constructor, so it starts from the Toy
        /// Plus core values, not from this object's values.
        /// </summary>
        protected override LadderOptions NewObjectOptions()
        {
            return new LadderOptions();
        }



        /// <summary>
        /// Copies every wrapped value from obj by assigning each Value, so the wrapper objects
        /// themselves stay the same and anything holding them sees the new values. Column and race
        /// timer options are copied through their own SetObject. StandardLayout is copied like
        /// everything else, but nothing here calls OnStandardLayoutChanged.
        /// </summary>
        protected override void SetObject(object obj)
        {
            // obj must be a LadderOptions. Otherwise the as cast yields null and the first LO
            // access below throws NullReferenceException.
            LadderOptions LO = obj as LadderOptions;

            this.StandardLayout.Value = LO.StandardLayout.Value;
            this.BetDisplay.Value = LO.BetDisplay.Value;
            this.LastTradedAmountDisplay.Value = LO.LastTradedAmountDisplay.Value;
            this.HeaderLines.Value = LO.HeaderLines.Value;
            this.LTPFlash.Value = LO.LTPFlash.Value;
            this.PLColumnDisplay.Value = LO.PLColumnDisplay.Value;
            this.PIQColumnDisplay.Value = LO.PIQColumnDisplay.Value;
            this.PLTypeDisplay.Value = LO.PLTypeDisplay.Value;
            this.ChartDirection.Value = LO.ChartDirection.Value;
            this.PriceDisplay.Value = LO.PriceDisplay.Value;
            this.BetSubmission.Value = LO.BetSubmission.Value;
            this.CancelBetsAtPrice.Value = LO.CancelBetsAtPrice.Value;
            this.ChartBarWidth.Value = LO.ChartBarWidth.Value;
            this.ChartBarSpacing.Value = LO.ChartBarSpacing.Value;
            this.ChartBarColour.Value = LO.ChartBarColour.Value;
            // With a nonzero BetdaqFlag the source's graph position is ignored and Off is stored;
            // for example, a source set to Left still copies as Off.
            if (BetfairAPITask.BetdaqFlag.Value == 0) this.BFGraphPosition.Value = LO.BFGraphPosition.Value; else BFGraphPosition.Value = BFGraphPositionEnum.Off;
            this.FooterBetOrder.Value = LO.FooterBetOrder.Value;
            this.BetMoveBehaviour.Value = LO.BetMoveBehaviour.Value;
            this.OnZeroNetStake.Value = LO.OnZeroNetStake.Value;
            this.StakeButtons.Value = LO.StakeButtons.Value;
            this.StakeButtonType.Value = LO.StakeButtonType.Value;
            this.StreamingCharts.Value = LO.StreamingCharts.Value;
            this.TradedVolumeDisplay.Value = LO.TradedVolumeDisplay.Value;
            this.LadderOperationMode.Value = LO.LadderOperationMode.Value;
            this.TabStyle.Value = LO.TabStyle.Value;
            this.TabColour.Value = LO.TabColour.Value;
            this.HorizontalSpacing.Value = LO.HorizontalSpacing.Value;
            this.VerticalSpacing.Value = LO.VerticalSpacing.Value;
            this.LadderFontSize.Value = LO.LadderFontSize.Value;
            this.HeaderFontSize.Value = LO.HeaderFontSize.Value;
            this.StakeButtonsFontSize.Value = LO.StakeButtonsFontSize.Value;
            this.FooterFontSize.Value = LO.FooterFontSize.Value;
            this.TradedBarTimespan.Value = LO.TradedBarTimespan.Value;
            this.ShowScrollButtons.Value = LO.ShowScrollButtons.Value;
            this.ShowTraded.Value = LO.ShowTraded.Value;
            this.MaxRows.Value = LO.MaxRows.Value;
            this.MaxColumns.Value = LO.MaxColumns.Value;
            this.PL_On_SeparateLine.Value = LO.PL_On_SeparateLine.Value;
            this.AutoCentre.Value = LO.AutoCentre.Value;
            this.FullStakeShading.Value = LO.FullStakeShading.Value;
            this.MouseWheelScroll.Value = LO.MouseWheelScroll.Value;
            this.LTPFlashPersistence.Value = LO.LTPFlashPersistence.Value;
            this.ShowWhatIf.Value = LO.ShowWhatIf.Value;
            this.ChartWidth.Value = LO.ChartWidth.Value;
            this.HorizontalCellSpacing.Value = LO.HorizontalCellSpacing.Value;
            this.VerticalCellSpacing.Value = LO.VerticalCellSpacing.Value;
            this.AutoCentreOffset.Value = LO.AutoCentreOffset.Value;
            this.CentreLaddersAtInPlay.Value = LO.CentreLaddersAtInPlay.Value;
            this.ShowChartTips.Value = LO.ShowChartTips.Value;
            this.NetStakeInHeader.Value = LO.NetStakeInHeader.Value;
            this.KeyboardShortcuts.Value = LO.KeyboardShortcuts.Value;
            this.SingleClickBetMove.Value = LO.SingleClickBetMove.Value;
            this.FooterBetCount.Value = LO.FooterBetCount.Value;
            this.FooterUnmatchedBets.Value = LO.FooterUnmatchedBets.Value;
            this.FooterMatchedBets.Value = LO.FooterMatchedBets.Value;
            this.RoundBets.Value = LO.RoundBets.Value;
            this.ShowJockeyTrainer.Value = LO.ShowJockeyTrainer.Value;
            this.StreamingChartHeight.Value = LO.StreamingChartHeight.Value;
            this.BFChartInverse.Value = LO.BFChartInverse.Value;
            this.BetdaqChartPeriod.Value = LO.BetdaqChartPeriod.Value;
            this.GlobalOrdering.Value = LO.GlobalOrdering.Value;


            PriceColumnOptions.SetObject(LO.PriceColumnOptions);
            ChartColumnOptions.SetObject(LO.ChartColumnOptions);
            BackBetColumnOptions.SetObject(LO.BackBetColumnOptions);
            LayBetColumnOptions.SetObject(LO.LayBetColumnOptions);
            BackStakeColumnOptions.SetObject(LO.BackStakeColumnOptions);
            LayStakeColumnOptions.SetObject(LO.LayStakeColumnOptions);
            TradedColumnOptions.SetObject(LO.TradedColumnOptions);
            PLColumnOptions.SetObject(LO.PLColumnOptions);
            PIQColumnOptions.SetObject(LO.PIQColumnOptions);

            RaceTimerOptions.SetObject(LO.RaceTimerOptions);
        }


        /// <summary>
        /// Cache for the property below; it is null until the first read.
        /// </summary>
        Font ladderStandardFont;
        /// <summary>
        /// Returns the same regular Tahoma font until LadderFontSize no longer equals its Size. For
        /// example, after a preset changes the size from 8 to 8.5, the next read builds and caches
        /// a new 8.5 point font.
        /// </summary>
        public Font LadderStandardFont
        {
            get
            {
                // The null test handles the first read, and the size test handles later changes to
                // the setting, which is compared directly through the wrapper.
                if (ladderStandardFont == null || ladderStandardFont.Size != LadderFontSize)
                    ladderStandardFont = new Font("Tahoma", LadderFontSize, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));

                return ladderStandardFont;
            }
        }

        Font ladderBoldFont;
        /// <summary>
        /// Uses the same caching as LadderStandardFont, but bold. The two caches are checked
        /// separately, so each one rebuilds on its own first read after a size change.
        /// </summary>
        public Font LadderBoldFont
        {
            get
            {
                if (ladderBoldFont == null || ladderBoldFont.Size != LadderFontSize)
                    ladderBoldFont = new Font("Tahoma", LadderFontSize, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));

                return ladderBoldFont;
            }
        }

        Font headerStandardFont;
        /// <summary>
        /// The header pair follows HeaderFontSize with the same rule of rebuilding when the size
        /// changes; presets set that size to 10.5 or 8.
        /// </summary>
        public Font HeaderStandardFont
        {
            get
            {
                if (headerStandardFont == null || headerStandardFont.Size != HeaderFontSize)
                    headerStandardFont = new Font("Tahoma", HeaderFontSize, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));

                return headerStandardFont;
            }
        }

        Font headerBoldFont;
        public Font HeaderBoldFont
        {
            get
            {
                if (headerBoldFont == null || headerBoldFont.Size != HeaderFontSize)
                    headerBoldFont = new Font("Tahoma", HeaderFontSize, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));

                return headerBoldFont;
            }
        }

        Font stakeButtonStandardFont;
        /// <summary>
        /// The stake button pair follows StakeButtonsFontSize with the same rebuild rule.
        /// </summary>
        public Font StakeButtonStandardFont
        {
            get
            {
                if (stakeButtonStandardFont == null || stakeButtonStandardFont.Size != this.StakeButtonsFontSize)
                    stakeButtonStandardFont = new Font("Tahoma", StakeButtonsFontSize, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));

                return stakeButtonStandardFont;
            }
        }

        Font stakeButtonBoldFont;
        public Font StakeButtonBoldFont
        {
            get
            {
                if (stakeButtonBoldFont == null || stakeButtonBoldFont.Size != StakeButtonsFontSize)
                    stakeButtonBoldFont = new Font("Tahoma", StakeButtonsFontSize, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));

                return stakeButtonBoldFont;
            }
        }



        /// <summary>
        /// Returns the figure shown as profit for a selection, chosen by PLTypeDisplay and rounded
        /// to exactly zero when it is within half a hundredth of zero.
        /// </summary>
        public double PLPosition(Selection Selection, double price)
        {
            double result = 0;

            if (PLTypeDisplay.Value == PLTypeDisplayEnum.Hedged_Profit)
            {
                // Hedged_Profit asks the selection for its hedge stake at the given price.
                result = Selection.HedgeStake(price);
            }
            else
            {
                // Any other PLTypeDisplay value takes the bet manager's net stake, and price is
                // not used on this path.
                result = Selection.BetManager.NetStake;
            }

            // Values strictly between -0.005 and 0.005 become exactly 0: -0.004 and 0.003 both
            // return 0, while 0.005 and -0.005 come back unchanged.
            if (result > -0.005 && result < 0.005) result = 0;

            return result;
        }




        /// <summary>
        /// True only while the preset method chosen in OnStandardLayoutChanged is writing values.
        /// It is cleared before any event fires, and being internal, it can be read by other code
        /// in the assembly during those writes.
        /// </summary>
        internal bool SettingStandardLayout = false;
        /// <summary>
        /// Applies the preset named by StandardLayout. The steps run in this order: set the flag,
        /// run one preset method, clear the flag, fire StandardLayoutChanged, toggle
        /// CentreAllLadders, reset StandardLayout to None, and fire the colour scheme event.
        /// </summary>
        public void OnStandardLayoutChanged()
        {
            // None means no preset is pending, so nothing changes and no event fires.
            if (StandardLayout.Value == StandardLayoutEnum.None) return;

            // Set before any preset writes, so every value the preset assigns happens while the
            // flag is true.
            SettingStandardLayout = true;

            // Each test re-reads StandardLayout. Since no preset writes StandardLayout, at most
            // one method runs.
            if (StandardLayout.Value == StandardLayoutEnum.BetRaider) SetBetTrader4();
            if (StandardLayout.Value == StandardLayoutEnum.The_Toy) TheToy();
            if (StandardLayout.Value == StandardLayoutEnum.The_Toy_Plus) TheToyPlus();
            if (StandardLayout.Value == StandardLayoutEnum.Bet_Devil) SetBetDevil();
            if (StandardLayout.Value == StandardLayoutEnum.Bet_Devil_Reverse) SetBetDevilReverse();
            if (StandardLayout.Value == StandardLayoutEnum.In_Play) SetInPlay();
            if (StandardLayout.Value == StandardLayoutEnum.Financial) SetFinancial();
            if (StandardLayout.Value == StandardLayoutEnum.BetRaider_Nickolution) SetBetTraderEvolotion();
            if (StandardLayout.Value == StandardLayoutEnum.The_Geek) SetTheGeek();

            // Cleared before the events below, so their listeners read it as false.
            SettingStandardLayout = false;


            // Fired on the static event, so every listener attached to it is called, whichever
            // instance applied the preset.
            StandardLayoutChanged.TriggerEvent();


            // Toggled once for each applied preset; the field is readonly, so the same object only
            // changes its value.
            CentreAllLadders.Toggle();



            // Resetting to None makes any later call return at the first check until a new preset
            // value is chosen. It also means SetObject later copies None from this instance.
            StandardLayout.Value = StandardLayoutEnum.None;
            FenleVio.Controls.ColourChanger.SchemeChanged.TriggerEvent(); //So background chart image gets set
        }

        /// <summary>
        /// BetRaider layout: two bet columns, hedged profit in the bet column, stake buttons at the
        /// bottom and traded volume shown as bars. It does not write ChartBarColour, ChartBarWidth,
        /// ChartBarSpacing or ShowChartTips, so those keep their earlier values.
        /// </summary>
        protected void SetBetTrader4()
        {
            BetDisplay.Value = BetDisplayEnum.Dual_Column;
            HeaderFontSize.Value = 10.5f;
            StakeButtonsFontSize.Value = 10.5f;
            LadderFontSize.Value = 8.5f;
            HorizontalSpacing.Value = 3;
            VerticalSpacing.Value = 6;
            ShowTraded.Value = true;
            HeaderLines.Value = HeaderLinesEnum._2_Line;
            FullStakeShading.Value = true;
            LastTradedAmountDisplay.Value = LastTradedAmountDisplayEnum.Price_Column;
            MouseWheelScroll.Value = 6;
            ShowScrollButtons.Value = true;
            ShowWhatIf.Value = true;
            PLColumnDisplay.Value = PLColumnDisplayEnum.In_Bet_Column;
            PIQColumnDisplay.Value = PIQColumnDisplayEnum.Off;
            PLTypeDisplay.Value = PLTypeDisplayEnum.Hedged_Profit;
            ChartDirection.Value = ChartDirectionEnum.Right_To_Left;
            ChartWidth.Value = 50;
            BetSubmission.Value = BetSubmissionEnum.Market_Make;
            HorizontalCellSpacing.Value = false;
            VerticalCellSpacing.Value = false;
            SingleClickBetMove.Value = false;
            RoundBets.Value = false;
            BetMoveBehaviour.Value = BetMoveBehaviourEnum.The_Toy;
            StakeButtons.Value = StakeButtonsEnum.Bottom;
            TradedVolumeDisplay.Value = TradedVolumeDisplayEnum.Bars;
            StreamingChartHeight.Value = 50;
            StreamingCharts.Value = StreamingChartsEnum.Bottom;
            // With a nonzero BetdaqFlag this preset leaves BFGraphPosition as it was, unlike the
            // presets that set Off unconditionally.
            if (BetfairAPITask.BetdaqFlag.Value == 0) BFGraphPosition.Value = BFGraphPositionEnum.Left;
            FooterBetCount.Value = 4;
            FooterFontSize.Value = 9;
            FooterMatchedBets.Value = true;
            FooterUnmatchedBets.Value = true;
            FooterBetOrder.Value = FooterBetOrderEnum.Unmatched_then_Matched;

            //Let's get the ordering OK

            ChartColumnOptions.ColumnOrder.Value = 1;
            // Lay columns sit to the left of the price column and back columns to the right, with
            // each bet column outermost.
            LayBetColumnOptions.ColumnOrder.Value = 2;
            LayStakeColumnOptions.ColumnOrder.Value = 3;
            PriceColumnOptions.ColumnOrder.Value = 4;
            BackStakeColumnOptions.ColumnOrder.Value = 5;
            BackBetColumnOptions.ColumnOrder.Value = 6;
            TradedColumnOptions.ColumnOrder.Value = 7;
            PLColumnOptions.ColumnOrder.Value = 8;
            PIQColumnOptions.ColumnOrder.Value = 9;

            // Only six columns get a font style here. The chart, P/L and PIQ columns keep their
            // existing style, and the other presets follow the same pattern.
            PriceColumnOptions.FontStyle.Value = FontStyle.Bold;
            TradedColumnOptions.FontStyle.Value = FontStyle.Regular;
            BackBetColumnOptions.FontStyle.Value = FontStyle.Regular;
            BackStakeColumnOptions.FontStyle.Value = FontStyle.Regular;
            LayStakeColumnOptions.FontStyle.Value = FontStyle.Regular;
            LayBetColumnOptions.FontStyle.Value = FontStyle.Regular;

            // All six alignments are Center here. The chart, P/L and PIQ columns keep their
            // existing alignment.
            TradedColumnOptions.TextAlignment.Value = System.Windows.Forms.HorizontalAlignment.Center;
            LayBetColumnOptions.TextAlignment.Value = System.Windows.Forms.HorizontalAlignment.Center;
            LayStakeColumnOptions.TextAlignment.Value = System.Windows.Forms.HorizontalAlignment.Center;
            PriceColumnOptions.TextAlignment.Value = System.Windows.Forms.HorizontalAlignment.Center;
            BackStakeColumnOptions.TextAlignment.Value = System.Windows.Forms.HorizontalAlignment.Center;
            BackBetColumnOptions.TextAlignment.Value = System.Windows.Forms.HorizontalAlignment.Center;

            // Palette colours are written by entry name rather than stored in this object's
            // fields, so SetObject does not carry them between instances.
            Palette.SetColour("Ladder Price Column", Color.LightGray, false);
            Palette.SetColour("Ladder Price Column Text", Color.Black, false);
            Palette.SetColour("Ladder Chart Background", Color.FromArgb(247, 236, 233), false);
            Palette.SetColour("LTP Last", Color.FromArgb(240, 240, 240), false);
        }



        /// <summary>
        /// Differs from TheToyPlusCore only in these points: no stake buttons, streaming charts at
        /// the bottom, graph position Off regardless of BetdaqFlag, a footer bet count of 2, and
        /// matched and unmatched footer bets turned off.
        /// </summary>
        protected void TheToy()
        {
            BetDisplay.Value = BetDisplayEnum.In_Price_Column;
            HeaderFontSize.Value = 10.5f;
            StakeButtonsFontSize.Value = 10.5f;
            LadderFontSize.Value = 8.5f;
            HorizontalSpacing.Value = 3;
            VerticalSpacing.Value = 6;
            ShowTraded.Value = true;
            HeaderLines.Value = HeaderLinesEnum._3_Line;
            FullStakeShading.Value = true;
            LastTradedAmountDisplay.Value = LastTradedAmountDisplayEnum.Stake_Column;
            MouseWheelScroll.Value = 6;
            ShowScrollButtons.Value = true;
            ShowWhatIf.Value = true;
            PLColumnDisplay.Value = PLColumnDisplayEnum.In_Bet_Column;
            PIQColumnDisplay.Value = PIQColumnDisplayEnum.Off;
            PLTypeDisplay.Value = PLTypeDisplayEnum.Hedged_Profit;
            ChartDirection.Value = ChartDirectionEnum.Right_To_Left;
            ChartWidth.Value = 50;
            BetSubmission.Value = BetSubmissionEnum.Market_Make;
            HorizontalCellSpacing.Value = false;
            VerticalCellSpacing.Value = false;
            SingleClickBetMove.Value = false;
            RoundBets.Value = true;
            BetMoveBehaviour.Value = BetMoveBehaviourEnum.The_Toy;
            StakeButtons.Value = StakeButtonsEnum.Off;
            TradedVolumeDisplay.Value = TradedVolumeDisplayEnum.Shading;
            StreamingChartHeight.Value = 100;
            StreamingCharts.Value = StreamingChartsEnum.Bottom;
            BFGraphPosition.Value = BFGraphPositionEnum.Off;
            FooterBetCount.Value = 2;
            FooterFontSize.Value = 9;
            FooterMatchedBets.Value = false;
            FooterUnmatchedBets.Value = false;
            FooterBetOrder.Value = FooterBetOrderEnum.Unmatched_then_Matched;

            

            // Lay stake, lay bet, back bet, price, back stake: both bet columns sit side by side
            // to the left of the price column.
            ChartColumnOptions.ColumnOrder.Value = 1;
            LayStakeColumnOptions.ColumnOrder.Value = 2;
            LayBetColumnOptions.ColumnOrder.Value = 3;
            BackBetColumnOptions.ColumnOrder.Value = 4;
            PriceColumnOptions.ColumnOrder.Value = 5;
            BackStakeColumnOptions.ColumnOrder.Value = 6;
            TradedColumnOptions.ColumnOrder.Value = 7;
            PLColumnOptions.ColumnOrder.Value = 8;
            PIQColumnOptions.ColumnOrder.Value = 9;

            

            PriceColumnOptions.FontStyle.Value = FontStyle.Bold;
            TradedColumnOptions.FontStyle.Value = FontStyle.Regular;
            BackBetColumnOptions.FontStyle.Value = FontStyle.Regular;
            BackStakeColumnOptions.FontStyle.Value = FontStyle.Regular;
            LayStakeColumnOptions.FontStyle.Value = FontStyle.Regular;
            LayBetColumnOptions.FontStyle.Value = FontStyle.Regular;

            TradedColumnOptions.TextAlignment.Value = System.Windows.Forms.HorizontalAlignment.Center;
            LayBetColumnOptions.TextAlignment.Value = System.Windows.Forms.HorizontalAlignment.Center;
            LayStakeColumnOptions.TextAlignment.Value = System.Windows.Forms.HorizontalAlignment.Center;
            PriceColumnOptions.TextAlignment.Value = System.Windows.Forms.HorizontalAlignment.Center;
            BackStakeColumnOptions.TextAlignment.Value = System.Windows.Forms.HorizontalAlignment.Center;
            BackBetColumnOptions.TextAlignment.Value = System.Windows.Forms.HorizontalAlignment.Center;

            // Bar width and spacing are both One, and chart tips are off.
            ChartBarColour.Value = ChartBarColourEnum.Blue;
            ChartBarSpacing.Value = ChartBarWidthEnum.One;
            ChartBarWidth.Value = ChartBarWidthEnum.One;
            ShowChartTips.Value = false;


            // Writes the same four palette entries as TheToyPlus.
            Palette.SetColour("Ladder Price Column", Color.LightGray, false);
            Palette.SetColour("Ladder Price Column Text", Color.Black, false);
            Palette.SetColour("Ladder Chart Background", Color.White, false);
            Palette.SetColour("LTP Last", Color.FromArgb(240, 240, 240), false);
        }




        /// <summary>
        /// Runs the shared core and then writes the palette. The constructor calls only the core,
        /// so the palette changes only when this preset is chosen.
        /// </summary>
        protected void TheToyPlus()
        {
            TheToyPlusCore();
            Palette.SetColour("Ladder Price Column", Color.LightGray, false);
            Palette.SetColour("Ladder Price Column Text", Color.Black, false);
            Palette.SetColour("Ladder Chart Background", Color.White, false);
            Palette.SetColour("LTP Last", Color.FromArgb(240, 240, 240), false);
        }

        /// <summary>
        /// Shared by the constructor and TheToyPlus, so any value changed here changes the defaults
        /// of every new instance as well as the preset.
        /// </summary>
        protected void TheToyPlusCore()
        {
            BetDisplay.Value = BetDisplayEnum.In_Price_Column;
            HeaderFontSize.Value = 10.5f;
            StakeButtonsFontSize.Value = 10.5f;
            LadderFontSize.Value = 8.5f;
            HorizontalSpacing.Value = 3;
            VerticalSpacing.Value = 6;
            ShowTraded.Value = true;
            HeaderLines.Value = HeaderLinesEnum._3_Line;
            FullStakeShading.Value = true;
            LastTradedAmountDisplay.Value = LastTradedAmountDisplayEnum.Stake_Column;
            MouseWheelScroll.Value = 6;
            ShowScrollButtons.Value = true;
            ShowWhatIf.Value = true;
            PLColumnDisplay.Value = PLColumnDisplayEnum.In_Bet_Column;
            PIQColumnDisplay.Value = PIQColumnDisplayEnum.Off;
            PLTypeDisplay.Value = PLTypeDisplayEnum.Hedged_Profit;
            ChartDirection.Value = ChartDirectionEnum.Right_To_Left;
            ChartWidth.Value = 50;
            BetSubmission.Value = BetSubmissionEnum.Market_Make;
            HorizontalCellSpacing.Value = false;
            VerticalCellSpacing.Value = false;
            SingleClickBetMove.Value = false;
            RoundBets.Value = true;
            BetMoveBehaviour.Value = BetMoveBehaviourEnum.The_Toy;
            // In this preset both the stake buttons and the streaming charts are placed at Top.
            StakeButtons.Value = StakeButtonsEnum.Top;
            TradedVolumeDisplay.Value = TradedVolumeDisplayEnum.Shading;
            StreamingChartHeight.Value = 100;
            StreamingCharts.Value = StreamingChartsEnum.Top;
            // At construction this reads BetdaqFlag as it stands at that moment; with a nonzero
            // flag the initialiser's Off remains.
            if (BetfairAPITask.BetdaqFlag.Value == 0) BFGraphPosition.Value = BFGraphPositionEnum.Bottom;
            FooterBetCount.Value = 4;
            FooterFontSize.Value = 9;
            FooterMatchedBets.Value = true;
            FooterUnmatchedBets.Value = true;
            FooterBetOrder.Value = FooterBetOrderEnum.Unmatched_then_Matched;



            // Uses the same column order as TheToy.
            ChartColumnOptions.ColumnOrder.Value = 1;
            LayStakeColumnOptions.ColumnOrder.Value = 2;
            LayBetColumnOptions.ColumnOrder.Value = 3;
            BackBetColumnOptions.ColumnOrder.Value = 4;
            PriceColumnOptions.ColumnOrder.Value = 5;
            BackStakeColumnOptions.ColumnOrder.Value = 6;
            TradedColumnOptions.ColumnOrder.Value = 7;
            PLColumnOptions.ColumnOrder.Value = 8;
            PIQColumnOptions.ColumnOrder.Value = 9;

            PriceColumnOptions.FontStyle.Value = FontStyle.Bold;
            TradedColumnOptions.FontStyle.Value = FontStyle.Regular;
            BackBetColumnOptions.FontStyle.Value = FontStyle.Regular;
            BackStakeColumnOptions.FontStyle.Value = FontStyle.Regular;
            LayStakeColumnOptions.FontStyle.Value = FontStyle.Regular;
            LayBetColumnOptions.FontStyle.Value = FontStyle.Regular;

            TradedColumnOptions.TextAlignment.Value = System.Windows.Forms.HorizontalAlignment.Center;
            LayBetColumnOptions.TextAlignment.Value = System.Windows.Forms.HorizontalAlignment.Center;
            LayStakeColumnOptions.TextAlignment.Value = System.Windows.Forms.HorizontalAlignment.Center;
            PriceColumnOptions.TextAlignment.Value = System.Windows.Forms.HorizontalAlignment.Center;
            BackStakeColumnOptions.TextAlignment.Value = System.Windows.Forms.HorizontalAlignment.Center;
            BackBetColumnOptions.TextAlignment.Value = System.Windows.Forms.HorizontalAlignment.Center;

            ChartBarColour.Value = ChartBarColourEnum.Blue;
            ChartBarSpacing.Value = ChartBarWidthEnum.One;
            ChartBarWidth.Value = ChartBarWidthEnum.One;
            ShowChartTips.Value = false;
        }


        /// <summary>
        /// Bet Devil layout: P/L in its own column at position 2, selection profit rather than
        /// hedged profit, and bets sent as Market_Take. It differs from SetBetDevilReverse only in
        /// that submission mode and in placing back bets left of the price and lay bets right of
        /// it.
        /// </summary>
        protected void SetBetDevil()
        {
            BetDisplay.Value = BetDisplayEnum.Dual_Column;
            HeaderFontSize.Value = 10.5f;
            StakeButtonsFontSize.Value = 10.5f;
            LadderFontSize.Value = 8.5f;
            HorizontalSpacing.Value = 3;
            VerticalSpacing.Value = 3;
            ShowTraded.Value = true;
            HeaderLines.Value = HeaderLinesEnum._2_Line;
            FullStakeShading.Value = true;
            LastTradedAmountDisplay.Value = LastTradedAmountDisplayEnum.Price_Column;
            MouseWheelScroll.Value = 6;
            ShowScrollButtons.Value = true;
            ShowWhatIf.Value = true;
            PLColumnDisplay.Value = PLColumnDisplayEnum.Own_Column;
            PIQColumnDisplay.Value = PIQColumnDisplayEnum.Off;
            PLTypeDisplay.Value = PLTypeDisplayEnum.Selection_Profit;
            ChartDirection.Value = ChartDirectionEnum.Right_To_Left;
            ChartWidth.Value = 50;
            BetSubmission.Value = BetSubmissionEnum.Market_Take;
            HorizontalCellSpacing.Value = false;
            VerticalCellSpacing.Value = false;
            SingleClickBetMove.Value = false;
            RoundBets.Value = false;
            BetMoveBehaviour.Value = BetMoveBehaviourEnum.Bet_Devil;
            StakeButtons.Value = StakeButtonsEnum.Top;
            StreamingChartHeight.Value = 100;
            StreamingCharts.Value = StreamingChartsEnum.Bottom;
            TradedVolumeDisplay.Value = TradedVolumeDisplayEnum.Bars;
            if (BetfairAPITask.BetdaqFlag.Value == 0) BFGraphPosition.Value = BFGraphPositionEnum.Left;
            FooterBetCount.Value = 4;
            FooterFontSize.Value = 9;
            FooterMatchedBets.Value = false;
            FooterUnmatchedBets.Value = false;
            FooterBetOrder.Value = FooterBetOrderEnum.Unmatched_then_Matched;



            // The back bet column is 3, to the left of the price, and the lay bet column is 7, to
            // the right; SetBetDevilReverse swaps these two.
            ChartColumnOptions.ColumnOrder.Value = 1;
            PLColumnOptions.ColumnOrder.Value = 2;
            BackBetColumnOptions.ColumnOrder.Value = 3;
            LayStakeColumnOptions.ColumnOrder.Value = 4;
            PriceColumnOptions.ColumnOrder.Value = 5;
            BackStakeColumnOptions.ColumnOrder.Value = 6;
            LayBetColumnOptions.ColumnOrder.Value = 7;
            TradedColumnOptions.ColumnOrder.Value = 8;
            PIQColumnOptions.ColumnOrder.Value = 9;

            // The price column is regular here, while SetBetTrader4, the Toy presets, SetFinancial
            // and SetBetTraderEvolotion make it bold.
            PriceColumnOptions.FontStyle.Value = FontStyle.Regular;
            TradedColumnOptions.FontStyle.Value = FontStyle.Regular;
            BackBetColumnOptions.FontStyle.Value = FontStyle.Regular;
            BackStakeColumnOptions.FontStyle.Value = FontStyle.Regular;
            LayStakeColumnOptions.FontStyle.Value = FontStyle.Regular;
            LayBetColumnOptions.FontStyle.Value = FontStyle.Regular;

            TradedColumnOptions.TextAlignment.Value = System.Windows.Forms.HorizontalAlignment.Center;
            LayBetColumnOptions.TextAlignment.Value = System.Windows.Forms.HorizontalAlignment.Center;
            LayStakeColumnOptions.TextAlignment.Value = System.Windows.Forms.HorizontalAlignment.Center;
            PriceColumnOptions.TextAlignment.Value = System.Windows.Forms.HorizontalAlignment.Center;
            BackStakeColumnOptions.TextAlignment.Value = System.Windows.Forms.HorizontalAlignment.Center;
            BackBetColumnOptions.TextAlignment.Value = System.Windows.Forms.HorizontalAlignment.Center;

            // Width and spacing are both Two and chart tips are off, the same as in
            // SetBetDevilReverse.
            ChartBarColour.Value = ChartBarColourEnum.Blue;
            ChartBarSpacing.Value = ChartBarWidthEnum.Two;
            ChartBarWidth.Value = ChartBarWidthEnum.Two;
            ShowChartTips.Value = false;


            // A blue price column with white text, shared with SetBetDevilReverse; no other preset
            // sets these two colours.
            Palette.SetColour("Ladder Price Column", Color.Blue, false);
            Palette.SetColour("Ladder Price Column Text", Color.White, false);
            Palette.SetColour("Ladder Chart Background", Color.White, false);
            Palette.SetColour("LTP Last", Color.FromArgb(240, 240, 240), false);
        }


        /// <summary>
        /// Mirror of SetBetDevil for bet placement: lay bets sit left of the price, back bets sit
        /// right of it, and bets go in as Market_Make.
        /// </summary>
        protected void SetBetDevilReverse()
        {
            BetDisplay.Value = BetDisplayEnum.Dual_Column;
            HeaderFontSize.Value = 10.5f;
            StakeButtonsFontSize.Value = 10.5f;
            LadderFontSize.Value = 8.5f;
            HorizontalSpacing.Value = 3;
            VerticalSpacing.Value = 3;
            ShowTraded.Value = true;
            HeaderLines.Value = HeaderLinesEnum._2_Line;
            FullStakeShading.Value = true;
            LastTradedAmountDisplay.Value = LastTradedAmountDisplayEnum.Price_Column;
            MouseWheelScroll.Value = 6;
            ShowScrollButtons.Value = true;
            ShowWhatIf.Value = true;
            PLColumnDisplay.Value = PLColumnDisplayEnum.Own_Column;
            PIQColumnDisplay.Value = PIQColumnDisplayEnum.Off;
            PLTypeDisplay.Value = PLTypeDisplayEnum.Selection_Profit;
            ChartDirection.Value = ChartDirectionEnum.Right_To_Left;
            ChartWidth.Value = 50;
            // Market_Make here is the one non-layout difference from SetBetDevil.
            BetSubmission.Value = BetSubmissionEnum.Market_Make;
            HorizontalCellSpacing.Value = false;
            VerticalCellSpacing.Value = false;
            SingleClickBetMove.Value = false;
            RoundBets.Value = false;
            BetMoveBehaviour.Value = BetMoveBehaviourEnum.Bet_Devil;
            StakeButtons.Value = StakeButtonsEnum.Top;
            TradedVolumeDisplay.Value = TradedVolumeDisplayEnum.Bars;
            StreamingChartHeight.Value = 100;
            StreamingCharts.Value = StreamingChartsEnum.Bottom;
            if (BetfairAPITask.BetdaqFlag.Value == 0) BFGraphPosition.Value = BFGraphPositionEnum.Left;
            FooterBetCount.Value = 4;
            FooterFontSize.Value = 9;
            FooterMatchedBets.Value = false;
            FooterUnmatchedBets.Value = false;
            FooterBetOrder.Value = FooterBetOrderEnum.Unmatched_then_Matched;



            ChartColumnOptions.ColumnOrder.Value = 1;
            PLColumnOptions.ColumnOrder.Value = 2;
            // Lay bet at 3 and back bet at 7, the reverse of SetBetDevil.
            LayBetColumnOptions.ColumnOrder.Value = 3;
            LayStakeColumnOptions.ColumnOrder.Value = 4;
            PriceColumnOptions.ColumnOrder.Value = 5;
            BackStakeColumnOptions.ColumnOrder.Value = 6;
            BackBetColumnOptions.ColumnOrder.Value = 7;
            TradedColumnOptions.ColumnOrder.Value = 8;
            PIQColumnOptions.ColumnOrder.Value = 9;

            PriceColumnOptions.FontStyle.Value = FontStyle.Regular;
            TradedColumnOptions.FontStyle.Value = FontStyle.Regular;
            BackBetColumnOptions.FontStyle.Value = FontStyle.Regular;
            BackStakeColumnOptions.FontStyle.Value = FontStyle.Regular;
            LayStakeColumnOptions.FontStyle.Value = FontStyle.Regular;
            LayBetColumnOptions.FontStyle.Value = FontStyle.Regular;

            TradedColumnOptions.TextAlignment.Value = System.Windows.Forms.HorizontalAlignment.Center;
            LayBetColumnOptions.TextAlignment.Value = System.Windows.Forms.HorizontalAlignment.Center;
            LayStakeColumnOptions.TextAlignment.Value = System.Windows.Forms.HorizontalAlignment.Center;
            PriceColumnOptions.TextAlignment.Value = System.Windows.Forms.HorizontalAlignment.Center;
            BackStakeColumnOptions.TextAlignment.Value = System.Windows.Forms.HorizontalAlignment.Center;
            BackBetColumnOptions.TextAlignment.Value = System.Windows.Forms.HorizontalAlignment.Center;

            ChartBarColour.Value = ChartBarColourEnum.Blue;
            ChartBarSpacing.Value = ChartBarWidthEnum.Two;
            ChartBarWidth.Value = ChartBarWidthEnum.Two;
            ShowChartTips.Value = false;


            Palette.SetColour("Ladder Price Column", Color.Blue, false);
            Palette.SetColour("Ladder Price Column Text", Color.White, false);
            Palette.SetColour("Ladder Chart Background", Color.White, false);
            Palette.SetColour("LTP Last", Color.FromArgb(240, 240, 240), false);
        }


        /// <summary>
        /// Compact layout: 8 point fonts, no traded column, no what-if, no scroll buttons, zero
        /// chart width and P/L in its own column. It differs from SetTheGeek only in ShowTraded,
        /// PLColumnDisplay, ChartWidth and the traded column alignment.
        /// </summary>
        protected void SetInPlay()
        {
            BetDisplay.Value = BetDisplayEnum.In_Price_Column;
            HeaderFontSize.Value = 8;
            StakeButtonsFontSize.Value = 8;
            LadderFontSize.Value = 8;
            HorizontalSpacing.Value = 0;
            VerticalSpacing.Value = 3;
            ShowTraded.Value = false;
            HeaderLines.Value = HeaderLinesEnum._3_Line;
            FullStakeShading.Value = false;
            LastTradedAmountDisplay.Value = LastTradedAmountDisplayEnum.Stake_Column;
            MouseWheelScroll.Value = 10;
            ShowScrollButtons.Value = false;
            ShowWhatIf.Value = false;
            PLColumnDisplay.Value = PLColumnDisplayEnum.Own_Column;
            PIQColumnDisplay.Value = PIQColumnDisplayEnum.Off;
            PLTypeDisplay.Value = PLTypeDisplayEnum.Hedged_Profit;
            ChartDirection.Value = ChartDirectionEnum.Right_To_Left;
            // The chart width is 0, yet the chart column still gets order 1 below.
            ChartWidth.Value = 0;
            BetSubmission.Value = BetSubmissionEnum.Market_Make;
            HorizontalCellSpacing.Value = false;
            VerticalCellSpacing.Value = false;
            SingleClickBetMove.Value = false;
            RoundBets.Value = true;
            BetMoveBehaviour.Value = BetMoveBehaviourEnum.The_Toy;
            StakeButtons.Value = StakeButtonsEnum.Off;
            TradedVolumeDisplay.Value = TradedVolumeDisplayEnum.Shading;
            StreamingChartHeight.Value = 100;
            StreamingCharts.Value = StreamingChartsEnum.Off;
            BFGraphPosition.Value = BFGraphPositionEnum.Off;
            FooterBetCount.Value = 4;
            FooterFontSize.Value = 9;
            FooterMatchedBets.Value = false;
            FooterUnmatchedBets.Value = false;
            FooterBetOrder.Value = FooterBetOrderEnum.Unmatched_then_Matched;

            

            ChartColumnOptions.ColumnOrder.Value = 1;
            LayStakeColumnOptions.ColumnOrder.Value = 2;
            BackBetColumnOptions.ColumnOrder.Value = 3;
            PriceColumnOptions.ColumnOrder.Value = 4;
            LayBetColumnOptions.ColumnOrder.Value = 5;
            BackStakeColumnOptions.ColumnOrder.Value = 6;
            TradedColumnOptions.ColumnOrder.Value = 7;
            PLColumnOptions.ColumnOrder.Value = 8;
            PIQColumnOptions.ColumnOrder.Value = 9;

            PriceColumnOptions.FontStyle.Value = FontStyle.Regular;
            TradedColumnOptions.FontStyle.Value = FontStyle.Regular;
            BackBetColumnOptions.FontStyle.Value = FontStyle.Regular;
            BackStakeColumnOptions.FontStyle.Value = FontStyle.Regular;
            LayStakeColumnOptions.FontStyle.Value = FontStyle.Regular;
            LayBetColumnOptions.FontStyle.Value = FontStyle.Regular;

            // Only five alignments are set, so TradedColumnOptions keeps its previous alignment;
            // SetTheGeek does set that one.
            LayBetColumnOptions.TextAlignment.Value = System.Windows.Forms.HorizontalAlignment.Center;
            LayStakeColumnOptions.TextAlignment.Value = System.Windows.Forms.HorizontalAlignment.Center;
            PriceColumnOptions.TextAlignment.Value = System.Windows.Forms.HorizontalAlignment.Center;
            BackStakeColumnOptions.TextAlignment.Value = System.Windows.Forms.HorizontalAlignment.Center;
            BackBetColumnOptions.TextAlignment.Value = System.Windows.Forms.HorizontalAlignment.Center;

            ChartBarColour.Value = ChartBarColourEnum.Blue;
            ChartBarSpacing.Value = ChartBarWidthEnum.One;
            ChartBarWidth.Value = ChartBarWidthEnum.One;
            ShowChartTips.Value = true;


            // A white price column and a darker LTP Last shade (225) than the 240 used by the
            // other presets except SetTheGeek, which uses the same four colours.
            Palette.SetColour("Ladder Price Column", Color.White, false);
            Palette.SetColour("Ladder Price Column Text", Color.Black, false);
            Palette.SetColour("Ladder Chart Background", Color.White, false);
            Palette.SetColour("LTP Last", Color.FromArgb(225, 225, 225), false);
            
        }

        /// <summary>
        /// Like SetInPlay, but it keeps the traded column, turns the P/L column Off and gives the
        /// chart a width of 30.
        /// </summary>
        protected void SetTheGeek()
        {
            BetDisplay.Value = BetDisplayEnum.In_Price_Column;
            HeaderFontSize.Value = 8;
            StakeButtonsFontSize.Value = 8;
            LadderFontSize.Value = 8;
            HorizontalSpacing.Value = 0;
            VerticalSpacing.Value = 3;
            ShowTraded.Value = true;
            HeaderLines.Value = HeaderLinesEnum._3_Line;
            FullStakeShading.Value = false;
            LastTradedAmountDisplay.Value = LastTradedAmountDisplayEnum.Stake_Column;
            MouseWheelScroll.Value = 10;
            ShowScrollButtons.Value = false;
            ShowWhatIf.Value = false;
            // The only preset that sets PLColumnDisplay to Off.
            PLColumnDisplay.Value = PLColumnDisplayEnum.Off;
            PIQColumnDisplay.Value = PIQColumnDisplayEnum.Off;
            PLTypeDisplay.Value = PLTypeDisplayEnum.Hedged_Profit;
            ChartDirection.Value = ChartDirectionEnum.Right_To_Left;
            ChartWidth.Value = 30;
            BetSubmission.Value = BetSubmissionEnum.Market_Make;
            HorizontalCellSpacing.Value = false;
            VerticalCellSpacing.Value = false;
            SingleClickBetMove.Value = false;
            RoundBets.Value = true;
            BetMoveBehaviour.Value = BetMoveBehaviourEnum.The_Toy;
            StakeButtons.Value = StakeButtonsEnum.Off;
            TradedVolumeDisplay.Value = TradedVolumeDisplayEnum.Shading;
            StreamingChartHeight.Value = 100;
            StreamingCharts.Value = StreamingChartsEnum.Off;
            BFGraphPosition.Value = BFGraphPositionEnum.Off;
            FooterBetCount.Value = 4;
            FooterFontSize.Value = 9;
            FooterMatchedBets.Value = false;
            FooterUnmatchedBets.Value = false;
            FooterBetOrder.Value = FooterBetOrderEnum.Unmatched_then_Matched;



            ChartColumnOptions.ColumnOrder.Value = 1;
            LayStakeColumnOptions.ColumnOrder.Value = 2;
            BackBetColumnOptions.ColumnOrder.Value = 3;
            PriceColumnOptions.ColumnOrder.Value = 4;
            LayBetColumnOptions.ColumnOrder.Value = 5;
            BackStakeColumnOptions.ColumnOrder.Value = 6;
            TradedColumnOptions.ColumnOrder.Value = 7;
            PLColumnOptions.ColumnOrder.Value = 8;
            PIQColumnOptions.ColumnOrder.Value = 9;

            PriceColumnOptions.FontStyle.Value = FontStyle.Regular;
            TradedColumnOptions.FontStyle.Value = FontStyle.Regular;
            BackBetColumnOptions.FontStyle.Value = FontStyle.Regular;
            BackStakeColumnOptions.FontStyle.Value = FontStyle.Regular;
            LayStakeColumnOptions.FontStyle.Value = FontStyle.Regular;
            LayBetColumnOptions.FontStyle.Value = FontStyle.Regular;

            LayBetColumnOptions.TextAlignment.Value = System.Windows.Forms.HorizontalAlignment.Center;
            LayStakeColumnOptions.TextAlignment.Value = System.Windows.Forms.HorizontalAlignment.Center;
            PriceColumnOptions.TextAlignment.Value = System.Windows.Forms.HorizontalAlignment.Center;
            BackStakeColumnOptions.TextAlignment.Value = System.Windows.Forms.HorizontalAlignment.Center;
            BackBetColumnOptions.TextAlignment.Value = System.Windows.Forms.HorizontalAlignment.Center;
            // Unlike SetInPlay, this preset also centres the traded column.
            TradedColumnOptions.TextAlignment.Value = System.Windows.Forms.HorizontalAlignment.Center;

            ChartBarColour.Value = ChartBarColourEnum.Blue;
            ChartBarSpacing.Value = ChartBarWidthEnum.One;
            ChartBarWidth.Value = ChartBarWidthEnum.One;
            ShowChartTips.Value = true;


            Palette.SetColour("Ladder Price Column", Color.White, false);
            Palette.SetColour("Ladder Price Column Text", Color.Black, false);
            Palette.SetColour("Ladder Chart Background", Color.White, false);
            Palette.SetColour("LTP Last", Color.FromArgb(225, 225, 225), false);
        }

        /// <summary>
        /// Financial layout: dual bet columns with the price column second, right after the chart,
        /// and selection profit in the bet column. It is the only preset with text that is not
        /// centred.
        /// </summary>
        protected void SetFinancial()
        {
            BetDisplay.Value = BetDisplayEnum.Dual_Column;
            HeaderFontSize.Value = 10.5f;
            StakeButtonsFontSize.Value = 10.5f;
            LadderFontSize.Value = 8.5f;
            HorizontalSpacing.Value = 3;
            VerticalSpacing.Value = 3;
            ShowTraded.Value = true;
            HeaderLines.Value = HeaderLinesEnum._2_Line;
            FullStakeShading.Value = false;
            LastTradedAmountDisplay.Value = LastTradedAmountDisplayEnum.Stake_Column;
            // The lowest MouseWheelScroll value any preset sets.
            MouseWheelScroll.Value = 3;
            ShowScrollButtons.Value = false;
            ShowWhatIf.Value = true;
            PLColumnDisplay.Value = PLColumnDisplayEnum.In_Bet_Column;
            PIQColumnDisplay.Value = PIQColumnDisplayEnum.Off;
            PLTypeDisplay.Value = PLTypeDisplayEnum.Selection_Profit;
            ChartDirection.Value = ChartDirectionEnum.Right_To_Left;
            ChartWidth.Value = 100;
            BetSubmission.Value = BetSubmissionEnum.Market_Make;
            HorizontalCellSpacing.Value = false;
            VerticalCellSpacing.Value = false;
            SingleClickBetMove.Value = false;
            RoundBets.Value = false;
            BetMoveBehaviour.Value = BetMoveBehaviourEnum.The_Toy;
            StakeButtons.Value = StakeButtonsEnum.Off;
            TradedVolumeDisplay.Value = TradedVolumeDisplayEnum.Bars;
            StreamingChartHeight.Value = 75;
            StreamingCharts.Value = StreamingChartsEnum.Top;
            if (BetfairAPITask.BetdaqFlag.Value == 0) BFGraphPosition.Value = BFGraphPositionEnum.Left;
            FooterBetCount.Value = 4;
            FooterFontSize.Value = 9;
            FooterMatchedBets.Value = true;
            FooterUnmatchedBets.Value = true;
            FooterBetOrder.Value = FooterBetOrderEnum.Unmatched_then_Matched;



            ChartColumnOptions.ColumnOrder.Value = 1;
            // Price sits right after the chart, and the four bet and stake columns follow it as
            // lay bet, lay stake, back stake, back bet.
            PriceColumnOptions.ColumnOrder.Value = 2;
            LayBetColumnOptions.ColumnOrder.Value = 3;
            LayStakeColumnOptions.ColumnOrder.Value = 4;
            BackStakeColumnOptions.ColumnOrder.Value = 5;
            BackBetColumnOptions.ColumnOrder.Value = 6;
            TradedColumnOptions.ColumnOrder.Value = 7;
            PLColumnOptions.ColumnOrder.Value = 8;
            PIQColumnOptions.ColumnOrder.Value = 9;

            PriceColumnOptions.FontStyle.Value = FontStyle.Bold;
            TradedColumnOptions.FontStyle.Value = FontStyle.Regular;
            BackBetColumnOptions.FontStyle.Value = FontStyle.Regular;
            BackStakeColumnOptions.FontStyle.Value = FontStyle.Regular;
            LayStakeColumnOptions.FontStyle.Value = FontStyle.Regular;
            LayBetColumnOptions.FontStyle.Value = FontStyle.Regular;

            // Traded and lay stake are right-aligned and back stake is left-aligned. In every
            // other preset, each alignment that is set is Center.
            TradedColumnOptions.TextAlignment.Value = System.Windows.Forms.HorizontalAlignment.Right;
            LayBetColumnOptions.TextAlignment.Value = System.Windows.Forms.HorizontalAlignment.Center;
            LayStakeColumnOptions.TextAlignment.Value = System.Windows.Forms.HorizontalAlignment.Right;
            PriceColumnOptions.TextAlignment.Value = System.Windows.Forms.HorizontalAlignment.Center;
            BackStakeColumnOptions.TextAlignment.Value = System.Windows.Forms.HorizontalAlignment.Left;
            BackBetColumnOptions.TextAlignment.Value = System.Windows.Forms.HorizontalAlignment.Center;

            // Width and spacing are both Two and chart tips are on.
            ChartBarColour.Value = ChartBarColourEnum.Blue;
            ChartBarSpacing.Value = ChartBarWidthEnum.Two;
            ChartBarWidth.Value = ChartBarWidthEnum.Two;
            ShowChartTips.Value = true;


            Palette.SetColour("Ladder Price Column", Color.LightGray, false);
            Palette.SetColour("Ladder Price Column Text", Color.Black, false);
            Palette.SetColour("Ladder Chart Background", Color.White, false);
            Palette.SetColour("LTP Last", Color.FromArgb(240, 240, 240), false);
        }


        /// <summary>
        /// BetRaider_Nickolution layout: the only preset with SingleClickBetMove on, the traded
        /// column placed first and black chart bars. Streaming charts and the graph are Off
        /// regardless of BetdaqFlag.
        /// </summary>
        protected void SetBetTraderEvolotion()
        {
            BetDisplay.Value = BetDisplayEnum.Dual_Column;
            HeaderFontSize.Value = 10.5f;
            StakeButtonsFontSize.Value = 10.5f;
            LadderFontSize.Value = 8.5f;
            HorizontalSpacing.Value = 3;
            VerticalSpacing.Value = 3;
            ShowTraded.Value = true;
            HeaderLines.Value = HeaderLinesEnum._2_Line;
            FullStakeShading.Value = true;
            LastTradedAmountDisplay.Value = LastTradedAmountDisplayEnum.Stake_Column;
            MouseWheelScroll.Value = 6;
            ShowScrollButtons.Value = true;
            ShowWhatIf.Value = true;
            PLColumnDisplay.Value = PLColumnDisplayEnum.In_Bet_Column;
            PIQColumnDisplay.Value = PIQColumnDisplayEnum.Off;
            PLTypeDisplay.Value = PLTypeDisplayEnum.Hedged_Profit;
            ChartDirection.Value = ChartDirectionEnum.Right_To_Left;
            ChartWidth.Value = 100;
            BetSubmission.Value = BetSubmissionEnum.Market_Make;
            HorizontalCellSpacing.Value = false;
            VerticalCellSpacing.Value = false;
            SingleClickBetMove.Value = true;
            RoundBets.Value = false;
            BetMoveBehaviour.Value = BetMoveBehaviourEnum.The_Toy;
            StakeButtons.Value = StakeButtonsEnum.Bottom;
            TradedVolumeDisplay.Value = TradedVolumeDisplayEnum.Bars;
            StreamingChartHeight.Value = 100;
            StreamingCharts.Value = StreamingChartsEnum.Off;
            BFGraphPosition.Value = BFGraphPositionEnum.Off;
            FooterBetCount.Value = 4;
            FooterFontSize.Value = 9;
            FooterMatchedBets.Value = true;
            FooterUnmatchedBets.Value = true;
            FooterBetOrder.Value = FooterBetOrderEnum.Unmatched_then_Matched;



            // Traded is order 1 and the chart is order 2; this is the only preset that does not
            // put the chart first.
            TradedColumnOptions.ColumnOrder.Value = 1;
            ChartColumnOptions.ColumnOrder.Value = 2;
            LayBetColumnOptions.ColumnOrder.Value = 3;
            LayStakeColumnOptions.ColumnOrder.Value = 4;
            PriceColumnOptions.ColumnOrder.Value = 5;
            BackStakeColumnOptions.ColumnOrder.Value = 6;
            BackBetColumnOptions.ColumnOrder.Value = 7;
            PLColumnOptions.ColumnOrder.Value = 8;
            PIQColumnOptions.ColumnOrder.Value = 9;

            PriceColumnOptions.FontStyle.Value = FontStyle.Bold;
            TradedColumnOptions.FontStyle.Value = FontStyle.Regular;
            BackBetColumnOptions.FontStyle.Value = FontStyle.Regular;
            BackStakeColumnOptions.FontStyle.Value = FontStyle.Regular;
            LayStakeColumnOptions.FontStyle.Value = FontStyle.Regular;
            LayBetColumnOptions.FontStyle.Value = FontStyle.Regular;

            TradedColumnOptions.TextAlignment.Value = System.Windows.Forms.HorizontalAlignment.Center;
            LayBetColumnOptions.TextAlignment.Value = System.Windows.Forms.HorizontalAlignment.Center;
            LayStakeColumnOptions.TextAlignment.Value = System.Windows.Forms.HorizontalAlignment.Center;
            PriceColumnOptions.TextAlignment.Value = System.Windows.Forms.HorizontalAlignment.Center;
            BackStakeColumnOptions.TextAlignment.Value = System.Windows.Forms.HorizontalAlignment.Center;
            BackBetColumnOptions.TextAlignment.Value = System.Windows.Forms.HorizontalAlignment.Center;

            // The only preset that writes Black as the bar colour.
            ChartBarColour.Value = ChartBarColourEnum.Black;
            ChartBarSpacing.Value = ChartBarWidthEnum.Two;
            ChartBarWidth.Value = ChartBarWidthEnum.Two;
            ShowChartTips.Value = true;


            Palette.SetColour("Ladder Price Column", Color.LightGray, false);
            Palette.SetColour("Ladder Price Column Text", Color.Black, false);
            // Uses the same tinted chart background as SetBetTrader4; the other presets set it to
            // white.
            Palette.SetColour("Ladder Chart Background", Color.FromArgb(247, 236, 233), false);
            Palette.SetColour("LTP Last", Color.FromArgb(240, 240, 240), false);
        }
    }
}
