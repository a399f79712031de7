using BetfairAPIImplementations;
using FenleVio.CoreDataTypes;
using FenleVio.Options;
using BetfairAPI;
using BetfairAPI.DataTypes;
using BetfairAPI.TaskBase;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace FenleVio.Controls
{
    public partial class Ladders : Panel, IDoLayout, IContextMenuStrip, CoreDataTypes.IMarketSuscriber, IHelpFile
    {
        public class SelectionLadderChooser
        {
            public readonly Selection Selection;
            public readonly int Ladder;
            public SelectionLadderChooser(Selection selection, int ladder)
            {
                Selection = selection;
                Ladder = ladder;
            }
        }

        public VoidEvent AutoCentreAll = new VoidEvent();

        public static VoidEventWithParam<SortedList<Selection, int>> GetSelectionPositions = new VoidEventWithParam<SortedList<Selection, int>>();
        public static VoidEventWithParam<SelectionLadderChooser> SelectionLadderRequest = new VoidEventWithParam<SelectionLadderChooser>();
        public static VoidEventWithParam<Market> PreSelectionSwitch = new VoidEventWithParam<Market>();
        public static VoidEventWithParam<Market> PostSelectionSwitch = new VoidEventWithParam<Market>();

        public readonly VoidEvent contextMenuChange = new VoidEvent();
        public VoidEvent ContextMenuChange { get { return contextMenuChange; } }
        private LaddersMenu menu;
        public ContextMenuStrip ParentMenu { get { return menu; } }

        public List<SelectionChooserMenuData> GetSelectionMenuItems()
        {
            List<SelectionChooserMenuData> items = new List<SelectionChooserMenuData>();
            if (Market != null)
            {
                // GlobalOrdering selects the market-wide selection order; otherwise the
                // ladder-specific order is used. SetMarket makes the same choice, so the menu
                // lists selections in the order the ladders are filled.
                List<Selection> selections = LadderOptions.GlobalOrdering.Value == true ? Market.selectionDisplayManager.Selections : Market.selectionDisplayManager.LadderSelections;
                foreach (Selection selection in selections)
                {
                    items.Add(new SelectionChooserMenuData(selection));
                }
            }
            // Ladder is looked up per selection after the list is built, so a selection not
            // currently shown in any ladder gets a null Ladder.
            foreach (SelectionChooserMenuData item in items)
            {
                item.Ladder = GetLadder(item.Selection);
            }
            return items;
        }

        /// <summary>
        /// Returns the first ladder in any row whose LadderRow.GetLadder matches the selection, or
        /// null when none does. Non-row child controls are skipped.
        /// </summary>
        private Ladder GetLadder(Selection selection)
        {
            foreach (Control c in this.Controls)
            {
                if (c is LadderRow)
                {
                    Ladder result = (c as LadderRow).GetLadder(selection);
                    if (result != null)
                    {
                        return result;
                    }
                }
            }
            return null;
        }

        private Market market = null;
        public Market Market { get { return market; } }

        /// <summary>
        /// Zero is the default enum value, so the first status seen by OnMarketDataChanged is
        /// treated as a change unless it also equals zero.
        /// </summary>
        private BetfairAPI.MarketStatusEnum LastMarketStatus = 0;

        public readonly LadderForm MyLadderForm;
        public Size MyFloatingSize = new Size(400, 400);

        /// <summary>
        /// A 1x1 bitmap and its Graphics exist only so text can be measured outside any paint call.
        /// They are shared by every Ladders instance through the static fields.
        /// </summary>
        public static readonly Bitmap SizingBitmap;
        public static readonly Graphics SizingGraphics;

        public readonly LadderOptions LadderOptions;

        public readonly ColumnDynamics PriceColumnDynamics;
        public readonly ColumnDynamics TradedColumnDynamics;
        public readonly ColumnDynamics BackStakeColumnDynamics;
        public readonly ColumnDynamics LayStakeColumnDynamics;
        public readonly ColumnDynamics BackBetColumnDynamics;
        public readonly ColumnDynamics LayBetColumnDynamics;
        public readonly ColumnDynamics PLColumnDynamics;
        public readonly ColumnDynamics PIQColumnDynamics;
        public readonly ColumnDynamics ChartColumnDynamics;

        public readonly EnhancedType<int> LadderColumns = new EnhancedType<int>(1);
        public readonly EnhancedType<int> LadderRows = new EnhancedType<int>(1);
        public readonly BOOL HedgeMarketTrigger = new BOOL();

        /// <summary>
        /// Returns 0 when no market is set, so callers see the enum's default value instead of the
        /// configured PriceDisplay.
        /// </summary>
        public BetfairAPI.DataTypes.MarketPricesInfo.UpdateTypeEnum PriceUpdateType
        {
            get
            {
                if (Market != null)
                {
                    return LadderOptions.PriceDisplay.Value;
                }
                else
                {
                    return 0;
                }
            }
        }

        public string HelpFile { get { return "Ladder Interface"; } }

        /// <summary>
        /// Relies on Controls[0] being a LadderRow whose first child is a Ladder. Returns null when
        /// there are no rows or the first row is empty.
        /// </summary>
        public Selection FirstSelection
        {
            get
            {
                if (this.Controls.Count > 0 && this.Controls[0].Controls.Count > 0)
                {
                    return (this.Controls[0].Controls[0] as Ladder).Selection;
                }
                return null;
            }
        }

        public bool RedrawBuffers = false;

        private int rowHeight = 20;
        public int RowHeight { get { return rowHeight; } }
        /// <summary>
        /// Hides Control.Height so each visible row gets an equal share of the height. For example,
        /// 600 pixels over 3 rows gives 200 each, with integer division dropping any remainder. At
        /// least LadderRows.Value row controls must already exist.
        /// </summary>
        public new int Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                base.Height = value;
                for (int i = 0; i < LadderRows.Value; i++)
                {
                    this.Controls[i].Height = this.Height / LadderRows.Value;
                }
            }
        }

        /// <summary>
        /// Built once per process before any instance, so DoLayout can measure text before any
        /// handle exists.
        /// </summary>
        static Ladders()
        {
            SizingBitmap = new Bitmap(1, 1);
            SizingGraphics = Graphics.FromImage(SizingBitmap);
        }

        /// <summary>
        /// The column indexes 1 to 9 passed to ColumnDynamics are fixed per column kind. The chart
        /// column is the only one created with the extra true flag.
        /// </summary>
        public Ladders(LadderFormOptions LadderFormOptions)
        {
            this.DoubleBuffered = true;
            this.LadderOptions = FenleVio.Options.ApplicationOptionsManager.LadderOptions;
            this.menu = new LaddersMenu(LadderOptions, LadderFormOptions, this);
            this.PriceColumnDynamics = new ColumnDynamics(this, 1, FenleVio.Options.ApplicationOptionsManager.LadderOptions.PriceColumnOptions);
            this.TradedColumnDynamics = new ColumnDynamics(this, 2, FenleVio.Options.ApplicationOptionsManager.LadderOptions.TradedColumnOptions);
            this.BackStakeColumnDynamics = new ColumnDynamics(this, 3, FenleVio.Options.ApplicationOptionsManager.LadderOptions.BackStakeColumnOptions);
            this.LayStakeColumnDynamics = new ColumnDynamics(this, 4, FenleVio.Options.ApplicationOptionsManager.LadderOptions.LayStakeColumnOptions);
            this.BackBetColumnDynamics = new ColumnDynamics(this, 5, FenleVio.Options.ApplicationOptionsManager.LadderOptions.BackBetColumnOptions);
            this.LayBetColumnDynamics = new ColumnDynamics(this, 6, FenleVio.Options.ApplicationOptionsManager.LadderOptions.LayBetColumnOptions);
            this.PLColumnDynamics = new ColumnDynamics(this, 7, FenleVio.Options.ApplicationOptionsManager.LadderOptions.PLColumnOptions);
            this.ChartColumnDynamics = new ColumnDynamics(this, 8, FenleVio.Options.ApplicationOptionsManager.LadderOptions.ChartColumnOptions, true);
            this.PIQColumnDynamics = new ColumnDynamics(this, 9, FenleVio.Options.ApplicationOptionsManager.LadderOptions.PIQColumnOptions);

            BackColor = Options.Palette.Colour("Header Dark Shade");

            // All three market-wide events share one handler, which ignores markets other than
            // this one.
            FenleVio.CoreDataTypes.Market.TradedVolumeChanged.EventHandlers += OnMarketDataChanged;
            FenleVio.CoreDataTypes.Market.PricesChanged.EventHandlers += OnMarketDataChanged;
            FenleVio.CoreDataTypes.Market.BetsChanged.EventHandlers += OnMarketDataChanged;

            LadderOptions.CentreAllLadders.OnChanged.EventHandlers += AutoCentreAll.TriggerEvent;
            LadderOptions.PriceDisplay.OnChanged.EventHandlers += OnPriceDisplayTypeChange;

            FenleVio.Options.ApplicationOptionsManager.ColumnOrdering.ColumnOrderChanged.EventHandlers += ColumnOrderChanged;

            FenleVio.CoreDataTypes.SelectionDisplayManager.DisplayChanged.EventHandlers += OnDisplayChange;
            FenleVio.CoreDataTypes.SelectionDisplayManager.LadderDisplayChanged.EventHandlers += OnDisplayChange;
            HedgeMarketTrigger.OnChanged.EventHandlers += HedgeMarket;
            FenleVio.CoreDataTypes.Market.Subscribe(this);
            FenleVio.CoreDataTypes.Market.TurnedInplay.EventHandlers += AtMarketTurnedInPlay;

            GetSelectionPositions.EventHandlers += OnGetSelectionPositions;
            SelectionLadderRequest.EventHandlers += OnSelectionLadderRequest;

            // A new palette redraws this panel's backgrounds, then its cells and headers.
            Palette.PaletteChanged.EventHandlers += OnPaletteChanged;
            FenleVio.Options.ApplicationOptionsManager.LadderOptions.GlobalOrdering.OnChanged.EventHandlers += OnGlobalOrderingChange;

            // Created last, after every option and event hookup is in place, because the form
            // receives this panel.
            MyLadderForm = new LadderForm(LadderFormOptions, this);

        }

        /// <summary>
        /// The static sizing bitmap and graphics are shared by every Ladders instance, so they are
        /// not disposed here. SetMarket(null) clears the
        /// selection on every ladder.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                FenleVio.CoreDataTypes.Market.TradedVolumeChanged.EventHandlers -= OnMarketDataChanged;
                FenleVio.CoreDataTypes.Market.PricesChanged.EventHandlers -= OnMarketDataChanged;
                FenleVio.CoreDataTypes.Market.BetsChanged.EventHandlers -= OnMarketDataChanged;
                LadderOptions.CentreAllLadders.OnChanged.EventHandlers -= AutoCentreAll.TriggerEvent;
                LadderOptions.PriceDisplay.OnChanged.EventHandlers -= OnPriceDisplayTypeChange;
                FenleVio.Options.ApplicationOptionsManager.ColumnOrdering.ColumnOrderChanged.EventHandlers -= ColumnOrderChanged;
                FenleVio.CoreDataTypes.SelectionDisplayManager.DisplayChanged.EventHandlers -= OnDisplayChange;
                FenleVio.CoreDataTypes.SelectionDisplayManager.LadderDisplayChanged.EventHandlers -= OnDisplayChange;
                HedgeMarketTrigger.OnChanged.EventHandlers -= HedgeMarket;
                FenleVio.CoreDataTypes.Market.TurnedInplay.EventHandlers -= AtMarketTurnedInPlay;
                GetSelectionPositions.EventHandlers -= OnGetSelectionPositions;
                SelectionLadderRequest.EventHandlers -= OnSelectionLadderRequest;
                FenleVio.Options.ApplicationOptionsManager.LadderOptions.GlobalOrdering.OnChanged.EventHandlers -= OnGlobalOrderingChange;
                Palette.PaletteChanged.EventHandlers -= OnPaletteChanged;
                SetMarket(null);
                FenleVio.CoreDataTypes.Market.Unsubscribe(this);
            }
            base.Dispose(disposing);
        }

        private void OnPaletteChanged()
        {
            FenleVio.Options.ApplicationOptionsManager.LadderOptions.RedrawBackBuffers.Value = true;
            ResetBackBuffers();
        }

        /// <summary>
        /// Clears every ladder's selection when the market changes, or whenever null is passed,
        /// then refills. Passing the same non-null market keeps the current selections and just
        /// reassigns them in order.
        /// </summary>
        public void SetMarket(Market mkt)
        {
            // The static LastLadder reference is cleared on every call, whether or not the market
            // changes.
            Ladder.LastLadder = null;
            if (market != mkt || mkt == null)
            {
                foreach (LadderRow row in this.Controls)
                {
                    foreach (Ladder ladder in row.Controls)
                    {
                        ladder.Selection = null;
                    }
                }
                market = mkt;
            }
            if (mkt == null)
            {
                return;
            }
            Market.SubscriberChanged();

            List<Ladder> ladders = AllLadders();
            List<Selection> selections = LadderOptions.GlobalOrdering.Value == true ? Market.selectionDisplayManager.Selections : Market.selectionDisplayManager.LadderSelections;

            // On BetDAQ every selection is first hidden from the ladder. The
            // BetDaqTradedVolumeSelections(-1) call below runs after the ladders have been
            // reassigned.
            if (BetfairAPI.TaskBase.BetfairAPITask.BetdaqFlag.Value == BetfairAPI.TaskBase.BetfairAPITask.ProductExchange.Betdaq)
            {
                foreach (Selection selection in selections)
                {
                    if (selection != null)
                    {
                        selection.VisibleInLadder = false;
                    }
                }
            }

            // AllLadders lists ladders from last to first, so indexing from the end puts
            // selections[0] into the top-left ladder. Selections beyond the ladder count are left
            // unassigned.
            for (int i = 0; i < selections.Count && i < ladders.Count; i++)
            {
                ladders[ladders.Count - i - 1].Selection = selections[i];
            }

            if (BetfairAPI.TaskBase.BetfairAPITask.BetdaqFlag.Value == BetfairAPI.TaskBase.BetfairAPITask.ProductExchange.Betdaq)
            {
                MarketManager.BetDaqTradedVolumeSelections(-1);
            }
        }

        /// <summary>
        /// Walks rows and columns in reverse, so the result runs from the bottom-right ladder to
        /// the top-left one. If there are fewer child controls than LadderRows × LadderColumns, the
        /// error is logged and the ladders gathered so far are returned.
        /// </summary>
        public List<Ladder> AllLadders()
        {
            List<Ladder> results = new List<Ladder>();
            try
            {
                for (int i = 1; i <= LadderRows.Value; i++)
                {
                    for (int j = 1; j <= LadderColumns.Value; j++)
                    {
                        results.Add(this.Controls[LadderRows.Value - i].Controls[LadderColumns.Value - j] as Ladder);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorManager.LogException(this, "AllLadders()", ex);
            }
            return results;
        }

        /// <summary>
        /// Centring at in-play happens only for this panel's own market, only when the option is
        /// on, and only while the panel is visible.
        /// </summary>
        public void AtMarketTurnedInPlay(Market mkt)
        {
            if (mkt == this.Market && LadderOptions.CentreLaddersAtInPlay == true)
            {
                if (Visible)
                {
                    AutoCentreAll.TriggerEvent();
                }
            }
        }

        /// <summary>
        /// Only a display change from this market's own manager triggers a refill. Exceptions are
        /// logged, not rethrown, because this runs from a shared static event.
        /// </summary>
        public void OnDisplayChange(SelectionDisplayManager mgr)
        {
            try
            {
                if (market != null && mgr == Market.selectionDisplayManager)
                {
                    this.SetMarket(Market);
                }
            }
            catch (Exception ex)
            {
                ErrorManager.LogException(this, "OnDisplayChange(SelectionDisplayManager mgr)", ex);
            }
        }

        /// <summary>
        /// Sets the stake on every ladder header, then rebuilds each selection's ladder properties.
        /// The stake type is kept, and the display text becomes Stake.ToString().
        /// </summary>
        public void SetStake(double Stake)
        {
            foreach (LadderRow row in this.Controls)
            {
                foreach (Ladder ladder in row.Controls)
                {
                    ladder.Header.SetStake(Stake);
                }
            }
            if (Market != null)
            {
                foreach (Selection selection in Market.Selections)
                {
                    selection.currentLadderProperties = new Selection.CurrentLadderProperties(Stake, selection.currentLadderProperties.StakingType, Stake.ToString());
                }
            }
        }

        private void OnPriceDisplayTypeChange()
        {
            if (Market != null)
            {
                Market.SubscriberChanged();
            }
        }

        /// <summary>
        /// Row count depends on the number of selections against MaxColumns. For example, with
        /// MaxColumns 4: 3 selections give 1 row, 7 give 2 rows (if MaxRows allows), and 10 give
        /// min(MaxRows, 3) rows. Columns are the selections per row rounded up, capped at
        /// MaxColumns. For example, 7 selections over 2 rows gives (7+1)/2 = 4 columns.
        /// </summary>
        public void DoLayout()
        {
            int oldLadderRows = LadderRows.Value;
            int oldLadderColumns = LadderColumns.Value;

            if (Market != null)
            {
                if (Market.Selections.Count <= LadderOptions.MaxColumns.Value)
                {
                    LadderRows.Value = 1;
                }
                else if (Market.Selections.Count <= LadderOptions.MaxColumns.Value * 2)
                {
                    LadderRows.Value = LadderOptions.MaxRows.Value == 1 ? 1 : 2;
                }
                else
                {
                    LadderRows.Value = LadderOptions.MaxRows.Value < 3 ? LadderOptions.MaxRows.Value : 3;
                }
                int c = (Market.Selections.Count + LadderRows.Value - 1) / LadderRows.Value;
                LadderColumns.Value = c <= LadderOptions.MaxColumns.Value ? c : LadderOptions.MaxColumns.Value;
            }

            this.BackColor = FenleVio.Options.Palette.Colour("Header Dark Shade");
            // Column text widths are measured from runs of the digit 8 of the maximum length.
            // Skipping the leading '.' (Substring(1, n)) gives n eights, and starting at 0 gives a
            // '.' followed by n-1 eights. Each length must stay within the 21-character string or
            // Substring throws.
            string EightsString = ".88888888888888888888";

            if (Market != null)
            {
                this.TradedColumnDynamics.LadderColumnOptions.ColumnTextWidth.Value = (int)SizingGraphics.MeasureString(EightsString.Substring(1, Market.MaxTradedLength), LadderOptions.LadderStandardFont).Width;
                this.BackStakeColumnDynamics.LadderColumnOptions.ColumnTextWidth.Value = (int)SizingGraphics.MeasureString(EightsString.Substring(1, Market.MaxStakeLength), LadderOptions.LadderStandardFont).Width;
                this.LayStakeColumnDynamics.LadderColumnOptions.ColumnTextWidth.Value = (int)SizingGraphics.MeasureString(EightsString.Substring(1, Market.MaxStakeLength), LadderOptions.LadderStandardFont).Width;
                this.PriceColumnDynamics.LadderColumnOptions.ColumnTextWidth.Value = (int)SizingGraphics.MeasureString(EightsString.Substring(0, Market.MaxPriceLength), LadderOptions.LadderBoldFont).Width;
                this.BackBetColumnDynamics.LadderColumnOptions.ColumnTextWidth.Value = (int)SizingGraphics.MeasureString(EightsString.Substring(0, 6), LadderOptions.LadderStandardFont).Width;
                this.LayBetColumnDynamics.LadderColumnOptions.ColumnTextWidth.Value = (int)SizingGraphics.MeasureString(EightsString.Substring(0, 6), LadderOptions.LadderStandardFont).Width;
                this.PLColumnDynamics.LadderColumnOptions.ColumnTextWidth.Value = (int)SizingGraphics.MeasureString(EightsString.Substring(0, 8), LadderOptions.LadderStandardFont).Width;
                // The chart column takes its width directly from the ChartWidth option and is not
                // measured from text.
                this.ChartColumnDynamics.LadderColumnOptions.ColumnTextWidth.Value = LadderOptions.ChartWidth.Value;
                this.PIQColumnDynamics.LadderColumnOptions.ColumnTextWidth.Value = (int)SizingGraphics.MeasureString(EightsString.Substring(0, Market.MaxStakeLength), LadderOptions.LadderStandardFont).Width;
            }

            this.SuspendLayout();

            // Rows are only ever added, never removed. Surplus rows are hidden so they can be
            // reused if the row count grows again.
            while (LadderOptions != null && LadderRows.Value > this.Controls.Count)
            {
                this.Controls.Add(new LadderRow(LadderOptions, this));
            }
            for (int i = 0; i < this.Controls.Count; i++)
            {
                this.Controls[i].Visible = i < LadderRows.Value;
                if (i < LadderRows.Value)
                {
                    (this.Controls[i] as LadderRow).DoLayout();
                }
            }

            int rowWidth = 0;
            // Needs at least one row containing at least one ladder. The panel width assumes every
            // ladder is as wide as the first.
            for (int i = 0; i < this.Controls[0].Controls.Count; i++)
            {
                rowWidth += this.Controls[0].Controls[i].Width;
            }
            this.Width = this.Controls[0].Controls[0].Width * LadderColumns.Value;

            // Reassigning Height runs the hiding setter, so the new row count is shared out over
            // the current height.
            this.Height = this.Height;
            SizeF sz = SizingGraphics.MeasureString("888.88", LadderOptions.LadderStandardFont);
            rowHeight = (int)(sz.Height - 2 + LadderOptions.HorizontalSpacing.Value * 2);
            this.ResumeLayout();
            // The ladders are refilled only when the grid shape changed, because existing ladders
            // keep their selections otherwise.
            if (oldLadderRows != LadderRows.Value || oldLadderColumns != LadderColumns.Value)
            {
                SetMarket(Market);
            }
            // Centring is suppressed while ResetBackBuffers is running, because it calls DoLayout
            // itself.
            if (!ResettingBuffers)
            {
                AutoCentreAll.TriggerEvent();
            }
        }

        /// <summary>
        /// Only the first row is asked to redraw, and only when RedrawBackBuffers is set. The flag
        /// is cleared afterwards in every case, so each request is served once.
        /// </summary>
        public void DrawBackgroundBitmaps()
        {
            if (FenleVio.Options.ApplicationOptionsManager.LadderOptions.RedrawBackBuffers.Value == true)
            {
                (this.Controls[0] as LadderRow).DrawBackgroundBitmaps();
            }
            FenleVio.Options.ApplicationOptionsManager.LadderOptions.RedrawBackBuffers.Value = false;
        }

        private bool ResettingBuffers = false;

        /// <summary>
        /// ResettingBuffers stays true across the DoLayout call so that the layout does not trigger
        /// auto-centring. The flag is not restored if an exception is thrown.
        /// </summary>
        public void ResetBackBuffers()
        {
            ResettingBuffers = true;
            DoLayout();
            DrawBackgroundBitmaps();
            for (int i = 0; i < LadderRows.Value; i++)
            {
                (this.Controls[i] as LadderRow).ResetBackBuffers();
            }
            ResettingBuffers = false;
        }

        public void ColumnOrderChanged()
        {
            DoLayout();
        }

        /// <summary>
        /// Updates are ignored for other markets, and for a CLOSED or INACTIVE market whose status
        /// is unchanged. The primary ladders are updated
        /// before the secondary ones, and the status is recorded only after both.
        /// </summary>
        public void OnMarketDataChanged(Market market)
        {
            if (this.Market != market || market == null)
            {
                return;
            }
            if ((Market.MarketStatus == MarketStatusEnum.CLOSED || market.MarketStatus == MarketStatusEnum.INACTIVE)
                && LastMarketStatus == Market.MarketStatus)
            {
                return;
            }
            UpdateLadders(true);
            UpdateLadders(false);
            LastMarketStatus = Market.MarketStatus;
        }

        public void UpdateLadders(bool primary_ladder)
        {
            foreach (LadderRow row in this.Controls)
            {
                row.UpdateLadders(primary_ladder);
            }
            Update();
        }

        /// <summary>
        /// Switching global ordering on refills the ladders directly. Switching it off re-sorts the
        /// market's own ladder order, which is expected to raise a display change that refills
        /// them.
        /// </summary>
        public void OnGlobalOrderingChange()
        {
            if (LadderOptions.GlobalOrdering.Value == true)
            {
                this.SetMarket(Market);
            }
            else
            {
                if (Market != null)
                {
                    Market.selectionDisplayManager.Sort();
                }
            }
        }

        public override void Refresh()
        {
            MyLadderForm.Toolbar.RefreshToolBar();
            base.Refresh();
        }

        public void HedgeMarket()
        {
            Ladder.HedgeMarket(Market, PlaceBetSource.LADDERS_HEDGE_MARKET);
        }

        public void HedgeMarket(PlaceBetSource source)
        {
            Ladder.HedgeMarket(Market, source);
        }

        /// <summary>
        /// Positions are numbered from 1 across rows. For example, with 4 columns, row 0 starts at
        /// 1 and row 1 starts at 5.
        /// </summary>
        public void OnGetSelectionPositions(SortedList<Selection, int> list)
        {
            for (int i = 0; i < this.LadderRows.Value; i++)
            {
                (this.Controls[i] as LadderRow).OnGetSelectionPositions(list, i * LadderColumns.Value + 1);
            }
        }

        /// <summary>
        /// Ladder is a 1-based position. The request is ignored for another market, for a position
        /// past the number of selections, or for a position past the grid size. For example, with 4
        /// columns, position 6 maps to row (6-1)/4 = 1 and column (6-1)%4 = 1.
        /// </summary>
        public void OnSelectionLadderRequest(SelectionLadderChooser SelectionLadderChooser)
        {
            if (SelectionLadderChooser.Selection.Market != this.Market || this.Market.Selections.Count < SelectionLadderChooser.Ladder)
            {
                return;
            }
            if (SelectionLadderChooser.Ladder > LadderColumns.Value * LadderRows.Value)
            {
                return;
            }
            Ladder ChosenLadder = this.Controls[(SelectionLadderChooser.Ladder - 1) / LadderColumns.Value].Controls[(SelectionLadderChooser.Ladder - 1) % LadderColumns.Value] as Ladder;
            // The pre and post events bracket the swap so listeners can act around the reorder.
            PreSelectionSwitch.TriggerEvent(SelectionLadderChooser.Selection.Market);
            this.Market.selectionDisplayManager.Swap(SelectionLadderChooser.Selection, ChosenLadder.Selection);
            PostSelectionSwitch.TriggerEvent(SelectionLadderChooser.Selection.Market);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
        }

    }
}
