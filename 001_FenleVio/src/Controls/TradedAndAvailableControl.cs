/*
 * Shows a table for the current selection with the amounts available to back and to lay, the
 * traded amount and, on BSP markets, the SP stake and liability, in one of five views. SetData
 * settles the view from the layout type and whether the market is BSP, then filters the
 * selection's sorted list into a field that Draw_Table walks row by row. DoLayout sets the column
 * widths that the Draw_Columns and Draw_Row methods read, so each view's headers line up with its
 * cells. The options class holds the view and sort direction, and the nested menu items change
 * them. The control registers for market price and traded-volume events, and reports roll-up, hide
 * and visibility changes back to the market.
 */
using System;
using static FenleVio.Controls.MainInfoPanel;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

using FenleVio;
using FenleVio.CoreDataTypes;
using static FenleVio.CoreDataTypes.Selection;
using FenleVio.Options;

namespace FenleVio.Controls
{
    public class TradedAndAvailableControl : MainInfoPanel.TableInfoControl, IMarketSuscriber
    {
        /// <summary>
        /// Starts true and is set by ViewTypeMenuItem.OnClick to whether the user picked All.
        /// SetData reads it before promoting Traded_And_Available to All on a BSP market, so a
        /// user's explicit choice of another view is not overridden.
        /// </summary>
        private bool ShowSP = true;
        /// <summary>
        /// Column widths in pixels, set by DoLayout for the current layout type and view. Only some
        /// of them are assigned in each branch, so the others keep whatever an earlier layout left
        /// in them.
        /// </summary>
        private int WidthPriceColumn;
        private int WidthExchangeBackColumn;
        private int WidthExchangeLayColumn;
        private int WidthTradedColumn;
        private int WidthSPBackColumn;  
        private int WidthSPLayColumn;

        /// <summary>
        /// Rows for the current view, refreshed by SetData and read by Draw_Table; stays null until
        /// SetData assigns it. If reading the selection throws in the All view, the previous list
        /// is kept.
        /// </summary>
        SortedList<double, TradedAndAvailableInfo> TradedAndAvailableInfo;

        /// <summary>
        /// All adds the two SP columns to the traded and available columns. SP and All only make
        /// sense on BSP markets, and SetData switches them to Traded_And_Available elsewhere.
        /// </summary>
        public enum ViewTypeEnum { All = 0, Traded_And_Available = 1, Traded = 2, Available = 3, SP = 4 };

        public class TradedAndAvailableDisplayOptions : TableDisplayOptions
        {
            /// <summary>
            /// Read in Draw_Table as a condition; when set, rows are drawn from the last list entry
            /// to the first.
            /// </summary>
            public BOOL ReverseSort = new BOOL(false);
            public ViewTypeEnum view_type;

            protected override void SetObject(object obj)
            {
                // Expects obj to be a TradedAndAvailableDisplayOptions; for any other type the
                // as-cast gives null and the field reads that follow would throw a
                // NullReferenceException.
                TradedAndAvailableDisplayOptions s = obj as TradedAndAvailableDisplayOptions;
                base.SetObject(obj);
                view_type = s.view_type;
                // Copies the flag's value into this object's existing BOOL rather than replacing
                // the instance, so whatever holds a reference to ReverseSort keeps seeing the same
                // object.
                ReverseSort.Value = s.ReverseSort.Value;
            }
            public static string ViewTypeText(ViewTypeEnum vt)
            {
                switch (vt)
                {
                    case ViewTypeEnum.All: return TranslationManager.Translate("Bet Control", "Traded, Available & SP");
                    case ViewTypeEnum.Traded_And_Available: return TranslationManager.Translate("Bet Control", "Traded and Available");
                    case ViewTypeEnum.Traded: return TranslationManager.Translate("Bet Control", "Traded");
                    case ViewTypeEnum.Available: return TranslationManager.Translate("Bet Control", "Available");
                    case ViewTypeEnum.SP: return TranslationManager.Translate("Bet Control", "SP");
                }

                // Reached only for a value outside the five enum members, which gives an empty
                // label.
                return "";
            }
            protected override Forms.Floating_Controls.FloatingForm.FloatingControlOptions NewObjectOptions()
            {
                return new TradedAndAvailableDisplayOptions();
            }
        }

        /// <summary>
        /// Narrows the base options to this control's own type. The cast holds because NewOptions
        /// below creates a TradedAndAvailableDisplayOptions.
        /// </summary>
        public TradedAndAvailableDisplayOptions DisplayOptions
        {
            get
            {
                return (TradedAndAvailableDisplayOptions)base.DisplayOptions;
            }
        }

        protected override InfoControl.InfoControlDisplayOptions NewOptions
        {
            get
            {
                return new TradedAndAvailableDisplayOptions();
            }
        }

