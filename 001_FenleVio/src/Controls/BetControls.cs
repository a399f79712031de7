/*
 * Provides the Windows Forms rows that show and edit exchange bets. UnmatchedBetControl edits a
 * live unmatched bet and sends an UpdateBet or CancelBets task. PlaceBetControl holds a new bet
 * for one selection and side and sends a PlaceBet task, and PlaceSPBetControl narrows it for SP
 * bets. MatchedBetControl only displays a matched line or summary, and its layouts use fixed pixel
 * rectangles. Three static events are shared by every PlaceBetControl instance: PlaceBetsChanged,
 * SetDefaultStakes and OnBetToggle. MatchedBetControl needs SetData before any layout or paint,
 * because those overrides read its BetDisplayLine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using FenleVio.Options;
using FenleVio.CoreDataTypes;
using BetfairAPI;
using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPIImplementations;
using BetfairAPI.TaskBase;
using System.Xml.XPath;
using Market = FenleVio.CoreDataTypes.Market;
using Bet = FenleVio.CoreDataTypes.Bet;
using CancelBets = BetfairAPIImplementations.CancelBets;

namespace FenleVio.Controls
{
    #region UnmatchedBetControl
    /// <summary>
    /// Editable row for a bet already sent to the exchange. It builds on the SP unmatched row,
    /// makes the odds editable and reports IsSP as false.
    /// </summary>
    public class UnmatchedBetControl : UnmatchedSPBetControl
    {
        protected override BetfairAPITask NewBetSubmissionTask
        {
            get
            {
                // If the odds or the remaining size (rounded to 2 places) differ from the editors,
                // the typed stake is sent. Otherwise the original RequestedSize is resent. For
                // example, with remaining 4.996 (rounds to 5), a stake box of 5 and unchanged
                // odds, the update carries RequestedSize.
                if (BetDisplayLine.Bet.Price != OddsControl.Odds || Math.Round(BetDisplayLine.Bet.RemainingSize, 2) != StakeControl.Stake)
                {
                    return new UpdateBet(BetDisplayLine.Bet, OddsControl.Odds, StakeControl.Stake, betPersistenceType, UpdateBetSource.UNMATCHED_BET_CONTROL);
                }
                else
                {
                    return new UpdateBet(BetDisplayLine.Bet, OddsControl.Odds, BetDisplayLine.Bet.RequestedSize, betPersistenceType, UpdateBetSource.UNMATCHED_BET_CONTROL);
                }
            }
        }
        public override bool ShowControls
        {
            get
            {
                // Counts as shown if either editor is visible, while the setter always shows or
                // hides both editors together.
                return StakeControl.Visible || OddsControl.Visible;
            }
            set
            {
                StakeControl.Visible = OddsControl.Visible = value;
            }
        }

        protected override BetAmendmentControl.BetLayoutParameters NewBetLayoutParameters
        {
            get
            {
                return new BetLayoutParameters(this);
            }
        }
        public override string StakeDisplay
        {
            get
            {
                return StakeControl.Text;
            }
        }

        protected override double ProfitLoss
        {
            get
            {
                // While either editor holds invalid input, no figure is computed from half-typed
                // values.
                if (!OddsControl.ValidOdds || !StakeControl.ValidStake)
                {
                    return 0;
                }
                return StandardProfitLoss;
            }
        }

        protected override bool IPToggle
        {
            get
            {
                // The persistence toggle applies only when a market is loaded and the product flag
                // is not Betdaq. It is then offered for keep-bets or BSP markets that are not
                // closed.
                if (LayoutManager.Market != null && BetfairAPITask.BetdaqFlag.Value != BetfairAPITask.ProductExchange.Betdaq)
                {
                    if (LayoutManager.Market.IsKeepBetsMarket || LayoutManager.Market.BSPMarket)
                    {
                        return LayoutManager.Market.MarketStatus != MarketStatusEnum.CLOSED;
                    }
                    else
                    {
                        return false;
                    }
                }
                return false; ;
            }
        }
        protected override bool IsSP { get { return false; } }

        //Constructor
        public UnmatchedBetControl(LayoutManager layout_manager, UnmatchedBetsControl.UnmatchedBetDisplayOptions options)
            : base(layout_manager, options)
        {
        }


        //Data Extraction
        public override void SetData(FenleVio.CoreDataTypes.BetDisplayLine bdl)
        {
            // No handling beyond the shared base routine.
            SetDataInternal(bdl);
        }

        //Drawing Functions
        protected override void OnPaint(PaintEventArgs e)
        {
            // Before any bet line is set, only the base painting runs.
            if (null != BetDisplayLine)
            {
                // Compares the stake's default ToString form with the editor text. A stake of 2.5
                // gives "2.5", so the text "2.50" is coloured as changed.
                StakeControl.ForeColor = Math.Round(BetDisplayLine.Stake, 2).ToString() == this.StakeControl.Text ? Palette.Colour("Bet Detail Text") : Palette.Colour("Edit Bet Changed Text");
                StakeControl.BackColor = Math.Round(BetDisplayLine.Stake, 2).ToString() == this.StakeControl.Text ? Palette.Colour("Edit Bet Background") : Palette.Colour("Edit Bet Changed Background");

                // The persistence icon is drawn before base.OnPaint runs.
                DrawStandard(e.Graphics);
 
            }
            base.OnPaint(e);
        }

        protected void DrawStandard(Graphics g)
        {
            // Reads LayoutManager.Market without a null check, so a market must be set while a bet
            // line is painted. Icons appear only for open keep-bets markets.
            if ((LayoutManager.Market.IsKeepBetsMarket) && LayoutManager.Market.MarketStatus != MarketStatusEnum.CLOSED)
            {
                // One of three icons is chosen by persistence type; any other value draws nothing.
                if (betPersistenceType == BetPersistenceTypeEnum.NONE)
                {
                    g.DrawImage(IPCN_Image, IP_ImagePoint);
                }
                if (betPersistenceType == BetPersistenceTypeEnum.IP)
                {
                    g.DrawImage(IPKP_Image, IP_ImagePoint);
                }
                if (betPersistenceType == BetPersistenceTypeEnum.SP)
                {
                    g.DrawImage(IPSP_Image, IP_ImagePoint);
                }
            } 

        }



        public override void CancelBet()
        {
            // The row stays disabled with a wait cursor until the task reports back through the
            // shared handlers.
            Enabled = false;
            Cursor = Cursors.WaitCursor;
            BetfairAPITask task = new CancelBets(LayoutManager.Market, BetDisplayLine.Bet);
            // Handlers are attached before the async start, so a quick completion is not missed.
            // Cancel outcomes go through the same success and error paths as submissions.
            task.NotifyFailure.EventHandlers += OnSubmitBetError;
            task.NotifySuccess.EventHandlers += OnSubmitBetSuccess;
            task.ExecuteTaskAsync();
        }

    }
    #endregion


    #region TabHandlingBetAmendmentControl
    /// <summary>
    /// Moves focus from the odds editor to the stake editor when Tab is pressed in the odds editor.
    /// </summary>
    public abstract class TabHandlingBetAmendmentControl : BetAmendmentControl
    {
        public TabHandlingBetAmendmentControl(LayoutManager layout_manager, BetsControl.BetDisplayOptions BetOptions, OddsControl.OddsControlType type) :
            base(layout_manager, BetOptions, type)
        {
            OddsControl.TabPressedEventHandler += new EventHandler(OddsControl_TabPressed);
        }
        private void OddsControl_TabPressed(Object sender, EventArgs e)
        {
            StakeControl.Select();
        }
    }
    #endregion



    #region PlaceBetControl
    /// <summary>
    /// Row holding a new, unsubmitted bet for one selection and one side (back or lay).
    /// </summary>
    public class PlaceBetControl: TabHandlingBetAmendmentControl
    {
        /// <summary>
        /// Raised by CancelBet with the selection, side, last price and category, so listeners can
        /// toggle the row off.
        /// </summary>
        public static VoidEventWithParam<PlaceBetToggleEventInfo> OnBetToggle =
            new VoidEventWithParam<PlaceBetToggleEventInfo>();
        /// <summary>
        /// Set in both directions by SetPartnerControl. ShowSelectionName reads the partner's
        /// visibility.
        /// </summary>
        private PlaceBetControl PartnerControl;
        public FenleVio.CoreDataTypes.Selection selection;
        /// <summary>
        /// Raised with the market on every key-up, every stake text change, every odds change and
        /// every Price set.
        /// </summary>
        public static VoidEventWithParam<Market> PlaceBetsChanged = new VoidEventWithParam<Market>();
        /// <summary>
        /// Carries a bet type; each instance of that type resets its stake to the default.
        /// </summary>
        public static VoidEventWithParam<BetTypeEnum> SetDefaultStakes = new VoidEventWithParam<BetTypeEnum>();

        public PlaceBetControl(LayoutManager layout_manager, PlaceBetsControl.PlaceBetDisplayOptions BetOptions)
            : base(layout_manager, BetOptions, OddsControl.OddsControlType.PlaceBets)
        {
            // An odds change only raises PlaceBetsChanged; no other check runs.
            OddsControl.OnOddsChange.EventHandlers += new VoidEvent.VoidDelegate(ValidatePartnerControl);
            StakeControl.TextChanged += new EventHandler(StakeControl_TextChanged);
            // The static events hold a reference to this control until Dispose removes it.
            SetDefaultStakes.EventHandlers += OnSetDefaultStakes;
            SelectionControl.SetDefautltStake.EventHandlers += OnSetDefaultStakes;
        }

        /// <summary>
        /// Both static subscriptions are removed when disposing; otherwise the shared events would
        /// keep calling a disposed row.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                SetDefaultStakes.EventHandlers -= OnSetDefaultStakes;
                SelectionControl.SetDefautltStake.EventHandlers -= OnSetDefaultStakes;
            }
            base.Dispose(disposing);
        }

        public void SetData(FenleVio.CoreDataTypes.Selection selection, BetTypeEnum betType)
        {
            this.selection = selection;
            BetType = betType;
            // A null selection hides and disables the row. A non-null selection leaves Visible and
            // Enabled unchanged for the caller to set.
            if (null == selection)
            {
                Visible = false;
                Enabled = false;
                return;
            }
        }

        public void SetPrice(bool market_taker)
        {
            // A back taker or a lay maker takes BestBackPrice, and the other two cases take
            // BestLayPrice. For example, a lay with market_taker true gets BestLayPrice. Setting
            // Price also raises PlaceBetsChanged.
            if ((BetType == BetTypeEnum.B && market_taker) || (BetType == BetTypeEnum.L && !market_taker))
            {
                Price = Selection.BestBackPrice;
            }
            else
            {
                Price = Selection.BestLayPrice;
            }
        }

        protected override BetfairAPITask NewBetSubmissionTask
        {
            get
            {
                // Each read builds a fresh Bet from the row's current values.
                return new PlaceBet(new Bet(this), PlaceBetSource.PLACE_BET_CONTROL);
            }
        }

        public override FenleVio.CoreDataTypes.Selection Selection { get { return selection; } }

        public BetAmendmentControl.BetLayoutParameters NewLayoutParameters
        {
            get
            {
                return new BetLayoutParameters(this);
            }
        }

        protected override bool CanApplyChanges { get { return Enabled && ValidBet; } }

        protected override bool ValidBet
        {
            get
            {
                // Besides valid odds and stake, MinBetAbuseManager.ProfitRatioCorrect must accept
                // the current odds and stake pair.
                return OddsControl.ValidOdds && StakeControl.ValidStake && MinBetAbuseManager.ProfitRatioCorrect(OddsControl.Odds, StakeControl.Stake);
            }
        }

        public PlaceBetsControl.PlaceBetDisplayOptions DisplayOptions 
        { 
            get 
            {
                // Direct cast of br; this throws InvalidCastException if br holds another options
                // type.
                return (PlaceBetsControl.PlaceBetDisplayOptions)br;
            }
        }


        protected override BetAmendmentControl.BetLayoutParameters NewBetLayoutParameters
        {
            get
            {
                return new BetLayoutParameters(this);
            }
        }

        protected override bool IPToggle
        {
            get
            {
                // Same rule as the unmatched row, but without the Betdaq check.
                if (LayoutManager.Market != null)
                {
                    if (LayoutManager.Market.IsKeepBetsMarket || LayoutManager.Market.BSPMarket)
                    {
                        return LayoutManager.Market.MarketStatus != MarketStatusEnum.CLOSED;
                    }
                    else
                    {
                        return false;
                    }
                }
                return false;
            }
        }

        protected override bool IsSP { get { return false; } }


        public override bool ShowSelectionName
        {
            get
            {
                // Returns false only when all of these hold: single panel is on, there is no
                // partner or the partner is visible, the side is not back, and both selection
                // separators and aggregation are off. In every other case the name is shown.
                if ((EnhancedType<bool>)DisplayOptions.UseSinglePanel != false)
                {
                    if (PartnerControl == null || PartnerControl.Visible)
                    {
                        if (BetType != BetTypeEnum.B)
                        {
                            return (EnhancedType<bool>)DisplayOptions.ShowSelectionSeparators == false && (EnhancedType<bool>)DisplayOptions.Aggregate_Selections == false;
                        }
                    }
                }
                return true;
            }
        }

        public override double Price
        {
            get
            {
                return base.Price;
            }
            set
            {
                // The value is stored first, so PlaceBetsChanged listeners see the new price.
                base.Price = value;
                ValidatePartnerControl();
            }
        }
        /// <summary>
        /// Returns the odds editor's current Odds value, not a stored earlier price.
        /// </summary>
        public double LastValidPrice { get { return OddsControl.Odds; } }

        protected override void OnKeyUp(object sender, KeyEventArgs e)
        {
            PlaceBetsChanged.TriggerEvent(LayoutManager.Market);
            base.OnKeyUp(sender, e);
        }
        private void StakeControl_TextChanged(object sender, EventArgs e)
        {
            PlaceBetsChanged.TriggerEvent(LayoutManager.Market);
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            // Every visibility change resets the persistence type to the market default and
            // overwrites the stake with the default stake, so earlier entries are lost. A row
            // hidden as its market closes (Mono raises this for hidden parents too) has no market.
            if (LayoutManager.Market != null) betPersistenceType = LayoutManager.Market.DefaultBetPersistenceType();
            // The base handler runs before the default stake is written.
            base.OnVisibleChanged(e);
            SetDefaultStake();
        }
        private void OnSetDefaultStakes(BetfairAPI.Betfair.Sports.Exchange.BetTypeEnum betType)
        {
            // Handler for the static SetDefaultStakes event; only rows of the matching side react.
            if (BetType == betType)
            {
                SetDefaultStake();
            }
        }
        private void OnSetDefaultStakes(SelectionStaking SelectionStaking)
        {
            // Handler for SelectionControl.SetDefautltStake. It skips SP rows, hidden rows and
            // rows for other selections.
            if (this is PlaceSPBetControl || !Visible || SelectionStaking.Selection != Selection)
            {
                return;
            }
            // The stake comes from the selection's own staking figures for this side, adjusted by
            // GetEnhancedStake using the inverted side, the market and the current odds.
            StakeControl.Stake = StakeControl.GetEnhancedStake(LadderColumnData.InvertedBetType(BetType), LayoutManager.Market, OddsControl.Odds, SelectionStaking.GetStake(BetType), SelectionStaking.GetStakeType(BetType));
            Refresh();
        }


        public void SetDefaultStake()
        {
            // Uses the application default stake and stake type for this side. The opposite side
            // is passed on: B gives L, and anything else gives B.
            StakeControl.Stake = StakeControl.GetEnhancedStake(BetType == BetTypeEnum.B ? BetTypeEnum.L : BetTypeEnum.B, LayoutManager.Market, OddsControl.Odds, ApplicationOptionsManager.DefaultStakingOptions.Stake(BetType).Value, ApplicationOptionsManager.DefaultStakingOptions.StakeType(BetType).Value);
            Refresh();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Place rows never use the changed-stake colour that unmatched rows show.
            StakeControl.ForeColor = Palette.Colour("Bet Detail Text");
            base.OnPaint(e);
        }
        public override void CancelBet()
        {
            // Sends nothing to the exchange; it only raises OnBetToggle using LastValidPrice.
            OnBetToggle.TriggerEvent(new PlaceBetToggleEventInfo(LayoutManager.SelectionDisplayManager, Selection, BetType, LastValidPrice, DisplayOptions.BetCategoryType));
        }

        protected override void OnSubmitBetSuccess(BetfairAPITask task)
        {
            Cursor = Cursors.Default;
            // If hiding raises OnVisibleChanged, the default stake written there is replaced by
            // the zero set next.
            Visible = false;
            Stake = 0;

            // Only inside a PlaceBetsPanel is the panel re-laid out and its parent refreshed. The
            // grandparent must therefore exist.
            if (Parent is PlaceBetsPanel)
            {
                ((PlaceBetsPanel)Parent).DoLayout(0);
                Parent.Parent.Refresh();
            }
        }

        public void SetPartnerControl(PlaceBetControl ctrl)
        {
            // Links both controls, so calling this on either side pairs them.
            PartnerControl = ctrl;
            ctrl.PartnerControl = this;
        }
        public void ValidatePartnerControl()
        {
            // Only raises PlaceBetsChanged; any partner checking happens in its listeners.
            PlaceBetsChanged.TriggerEvent(LayoutManager.Market);
        }

        public void SelectStake()
        {
            this.StakeControl.Focus();
        }
    }
    #endregion


    #region PlaceSPBetControl
    /// <summary>
    /// SP variant of the place row. The odds editor can be hidden, the persistence toggle is never
    /// offered, and IsSP is true.
    /// </summary>
    public class PlaceSPBetControl : PlaceBetControl
    {
        public PlaceSPBetControl(LayoutManager layout_manager, FenleVio.Controls.PlaceSPBetsControl.PlaceSPBetDisplayOptions displayOptions) :
            base(layout_manager, displayOptions)
        {

        }

        public PlaceSPBetsControl.PlaceSPBetDisplayOptions DisplayOptions
        {
            get
            {
                // Hides the base property and casts the same options object to the SP options
                // type.
                return (PlaceSPBetsControl.PlaceSPBetDisplayOptions)base.DisplayOptions;
            }
        }

        public bool HideOdds
        {
            get
            {
                return DisplayOptions.HideOdds;
            }
        }

        protected override bool ValidBet
        {
            get
            {
                // Skips the profit-ratio check and validates the stake with ValidSPStake for this
                // side.
                return OddsControl.ValidOdds && StakeControl.ValidSPStake(BetType);
            }
        }

        protected override BetAmendmentControl.BetLayoutParameters NewBetLayoutParameters
        {
            get
            {
                return new BetLayoutParameters(this);
            }
        }

        protected override BetfairAPITask NewBetSubmissionTask
        {
            get
            {
                // The Bet also takes the SP display options.
                return new PlaceBet(new Bet(this, DisplayOptions), PlaceBetSource.PLACE_SP_BET_CONTROL);
            }
        }

        protected override double ProfitLoss
        {
            get
            {
                // With the SP odds limit off, no profit or loss is shown.
                if ((EnhancedType<bool>)DisplayOptions.SP_Odds_Limit == false)
                {
                    return 0;
                }
                if (BetType == BetTypeEnum.B || base.ProfitLoss == 0)
                {                    
                    return base.ProfitLoss;
                }
                else
                {
                    // For a lay with a nonzero base figure, the mode comes from the static
                    // BetTotalDisplay setting. Stake 10 at odds 3 gives 10/2 = 5 in
                    // Profit_Liability mode, and 5 + 10 = 15 otherwise.
                    if (BetsControl.BetDisplayOptions.BetTotalDisplay == LayoutManager.BetTotalDisplayEnum.Profit_Liability)
                    {
                        return Stake / (OddsControl.Odds - 1);
                    }
                    else
                    {
                        return ((Stake / (OddsControl.Odds - 1)) + Stake);
                    }
                }
            }
        }
        protected override bool IPToggle { get { return false; } }
        protected override bool IsSP { get { return true; } }

        public override bool ShowControls
        {
            get
            {
                return StakeControl.Visible || OddsControl.Visible;
            }
            set
            {
                // The stake editor follows the value; the odds editor is shown only when HideOdds
                // is off.
                StakeControl.Visible = value;
                OddsControl.Visible = !DisplayOptions.HideOdds && value;
            }
        }

        protected override void DrawOdds(Graphics g)
        {
            // Painted odds are suppressed along with the editor when HideOdds is set.
            if (!DisplayOptions.HideOdds)
            {
                base.DrawOdds(g);
            }
        }
        public override void DoLayout()
        {
            // Re-hides an odds editor that was made visible despite HideOdds, before the base lays
            // out the row.
            if (OddsControl.Visible && DisplayOptions.HideOdds)
            {
                OddsControl.Visible = false;
            }
            base.DoLayout();
        }


    }


    #endregion

    #region MatchedBetControl

    /// <summary>
    /// Read-only row for a matched bet line or a summary line. Stake, Price and ShowControls ignore
    /// writes.
    /// </summary>
    public class MatchedBetControl: BetControl
    {
        /// <summary>
        /// Null until SetData supplies a line; most overrides dereference it.
        /// </summary>
        protected CoreDataTypes.BetDisplayLine BetDisplayLine;
        public MatchedBetControl(LayoutManager layout_manager, BetsControl.BetDisplayOptions options) :
            base(layout_manager, options)
        {
        }
        public void SetData(CoreDataTypes.BetDisplayLine bdl)
        {

            // A null line hides the row and clears the stored line.
            if (null == bdl)
            {
                Visible = false;
                BetDisplayLine = null;
                return;
            }
            if (bdl.BetType == BetTypeEnum.B)
            {
                BackColor = Palette.Colour("Back Detail");
            }
            else
            {
                BackColor = Palette.Colour("Lay Detail");
            }
            // Stored before DoLayout, because the layout overrides read ShowBetInfo and
            // ShowSelectionName from it.
            BetDisplayLine = bdl;
            DoLayout();
            Refresh();
        }


        //Layout Functions
        public override void LayoutList()
        {
            //row 0
            Height = 17;
            // Single 17-pixel row with every field side by side and the placed date right-aligned.
            StakeRect = new Rectangle(248, 3, 69, 13);
            PriceRect = new Rectangle(200, 3, 48, 13);
            ProfitLossRect = new Rectangle(314, 3, 82, 13);
            SelectionRect = new Rectangle(3, 3, 200, 13);
            BetInfoRect = new Rectangle(420, 3, 300, 13);
            PlacedDateRect = new Rectangle(425, 3, 162, 13);
            BetPlacedAlignment = LayoutManager.RightAlignStringFormat;
            IP_ImagePoint = new Point(181, 1);
        }
        public override void LayoutStandard()
        {
            // Starts from the list positions, then moves bet info and placed date to a second row.
            // Height is 34 when bet info is shown, otherwise 17.
            LayoutList();
            //row1
            Height = BetDisplayLine.ShowBetInfo ? 34 : 17;
            //row 1
            BetInfoRect = new Rectangle(4, 19, 100, 13);
            PlacedDateRect = new Rectangle(100, 19, 162, 13); 
            BetPlacedAlignment = LayoutManager.LeftAlignStringFormat;
        }
        public override void LayoutSlim()
        {
            bool show_sel_name = ShowSelectionName;
            // Hiding the name shifts the fields up 17 pixels. The offset applies only to the
            // no-info height, so with info the height is 51, and without it 34 or 17.
            int selRow = show_sel_name ? 0 : -17;
            //row 1
            Height = BetDisplayLine.ShowBetInfo ? 51 : 34 + selRow;
            StakeRect = new Rectangle(122, 20 + selRow, 69, 13);
            PriceRect = new Rectangle(74, 20 + selRow, 48, 13);
            ProfitLossRect = new Rectangle(194, 20 + selRow, 78, 13);
            SelectionRect = new Rectangle(3, 3 + selRow, 200, 13);

            //Moved Bet Info Rect 
            BetInfoRect = new Rectangle(4, 36, 100, 13);
            // Bet info and placed date stay at y 36 whatever the name offset.
            PlacedDateRect = new Rectangle(109, 36, 162, 13);
            IP_ImagePoint = new Point(1, 18 + selRow);

        }
        public override void LayoutUltraSlim()
        {
            bool show_sel_name = ShowSelectionName;
            int selRow = show_sel_name ? 0 : -17;
            // With bet info the height is 68, holding a third row at y 53 for the placed date.
            // Without it the height is 34, or 17 when the name is hidden.
            Height = BetDisplayLine.ShowBetInfo ? 68 : 34 + selRow;
            // row 0
            StakeRect = new Rectangle(68, 20 + selRow, 69, 13);
            PriceRect = new Rectangle(20, 20 + selRow, 48, 13);
            ProfitLossRect = new Rectangle(140, 20 + selRow, 78, 13);
            SelectionRect = new Rectangle(3, 3 + selRow, 200, 13);

            //row 1
            BetInfoRect = new Rectangle(4, 36, 100, 13);
            PlacedDateRect = new Rectangle(4, 53, 162, 13);
            IP_ImagePoint = new Point(1, 18 + selRow);
        }



        //Data Extraction
        public override BetPersistenceTypeEnum BetPersistenceType
        {
            get
            {
                // Reads the persistence type from the line rather than from any editable state.
                return BetDisplayLine.BetPersistenceType;
            }
        }


        public override bool ShowControls
        {
            get
            {
                // No editors are ever shown on a matched row.
                return false;
            }
            set
            {
                //do nothing
            }
        }

        public override bool ShowSelectionName
        {
            get
            {
                return BetDisplayLine.ShowSelectionName;
            }
        }

        public override FenleVio.CoreDataTypes.Selection Selection
        {
            get
            {
                return BetDisplayLine.Selection;
            }
        }


        public override double Stake
        {
            get
            {
                // Values come from the line; the setters below discard writes.
                return BetDisplayLine.Stake;
            }
            set
            {
                //do nothing
            }
        }

        public override double Price
        {
            get
            {
                return BetDisplayLine.Price;
            }
            set
            {
                //do nothing
            }
        }

        public override string StakeDisplay
        {
            get
            {
                // Formatted as currency, unlike the editable rows, which show raw editor text.
                return TranslationManager.CurrencyDisplay(BetDisplayLine.Stake);
            }
        }

        protected override double ProfitLoss
        {
            get
            {
                // Summary lines carry no profit or loss figure.
                if (!BetDisplayLine.IsSummary)
                {
                    return StandardProfitLoss;
                }
                return 0;
            }
        }
        protected override bool ShowBetInfo { get { return BetDisplayLine.ShowBetInfo; } }

        protected override StringFormat StakeAlignment { get { return LayoutManager.RightAlignStringFormat; } }

        protected override string BetInfoDate
        {
            get 
            {
                // The translated "Bet matched: " prefix is added except in List layout, where the
                // date stands alone.
                String s = DisplayOptions.LayoutType != FenleVio.Controls.LayoutManager.BetLayoutTypeEnum.List ? TranslationManager.Translate("Bet Control", "Bet matched") + ": " : "";
                return s + BetDisplayLine.MatchedDateDisplay();
            }
        }
        protected override string BetInfo
        {
            get
            {
                return BetDisplayLine.BetInfo();
            }
        }
        public MatchedBetsControl.MatchedBetDisplayOptions DisplayOptions
        {
            get
            {
                return (MatchedBetsControl.MatchedBetDisplayOptions)br;
            }
        }

        protected override bool IPToggle
        {
            get
            {
                // The SP marker appears only for SP-persistence bets and never in the Consolidated
                // or Average_Odds modes.
                if (DisplayOptions.MatchedBetDisplay == MatchedBetsControl.MatchedBetDisplayEnum.Consolidated || DisplayOptions.MatchedBetDisplay == MatchedBetsControl.MatchedBetDisplayEnum.Average_Odds)
                {
                    return false;
                }
                if (BetPersistenceType != BetPersistenceTypeEnum.SP)
                {
                    return false;
                }
                return true;
            }
        }



        //Drawing Functions
        protected override void DrawOdds(Graphics g)
        {
            // A summary line draws a separator over the stake column instead of a price. Other
            // lines draw the price rounded to OddsRounding.
            if (BetDisplayLine.IsSummary)
            {
                g.DrawLine(Palette.Pen("Selection Separator"), StakeRect.Left, 0, StakeRect.Right, 0); 
            }
            else
            { 
                g.DrawString(Math.Round(BetDisplayLine.Price, BetfairAPITask.OddsRounding).ToString(), LayoutManager.StandardFont, Palette.Brush("Bet Detail Text"), PriceRect, LayoutManager.CenterAlignStringFormat);

            }
            if (((EnhancedType<bool>)DisplayOptions.ShowBetSeparators == true))
            {
                // The bottom bet separator is drawn only in the Standard and Matched_Date modes.
                if (DisplayOptions.MatchedBetDisplay == MatchedBetsControl.MatchedBetDisplayEnum.Standard || DisplayOptions.MatchedBetDisplay == MatchedBetsControl.MatchedBetDisplayEnum.Matched_Date)
                {
                    g.DrawLine(Palette.Pen("Bet Info Separator"), 0, Height - 1, Width, Height - 1);
                }
            }
            if (((EnhancedType<bool>)DisplayOptions.ShowSelectionSeparators == true))
            {
                // The top selection separator marks rows that show a name, and summaries.
                if (BetDisplayLine.ShowSelectionName || BetDisplayLine.IsSummary)
                {
                    g.DrawLine(Palette.Pen("Selection Separator"), 0, 0, Width, 0);
                }
            }
        }


    }
    #endregion

    /// <summary>
    /// A list type with no members of its own.
    /// </summary>
    public class PlaceBetControls : List<PlaceBetControl>
    {
    }
    //PlaceBetControl Event Arg
    public class PlaceBetToggleEventInfo
    {
        public readonly FenleVio.CoreDataTypes.SelectionDisplayManager SelectionDisplayManager;
        public readonly FenleVio.CoreDataTypes.Selection Selection;
        public readonly BetTypeEnum BetType;
        public readonly BetCategoryTypeEnum BetCategoryType;
        public readonly double Price;
        /// <summary>
        /// Immutable payload for OnBetToggle. Note that price comes before category in the argument
        /// order.
        /// </summary>
        public PlaceBetToggleEventInfo(FenleVio.CoreDataTypes.SelectionDisplayManager mgr, FenleVio.CoreDataTypes.Selection selection, BetTypeEnum betType, double price, BetCategoryTypeEnum betCategoryType)
        {
            SelectionDisplayManager = mgr;
            Selection = selection;
            BetType = betType;
            Price = price;
            BetCategoryType = betCategoryType;
        }
    }
}
