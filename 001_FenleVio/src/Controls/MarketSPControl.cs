/*
 * Shows a table of starting-price (SP) figures for each selection in the current market, with
 * optional stake and liability columns and an SP column headed by the book percentage. DoLayout
 * sets the column widths; SetData takes the selection list from the layout manager; Draw_Table
 * then draws one row per selection through DrawRow, followed by the header. The header colours
 * show whether the summed implied probabilities are above or below 100%. A click on a row sends a
 * back or lay toggle event, depending on which half of the control was hit. Changes to visibility,
 * roll-up, hiding or the stake/liability option are reported to the market subscription through
 * PriceTypeChange.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using BetfairAPI;
using BetfairAPI.Betfair.Sports.Exchange;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;
using BetfairAPI.DataTypes;
using BetfairAPI.TaskBase;
using FenleVio.Forms.Floating_Controls;
using FenleVio.Options;


namespace FenleVio.Controls
{
    public class MarketSPControl : MainInfoPanel.TableInfoControl, IMarketSuscriber
    {

        /// <summary>
        /// Taken from the selection display manager in SetData; Draw_Table and OnClick walk it in
        /// the same order, so row positions on screen match click positions.
        /// </summary>
        private List<Selection> Selections;
        /// <summary>
        /// Column widths in pixels, recomputed by each DoLayout; a width of 0 means that column is
        /// neither drawn nor given a header.
        /// </summary>
        private int WidthSelectionNameColumn;
        private int WidthSPColumn;            
        private int WidthBackersStakeColumn;
        private int WidthLayersLiabilityColumn;
        public class MarketSPDisplayOptions : TableDisplayOptions
        {
            public BOOL ShowSelectionColors = new BOOL(true);
            public BOOL ShowHeaderColors = new BOOL(true);
            public BOOL ShowStakeLiability = new BOOL(true);

            /// <summary>
            /// Copies the flags from another options object after the base copy, so a saved or
            /// shared set of options can be applied to this one.
            /// </summary>
            protected override void SetObject(object obj)
            {
                MarketSPDisplayOptions val = obj as MarketSPDisplayOptions;                
                base.SetObject(obj);
                ShowSelectionColors.Value = val.ShowSelectionColors.Value;
                ShowHeaderColors.Value = val.ShowHeaderColors.Value;
                ShowStakeLiability.Value = val.ShowStakeLiability.Value;
            }

            protected override FloatingForm.FloatingControlOptions NewObjectOptions()
            {
                return new MarketSPDisplayOptions();
            }
        }
        private class MarketSPMenu : MainInfoPanel.TableInfoControl.TablePanelMenu
        {

            public MarketSPMenu(MarketSPControl ctrl) : base(ctrl)
            {
                Items.Add(new ToolStripSeparator());
                // Each item toggles one of the three display flags and is bound to this control.
                Items.Add(new EnhancedTypeBoolMenuItem(ctrl.DisplayOptions.ShowHeaderColors, TranslationManager.Translate("Misc Controls", "Header Colours"), "335", "334", ctrl));
                Items.Add(new EnhancedTypeBoolMenuItem(ctrl.DisplayOptions.ShowSelectionColors, TranslationManager.Translate("Misc Controls", "Selection Colours"), "337", "336", ctrl));
                Items.Add(new EnhancedTypeBoolMenuItem(ctrl.DisplayOptions.ShowStakeLiability, TranslationManager.Translate("Misc Controls", "Stake / Liability"), "10", "184", ctrl));
            }
        }

        protected override MainInfoPanel.InfoControl.InfoControlMenu NewContextMenuStrip
        {
            get { return new MarketSPMenu(this); }
        }

        public new MarketSPDisplayOptions DisplayOptions
        {
            get
            {
                return (MarketSPDisplayOptions)base.DisplayOptions;
            }
        }

        protected override MainInfoPanel.InfoControl.InfoControlDisplayOptions NewOptions
        {
            get
            {
                return new MarketSPDisplayOptions();
            }
        }

        /// <summary>
        /// The table is offered only when the base allows it, a selection display manager exists
        /// and the market is a BSP market.
        /// </summary>
        public override bool ShowMe
        {
            get
            {
                return base.ShowMe && LayoutManager.SelectionDisplayManager != null && LayoutManager.Market.BSPMarket == true;
            }
        }

        public override string HeaderMainText
        {
            get
            {
                // "Projected SP" is shown while there is no market or the market is not active; an
                // active market shows plain "SP".
                if (LayoutManager.Market == null || LayoutManager.Market.MarketStatus != MarketStatusEnum.ACTIVE)
                {
                    return TranslationManager.Translate("Bet Control", "Projected SP");                    
                }
                else
                {
                    return TranslationManager.Translate("Bet Control", "SP");                    
                }
            }
        }

        /// <summary>
        /// Tells the market subscription whether this control needs price updates: none while
        /// rolled up or hidden, otherwise updated prices.
        /// </summary>
        public MarketPricesInfo.UpdateTypeEnum PriceUpdateType
        {
            get
            {
                if ((BOOL)DisplayOptions.RolledUp == true || !Visible)
                    return MarketPricesInfo.UpdateTypeEnum.None;
                if (!DisplayOptions.ShowStakeLiability.Value)
                    return MarketPricesInfo.UpdateTypeEnum.Updated;
                return MarketPricesInfo.UpdateTypeEnum.Updated;
            }
        }

        public override string HelpFile
        {
            get
            {
                return "Projected SP";
            }
        }

        public MarketSPControl(LayoutManager layout_manager, MainInfoPanel mainPanel) : base(layout_manager, mainPanel)
        {
            Name = "SP";            
            // Hooks the static price-change event and registers this control as a market
            // subscriber. The option handlers let changes to roll-up, hiding or stake/liability be
            // passed on through PriceTypeChange.
            CoreDataTypes.Market.PricesChanged.EventHandlers += OnMarketDataUpdated;
            DisplayOptions.RolledUp.OnChanged.EventHandlers += PriceTypeChange;
            DisplayOptions.HideMe.OnChanged.EventHandlers += PriceTypeChange;
            DisplayOptions.ShowStakeLiability.OnChanged.EventHandlers += PriceTypeChange;
            CoreDataTypes.Market.Subscribe(this);
        }

        protected override void DoLayout()
        {
            ColumnNameHeight = 22;
            RowHeight = 17;
            this.DoTableLayout();

            // Outside Ultra_Slim the SP column is always 60 wide and the stake and liability
            // columns follow the option. In Ultra_Slim, turning stake/liability on replaces the SP
            // column rather than sitting beside it.
            if (DisplayOptions.LayoutType != LayoutManager.BetLayoutTypeEnum.Ultra_Slim)
            {
                if ((BOOL)DisplayOptions.ShowStakeLiability)
                {
                    WidthBackersStakeColumn = 60;
                    WidthLayersLiabilityColumn = 60;
                }
                else
                {
                    WidthBackersStakeColumn = 0;
                    WidthLayersLiabilityColumn = 0;
                }
                WidthSPColumn = 60;
            }
            else
            {
                if ((BOOL)DisplayOptions.ShowStakeLiability)
                {
                    WidthBackersStakeColumn = 60;
                    WidthLayersLiabilityColumn = 60;
                    WidthSPColumn = 0;
                }
                else
                {
                    WidthBackersStakeColumn = 0;
                    WidthLayersLiabilityColumn = 0;
                    WidthSPColumn = 60;
                }                
            }

            // The name column takes what is left, minus one pixel. For example, TableWidth 300
            // with all three 60-pixel columns gives 300-60-60-60-1 = 119; in Ultra_Slim with stake
            // shown it is 300-0-60-60-1 = 179.
            WidthSelectionNameColumn = TableWidth - WidthSPColumn - WidthBackersStakeColumn - WidthLayersLiabilityColumn - 1;
        }
        
        protected override void SetData()
        {
            Selections = this.LayoutManager.SelectionDisplayManager.Selections;            
            // In single-selection mode the header is sized for one row, matching Draw_Table and
            // OnClick, which skip every other selection.
            Header.ItemCount = this.LayoutManager.SingleSelectionOnly ? 1 : Selections.Count; 
        }

        protected override void SetColors()
        {
            this.HeaderTextBrush.Color = Palette.Colour("Table Header Text");
            this.HeaderBackBackgroundBrush.Color = Palette.Colour("Back Header");
            this.HeaderLayBackgroundBrush.Color = Palette.Colour("Lay Header");
            this.HeaderBackTextBrush.Color = Palette.Colour("Back Header Text");
            this.HeaderLayTextBrush.Color = Palette.Colour("Lay Header Text");            
            this.DetailTextBrush.Color = Palette.Colour("Bet Detail Text");
            this.DetailBackBrush.Color = Palette.Colour("Back Detail");
            this.DetailLayBrush.Color = Palette.Colour("Lay Detail");
            this.HeaderBackgroundBrush.Color = Palette.Colour("Table Header Background");
            this.GridPen.Color = Palette.Colour("Table Header Background");

            this.BackColor = Palette.Colour("Header Dark Shade");
        }
        
        /// <summary>
        /// Clicks do nothing in training mode.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            if (BetfairAPITask.TrainingMode == true)
                return;

            MouseEventArgs mouseArgs = (MouseEventArgs)e;
            // Rows start below the column header. With TableTop 0, ColumnNameHeight 22 and
            // RowHeight 17, the first row covers Y 22 to 38 and the second covers 39 to 55, so Y =
            // 40 hits the second selection.
            int top = TableTop + ColumnNameHeight;

            foreach (Selection sel in Selections)
            {
                // Skipped selections do not advance top, so hit testing lines up with the rows
                // that Draw_Table actually drew.
                if (LayoutManager.SingleSelectionOnly && LayoutManager.Selection != sel)
                    continue;

                if (mouseArgs.Y >= top && mouseArgs.Y < top + RowHeight)
                {
                    BetTypeEnum bet_type;
                    double price;
                    // The left half of the whole control means back at the best back price; the
                    // right half means lay at the best lay price.
                    if (mouseArgs.X <= (this.Width / 2))
                    {
                        bet_type = BetTypeEnum.B;                        
                        price = sel.BestBackPrice;
                    }
                    else
                    {
                        bet_type = BetTypeEnum.L;
                        price = sel.BestLayPrice;
                    }
                    MainInfoPanel.OnBetTogglex.TriggerEvent(new PlaceBetToggleEventInfo(LayoutManager.SelectionDisplayManager, sel, bet_type, price, BetCategoryTypeEnum.L));
                }
                
                top += RowHeight;
            }
            base.OnClick(e);
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            // Visibility is one of the inputs to PriceUpdateType, so the market subscription is
            // notified before the base handling.
            this.PriceTypeChange();            
            base.OnVisibleChanged(e);
        }

        private void DrawRow(Graphics g, Selection.SpInfo info, int rowoffset)
        {
            int xpos = TableLeft;
            SolidBrush selection_highlightbrush = null;            
            // The actual SP is shown by default. With a zero market delay the near SP is shown
            // instead, and only then can the row be highlighted.
            string sp_disp = info.ActualSPPriceDisplay;
            double sp = info.ActualSPPrice;            
            if (LayoutManager.Market.Delay == 0)
            {
                sp_disp = info.NearSPPriceDisplay;
                double near_sp = info.NearSPPrice;
                // A near SP at or above the lay price gives the back colour, and one at or below
                // the back price gives the lay colour. If both hold, the second test wins. A "-"
                // display never highlights.
                if (near_sp >= info.PriceToLay && DisplayOptions.ShowSelectionColors == true && sp_disp != "-")
                {
                    selection_highlightbrush = DetailBackBrush;
                }
                if (near_sp <= info.PriceToBack && DisplayOptions.ShowSelectionColors == true && sp_disp != "-")
                {
                    selection_highlightbrush = DetailLayBrush;
                }
            }

            // The cells are drawn left to right in the order name, stake, liability, SP; DrawCell
            // moves xpos past each cell, and zero-width columns are skipped entirely.
            DrawCell(g, ref xpos, rowoffset, info.SelectionName, WidthSelectionNameColumn, selection_highlightbrush, StringFormat_Left_Center);
            if (WidthBackersStakeColumn != 0)
                DrawCell(g, ref xpos, rowoffset, info.BackersStakeDisplay, WidthBackersStakeColumn, selection_highlightbrush, StringFormat_Right_Center);
            if (WidthLayersLiabilityColumn != 0)
                DrawCell(g, ref xpos, rowoffset, info.LayersLiabilityDisplay, WidthLayersLiabilityColumn, selection_highlightbrush, StringFormat_Right_Center);
            if (WidthSPColumn != 0)
                DrawCell(g, ref xpos, rowoffset, sp_disp, WidthSPColumn, selection_highlightbrush, StringFormat_Right_Center);
        }

        protected override void Draw_Table(Graphics g)
        {
            int xpos;
            SolidBrush HeaderBackground;
            // Rows are drawn first, starting just below the header area; the header is drawn after
            // the rows, on top.
            int rowoffset = TableTop + ColumnNameHeight;

            foreach (Selection sel in Selections)
            {
                if (!LayoutManager.SingleSelectionOnly || LayoutManager.Selection == sel)
                {
                    DrawRow(g, sel.SPInfo, rowoffset);
                    rowoffset += RowHeight;

                    // The grid line is drawn on the lower edge of each row once rowoffset has been
                    // advanced.
                    if (DisplayOptions.ShowHorizontalLines)
                    {
                        g.DrawLine(GridPen, TableLeft, rowoffset, TableRight, rowoffset);
                    }
                }
            }

            double inverse_book_pc = 0.0;
            bool sps_available = true;

            // The book percentage sums 100/price over every selection, even in single-selection
            // mode. Near SPs are used when the delay is zero and actual SPs otherwise, the same
            // choice DrawRow makes. A zero or infinite price marks the SPs as unavailable but does
            // not stop the sum.
            if (LayoutManager.Market.Delay == 0)
            {
                foreach (Selection sel in Selections)
                {                    
                    if (sel.SPInfo.NearSPPrice != 0 && sel.SPInfo.NearSPPrice != Double.PositiveInfinity && sel.SPInfo.NearSPPrice != Double.NegativeInfinity && sel.SPInfo.NearSPPrice != Double.NaN)                    
                        inverse_book_pc += 100.0 / sel.SPInfo.NearSPPrice;
                    else                    
                        sps_available = false;
                }
            }
            else
            {
                foreach (Selection sel in Selections)
                {
                    if (sel.SPInfo.ActualSPPrice != 0 && sel.SPInfo.ActualSPPrice != Double.PositiveInfinity && sel.SPInfo.ActualSPPrice != Double.NegativeInfinity && sel.SPInfo.ActualSPPrice != Double.NaN)
                        inverse_book_pc += 100.0 / sel.SPInfo.ActualSPPrice;
                    else
                        sps_available = false;
                }
            }
            HeaderBackground = null;           
            SolidBrush headertextbrush = null;
            // The 0.01 margin keeps a book of 100% from being coloured. Prices 2.0, 3.0 and 4.0
            // give 50 + 33.33 + 25 = 108.33, which takes the lay header colours; 2.0, 4.0 and 4.0
            // give exactly 100 and take the default colours. Colours also need the header option
            // on and all SPs available.
            if (inverse_book_pc >= 100.01 && DisplayOptions.ShowHeaderColors == true && sps_available)
            {
                HeaderBackground = HeaderLayBackgroundBrush;                
                headertextbrush = HeaderLayTextBrush;
            }
            else
            {
                if (inverse_book_pc <= 99.99 && DisplayOptions.ShowHeaderColors == true && sps_available)
                {
                    HeaderBackground = HeaderBackBackgroundBrush;                    
                    headertextbrush = HeaderBackTextBrush;
                }
                else
                {                                        
                    headertextbrush = HeaderTextBrush;
                    HeaderBackground = HeaderBackgroundBrush;                    
                }
            }

            // The rounded percentage, for example "108.33%", is shown unless all SPs are available
            // while in single-selection mode; in that case the SP header is empty.
            string overround = (!sps_available || !LayoutManager.SingleSelectionOnly) ? Math.Round(inverse_book_pc, 2).ToString() + "%" : "";         

            xpos = TableLeft;
            // Headers follow the same left-to-right order and zero-width skips as DrawRow, so each
            // header sits above its column; the SP column header shows the book percentage rather
            // than a title.
            DrawColumn(g, ref xpos, TranslationManager.Translate("Table Column Header", "Selection"), WidthSelectionNameColumn, HeaderBackground, headertextbrush, StringFormat_Left_Center, true);
            if (WidthBackersStakeColumn != 0)
                DrawColumn(g, ref xpos, TranslationManager.Translate("Table Column Header", "Stake"), WidthBackersStakeColumn, HeaderBackground, headertextbrush, StringFormat_Right_Center, true);
            if (WidthLayersLiabilityColumn != 0)
                DrawColumn(g, ref xpos, TranslationManager.Translate("Table Column Header", "Liability"), WidthLayersLiabilityColumn, HeaderBackground, headertextbrush, StringFormat_Right_Center, true);
            if (WidthSPColumn != 0)
                DrawColumn(g, ref xpos, overround, WidthSPColumn, HeaderBackground, headertextbrush, StringFormat_Right_Center, false);            
            DrawTableBorder(g, true);
        }

        /// <summary>
        /// Lets the attached market, if any, know that this subscriber's settings have changed. It
        /// is wired to the same inputs that PriceUpdateType reads.
        /// </summary>
        private void PriceTypeChange()
        {
            if (this.Market != null)            
                this.Market.SubscriberChanged();            
        }
    }
}
