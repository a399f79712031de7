/*
 * Paints the one-line column header above a bet panel, with labels for selection, stake, odds,
 * profit/loss and, in some layouts, bet reference and date. BetSubPanelHeader holds the shared
 * painting: OnPaint picks colours from the header type, draws each label into a rectangle chosen
 * by the layout type, and ends with DrawBetInfoHeaders. Subclasses change only the label texts,
 * whether odds are hidden and whether the bet info headers are drawn. The header width follows
 * LayoutManager.ControlWidth and is recomputed whenever either layout-changed event fires.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using FenleVio.Options;
using FenleVio.CoreDataTypes;
using BetfairAPI.Betfair.Sports.Exchange;
using FenleVio.Forms.Floating_Controls;
using Market = FenleVio.CoreDataTypes.Market;

namespace FenleVio.Controls
{ 
    /// <summary>
    /// Abstract base: derived headers override the virtual label properties and DrawBetInfoHeaders,
    /// and OnPaint uses them in a fixed order.
    /// </summary>
    public abstract class BetSubPanelHeader : Control
    {
        #region Control Setup

        /// <summary>
        /// Height of every label rectangle; LINE_TOP is the y offset each label starts at inside
        /// the 22-pixel-high header.
        /// </summary>
        private const int TEXT_BOX_HEIGHT = 13;
        private const int LINE_TOP = 5;
        /// <summary>
        /// Panel display settings supplied by the owning bet control; layout type, single-panel
        /// mode and separators are read from here on every paint.
        /// </summary>
        protected readonly BetsControl.BetDisplayOptions DisplayOptions;
        private readonly LayoutManager LayoutManager;
        public BetTypeEnum BetType;

        /// <summary>
        /// A lay bet type always gives Lay, even in single-panel mode; otherwise single-panel mode
        /// gives Both and separate panels give Back.
        /// </summary>
        public BetHeaderTypeEnum HeaderType
        {
            get
            {
                if (BetType == BetTypeEnum.L)
                    return BetHeaderTypeEnum.Lay;
                if (DisplayOptions.UseSinglePanel == false)
                    return BetHeaderTypeEnum.Back;
                return BetHeaderTypeEnum.Both;
            }
        }

        /// <summary>
        /// Defaults for the column labels, each passed through TranslationManager under the "Bet
        /// Control" section; subclasses replace them for SP bets.
        /// </summary>
        protected virtual bool HideOdds { get { return false; } }
        protected virtual String Odds { get { return TranslationManager.Translate("Bet Control", "Odds"); } }
        protected virtual String Stake { get { return TranslationManager.Translate("Bet Control", "Stake"); } }
        protected virtual String DateColumnName { get { return TranslationManager.Translate("Bet Control", "Date Placed"); } }

        /// <summary>
        /// Reads the shared BetTotalDisplay setting: Payout mode labels the column "Payout" for
        /// every header type; otherwise Back shows "Profit" and both Lay and Both show "Liability".
        /// </summary>
        protected virtual String PandL
        {
            get
            {
                if (BetsControl.BetDisplayOptions.BetTotalDisplay == LayoutManager.BetTotalDisplayEnum.Payout)
                    return TranslationManager.Translate("Bet Control", "Payout");
                if (HeaderType == BetHeaderTypeEnum.Back)
                    return TranslationManager.Translate("Bet Control", "Profit");
                return TranslationManager.Translate("Bet Control", "Liability");
            }
        }

        /// <summary>
        /// Each label rectangle has three fixed positions: Slim, Ultra_Slim, and a wider default
        /// for every other layout type.
        /// </summary>
        protected Rectangle SelectionRectangle
        {
            get
            {
                if (DisplayOptions.LayoutType == LayoutManager.BetLayoutTypeEnum.Slim)
                    return new Rectangle(3, LINE_TOP, 73, TEXT_BOX_HEIGHT);
                if (DisplayOptions.LayoutType == LayoutManager.BetLayoutTypeEnum.Ultra_Slim)
                    return new Rectangle(-20, -20, 0, 0);
                return new Rectangle(4, LINE_TOP, 200, TEXT_BOX_HEIGHT);
            }
        }

        protected Rectangle StakeRectangle
        {
            get
            {
                if (DisplayOptions.LayoutType == LayoutManager.BetLayoutTypeEnum.Slim)
                    return new Rectangle(137, LINE_TOP, 69, TEXT_BOX_HEIGHT);
                if (DisplayOptions.LayoutType == LayoutManager.BetLayoutTypeEnum.Ultra_Slim)
                    return new Rectangle(83, LINE_TOP, 69, TEXT_BOX_HEIGHT);
                return new Rectangle(263, LINE_TOP, 69, TEXT_BOX_HEIGHT);
            }
        }

        protected Rectangle PriceRectangle
        {
            get
            {
                if (DisplayOptions.LayoutType == LayoutManager.BetLayoutTypeEnum.Slim)
                    return new Rectangle(66, LINE_TOP, 64, TEXT_BOX_HEIGHT);
                if (DisplayOptions.LayoutType == LayoutManager.BetLayoutTypeEnum.Ultra_Slim)
                    return new Rectangle(12, LINE_TOP, 64, TEXT_BOX_HEIGHT);
                return new Rectangle(192, LINE_TOP, 64, TEXT_BOX_HEIGHT);
            }
        }

        protected Rectangle ProfitLossRectangle
        {
            get
            {
                if (DisplayOptions.LayoutType == LayoutManager.BetLayoutTypeEnum.Slim)
                    return new Rectangle(193, LINE_TOP, 79, TEXT_BOX_HEIGHT);
                if (DisplayOptions.LayoutType == LayoutManager.BetLayoutTypeEnum.Ultra_Slim)
                    return new Rectangle(139, LINE_TOP, 82, TEXT_BOX_HEIGHT);
                return new Rectangle(313, LINE_TOP, 82, TEXT_BOX_HEIGHT);
            }
        }

        /// <summary>
        /// Width comes from the layout type, while the height stays fixed at 22 pixels; TabStop is
        /// off and double buffering is on for painting.
        /// </summary>
        public BetSubPanelHeader(LayoutManager layout_manager, BetsControl.BetDisplayOptions BetOptions, BetTypeEnum type)
        {
            DisplayOptions = BetOptions;
            TabStop = false;
            DoubleBuffered = true;
            LayoutManager = layout_manager;
            BetType = type;
            this.Width = LayoutManager.ControlWidth(DisplayOptions.LayoutType);
            this.Height = 22;
            // Both the application layout option and the floating info form report layout changes,
            // and either one triggers OnLayoutChanged to resize the header.
            ApplicationOptionsManager.ApplicationOptions.Layout.OnChanged.EventHandlers += OnLayoutChanged;
            FloatingInfoControlForm.LayoutChanged.EventHandlers += OnLayoutChanged;
        }

        /// <summary>
        /// Only the width is recomputed; the height stays at the 22 set in the constructor.
        /// </summary>
        public void OnLayoutChanged()
        {
            this.Width = LayoutManager.ControlWidth(DisplayOptions.LayoutType);
        }

        #endregion

        #region Paint Methods

        //=================================
        // Paint Methods
        protected override void OnPaint(PaintEventArgs e)
        {
            // Optional one-pixel separator along the top edge, across the full width.
            if (DisplayOptions.ShowSelectionSeparators)
                e.Graphics.DrawLine(Palette.Pen("Selection Separator"), 0, 0, Width, 0);

            // The text brush follows the bet type first; the Both case below replaces it with the
            // table header brush.
            Brush brush;
            if (this.BetType != BetTypeEnum.B)
                brush = Palette.Brush("Lay Header Text");
            else
                brush = Palette.Brush("Back Header Text");

            // BackColor is assigned here during painting, so it follows the current header type on
            // each repaint; the untranslated title key is translated just before drawing.
            String title = "Selection";
            if (HeaderType == BetHeaderTypeEnum.Back)
            { 
                this.BackColor = Palette.Colour("Back Header");
                title = "Back";
            }
            if (HeaderType == BetHeaderTypeEnum.Lay)
            {
                this.BackColor = Palette.Colour("Lay Header");
                title = "Lay";
            }
            // Single-panel mode uses neutral table header colours and keeps the "Selection" title.
            if (HeaderType == BetHeaderTypeEnum.Both)
            {
                this.BackColor = Palette.Colour("Table Header Background");
                brush = Palette.Brush("Table Header Text");
            }

            title = TranslationManager.Translate("Bet Control", title);
            e.Graphics.DrawString(title, LayoutManager.BoldFont, brush, SelectionRectangle, LayoutManager.LeftAlignStringFormat);
            e.Graphics.DrawString(Stake, LayoutManager.BoldFont, brush, StakeRectangle, LayoutManager.CenterAlignStringFormat);
            // When odds are hidden, the profit/loss label is skipped too; when shown, it also
            // needs Market.ShowBetPL to allow it for this market.
            if (!HideOdds)
            {
                e.Graphics.DrawString(Odds, LayoutManager.BoldFont, brush, PriceRectangle, LayoutManager.CenterAlignStringFormat);
                if (Market.ShowBetPL(LayoutManager.Market))
                    e.Graphics.DrawString(PandL, LayoutManager.BoldFont, brush, ProfitLossRectangle, LayoutManager.RightAlignStringFormat);
            }
            // Bet info headers are drawn last, after the fixed labels, and then the base control
            // paints.
            DrawBetInfoHeaders(e.Graphics, brush);
            base.OnPaint(e);
        }

        /// <summary>
        /// Draws "Bet Ref" and the date label only in the List layout with bet info switched on;
        /// the date text is right-aligned in a box spanning x 487 to 587.
        /// </summary>
        protected virtual void DrawBetInfoHeaders(Graphics Graphics, Brush Brush)
        {
            if (DisplayOptions.LayoutType == LayoutManager.BetLayoutTypeEnum.List && DisplayOptions.ShowBetInfo)
            {
                Graphics.DrawString(TranslationManager.Translate("Bet Control", "Bet Ref"), LayoutManager.BoldFont, Brush, new Rectangle(430, LINE_TOP, 100, TEXT_BOX_HEIGHT), LayoutManager.LeftAlignStringFormat);
                Graphics.DrawString(DateColumnName, LayoutManager.BoldFont, Brush, new Rectangle(487, LINE_TOP, 100, TEXT_BOX_HEIGHT), LayoutManager.RightAlignStringFormat);
            }
        }
        #endregion
    }

    /// <summary>
    /// Bets that are still being placed have no reference or date, so this header draws no bet info
    /// headers.
    /// </summary>
    public class PlaceBetPanelHeader : BetSubPanelHeader
    {
        public PlaceBetPanelHeader(LayoutManager layout_manager, PlaceBetsControl.PlaceBetDisplayOptions BetOptions, BetTypeEnum type) : base(layout_manager, BetOptions, type) { }
        protected override void DrawBetInfoHeaders(Graphics Graphics, Brush Brush) { }
    }

    /// <summary>
    /// SP placement header: odds are minimum or maximum limits, and the stake label turns to
    /// liability for anything other than Back.
    /// </summary>
    public class PlaceSPBetPanelHeader : PlaceBetPanelHeader
    {
        public PlaceSPBetPanelHeader(LayoutManager layout_manager, PlaceSPBetsControl.PlaceSPBetDisplayOptions BetOptions, BetTypeEnum type) : base(layout_manager, BetOptions, type) { }

        /// <summary>
        /// Back bets have a minimum odds limit, lay bets a maximum, and the combined single-panel
        /// header shows "Min/Max".
        /// </summary>
        protected override String Odds
        {
            get
            {
                if (HeaderType == BetHeaderTypeEnum.Back)
                    return TranslationManager.Translate("SP Bet Controls", "Min Odds");
                if (HeaderType == BetHeaderTypeEnum.Lay)
                    return TranslationManager.Translate("SP Bet Controls", "Max Odds");
                return TranslationManager.Translate("SP Bet Controls", "Min/Max");
            }
        }

        /// <summary>
        /// Both and Lay headers show "Liability"; only Back shows "Stake".
        /// </summary>
        protected override String Stake { get { return TranslationManager.Translate("SP Bet Controls", HeaderType == BetHeaderTypeEnum.Back ? "Stake" : "Liability"); } }

        /// <summary>
        /// The odds column, and with it the profit/loss label in OnPaint, is hidden when the SP
        /// odds limit option is off.
        /// </summary>
        protected override bool HideOdds
        {
            get
            {
                // DisplayOptions is cast through object to the SP options type passed in by the
                // constructor, to reach SP_Odds_Limit.
                return ((PlaceSPBetsControl.PlaceSPBetDisplayOptions)(object)DisplayOptions).SP_Odds_Limit == false;
            }
        }

        /// <summary>
        /// Profit_Liability mode shows "Max Profit" for Back and "Min Profit" for Lay and Both; any
        /// other setting gives the payout labels.
        /// </summary>
        protected override String PandL
        {
            get
            {
                if (BetsControl.BetDisplayOptions.BetTotalDisplay == LayoutManager.BetTotalDisplayEnum.Profit_Liability)
                    return TranslationManager.Translate("SP Bet Controls", HeaderType == BetHeaderTypeEnum.Back ? "Max Profit" : "Min Profit");
                return TranslationManager.Translate("SP Bet Controls", HeaderType == BetHeaderTypeEnum.Back ? "Max Payout" : "Min Payout");
            }
        }
    }

    /// <summary>
    /// Unmatched bets header: same as the base except for the profit/loss label in single-panel
    /// mode.
    /// </summary>
    public class UnmatchedBetPanelHeader : BetSubPanelHeader
    {
        public UnmatchedBetPanelHeader(LayoutManager layout_manager, BetsControl.BetDisplayOptions BetOptions, BetTypeEnum type) : base(layout_manager, BetOptions, type) { }

        /// <summary>
        /// In single-panel mode with profit display the column holds both back and lay figures, so
        /// it is labelled "P / L"; every other case uses the base label.
        /// </summary>
        protected override String PandL
        {
            get
            {
                if (BetsControl.BetDisplayOptions.BetTotalDisplay == LayoutManager.BetTotalDisplayEnum.Payout || HeaderType != BetHeaderTypeEnum.Both)
                    return base.PandL;
                return TranslationManager.Translate("Bet Control", "P / L");
            }
        }
    }

    /// <summary>
    /// Unmatched SP bets header: it uses the same SP odds, stake and profit/loss labels as the
    /// placement header, but keeps the base bet info headers.
    /// </summary>
    public class UnmatchedSPBetPanelHeader : BetSubPanelHeader
    {
        public UnmatchedSPBetPanelHeader(LayoutManager layout_manager, BetsControl.BetDisplayOptions BetOptions, BetTypeEnum type) : base(layout_manager, BetOptions, type) { }

        protected override String Odds
        {
            get
            {
                if (HeaderType == BetHeaderTypeEnum.Back)
                    return TranslationManager.Translate("SP Bet Controls", "Min Odds");
                if (HeaderType == BetHeaderTypeEnum.Lay)
                    return TranslationManager.Translate("SP Bet Controls", "Max Odds");
                return TranslationManager.Translate("SP Bet Controls", "Min/Max");
            }
        }

        protected override String Stake { get { return TranslationManager.Translate("SP Bet Controls", HeaderType == BetHeaderTypeEnum.Back ? "Stake" : "Liability"); } }
        /// <summary>
        /// The odds column is always shown here, whatever the SP odds limit option says.
        /// </summary>
        protected override bool HideOdds { get { return false; } }
        protected override String PandL
        {
            get
            {
                if (BetsControl.BetDisplayOptions.BetTotalDisplay == LayoutManager.BetTotalDisplayEnum.Profit_Liability)
                    return TranslationManager.Translate("SP Bet Controls", HeaderType == BetHeaderTypeEnum.Back ? "Max Profit" : "Min Profit");
                return TranslationManager.Translate("SP Bet Controls", HeaderType == BetHeaderTypeEnum.Back ? "Max Payout" : "Min Payout");
            }
        }
    }

    /// <summary>
    /// Matched bets header: it shows "P / L" in single-panel profit mode and labels the date column
    /// with the match date.
    /// </summary>
    public class MatchedBetPanelHeader : BetSubPanelHeader
    {
        public MatchedBetPanelHeader(LayoutManager layout_manager, MatchedBetsControl.MatchedBetDisplayOptions BetOptions, BetTypeEnum type) : base(layout_manager, BetOptions, type) { }

        protected override String PandL
        {
            get
            {
                if (BetsControl.BetDisplayOptions.BetTotalDisplay == LayoutManager.BetTotalDisplayEnum.Payout || HeaderType != BetHeaderTypeEnum.Both)
                    return base.PandL;
                return TranslationManager.Translate("Bet Control", "P / L");
            }
        }

        /// <summary>
        /// Bet info headers appear only in the Standard and Matched_Date display modes; the base
        /// check for List layout and ShowBetInfo still applies inside.
        /// </summary>
        protected override void DrawBetInfoHeaders(Graphics Graphics, Brush Brush)
        {
            MatchedBetsControl.MatchedBetDisplayOptions options = (MatchedBetsControl.MatchedBetDisplayOptions)(object)DisplayOptions;
            // The options are cast through object to the matched-bet options type given to the
            // constructor.
            if (options.MatchedBetDisplay == MatchedBetsControl.MatchedBetDisplayEnum.Standard || options.MatchedBetDisplay == MatchedBetsControl.MatchedBetDisplayEnum.Matched_Date)
                base.DrawBetInfoHeaders(Graphics, Brush);
        }

        protected override String DateColumnName { get { return TranslationManager.Translate("Bet Control", "Date Matched"); } }
    }
}