        protected override MainInfoPanel.InfoControl.InfoControlMenu NewContextMenuStrip
        {
            get
            {
                return new TradedAndAvailableMenu(this);
            }
        }

        /// <summary>
        /// Used by the view menu to hide the SP and All entries when there is no market or the
        /// market is not BSP.
        /// </summary>
        public bool IsSpMarket
        {
            get
            {
                return this.LayoutManager.Market != null
                    && this.LayoutManager.Market.BSPMarket;
            }
        }

        public override string HeaderMainText
        {
            get
            {
                // The header text follows the current view, so it changes whenever SetData or the
                // menu changes view_type.
                return TradedAndAvailableDisplayOptions.ViewTypeText(DisplayOptions.view_type);
            }
        }
        
        public override bool IsMarketControl
        {
            get
            {
                return true;
            }
        }

        public BetfairAPI.DataTypes.MarketPricesInfo.UpdateTypeEnum PriceUpdateType
        {
            get
            {
                // A rolled-up or hidden control asks for no price updates; otherwise it asks for
                // updated prices. PriceTypeChange tells the market when the inputs to this value
                // may have changed.
                if (DisplayOptions.RolledUp == true || !this.Visible)
                    return BetfairAPI.DataTypes.MarketPricesInfo.UpdateTypeEnum.None;

                return BetfairAPI.DataTypes.MarketPricesInfo.UpdateTypeEnum.Updated;
            }
        }

        public override bool ShowMe
        {
            get
            {
                // The control is shown only when a market is loaded and it is not CLOSED; a null
                // market gives false before MarketStatus is read.
                return LayoutManager.Market != null  && LayoutManager.Market.MarketStatus != BetfairAPI.MarketStatusEnum.CLOSED;
            }
        }

        public override string HelpFile
        {
            get
            {
                return "Traded and Available";
            }
        }

        ////////////////////////////////////////////////////////////////////////////////////////////////
        // Methods
        ////////////////////////////////////////////////////////////////////////////////////////////////

        public TradedAndAvailableControl(LayoutManager layout_manager, MainInfoPanel mainPanel)
            : base(layout_manager, mainPanel)
        {
            // Horizontal and vertical grid lines are switched on as the starting options for this
            // table.
            DisplayOptions.ShowHorizontalLines.Value = true;
            DisplayOptions.ShowVerticalLines.Value = true;
            
            Name = "Traded and Available";

            // These handlers are registered on static events of the Market type, so this control
            // hears about price and traded-volume changes from that shared source.
            FenleVio.CoreDataTypes.Market.PricesChanged.EventHandlers += OnMarketDataUpdated;
            FenleVio.CoreDataTypes.Market.TradedVolumeChanged.EventHandlers += OnMarketDataUpdated;

            // Rolling up or hiding the control changes what PriceUpdateType should report, so each
            // change calls PriceTypeChange.
            DisplayOptions.RolledUp.OnChanged.EventHandlers += PriceTypeChange;
            DisplayOptions.HideMe.OnChanged.EventHandlers += PriceTypeChange;

            // Registers this control as a market subscriber, the role in which PriceUpdateType is
            // exposed.
            FenleVio.CoreDataTypes.Market.Subscribe(this);
        }

        private void PriceTypeChange()
        {
            // Nothing is reported while no market is set.
            if (Market != null)
                 Market.SubscriberChanged();
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            // Visibility is one of the inputs to PriceUpdateType, so the market is told before the
            // base class handles the change.
            PriceTypeChange();
            base.OnVisibleChanged(e);
        }

