/*
 * Shows the current market's removed runners as an info-panel table with three columns: name,
 * reduction factor and withdrawal time. The market's RemovedRunnersChanged event triggers a
 * refresh. SetData rebuilds a sorted list from LayoutManager.Market.NonRunners and sets the header
 * item count. ShowMe hides the panel when that list is null or empty. DoLayout fixes the row
 * heights and column widths. Draw_Table paints the rows first and then the column headings and
 * border over them.
 */
using System;
using System.Drawing;
using System.Collections.Generic;

using BetfairAPI.DataTypes;

using FenleVio.Options;
using FenleVio.CoreDataTypes;
using static FenleVio.Forms.Floating_Controls.FloatingForm;

namespace FenleVio.Controls
{
    public class NonRunnersControl : MainInfoPanel.TableInfoControl
    {
        List<RemovedRunner> RunnerList;

        int WidthSelectionNameColumn;
        int WidthReductionFactorColumn;
        int WidthTimeColumn;

        /// <summary>
        /// NewObjectOptions and NewOptions return this subclass, which the cast in DisplayOptions
        /// relies on.
        /// </summary>
        public class NonRunnersDisplayOptions : TableDisplayOptions
        {
            /// <summary>
            /// Adds nothing and defers entirely to the base.
            /// </summary>
            protected override void SetObject(object obj)
            {
                base.SetObject(obj);
            }

            protected override FloatingControlOptions NewObjectOptions()
            {
                return new NonRunnersDisplayOptions();
            }
        }

        /// <summary>
        /// Hides the base property with a typed view; the cast throws InvalidCastException if the
        /// base holds a different options type.
        /// </summary>
        public new NonRunnersDisplayOptions DisplayOptions { get { return (NonRunnersDisplayOptions)base.DisplayOptions; } }
        protected override InfoControlDisplayOptions NewOptions
        {
            get
            {
                return new NonRunnersDisplayOptions();
            }
        }

        public override bool ShowMe
        {
            get
            {
                // Hidden when the base says so, before any data is set, or when no runners are
                // removed.
                return base.ShowMe && RunnerList != null && RunnerList.Count != 0;
            }
        }
        public override string HeaderMainText
        {
            get
            {
                return "Non Runners";
            }
        }

        protected override InfoControlMenu NewContextMenuStrip
        {
            get
            {
                return new TablePanelMenu(this);
            }
        }

        public override bool IsSelectionControl
        {
            get
            {
                return true;
            }
        }

        public override string HelpFile
        {
            get
            {
                return "Non Runners";
            }
        }

        public NonRunnersControl(LayoutManager layout_manager, MainInfoPanel mainPanel) : base(layout_manager, mainPanel)
        {
            this.Name = "Non Runners";

            CoreDataTypes.Market.RemovedRunnersChanged.EventHandlers += OnMarketDataUpdated;
        }

        protected override void DoLayout()
        {
            // The name column takes the width left after the fixed columns; if TableWidth is 300,
            // it gets 300 - 51 - 50 - 1 = 198.
            ColumnNameHeight = 18;
            RowHeight = 17;
            DoTableLayout();

            WidthReductionFactorColumn = 50;
            WidthTimeColumn = 51;
            WidthSelectionNameColumn = TableWidth - WidthTimeColumn - WidthReductionFactorColumn - 1;
        }

        protected override void SetData()
        {
            // Rebuilt on each refresh and may be null.
            RunnerList = RemovedRunner.RemovedRunnerList(LayoutManager.Market.NonRunners);

            if (RunnerList != null)
                RunnerList.Sort();

            // A null list counts as zero items.
            Header.ItemCount = (RunnerList == null) ? 0 : RunnerList.Count;
        }

        protected override void SetColors()
        {
            BackColor = Palette.Colour("Header Dark Shade");

            HeaderTextBrush.Color = Palette.Colour("Non Runner Header Text");
            HeaderBackgroundBrush.Color = Palette.Colour("Non Runner Header");
            DetailTextBrush.Color = Palette.Colour("Non Runner Detail Text");
            DetailBackBrush.Color = Palette.Colour("Non Runner Detail");
            GridPen.Color = Palette.Colour("Table Header Background");
        }

        private void DrawRow(Graphics g, RemovedRunner info, int rowoffset)
        {
            int left = TableLeft;
            

            string t = info.RunnerName;
            // A name whose second character is a dot gets a leading zero, so "7.Runner" becomes
            // "07.Runner".
            if (t.Substring(1,1) == ".")
                t = "0" + t;

            // left is passed by ref, so each cell starts where the previous one ended.
            DrawCell(g, ref left, rowoffset, " " + t, WidthSelectionNameColumn, DetailBackBrush, StringFormat_Left_Center);
            DrawCell(g, ref left, rowoffset, info.ReductionFactorDisplay, WidthReductionFactorColumn, DetailBackBrush, StringFormat_Center_Center);
            DrawCell(g, ref left, rowoffset, info.WithdrawelTimeDisplay, WidthTimeColumn, DetailBackBrush, StringFormat_Center_Center);
        }

        protected override void Draw_Table(Graphics g)
        {
            if (RunnerList == null)
                return;

            // Rows start below the heading band, which is filled in after the loop.
            int top = TableTop + ColumnNameHeight;

            foreach (RemovedRunner info in RunnerList)
            {
                DrawRow(g, info, top);
                top += RowHeight;

                // Draws a divider below each row, the last row included.
                if (DisplayOptions.ShowHorizontalLines == true)
                    g.DrawLine(GridPen, TableLeft, top, TableRight, top);
            }


            // Column headings
            int Left = TableLeft; 
            // Headings are drawn after the rows, starting again from TableLeft.
            DrawColumn(g, ref Left, " " + TranslationManager.Translate("Misc Controls", "Selection"), WidthSelectionNameColumn, HeaderBackgroundBrush, HeaderTextBrush, StringFormat_Left_Center, true);
            DrawColumn(g, ref Left, "RF", WidthReductionFactorColumn, HeaderBackgroundBrush, HeaderTextBrush, StringFormat_Center_Center, true);
            DrawColumn(g, ref Left, TranslationManager.Translate("Misc Controls", "Time"), WidthTimeColumn, HeaderBackgroundBrush, HeaderTextBrush, StringFormat_Center_Center, true);
            
            // The border is painted last, over the rows and headings.
            DrawTableBorder(g, true);
        }
    }
}
