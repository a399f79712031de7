/*
 * Shows a table of a market's runners, with back prices, last traded price, lay prices and a
 * ladder-number column, and is visible only while a ladder is open for that market. SetData takes
 * the runner list from the selection display manager. It then rebuilds LadderSelections by firing
 * Ladders.GetSelectionPositions with an empty sorted list for handlers to fill, and both DrawRow
 * and OnClick read that map. DoLayout sets the number of price columns and derives the name column
 * width, so it has to run before Draw_Table. Clicking a row opens a menu of ladder numbers for
 * that runner's market, and picking one raises Ladders.SelectionLadderRequest. PriceUpdateType
 * reports None while the panel is rolled up or hidden, and a visibility change calls
 * Market.SubscriberChanged.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using FenleVio.CoreDataTypes;

namespace FenleVio.Controls
{
    public class LadderSelectorControl : MainInfoPanel.TableInfoControl, IMarketSuscriber
    {
        /// <summary>
        /// Loaded once and shared by every instance; Draw_Table paints it in the header cell of the
        /// ladder column.
        /// </summary>
        private static Icon LadderIcon = IconManager.GetIcon(173);
        private class LadderSelectorMenu : MainInfoPanel.TableInfoControl.TablePanelMenu
        {
            public LadderSelectorMenu(LadderSelectorControl ctrl)
                : base(ctrl)
            { }
        }

        /// <summary>
        /// Popup offering each ladder number for one runner; each item carries the runner as its
        /// menu object.
        /// </summary>
        private class LadderSelectMenu : FenleVioContextMenuStrip<Selection>
        {
            private class LadderSelectMenuItem : FenleVioToolStripMenuItem<Selection>
            {
                /// <summary>
                /// The 1-based ladder number this item stands for; it is also the number shown in
                /// the item text.
                /// </summary>
                private int Index;
                public LadderSelectMenuItem(Selection selection, int index, bool chk)
                    : base(selection, "Ladder " + index.ToString())
                {
                    Index = index;
                    Checked = chk;
                }
                protected override void OnClick(EventArgs e)
                {
                    // Sends the runner and the chosen ladder number as a request; the base click
                    // handling runs after the event has been raised.
                    Ladders.SelectionLadderRequest.TriggerEvent(new Ladders.SelectionLadderChooser(MenuObject, Index));
                    base.OnClick(e);
                }
            }

            /// <summary>
            /// Builds items "Ladder 1" to "Ladder max" and checks the one equal to index. For
            /// example, index 2 and max 3 give three items with Ladder 2 checked. An index of 0
            /// checks none, and a max of 0 leaves the menu empty.
            /// </summary>
            public LadderSelectMenu(Selection selection, int index, int max)
                : base(selection)
            {
                for (int i = 1; i <= max; i++)
                Items.Add(new LadderSelectMenuItem(selection, i, index == i));
            }
        }

        public class LadderSelectorOptions : MainInfoPanel.TableInfoControl.TableDisplayOptions
        {
            protected override void SetObject(object obj)
            {
                base.SetObject(obj);
            }
            protected override Forms.Floating_Controls.FloatingForm.FloatingControlOptions NewObjectOptions()
            {
                return new LadderSelectorOptions();
            }
            public LadderSelectorOptions()
            {
                // Grid lines default to on for this panel.
                ShowHorizontalLines.Value = true;
                ShowVerticalLines.Value = true;
            }
        }
        protected override MainInfoPanel.InfoControl.InfoControlMenu NewContextMenuStrip
        {
            get { return new LadderSelectorMenu(this); }
        }
        public new LadderSelectorControl.LadderSelectorOptions DisplayOptions
        {
            get { return (LadderSelectorOptions)base.DisplayOptions; }
        }
        protected override MainInfoPanel.InfoControl.InfoControlDisplayOptions NewOptions
        {
            get { return new LadderSelectorOptions(); }
        }
        public override bool ShowMe
        {
            get
            {
                // Also requires a selection display manager, because SetData reads its runner
                // list, and an open ladder for this panel's market.
                return base.ShowMe && LayoutManager.SelectionDisplayManager != null && MarketControlManager.LadderIsOpen(Market);
            }
        }
        public override string HeaderMainText
        {
            get { return "Ladder Selector"; }
        }

        private List<Selection> Selections;

        public BetfairAPI.DataTypes.MarketPricesInfo.UpdateTypeEnum PriceUpdateType
        {
            get
            {
                // None while rolled up or hidden, so no price updates are asked for what cannot be
                // seen; Updated otherwise.
                if (DisplayOptions.RolledUp || !Visible)
                    return BetfairAPI.DataTypes.MarketPricesInfo.UpdateTypeEnum.None;
                else return BetfairAPI.DataTypes.MarketPricesInfo.UpdateTypeEnum.Updated;
            }
        }

        /// <summary>
        /// Price cells per side: DoLayout sets it to 1 or 3 depending on the layout type.
        /// </summary>
        private int NumberOfPrices = 1;
        /// <summary>
        /// Pixel width of each back, lay and LTP cell.
        /// </summary>
        private int PriceColumn = 35;
        /// <summary>
        /// Pixel width of the rightmost ladder-number column.
        /// </summary>
        private int LadderColumn = 20;
        public override string HelpFile
        {
            get {
                return "Ladder Selector";
            }
        }

        private int WidthSelectionNameColumn;
        /// <summary>
        /// Runner to ladder number; only runners placed on a ladder are keys, and any runner
        /// missing from it is drawn with a blank ladder cell.
        /// </summary>
        private SortedList<Selection, int> LadderSelections = new SortedList<Selection, int>();

        public LadderSelectorControl(LayoutManager layout_manager, MainInfoPanel mainPanel)
            : base(layout_manager, mainPanel)
        {
            Name = "Ladder Selector";
            // Registers for price changes on the static market event and subscribes this panel as
            // a market subscriber.
            FenleVio.CoreDataTypes.Market.PricesChanged.EventHandlers += OnMarketDataUpdated;

            FenleVio.CoreDataTypes.Market.Subscribe(this);
        }

        protected override void DoLayout()
        {
            // Slim layouts show one price per side and Standard or List show three; any other
            // layout type keeps the previous value.
            if (DisplayOptions.LayoutType == LayoutManager.BetLayoutTypeEnum.Slim || DisplayOptions.LayoutType == LayoutManager.BetLayoutTypeEnum.Ultra_Slim) NumberOfPrices = 1;
            if (DisplayOptions.LayoutType == LayoutManager.BetLayoutTypeEnum.Standard || DisplayOptions.LayoutType == LayoutManager.BetLayoutTypeEnum.List) NumberOfPrices = 3;
            ColumnNameHeight = 20;
            RowHeight = 17;
            DoTableLayout();
            // The name column takes whatever width is left after 2 × NumberOfPrices price cells,
            // one LTP cell, the ladder cell and one extra pixel. For example, TableWidth 400 with
            // three prices gives 400 − 210 − 35 − 20 − 1 = 134, and with one price gives 274.
            WidthSelectionNameColumn = TableWidth - PriceColumn * NumberOfPrices * 2 - PriceColumn - LadderColumn - 1;
        }

        protected override void SetData()
        {
            Selections = LayoutManager.SelectionDisplayManager.Selections;
            // In single-selection mode the header counts only one row, matching the single row
            // Draw_Table draws.
            Header.ItemCount = LayoutManager.SingleSelectionOnly ? 1 : Selections.Count;

            // A new list is filled and then swapped in, so a runner no longer on any ladder drops
            // out of the map instead of keeping its old number.
            SortedList<Selection, int> positions = new SortedList<Selection, int>();
            Ladders.GetSelectionPositions.TriggerEvent(positions);
            LadderSelections = positions;
        }

        protected override void SetColors()
        {
            HeaderTextBrush.Color = Options.Palette.Colour("Table Header Text");
            HeaderBackBackgroundBrush.Color = Options.Palette.Colour("Back Header");
            HeaderLayBackgroundBrush.Color = Options.Palette.Colour("Lay Header");
            HeaderBackTextBrush.Color = Options.Palette.Colour("Back Header Text");
            HeaderLayTextBrush.Color = Options.Palette.Colour("Lay Header Text");
            DetailTextBrush.Color = Options.Palette.Colour("Bet Detail Text");
            DetailBackBrush.Color = Options.Palette.Colour("Back Detail");
            DetailLayBrush.Color = Options.Palette.Colour("Lay Detail");
            HeaderBackgroundBrush.Color = Options.Palette.Colour("Table Header Background");
            GridPen.Color = Color.Black;
            BackColor = FenleVio.Options.Palette.Colour("Header Dark Shade");
               
        }
        protected override void OnClick(EventArgs e)
        {
            MouseEventArgs mea = (MouseEventArgs)e;
            if (mea.Y >= ColumnNameHeight && Selections != null && Selections.Count > 0)
            {
                // Rows are hit-tested by dividing the offset below the header by the row height,
                // with no scroll offset. A click below the last row is clamped to the last runner
                // rather than ignored. In single-selection mode only one row is drawn, so the
                // runner shown in that row is used.
                int index = (int)(mea.Y - ColumnNameHeight) / RowHeight;
                if (index > Selections.Count - 1) index = Selections.Count - 1;
                Selection selection = Selections[index] ;
                if (LayoutManager.SingleSelectionOnly && Selections.Contains(LayoutManager.Selection))
                    selection = LayoutManager.Selection;
                // idx stays 0 when the runner is not on a ladder, so no menu item is checked. max
                // is the highest ladder number used in the same market. For example, runners on
                // ladders 1 and 3 give a menu of Ladder 1 to Ladder 3.
                int idx = 0;
                int max = 0;
                foreach (Selection sel in LadderSelections.Keys)
                {
                    if (selection == sel)
                        idx = LadderSelections[sel];
                    if (sel.Market == selection.Market && LadderSelections[sel] > max)
                        max = LadderSelections[sel];
                }
                    LadderSelectMenu ladderContextMenu = new LadderSelectMenu(selection, idx, max);
                    ladderContextMenu.Show(Control.MousePosition);
            }
            
            base.OnClick(e);
        }
        protected override void OnVisibleChanged(EventArgs e)
        {
            PriceTypeChange();
            base.OnVisibleChanged(e);
        }

        private void DrawRow(Graphics g, Selection selection, int rowoffset)
        {
            using (SolidBrush ltpBrush = new SolidBrush(Color.White))
            {
                using (SolidBrush ltpSPSBrush = new SolidBrush(Color.LightGray))
                {
                    // Runners on a ladder get a bold name and show their ladder number in the last
                    // column.
                    bool selected = LadderSelections.ContainsKey(selection);
                    int left = TableLeft;
                    if (selected)
                        DrawBoldCell(g, ref left, rowoffset, " " + selection.DisplayName, WidthSelectionNameColumn, ltpBrush, MainInfoPanel.InfoControl.StringFormat_Left_Center);
                    else
                        DrawCell(g, ref left, rowoffset, " " + selection.DisplayName, WidthSelectionNameColumn, ltpBrush, MainInfoPanel.InfoControl.StringFormat_Left_Center);

                    for (int i = 0; i < NumberOfPrices; i++)
                    {
                        // With three prices, i = 0, 1, 2 draws price indices 2, 1, 0, so index 0
                        // sits next to the LTP column. Lay prices below are drawn 0, 1, 2, which
                        // mirrors this on the other side.
                        DrawCell(g, ref left, rowoffset, selection.DisplayPrice(NumberOfPrices == 1 ? 0 : 2 - i, BetfairAPI.Betfair.Sports.Exchange.BetTypeEnum.B), PriceColumn, DetailBackBrush, MainInfoPanel.InfoControl.StringFormat_Center_Center);
                    }

                    // On Betdaq the LTP cell is always light grey and ignores the price direction.
                    if (BetfairAPI.TaskBase.BetfairAPITask.BetdaqFlag.Value == BetfairAPI.TaskBase.BetfairAPITask.ProductExchange.Betdaq )
                    {
                        DrawCell(g, ref left, rowoffset, selection.DisplayLastTradedPrice, PriceColumn, ltpSPSBrush, MainInfoPanel.InfoControl.StringFormat_Center_Center);
                    }
                    else if (selection.LTP_Direction == Selection.LTP_DirectionEnum.Unknown)
                    {
                        DrawCell(g, ref left, rowoffset, selection.DisplayLastTradedPrice, PriceColumn, ltpBrush, MainInfoPanel.InfoControl.StringFormat_Center_Center);
                    }
                    else if (selection.LTP_Direction == Selection.LTP_DirectionEnum.Down)
                    {
                        DrawCell(g, ref left, rowoffset, selection.DisplayLastTradedPrice, PriceColumn, Options.Palette.Brush("LTP Flash Down"), MainInfoPanel.InfoControl.StringFormat_Center_Center, Options.Palette.Colour("LTP Flash Down Text"));
                    }
                    else
                    {
                        DrawCell(g, ref left, rowoffset, selection.DisplayLastTradedPrice, PriceColumn, Options.Palette.Brush("LTP Flash Up"), MainInfoPanel.InfoControl.StringFormat_Center_Center, Options.Palette.Colour("LTP Flash Up Text"));
                    }

                    for (int i = 0; i < NumberOfPrices; i++)
                    {
                        DrawCell(g, ref left, rowoffset, selection.DisplayPrice(i, BetfairAPI.Betfair.Sports.Exchange.BetTypeEnum.L), PriceColumn, DetailLayBrush, MainInfoPanel.InfoControl.StringFormat_Center_Center);
                    }
                    if (selected)
                        DrawBoldCell(g, ref left, rowoffset, LadderSelections[selection].ToString(), LadderColumn, ltpBrush, MainInfoPanel.InfoControl.StringFormat_Center_Center);
                    else
                        DrawBoldCell(g, ref left, rowoffset, "", LadderColumn, ltpBrush, MainInfoPanel.InfoControl.StringFormat_Center_Center);
                }
            }
        }

        protected override void Draw_Table(Graphics g)
        {
            // Rows start below the column header row; in single-selection mode only the current
            // runner is drawn, in the first row.
            int top = TableTop + ColumnNameHeight;
            foreach (Selection selection in Selections)
            {
                if (!LayoutManager.SingleSelectionOnly || LayoutManager.Selection == selection)
                {

                    DrawRow(g, selection, top);
                    top += RowHeight;
                    if (DisplayOptions.ShowHorizontalLines)
                        g.DrawLine(GridPen, TableLeft, top, TableRight, top);
                }

            }

            // The header is painted after the rows, over the top band of the table.
            int left;
            SolidBrush headerBrush = HeaderBackgroundBrush;
            SolidBrush textBrush = HeaderTextBrush;
            left = TableLeft;
            this.DrawColumn(g, ref left, " " +TranslationManager.Translate("Table Column Header", "Selection"), WidthSelectionNameColumn, headerBrush, textBrush, MainInfoPanel.InfoControl.StringFormat_Left_Center, true);

            // The extra back columns get blank headers, so "Back" sits over the column next to
            // LTP; after "Lay", the extra lay columns get empty headers too.
            for (int i = 0; i < (NumberOfPrices - 1); i++)
                this.DrawColumn(g, ref left, "", PriceColumn, headerBrush, textBrush, MainInfoPanel.InfoControl.StringFormat_Center_Center, true);

            DrawColumn(g, ref left, TranslationManager.Translate("Table Column Header", "Back"), PriceColumn, headerBrush, textBrush, MainInfoPanel.InfoControl.StringFormat_Center_Center, true);
            DrawColumn(g, ref left, TranslationManager.Translate("Table Column Header", "LTP"), PriceColumn, headerBrush, textBrush, MainInfoPanel.InfoControl.StringFormat_Center_Center, true);
            DrawColumn(g, ref left, TranslationManager.Translate("Table Column Header", "Lay"), PriceColumn, headerBrush, textBrush, MainInfoPanel.InfoControl.StringFormat_Center_Center, true);
            for (int i = 0; i < (NumberOfPrices - 1); i++)
                DrawColumn(g, ref left, TranslationManager.Translate("Table Column Header", ""), PriceColumn, headerBrush, textBrush, MainInfoPanel.InfoControl.StringFormat_Center_Center, true);

            // After this call, left is the right edge of the ladder column, so the icon is placed
            // 18 pixels in from that edge at a fixed y of 3.
            DrawColumn(g, ref left, "", LadderColumn, headerBrush, new SolidBrush(Color.White), MainInfoPanel.InfoControl.StringFormat_Center_Center, false);
            g.DrawIcon(LadderIcon, new Rectangle(left - 18, 3, 16, 16));

            DrawTableBorder(g, true);
        }

        private void PriceTypeChange()
        {
            // Asks the market to re-check its subscribers, which picks up the changed
            // PriceUpdateType; nothing happens when no market is set.
            if (Market != null)
            {
                Market.SubscriberChanged();
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // The hand cursor covers everything below the header, including space below the last
            // row, because OnClick clamps such clicks to the last runner.
            if (e.Y >= ColumnNameHeight )
            {
                Cursor = Cursors.Hand;
            }
            else
                Cursor = Cursors.Default;
            base.OnMouseMove(e);
        }
    }
}