        protected override void DoLayout()
        {
            ColumnNameHeight = 22;
            RowHeight = 17;

            // The shared table layout runs first; the widths below are then chosen from the layout
            // type, whether the market is BSP, and the view.
            DoTableLayout();

            // In List layout each view's widths add up to 592: All on BSP is 82+97+98+109+103+103,
            // Traded is 296+296, Available is 197+197+198 and Traded_And_Available is 148×4.
            if (DisplayOptions.LayoutType == LayoutManager.BetLayoutTypeEnum.List)
            {
                if (LayoutManager.Market != null && !LayoutManager.Market.BSPMarket)
                {
                    WidthPriceColumn = 134;
                    WidthExchangeBackColumn = 150;
                    WidthExchangeLayColumn = 150;
                    WidthTradedColumn = 160;
                }
                else
                {
                    WidthPriceColumn = 82;
                    WidthExchangeBackColumn = 97;
                    WidthExchangeLayColumn = 98;
                    WidthTradedColumn = 109;
                    WidthSPBackColumn = 103;
                    WidthSPLayColumn = 103;

                    // The SP view shows only price, SP stake and SP liability, so those three
                    // columns take the whole width.
                    if (DisplayOptions.view_type == ViewTypeEnum.SP)
                    {
                        WidthPriceColumn = 197;
                        WidthSPBackColumn = 197;
                        WidthSPLayColumn = 198;
                    }
                }

                if (DisplayOptions.view_type == ViewTypeEnum.Traded)
                {
                    WidthPriceColumn = 296;
                    WidthTradedColumn = 296;
                }

                if (DisplayOptions.view_type == ViewTypeEnum.Available)
                {
                    WidthPriceColumn = 197;
                    WidthExchangeBackColumn = 197;
                    WidthExchangeLayColumn = 198;
                }

                // Applied after the market branch, so on any market Traded_And_Available ends up
                // with four equal columns of 148.
                if (DisplayOptions.view_type == ViewTypeEnum.Traded_And_Available)
                {
                    WidthPriceColumn = 148;
                    WidthExchangeBackColumn = 148;
                    WidthExchangeLayColumn = 148;
                    WidthTradedColumn = 148;
                }

            }

            // In Standard layout every view adds up to 396: BSP All is 49+65+65+75+71+71, SP is
            // 132×3, Traded is 198×2 and Traded_And_Available is 99×4.
            if (DisplayOptions.LayoutType == LayoutManager.BetLayoutTypeEnum.Standard)
            {
                if (LayoutManager.Market != null && !LayoutManager.Market.BSPMarket)
                {
                    WidthPriceColumn = 99;
                    WidthExchangeBackColumn = 99;
                    WidthExchangeLayColumn = 99;
                    WidthTradedColumn = 99;
                }
                else
                {
                    WidthPriceColumn = 49;
                    WidthExchangeBackColumn = 65;
                    WidthExchangeLayColumn = 65;
                    WidthTradedColumn = 75;
                    WidthSPBackColumn = 71;
                    WidthSPLayColumn = 71;

                    if (DisplayOptions.view_type == ViewTypeEnum.SP)
                    {
                        WidthPriceColumn = 132;
                        WidthSPBackColumn = 132;
                        WidthSPLayColumn = 132;
                    }
                }

                if (DisplayOptions.view_type == ViewTypeEnum.Traded)
                {
                    WidthPriceColumn = 198;
                    WidthTradedColumn = 198;
                }

                if (DisplayOptions.view_type == ViewTypeEnum.Available)
                {
                    WidthPriceColumn = 132;
                    WidthExchangeBackColumn = 132;
                    WidthExchangeLayColumn = 132;
                }

                if (DisplayOptions.view_type == ViewTypeEnum.Traded_And_Available)
                {
                    WidthPriceColumn = 99;
                    WidthExchangeBackColumn = 99;
                    WidthExchangeLayColumn = 99;
                    WidthTradedColumn = 99;
                }
            }

            // Slim does not look at the market type. Traded_And_Available uses 48+75+75+76, which
            // is 274, the same total as Traded (137×2) and Available (92+91+91). All cannot be
            // chosen here.
            if (DisplayOptions.LayoutType == LayoutManager.BetLayoutTypeEnum.Slim)
            {
                    WidthPriceColumn = 48;
                    WidthExchangeBackColumn = 75;
                    WidthExchangeLayColumn = 75;
                    WidthTradedColumn = 76;
                    WidthSPBackColumn = 113;
                    WidthSPLayColumn = 113;

                if (DisplayOptions.view_type == ViewTypeEnum.Traded)
                {
                    WidthPriceColumn = 137;
                    WidthTradedColumn = 137;
                }

                if (DisplayOptions.view_type == ViewTypeEnum.Available)
                {
                    WidthPriceColumn = 92;
                    WidthExchangeBackColumn = 91;
                    WidthExchangeLayColumn = 91;
                }
            }

            // Ultra_Slim sets no lay width by default, because Traded_And_Available draws one
            // Available column: 61+74+88 makes 223, matching Traded (111+112) and Available
            // (75+74+74).
            if (DisplayOptions.LayoutType == LayoutManager.BetLayoutTypeEnum.Ultra_Slim)
            {
                WidthPriceColumn = 61;
                WidthExchangeBackColumn = 74;
                WidthTradedColumn = 88;
                WidthSPBackColumn = 81;
                WidthSPLayColumn = 81;

                if (DisplayOptions.view_type == ViewTypeEnum.Traded)
                {
                    WidthPriceColumn = 111;
                    WidthTradedColumn = 112;
                }

                if (DisplayOptions.view_type == ViewTypeEnum.Available)
                {
                    WidthPriceColumn = 75;
                    WidthExchangeBackColumn = 74;
                    WidthExchangeLayColumn = 74;
                }
            }
        }

