/*
 * Base for the controls that edit a single bet. Each pairs an odds editor with a stake editor,
 * places them for the chosen bet layout, paints a background bitmap that is cached and shared, and
 * sends edits to the exchange through an asynchronous API task. The constructor routes the Enter
 * key, the stake editor's submit event and the odds editor's apply event to SubmitBet. Clicks are
 * hit-tested against the cancel X, the apply-changes image and the in-play/SP toggle image.
 * OnPaintBackground looks up a bitmap in the static BackgroundManager, keyed on
 * NewBetLayoutParameters, so controls that look the same share one bitmap. Subclasses supply the
 * validity rules, the submission task, success handling and cancelling.
 */
using FenleVio.CoreDataTypes;
using BetfairAPI;
using BetfairAPI.TaskBase;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace FenleVio.Controls
{
    /// <summary>
    /// Subclasses must supply CanApplyChanges, ValidBet, NewBetLayoutParameters, IsSP,
    /// NewBetSubmissionTask, OnSubmitBetSuccess and CancelBet.
    /// </summary>
    public abstract class BetAmendmentControl : BetControl
    {
        /// <summary>
        /// Built in the constructor with the subclass's control type. DoLayout copies PriceRect
        /// into it so it lines up with the price area of the background.
        /// </summary>
        protected readonly OddsControl OddsControl;

        /// <summary>
        /// Top-left corners of the cancel and apply images. The Layout methods set them, and both
        /// painting and click hit-testing read them, so they must agree.
        /// </summary>
        protected Point Cancel_X_Point;
        protected Point Apply_Odds_Change_Point;
        protected readonly StakeControl StakeControl = new();
        /// <summary>
        /// Persistence chosen for the bet. ToggleBetPersistence cycles it, and subclasses compare
        /// it with the stored bet's value to detect a change.
        /// </summary>
        protected BetfairAPI.Betfair.Sports.Exchange.BetPersistenceTypeEnum betPersistenceType;

        /// <summary>
        /// OnKeyUp is attached to both child editors and to the control itself, so Enter pressed in
        /// any of them submits. OnKeyDown is attached only to the stake editor and to the control
        /// itself.
        /// </summary>
        public BetAmendmentControl(LayoutManager layout_manager, BetsControl.BetDisplayOptions BetOptions, OddsControl.OddsControlType type) : base(layout_manager, BetOptions)
        {
            // The cached bitmap is drawn at the origin without scaling, because
            // CreateBackgroundBitmap makes it exactly Width by Height.
            BackgroundImageLayout = ImageLayout.None;
            OddsControl = new OddsControl(LayoutManager, type);
            OddsControl.ApplyChanges.EventHandlers += SubmitBet;
            OddsControl.KeyUp += OnKeyUp;
            OddsControl.GotFocus += OnGotFocus;

            Controls.Add(OddsControl);
            StakeControl.KeyDown += OnKeyDown;
            StakeControl.KeyUp += OnKeyUp;
            StakeControl.GotFocus += OnGotFocus;
            StakeControl.SubmitBet.EventHandlers += SubmitBet;
            Controls.Add(StakeControl);

            KeyDown += OnKeyDown;
            KeyUp += OnKeyUp;
        }

        /// <summary>
        /// Static, so the cache is shared by every instance of every subclass, and entries stay
        /// until ClearBackgroundBitmaps is called.
        /// </summary>
        protected static readonly BetLayoutBackgroungManager BackgroundManager = new BetLayoutBackgroungManager();

        /// <summary>
        /// Runs DoLayout first so that Width, Height, StakeRect and Cancel_X_Point are current
        /// before anything is drawn. The resulting bitmap becomes the cache entry for param.
        /// </summary>
        public Bitmap CreateBackgroundBitmap(BetLayoutParameters param)
        {
            DoLayout();

            Bitmap background_bitmap = new(Width, Height, PixelFormat.Format32bppRgb);

            using (Graphics g = Graphics.FromImage(background_bitmap))
            {
                // Back bets get the back detail fill and every other bet type gets the lay detail
                // fill.
                if (param.bet_type == BetfairAPI.Betfair.Sports.Exchange.BetTypeEnum.B)
                {
                    g.FillRectangle(Options.Palette.Brush("Back Detail"), 0, 0, Width, Height);
                }
                else
                {
                    g.FillRectangle(Options.Palette.Brush("Lay Detail"), 0, 0, Width, Height);
                }

                if (param.show_selection_separators)
                {
                    // The top separator is drawn only on rows that show the selection name or a
                    // summary, which are the rows that start a selection group.
                    if (param.show_selection_name || param.is_summary)
                    {
                        g.DrawLine(Options.Palette.Pen("Selection Separator"), 0, 0, Width, 0);
                    }
                }

                // Disabled controls and unmatched SP bets get no cancel X.
                if (param.enabled && param.ControlType != BetAmendmentControlType.UnmatchedSP)
                {
                    g.DrawImage(Cancel_X_Image, Cancel_X_Point);
                }

                // The stake box is drawn only when the stake can be edited. Unmatched SP
                // parameters set fixed_stake, so their stake area stays plain.
                if (param.fixed_stake == false)
                {
                    SolidBrush SB = param.enabled ? Options.Palette.Brush("Edit Bet Background") : Options.Palette.Brush("Edit Bet Disabled Background");
                    g.FillRectangle(SB, StakeRect);
                    g.DrawRectangle(Options.Palette.Pen("Edit Bet Border"), StakeRect);
                
                }

                if (param.show_bet_separators)
                {
                    g.DrawLine(Options.Palette.Pen("Bet Info Separator"), 0, Height - 1, Width, Height - 1);
                }

                if (!param.hide_odds)
                {
                    // The odds editor paints its own part of the background onto the same
                    // Graphics.
                    OddsControl.PaintBackgroundBitmap(g, param);
                }
            }
            return background_bitmap;
         }

        /// <summary>
        /// Empties the shared cache. Each control's next OnPaintBackground then builds a new
        /// bitmap.
        /// </summary>
        public static void ClearBackgroundBitmaps()
        {
            BackgroundManager.Clear();
        }

        /// <summary>
        /// Sets only the height, using the same values as the matching Layout method. An unlisted
        /// layout leaves Height unchanged. Example: Slim with bet info shown and the selection name
        /// hidden gives 59 - 17 = 42.
        /// </summary>
        public void SetHeight()
        {
                LayoutManager.BetLayoutTypeEnum layout = Options.ApplicationOptionsManager.ApplicationOptions.Layout.Value;
                switch (layout)
                {
                default:
                    return;

                case LayoutManager.BetLayoutTypeEnum.Ultra_Slim:
                    Height = (ShowBetInfo ? 76 : 43) - (ShowSelectionName ? 0 : 17);
                    break;

                case LayoutManager.BetLayoutTypeEnum.Slim:

                    Height = (ShowBetInfo ? 59 : 43) - (ShowSelectionName ? 0 : 17);
                    break;

                case LayoutManager.BetLayoutTypeEnum.Standard:
                    Height = ShowBetInfo ? 43 : 26;
                    break;

                case LayoutManager.BetLayoutTypeEnum.List:

                    Height = 26;
                    break;

                }
            
        }

        /// <summary>
        /// Single-row geometry at height 26, with bet info on the same row. LayoutStandard uses
        /// this as its starting point.
        /// </summary>
        public override void LayoutList()
        {
            ShowBetInfoHeaders = false;
            Height = 26;
            StakeRect = new Rectangle(272, 4, 56, 19);
            PriceRect = new Rectangle(203, 3, 40, 20);
            ProfitLossRect = new Rectangle(313, 7, 82, 13);
            SelectionRect = new Rectangle(20, 7, 176, 13);
            BetInfoRect = new Rectangle(420, 8, 300, 13);
            PlacedDateRect = new Rectangle(425, 8, 162, 13);
            Cancel_X_Point = new Point(2, 5);
            Apply_Odds_Change_Point = new Point(259, 7);
            IP_ImagePoint.X = 181; IP_ImagePoint.Y = 5;
            BetPlacedAlignment = LayoutManager.RightAlignStringFormat;
        }

        public override void LayoutStandard()
        {
            // Calls LayoutList first so every rectangle is set, then overrides height, price, bet
            // info and date. Bet info moves to a second row at y=29, which is only visible when
            // the height is 43.
            LayoutList();
            Height = ShowBetInfo ? 43 : 26;
            PriceRect = new Rectangle(203, 4, 40, 20);
            BetInfoRect = new Rectangle(21, 29, 100, 13);
            PlacedDateRect = new Rectangle(117, 29, 162, 13);
            ShowBetInfoHeaders = true;
            IP_ImagePoint.Y = 6;
         }

        /// <summary>
        /// When the selection name is hidden, top is 17 and every item moves up one row. Example:
        /// StakeRect y = 19 - 17 = 2, and SelectionRect y = -14, which lies above the visible area.
        /// </summary>
        public override void LayoutSlim()
        {
            int top = ShowSelectionName ? 0 : 17;
            Height = (ShowBetInfo ? 59 : 43) - top;
            StakeRect = new Rectangle(144, 19 - top, 56, 19);
            PriceRect = new Rectangle(74, 19 - top, 40, 20);
            ProfitLossRect = new Rectangle(194, 23 - top, 79, 13);
            SelectionRect = new Rectangle(3, 3 - top, 250, 13);
            BetInfoRect = new Rectangle(4, 43 - top, 100, 13);
            PlacedDateRect = new Rectangle(107, 43 - top, 162, 13);
            Cancel_X_Point = new Point(4, 22 - top);
            Apply_Odds_Change_Point = new Point(130, 22 - top);
            IP_ImagePoint.X = 52; IP_ImagePoint.Y = 21 - top;
            ShowBetInfoHeaders = true;
            BetPlacedAlignment = LayoutManager.RightAlignStringFormat;
        }

        /// <summary>
        /// Like Slim, but the placed date gets its own third row at y=60. That is why the height
        /// grows to 76, and why the date is left aligned.
        /// </summary>
        public override void LayoutUltraSlim()
        {
            int top = ShowSelectionName ? 0 : 17;
            Height = (ShowBetInfo ? 76 : 43) - top;
            StakeRect = new Rectangle(107, 19 - top, 56, 19);
            PriceRect = new Rectangle(37, 19 - top, 40, 20);
            ProfitLossRect = new Rectangle(140, 23 - top, 82, 13);
            SelectionRect = new Rectangle(3, 3 - top, 250, 13);
            BetInfoRect = new Rectangle(4, 43 - top, 100, 13);
            PlacedDateRect = new Rectangle(4, 60 - top, 162, 13);
            Cancel_X_Point = new Point(1, 22 - top);
            Apply_Odds_Change_Point = new Point(93, 22 - top);
            IP_ImagePoint.X = 16; IP_ImagePoint.Y = 21 - top;
            ShowBetInfoHeaders = true;
            BetPlacedAlignment = LayoutManager.LeftAlignStringFormat;
        }

        #region Event Handlers

        /// <summary>
        /// Keys.Return and Keys.Enter have the same value. Refresh runs after every key so that the
        /// apply image and the profit/loss repaint as the user types.
        /// </summary>
        protected virtual void OnKeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Enter)
            {
                SubmitBet();
            }
            Refresh();
        }

        /// <summary>
        /// PageUp and PageDown typed in the stake box go to the odds editor, so the price can be
        /// stepped without leaving the stake field.
        /// </summary>
        protected void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (sender is StakeControl)
            {
                if (e.KeyCode == Keys.PageDown || e.KeyCode == Keys.PageUp)
                {
                    OddsControl.OnTextBoxKeyDown(sender, e);
                }
            }
        }

        /// <summary>
        /// The click point becomes a 1x1 rectangle and is tested against each image's bounds. A
        /// single click can toggle persistence, move focus, cancel and submit, in that order.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            if (IPToggle)
            {
                // The toggle is ignored once the market is closed.
                if (LayoutManager.Market.MarketStatus != MarketStatusEnum.CLOSED)
                {
                    Rectangle R1 = new Rectangle(IP_ImagePoint, BetControl.IPSP_Image.Size);
                    Rectangle R2 = new Rectangle((e as MouseEventArgs).X, (e as MouseEventArgs).Y, 1, 1);
                    if (R1.IntersectsWith(R2))
                    {
                        ToggleBetPersistence();
                    }
                }
            }
            // Focus goes to the odds editor unless one of the editors already has it. This also
            // happens on clicks that hit the cancel or apply image.
            if ((!OddsControl.ContainsFocus) && (!StakeControl.Focused))
            {
                OddsControl.FocusOdds();
            }

            MouseEventArgs me = (MouseEventArgs)e;
            {
                Rectangle R1 = new Rectangle(Cancel_X_Point, BetControl.Cancel_X_Image.Size);
                Rectangle R2 = new Rectangle(me.X, me.Y, 1, 1);
                if (R1.IntersectsWith(R2))
                {
                    CancelBet();
                }
            }
            {
                Rectangle R1 = new Rectangle(Apply_Odds_Change_Point, BetControl.Apply_Odds_Change_Image.Size);
                Rectangle R2 = new Rectangle(me.X, me.Y, 1, 1);
                if (R1.IntersectsWith(R2))
                {
                    SubmitBet();
                }
            }
            base.OnClick(e);
        }

        /// <summary>
        /// Layout is redone on every invalidation so the child editors follow any change in the
        /// rectangles before the repaint.
        /// </summary>
        protected override void OnInvalidated(InvalidateEventArgs e)
        {
            DoLayout();
            base.OnInvalidated(e);
        }

        /// <summary>
        /// Any mouse movement shows the editors. Subclasses may override ShowControls to keep some
        /// of them hidden.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            ShowControls = true;
            base.OnMouseMove(e);
         }

        /// <summary>
        /// Focus events from the child editors are passed to this control's own GotFocus handling.
        /// </summary>
        protected void OnGotFocus(object sender, EventArgs e)
        {
            base.OnGotFocus(e);
        }

        #endregion
        #region Class overrides

        /// <summary>
        /// The stake editor sits 2 px inside StakeRect and is 3 px smaller, so the border drawn on
        /// the background stays visible. Example: StakeRect (272,4,56,19) places it at (274,6) with
        /// size 53x16.
        /// </summary>
        public override void DoLayout()
        {
            base.DoLayout();
            StakeControl.Size = new Size(StakeRect.Width - 3, StakeRect.Height - 3);
            StakeControl.Location = new Point(StakeRect.Left + 2, StakeRect.Top + 2);
            StakeControl.Font = LayoutManager.StandardFont;
            OddsControl.PriceRect = PriceRect;
        }

        /// <summary>
        /// An invalid odds value or an invalid stake makes Price, Stake and ProfitLoss all return
        /// 0.
        /// </summary>
        public override double Price
        {
            get
            {
                if ((OddsControl.ValidOdds == false) || (StakeControl.ValidStake == false))
                {
                    return 0d;
                }
                return OddsControl.Odds;
            }
            set
            {
                OddsControl.Odds = value;
            }
        }

        protected override double ProfitLoss
        {
            get
            {
                if ((OddsControl.ValidOdds == false) || (StakeControl.ValidStake == false))
                {
                    return 0;
                }
                return StandardProfitLoss;
            }
        }

        public override double Stake
        {
            get
            {
                if ((OddsControl.ValidOdds == false) || (StakeControl.ValidStake == false))
                {
                    return 0d;
                }
                return StakeControl.Stake;
            }
            set
            {
                StakeControl.Stake = value;
            }
        }

        /// <summary>
        /// Builds a new brush on each access, in the stake editor's current text colour.
        /// </summary>
        protected override Brush StakeBrush
        {
            get
            {
                return new SolidBrush(StakeControl.ForeColor);
            }
        }

        public override string StakeDisplay
        {
            get
            {
                return StakeControl.Text;
            }
        }

        /// <summary>
        /// Reports true if either editor is visible, and the setter shows or hides both together.
        /// </summary>
        public override bool ShowControls
        {
            get
            {
                return StakeControl.Visible || OddsControl.Visible;
            }
            set
            {
                StakeControl.Visible = OddsControl.Visible = value;
            }
        }

        public override BetfairAPI.Betfair.Sports.Exchange.BetPersistenceTypeEnum BetPersistenceType
        {
            get { return betPersistenceType; }
        }
        #endregion

        #region Paint

        /// <summary>
        /// Without a market nothing is looked up and the existing background stays. BackgroundImage
        /// is assigned only when the cached instance differs, because assigning it invalidates the
        /// control, which reruns DoLayout and paints again.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            if (LayoutManager.Market is not null)
            {
                Bitmap BackgroundBitmap = BackgroundManager.GetBackgroundBitmap(this, NewBetLayoutParameters);
                if (BackgroundImage is not null)
                {
                    if (BackgroundImage != BackgroundBitmap)
                    {
                        BackgroundImage = BackgroundBitmap;
                    }
                }
                else
                {
                    BackgroundImage = BackgroundBitmap;
                }
            }
            base.OnPaintBackground(pevent);
        }

        /// <summary>
        /// CanApplyChanges decides whether the apply image is drawn. ValidBet is the final check
        /// before SubmitBet sends anything.
        /// </summary>
        protected abstract bool CanApplyChanges { get; }
        protected abstract bool ValidBet { get; }

        /// <summary>
        /// The apply image is drawn on every paint on top of the cached background, because it
        /// depends on the current edits.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (CanApplyChanges)
            {
                e.Graphics.DrawImage(Apply_Odds_Change_Image, Apply_Odds_Change_Point);
            }

            base.OnPaint(e);
        }

        /// <summary>
        /// Snapshot of the visual state, used as the key into the shared background cache.
        /// </summary>
        protected abstract BetLayoutParameters NewBetLayoutParameters { get; }
        protected abstract bool IsSP { get; }

        protected override void DrawOdds(Graphics g)
        {
            OddsControl.DrawOddsText(g);
        }

        #endregion

        #region Bet Manipulation

        /// <summary>
        /// Undoes the disabled state and wait cursor that SubmitBet set.
        /// </summary>
        protected void OnSubmitBetError(BetfairAPITask task)
        {
            Cursor = Cursors.Default;
            Enabled = true;
            Refresh();
        }

        /// <summary>
        /// Checks run in order: user confirmation, market status, the minimum profit ratio (Betfair
        /// only), then ValidBet. Any failure returns without sending a request.
        /// </summary>
        protected void SubmitBet()
        {
            if (BetfairAPIImplementations.PlaceBet.ConfirmBet(OddsControl.Odds, StakeControl.Stake, betType, Selection, IsSP, true) == false)
            {
                return;
            }

            // Any exception while reading the market status stops the submission without showing
            // an error.
            try
            {
                MarketStatusEnum status = Selection.Market.MarketStatus;
                if (status == MarketStatusEnum.SUSPENDED || status == MarketStatusEnum.INACTIVE || status == MarketStatusEnum.CLOSED)
                {
                    // The error key is the status with a prefix, for example "MARKET_SUSPENDED".
                    MarketStauusControl.APIErrorHandler.TriggerEvent("MARKET_"+status.ToString());
                    return;
                }
            }
            catch (Exception)
            {
                return;
            }
            if (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betfair)
            {
                if (!MinBetAbuseManager.ProfitRatioCorrect(OddsControl.Odds, StakeControl.Stake))
                {
                    MarketStauusControl.APIErrorHandler.TriggerEvent(BetfairAPI.RequestResponses.RequestResponse.ResultEnum.STAKE_TOO_SMALL.ToString());
                    return;
                }
            }

            if (ValidBet)
            {
                // The control stays disabled with a wait cursor until the task reports success or
                // failure. Each submission attaches its handlers to a new task.
                Enabled = false;
                Cursor = Cursors.WaitCursor;
                BetfairAPITask task = NewBetSubmissionTask;
                task.NotifyFailure.EventHandlers += OnSubmitBetError;
                task.NotifySuccess.EventHandlers += OnSubmitBetSuccess;
                task.ExecuteTaskAsync();
            }
        }

        /// <summary>
        /// Cycle: NONE goes to IP on a keep-bets market, otherwise to SP on a BSP market, otherwise
        /// stays NONE. IP goes to SP or NONE, and SP goes to NONE. Example: a BSP market without
        /// keep-bets alternates between NONE and SP.
        /// </summary>
        public void ToggleBetPersistence()
        {
            switch (betPersistenceType)
            {
                case BetfairAPI.Betfair.Sports.Exchange.BetPersistenceTypeEnum.NONE:
                    betPersistenceType = LayoutManager.Market.IsKeepBetsMarket
                        ? BetfairAPI.Betfair.Sports.Exchange.BetPersistenceTypeEnum.IP
                        : (LayoutManager.Market.BSPMarket ? BetfairAPI.Betfair.Sports.Exchange.BetPersistenceTypeEnum.SP : BetfairAPI.Betfair.Sports.Exchange.BetPersistenceTypeEnum.NONE);
                    break;

                case BetfairAPI.Betfair.Sports.Exchange.BetPersistenceTypeEnum.IP:
                    betPersistenceType = LayoutManager.Market.BSPMarket ? BetfairAPI.Betfair.Sports.Exchange.BetPersistenceTypeEnum.SP : BetfairAPI.Betfair.Sports.Exchange.BetPersistenceTypeEnum.NONE;
                    break;

                case BetfairAPI.Betfair.Sports.Exchange.BetPersistenceTypeEnum.SP:
                    betPersistenceType = BetfairAPI.Betfair.Sports.Exchange.BetPersistenceTypeEnum.NONE;
                    break;
            }
            Refresh();
        }

        protected abstract void OnSubmitBetSuccess(BetfairAPITask task);
        public abstract void CancelBet();
        protected abstract BetfairAPITask NewBetSubmissionTask { get; }

        #endregion
        #region BetLayoutBackgroungManager

        /// <summary>
        /// A linear list of parameter sets that each carry their bitmap. On a miss, the requesting
        /// control draws the bitmap and the param instance itself is stored as the new entry.
        /// </summary>
        protected class BetLayoutBackgroungManager : System.Collections.Generic.List<BetLayoutParameters>
        {
            public Bitmap GetBackgroundBitmap(BetAmendmentControl ctrl, BetLayoutParameters param)
            {
                foreach (BetLayoutParameters layout in this)
                {
                    if (param.Equals(layout))
                    {
                        return layout.bitmap;
                    }
                }
                param.bitmap = ctrl.CreateBackgroundBitmap(param);
                Add(param);
                return param.bitmap;
            }
        }

        #endregion
        #region BetLayoutParameters

        public enum BetAmendmentControlType
        {
            Place,
            Unmatched,
            UnmatchedSP,
        }

        /// <summary>
        /// Captures everything that affects how the background looks. The protected constructor
        /// reads the shared settings, and each public constructor adds the fields for one concrete
        /// control type.
        /// </summary>
        public class BetLayoutParameters
        {
            protected BetLayoutParameters(BetAmendmentControl ctrl)
            {
                layout_Type = ctrl.br.LayoutType;
                enabled = ctrl.Enabled;
                show_selection_name = ctrl.ShowSelectionName;
                // Records whether the current odds are the market's lowest or highest rung.
                lowest_odds = ctrl.LayoutManager.Market.OddsManager.IsLowestOdds(ctrl.OddsControl.Odds);
                highest_odds = ctrl.LayoutManager.Market.OddsManager.IsHighestOdds(ctrl.OddsControl.Odds);

                show_bet_info = ctrl.br.ShowBetInfo.Value;
                show_selection_separators = ctrl.br.ShowSelectionSeparators.Value;
                show_bet_separators = ctrl.br.ShowBetSeparators.Value;
            }

            public BetLayoutParameters(UnmatchedBetControl ctrl) : this(ctrl as BetAmendmentControl)
            {
                ControlType = BetAmendmentControlType.Unmatched;
                bet_type = ctrl.BetType;
                is_summary = ctrl.IsSummary;
                // For unmatched bets, show_bet_info is replaced by the control's ValidBet.
                show_bet_info = ctrl.ValidBet; 
            }

            public BetLayoutParameters(UnmatchedSPBetControl ctrl) : this(ctrl as BetAmendmentControl)
            {
                ControlType = BetAmendmentControlType.UnmatchedSP;
                bet_type = ctrl.BetType;
                hide_odds = ctrl.HideOdds;
                // Also set when the odds reach the editor's own limits, which SetData narrows to
                // the bet's price for unmatched SP bets.
                lowest_odds |= (ctrl.OddsControl.Odds == ctrl.OddsControl.MinOdds);
                highest_odds |= (ctrl.OddsControl.Odds == ctrl.OddsControl.MaxOdds);
                fixed_stake = true;
            }

            public BetLayoutParameters(PlaceBetControl ctrl) : this(ctrl as BetAmendmentControl)
            {
                ControlType = BetAmendmentControlType.Place;
                bet_type = ctrl.BetType;

                system_changed = ctrl.OddsControl.SystemChanged;
            }

            /// <summary>
            /// Chains through the PlaceBetControl constructor, so it gets the Place type and
            /// system_changed, then adds hide_odds.
            /// </summary>
            public BetLayoutParameters(PlaceSPBetControl ctrl) : this(ctrl as PlaceBetControl)
            {
                hide_odds = ctrl.HideOdds;
            }

            public BetAmendmentControlType ControlType;
            public Bitmap bitmap;
            public LayoutManager.BetLayoutTypeEnum layout_Type;
            public BetfairAPI.Betfair.Sports.Exchange.BetTypeEnum bet_type;
            public bool enabled;
            public bool show_bet_info;
            public bool show_selection_name;
            public bool is_summary;
            public bool show_selection_separators;
            public bool show_bet_separators;
            public bool lowest_odds;
            public bool highest_odds;
            public bool system_changed;
            public bool hide_odds;
            public bool fixed_stake;

            /// <summary>
            /// Compares field by field and leaves out bitmap, so fresh parameters match a cached
            /// entry. It is an overload, not an override of object.Equals, and GetBackgroundBitmap
            /// calls it directly.
            /// </summary>
            public bool Equals(BetLayoutParameters obj)
            {
                return
                  ControlType == obj.ControlType &&
                  layout_Type == obj.layout_Type &&
                  bet_type == obj.bet_type &&
                  enabled == obj.enabled &&
                  show_bet_info == obj.show_bet_info &&
                  show_selection_name == obj.show_selection_name &&
                  is_summary == obj.is_summary &&
                  show_selection_separators == obj.show_selection_separators &&
                  show_bet_separators == obj.show_bet_separators &&
                  lowest_odds == obj.lowest_odds &&
                  highest_odds == obj.highest_odds &&
                  system_changed == obj.system_changed &&
                  hide_odds == obj.hide_odds;
            }
        }

        #endregion
    }
}