        protected override void SetData()
        {
            // With no selection the previous rows and item count are left untouched.
            if (this.LayoutManager.Selection == null)
            {
                return;
            }

            //Only under the following conditions can we return SP data.
            if (DisplayOptions.LayoutType == LayoutManager.BetLayoutTypeEnum.Slim || DisplayOptions.LayoutType == LayoutManager.BetLayoutTypeEnum.Ultra_Slim)
            {
                // Slim and Ultra_Slim have no layout for the SP columns, so a stored All view
                // falls back to Traded_And_Available.
                if (DisplayOptions.view_type == ViewTypeEnum.All)
                    DisplayOptions.view_type = ViewTypeEnum.Traded_And_Available;
            }
            else
            { 
               // On a BSP market in the wider layouts, Traded_And_Available is promoted to All
               // while ShowSP is true. For example, after the user picks Traded, ShowSP is false,
               // so picking Traded_And_Available later stays Traded_And_Available.
               if (LayoutManager.Market.BSPMarket && (ShowSP && DisplayOptions.view_type == ViewTypeEnum.Traded_And_Available))
                {
                    DisplayOptions.view_type = ViewTypeEnum.All;
                }
            }    

            if (!LayoutManager.Market.BSPMarket)
            {
                // A non-BSP market has no SP data, so All and SP both fall back to
                // Traded_And_Available. This runs after the promotion above, so on such a market
                // the final view is never All or SP.
                if (DisplayOptions.view_type == ViewTypeEnum.All || DisplayOptions.view_type == ViewTypeEnum.SP)
                {
                    DisplayOptions.view_type = ViewTypeEnum.Traded_And_Available;
                }
            }

            if (DisplayOptions.view_type == ViewTypeEnum.All)
            {
                try
                {
                    // All uses the selection's full list as it is; the other views build a
                    // filtered list through the static helpers on TradedAndAvailableInfo.
                    TradedAndAvailableInfo = LayoutManager.Selection.TradedAndAvailable;
                }
                catch (Exception error)
                {
                    ErrorManager.LogException(this, "SetData()", error);
                }
            }

            if (DisplayOptions.view_type == ViewTypeEnum.Traded_And_Available)
            {
                TradedAndAvailableInfo = FenleVio.CoreDataTypes.Selection.TradedAndAvailableInfo.GetTradedAndAvailableOnly(LayoutManager.Selection.TradedAndAvailable);
            }

            if (DisplayOptions.view_type == ViewTypeEnum.SP)
            {
                TradedAndAvailableInfo = FenleVio.CoreDataTypes.Selection.TradedAndAvailableInfo.GetSpOnly(LayoutManager.Selection.TradedAndAvailable);
            }

            if (DisplayOptions.view_type == ViewTypeEnum.Traded)
            {
                TradedAndAvailableInfo = FenleVio.CoreDataTypes.Selection.TradedAndAvailableInfo.GetTradedOnly(LayoutManager.Selection.TradedAndAvailable);
            }

            if (DisplayOptions.view_type == ViewTypeEnum.Available)
            {
                TradedAndAvailableInfo = FenleVio.CoreDataTypes.Selection.TradedAndAvailableInfo.GetAvailableOnly(LayoutManager.Selection.TradedAndAvailable);
            }

            // An item count of -1 marks "nothing to show" for Draw_Table. Both a null list and an
            // empty list map to it; for example, a list of 0 rows becomes -1.
            if (TradedAndAvailableInfo != null)
                Header.ItemCount = TradedAndAvailableInfo.Count;
            else
                Header.ItemCount = -1;

            if (Header.ItemCount == 0)
                Header.ItemCount = -1;
        }

        /// <summary>
        /// Submenu with one entry per view, in enum order. Each entry decides its own visibility
        /// and check state in SetMenu.
        /// </summary>
        private class ViewTypeMenu : FenleVio.CoreDataTypes.FenleVioToolStripMenuItem<TradedAndAvailableControl>
        {

            public ViewTypeMenu(TradedAndAvailableControl ctrl)
                : base(ctrl, TranslationManager.Translate("Misc Controls", "Show.."))
            {
                DropDownItems.Add(new ViewTypeMenuItem(ctrl, ViewTypeEnum.All));
                DropDownItems.Add(new ViewTypeMenuItem(ctrl, ViewTypeEnum.Traded_And_Available));
                DropDownItems.Add(new ViewTypeMenuItem(ctrl, ViewTypeEnum.Traded));
                DropDownItems.Add(new ViewTypeMenuItem(ctrl, ViewTypeEnum.Available));
                DropDownItems.Add(new ViewTypeMenuItem(ctrl, ViewTypeEnum.SP));
            }
        }

        private class ViewTypeMenuItem : MainInfoPanel.InfoControl.PanelMenuItem
        {
            ViewTypeEnum m_ViewType;

            public ViewTypeMenuItem(TradedAndAvailableControl ctrl, ViewTypeEnum viewtype)
                : base(ctrl, TradedAndAvailableDisplayOptions.ViewTypeText(viewtype))
            {
                m_ViewType = viewtype;
                // The base constructor already gets the same translated text; Text is set again
                // here to the view's label.
                this.Text = TradedAndAvailableDisplayOptions.ViewTypeText(viewtype);
            }

            public override void SetMenu()
            {
                TradedAndAvailableControl ctrl = (TradedAndAvailableControl)MenuObject;

                // Entries are hidden according to layout and market. All is hidden in Slim and
                // Ultra_Slim, and both SP and All are hidden when the market is not BSP. For
                // example, on a non-BSP market in Standard layout only Traded_And_Available,
                // Traded and Available are visible.
                if (m_ViewType == ViewTypeEnum.All
                    && (ctrl.DisplayOptions.LayoutType == LayoutManager.BetLayoutTypeEnum.Ultra_Slim
                        || ctrl.DisplayOptions.LayoutType == LayoutManager.BetLayoutTypeEnum.Slim))
                {
                    Visible = false;
                }
                else if (((m_ViewType == ViewTypeEnum.SP) || (m_ViewType == ViewTypeEnum.All)) && !ctrl.IsSpMarket)
                {
                    Visible = false;
                }
                else
                {
                    Visible = true;
                }

                // The entry for the current view is checked and disabled, so choosing the view
                // that is already active is not offered.
                Checked = ctrl.DisplayOptions.view_type == m_ViewType;
                Enabled = !Checked;
            }

            protected override void OnClick(EventArgs e)
            {
                TradedAndAvailableControl ctrl = (TradedAndAvailableControl)MenuObject;

                ctrl.DisplayOptions.view_type = m_ViewType;
                // Choosing All turns ShowSP on; any other choice turns it off, which stops SetData
                // from switching Traded_And_Available back to All.
                ctrl.ShowSP = (m_ViewType == ViewTypeEnum.All);

                base.OnClick(e);
            }
        }

        private class SortMenuItem : MainInfoPanel.InfoControl.ToggleMenuItem
        {
            public SortMenuItem(MainInfoPanel.InfoControl ctrl, BOOL direction)
                : base(ctrl, TranslationManager.Translate("Form Action", "Sort"), direction)
            {

            }

            public override void SetMenu()
            {
                // Chooses one of two image-list keys depending on whether the sort toggle is set,
                // so the icon shows the current direction.
                var key = (Item.Value) ? 97 : 98;

                this.Image = IconManager.m_ImageList.Images[key.ToString()];
            }
        }

        private class TradedAndAvailableMenu : TablePanelMenu
        {
            public TradedAndAvailableMenu(TradedAndAvailableControl ctrl)
                : base(ctrl)
            {
                // Adds a separator, the view submenu and the sort toggle after the items the base
                // table menu supplies. The sort toggle is bound to the options' ReverseSort flag.
                Items.Add(new ToolStripSeparator());
                Items.Add(new ViewTypeMenu(ctrl));
                Items.Add(new SortMenuItem(ctrl, ctrl.DisplayOptions.ReverseSort));
            }
        }

        protected override void SetColors()
        {
            // The grid lines use the same colour as the table header background.
            BackColor = Palette.Colour("Header Dark Shade");

            HeaderBackgroundBrush.Color = Palette.Colour("Table Header Background");
            HeaderTextBrush.Color = Palette.Colour("Table Header Text");

            DetailTextBrush.Color = Palette.Colour("Bet Detail Text");
            DetailBackBrush.Color = Palette.Colour("Back Detail");
            DetailLayBrush.Color = Palette.Colour("Lay Detail");

            GridPen.Color = Palette.Colour("Table Header Background");
        }

        protected override void Draw_Table(System.Drawing.Graphics g)
        {
            int rowoffset = RowOffset;

            // Covers both a list that was never filled and the -1 that SetData writes for an empty
            // list; one centred message cell is drawn across the control's width.
            if (TradedAndAvailableInfo == null || Header.ItemCount == -1)
            {
                DrawCell(g, ref rowoffset, 0, FenleVio.CoreDataTypes.TranslationManager.Translate("Misc Controls", "No Data to Display"), this.Width - 2, DetailBackBrush, StringFormat_Center_Center);
            }
            else
            {
                // Rows start below the header band. The headers are drawn after all the rows, so
                // they are painted over anything at the top of the table.
                rowoffset = TableTop + ColumnNameHeight;

                if (DisplayOptions.ReverseSort)
                {
                    // ReverseSort walks the list from its highest key down; otherwise rows follow
                    // the SortedList's ascending key order.
                    for (int i = TradedAndAvailableInfo.Count - 1; i >= 0; --i)
                    {
                        DrawRow(g, ref rowoffset, TradedAndAvailableInfo.Values[i]);
                    }
                }
                else
                {
                    for (int i = 0; i < TradedAndAvailableInfo.Count; ++i)
                    {
                        DrawRow(g, ref rowoffset, TradedAndAvailableInfo.Values[i]);
                    }
                }

                // Exactly one of these header methods runs, matching the view that DrawRow used
                // for every row.
                if (DisplayOptions.view_type == ViewTypeEnum.All)
                    Draw_Columns_All(g);

                if (DisplayOptions.view_type == ViewTypeEnum.Traded_And_Available)
                    Draw_Columns_Traded_And_Available(g);

                if (DisplayOptions.view_type == ViewTypeEnum.SP)
                    Draw_Columns_SP(g);

                if (DisplayOptions.view_type == ViewTypeEnum.Traded)
                    Draw_Columns_Traded(g);

                if (DisplayOptions.view_type == ViewTypeEnum.Available)
                    Draw_Columns_Available(g);

             }

            // The border is drawn last in both branches, so it sits on top of the cells and
            // headers.
            DrawTableBorder(g, true);
        }

        /// <summary>
        /// Draws one row in the current view's format at rowoffset, then moves rowoffset down by
        /// RowHeight. The optional grid line goes on the new offset, which is the bottom edge of
        /// the row just drawn.
        /// </summary>
        private void DrawRow(System.Drawing.Graphics g, ref int rowoffset, TradedAndAvailableInfo info)
        {
            if (DisplayOptions.view_type == ViewTypeEnum.All)
                Draw_Row_All(g, info, rowoffset);

            if (DisplayOptions.view_type == ViewTypeEnum.Traded_And_Available)
                Draw_Row_Traded_And_Available(g, info, rowoffset);

            if (DisplayOptions.view_type == ViewTypeEnum.SP)
                Draw_Row_SP(g, info, rowoffset);

            if (DisplayOptions.view_type == ViewTypeEnum.Traded)
                Draw_Row_Traded(g, info, rowoffset);

            if (DisplayOptions.view_type == ViewTypeEnum.Available)
                Draw_Row_Available(g, info, rowoffset);

            rowoffset += RowHeight;

            if (DisplayOptions.ShowHorizontalLines)
            {
                g.DrawLine(GridPen, TableLeft, rowoffset, TableRight, rowoffset);
            }
        }

        /// <summary>
        /// Header row for All: Price, To Back, To Lay, Traded, SP Stake and SP Liability, in the
        /// same order and widths that Draw_Row_All uses.
        /// </summary>
        private void Draw_Columns_All(System.Drawing.Graphics g)
        {
            int columnoffset = TableLeft;
            // The column offset is passed by ref through each call, so each header's position
            // follows from the widths of the headers before it.
            DrawColumn(g, ref columnoffset, TranslationManager.Translate("Table Column Header", "Price"), WidthPriceColumn, HeaderBackgroundBrush, HeaderTextBrush, StringFormat_Center_Center, true);
            DrawColumn(g, ref columnoffset, TranslationManager.Translate("Table Column Header", "To Back"), WidthExchangeBackColumn, HeaderBackgroundBrush, HeaderTextBrush, StringFormat_Center_Center, true);
            DrawColumn(g, ref columnoffset, TranslationManager.Translate("Table Column Header", "To Lay"), WidthExchangeLayColumn, HeaderBackgroundBrush, HeaderTextBrush, StringFormat_Center_Center, true);
            DrawColumn(g, ref columnoffset, TranslationManager.Translate("Table Column Header", "Traded"), WidthTradedColumn, HeaderBackgroundBrush, HeaderTextBrush, StringFormat_Center_Center, true);
            DrawColumn(g, ref columnoffset, TranslationManager.Translate("Table Column Header", "SP Stake"), WidthSPBackColumn, HeaderBackgroundBrush, HeaderTextBrush, StringFormat_Center_Center, true);
            DrawColumn(g, ref columnoffset, TranslationManager.Translate("Table Column Header", "SP Liability"), WidthSPLayColumn, HeaderBackgroundBrush, HeaderTextBrush, StringFormat_Center_Center, true);
        }

        private void Draw_Row_All(System.Drawing.Graphics g, TradedAndAvailableInfo info, int rowoffset)
        {
            int columnoffset = TableLeft;
            string ExchangeBackText = info.BackAvailable;
            string ExchangeLayText = info.LayAvailable;
            string SPBackText = info.BackSPAvailable;
            string SPLayText = info.LaySPAvailable;

            // The price cell takes the back colour when a back amount is shown, otherwise the lay
            // colour when a lay amount is shown, and otherwise no fill brush.
            DrawCell(g, ref columnoffset, rowoffset, info.Odds, WidthPriceColumn, ExchangeBackText != "" ? DetailBackBrush : ExchangeLayText != "" ? DetailLayBrush : null, StringFormat_Right_Center);
            DrawCell(g, ref columnoffset, rowoffset, ExchangeBackText, WidthExchangeBackColumn, ExchangeBackText != "" ? DetailBackBrush : null, StringFormat_Right_Center);
            DrawCell(g, ref columnoffset, rowoffset, ExchangeLayText, WidthExchangeLayColumn, ExchangeLayText != "" ? DetailLayBrush : null, StringFormat_Right_Center);
            DrawCell(g, ref columnoffset, rowoffset, info.Traded, WidthTradedColumn, null, StringFormat_Right_Center);
            DrawCell(g, ref columnoffset, rowoffset, SPBackText, WidthSPBackColumn, SPBackText != "" ? DetailBackBrush : null, StringFormat_Right_Center);
            DrawCell(g, ref columnoffset, rowoffset, SPLayText, WidthSPLayColumn, SPLayText != "" ? DetailLayBrush : null, StringFormat_Right_Center);
        }

        /// <summary>
        /// In Ultra_Slim the two available columns collapse into one Available header sized by the
        /// back-column width, matching Draw_Row_Traded_And_Available.
        /// </summary>
        private void Draw_Columns_Traded_And_Available(System.Drawing.Graphics g)
        {
            int columnoffset = TableLeft;
            DrawColumn(g, ref columnoffset, TranslationManager.Translate("Table Column Header", "Price"), WidthPriceColumn, HeaderBackgroundBrush, HeaderTextBrush, StringFormat_Center_Center, true);
            
            if (DisplayOptions.LayoutType == LayoutManager.BetLayoutTypeEnum.Ultra_Slim)
            {
                DrawColumn(g, ref columnoffset, TranslationManager.Translate("Table Column Header", "Available"), WidthExchangeBackColumn, HeaderBackgroundBrush, HeaderTextBrush, StringFormat_Center_Center, true);
            }
            else
            {
                DrawColumn(g, ref columnoffset, TranslationManager.Translate("Table Column Header", "To Back"), WidthExchangeBackColumn, HeaderBackgroundBrush, HeaderTextBrush, StringFormat_Center_Center, true);
                DrawColumn(g, ref columnoffset, TranslationManager.Translate("Table Column Header", "To Lay"), WidthExchangeLayColumn, HeaderBackgroundBrush, HeaderTextBrush, StringFormat_Center_Center, true);
            }

            DrawColumn(g, ref columnoffset, TranslationManager.Translate("Table Column Header", "Traded"), WidthTradedColumn, HeaderBackgroundBrush, HeaderTextBrush, StringFormat_Center_Center, true);
        }

        /// <summary>
        /// Cells for Traded_And_Available. The price colour follows the same back-then-lay rule as
        /// in the All view.
        /// </summary>
        private void Draw_Row_Traded_And_Available(System.Drawing.Graphics g, TradedAndAvailableInfo info, int rowoffset)
        {
            int columnoffset = TableLeft;
            string ExchangeBackText = info.BackAvailable;
            string ExchangeLayText = info.LayAvailable ;
            string TradedText = info.Traded;

            DrawCell(g, ref columnoffset, rowoffset, info.Odds, WidthPriceColumn, ExchangeBackText != "" ? DetailBackBrush : ExchangeLayText != "" ? DetailLayBrush : null, StringFormat_Right_Center);

            if (DisplayOptions.LayoutType == LayoutManager.BetLayoutTypeEnum.Ultra_Slim)
            {
                // The single Ultra_Slim column shows the back amount when there is one, and
                // otherwise the lay amount in the lay colour. For example, a row with back "" and
                // lay "25" shows 25 on the lay colour.
                if (ExchangeBackText != "")
                {
                    DrawCell(g, ref columnoffset, rowoffset, ExchangeBackText, WidthExchangeBackColumn, ExchangeBackText != "" ? DetailBackBrush : null, StringFormat_Right_Center);
                }
                else
                {
                    DrawCell(g, ref columnoffset, rowoffset, ExchangeLayText, WidthExchangeBackColumn, ExchangeLayText != "" ? DetailLayBrush : null, StringFormat_Right_Center);
                }
            }
            else
            {
                DrawCell(g, ref columnoffset, rowoffset, ExchangeBackText, WidthExchangeBackColumn, ExchangeBackText != "" ? DetailBackBrush : null, StringFormat_Right_Center);
                DrawCell(g, ref columnoffset, rowoffset, ExchangeLayText, WidthExchangeLayColumn, ExchangeLayText != "" ? DetailLayBrush : null, StringFormat_Right_Center);
            }

            DrawCell(g, ref columnoffset, rowoffset, info.Traded, WidthTradedColumn, null, StringFormat_Right_Center);
        }

        /// <summary>
        /// Header row for the SP view: price plus the SP stake and liability columns sized by the
        /// SP widths.
        /// </summary>
        private void Draw_Columns_SP(System.Drawing.Graphics g)
        {
            int columnoffset = TableLeft;
            DrawColumn(g, ref columnoffset, TranslationManager.Translate("Table Column Header", "Price"), WidthPriceColumn, HeaderBackgroundBrush, HeaderTextBrush, StringFormat_Center_Center, true);
            DrawColumn(g, ref columnoffset, TranslationManager.Translate("Table Column Header", "SP Stake"), WidthSPBackColumn, HeaderBackgroundBrush, HeaderTextBrush, StringFormat_Center_Center, true);
            DrawColumn(g, ref columnoffset, TranslationManager.Translate("Table Column Header", "SP Liability"), WidthSPLayColumn, HeaderBackgroundBrush, HeaderTextBrush, StringFormat_Center_Center, true);
        }

        private void Draw_Row_SP(System.Drawing.Graphics g, TradedAndAvailableInfo info, int rowoffset)
        {
            int columnoffset = TableLeft;
            string SPBackText = info.BackSPAvailable;
            string SPLayText = info.LaySPAvailable;

            // In the SP view the price cell is never coloured; only non-empty SP stake and
            // liability cells get the back and lay colours.
            DrawCell(g, ref columnoffset, rowoffset, info.Odds, WidthPriceColumn, null, StringFormat_Right_Center);
            DrawCell(g, ref columnoffset, rowoffset, SPBackText, WidthSPBackColumn, SPBackText != "" ? DetailBackBrush : null, StringFormat_Right_Center);
            DrawCell(g, ref columnoffset, rowoffset, SPLayText, WidthSPLayColumn, SPLayText != "" ? DetailLayBrush : null, StringFormat_Right_Center);
        }

        private void Draw_Columns_Traded(System.Drawing.Graphics g)
        {
            int columnoffset = TableLeft;
            DrawColumn(g, ref columnoffset, TranslationManager.Translate("Table Column Header", "Price"), WidthPriceColumn, HeaderBackgroundBrush, HeaderTextBrush, StringFormat_Center_Center, true);
            DrawColumn(g, ref columnoffset, TranslationManager.Translate("Table Column Header", "Traded"), WidthTradedColumn, HeaderBackgroundBrush, HeaderTextBrush, StringFormat_Center_Center, true);
        }

        /// <summary>
        /// Draws only price and traded, neither with a fill brush; the back and lay strings read
        /// here are not drawn.
        /// </summary>
        private void Draw_Row_Traded(System.Drawing.Graphics g, TradedAndAvailableInfo info, int rowoffset)
        {
            int columnoffset = TableLeft;
            string ExchangeBackText = info.BackAvailable;
            string ExchangeLayText = info.LayAvailable;
            string TradedText = info.Traded;

            DrawCell(g, ref columnoffset, rowoffset, info.Odds, WidthPriceColumn, null, StringFormat_Right_Center);
            DrawCell(g, ref columnoffset, rowoffset, info.Traded, WidthTradedColumn, null, StringFormat_Right_Center);
        }

        /// <summary>
        /// Header row for the Available view: Price, To Back and To Lay, matching the three cells
        /// of Draw_Row_Available.
        /// </summary>
        private void Draw_Columns_Available(System.Drawing.Graphics g)
        {
            int columnoffset = TableLeft;
            DrawColumn(g, ref columnoffset, TranslationManager.Translate("Table Column Header", "Price"), WidthPriceColumn, HeaderBackgroundBrush, HeaderTextBrush, StringFormat_Center_Center, true);
            DrawColumn(g, ref columnoffset, TranslationManager.Translate("Table Column Header", "To Back"), WidthExchangeBackColumn, HeaderBackgroundBrush, HeaderTextBrush, StringFormat_Center_Center, true);
            DrawColumn(g, ref columnoffset, TranslationManager.Translate("Table Column Header", "To Lay"), WidthExchangeLayColumn, HeaderBackgroundBrush, HeaderTextBrush, StringFormat_Center_Center, true);
        }

        private void Draw_Row_Available(System.Drawing.Graphics g, TradedAndAvailableInfo info, int rowoffset)
        {
            int columnoffset = TableLeft;
            string ExchangeBackText = info.BackAvailable;
            string ExchangeLayText = info.LayAvailable;

            // Colouring matches the All view: the price takes the back colour when there is a back
            // amount, otherwise the lay colour when there is a lay amount.
            DrawCell(g, ref columnoffset, rowoffset, info.Odds, WidthPriceColumn, ExchangeBackText != "" ? DetailBackBrush : ExchangeLayText != "" ? DetailLayBrush : null, StringFormat_Right_Center);
            DrawCell(g, ref columnoffset, rowoffset, ExchangeBackText, WidthExchangeBackColumn, ExchangeBackText != "" ? DetailBackBrush : null, StringFormat_Right_Center);
            DrawCell(g, ref columnoffset, rowoffset, ExchangeLayText, WidthExchangeLayColumn, ExchangeLayText != "" ? DetailLayBrush : null, StringFormat_Right_Center);
        }
    }
}
