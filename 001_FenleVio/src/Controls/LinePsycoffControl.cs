/*
 * Provides a narrow strip control that sits on a ladder and offers four ways to act on it. Four
 * toggle buttons choose a parallel-market index from 0 to 3. Up/down pickers either move a
 * correct-score ladder to a neighbouring selection through fixed lookup tables, or step an
 * over/under market to the next or previous line by closing the current market and asking for the
 * new one to open. A panel colour can be set through a context-menu colour dialog. Mouse enter and
 * leave on any child are re-raised as events of the control itself. The Ladder property must be
 * assigned before ResetParallelMarket or any picker click, because both dereference it without a
 * null check.
 */
using System;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;
using FenleVio.Options;
using BetfairAPI.DataTypes;

namespace FenleVio.Controls
{

    public partial class LinePsycoffControl : UserControl
    {
        /// <summary>
        /// Direction codes passed to switchSelection to choose which of its four lookup tables is
        /// used; they are long to match that parameter.
        /// </summary>
        private const long LEFT_UP = 0;
        private const long LEFT_DOWN = 1;
        private const long RIGHT_UP = 2;
        private const long RIGHT_DOWN = 3;

        /// <summary>
        /// Backing value for ParallelMarketIndex: 0 for button "0", 1 for "K", 2 for "1" and 3 for
        /// "2", as set by the radio handlers.
        /// </summary>
        private int parallelMarketIndex;

        public event EventHandler ParallelMarketIndexChanged;
        public event EventHandler LinePsycoffMouseEnter;
        public event EventHandler LinePsycoffMouseLeave;

        /// <summary>
        /// Setting the same value again raises nothing; for example, assigning 2 while already 2
        /// leaves subscribers unnotified, but assigning 2 while at 0 raises
        /// ParallelMarketIndexChanged once.
        /// </summary>
        public int ParallelMarketIndex
        {
            get { return parallelMarketIndex; }
            set
            {
                bool Changed = (parallelMarketIndex != value);
                parallelMarketIndex = value;
                if (Changed && ParallelMarketIndexChanged != null)
                {
                    ParallelMarketIndexChanged(this, new EventArgs());
                }
            }
        }

        public Ladder Ladder { get; set; }

        /// <summary>
        /// Hooks every child's MouseEnter and MouseLeave to shared handlers so that hover anywhere
        /// on the strip, not just on bare control area, reaches this control's listeners.
        /// </summary>
        public LinePsycoffControl()
        {
            InitializeComponent();
            this.radioButton0.MouseEnter += new System.EventHandler(this.child_MouseEnter);
            this.radioButton1.MouseEnter += new System.EventHandler(this.child_MouseEnter);
            this.radioButton2.MouseEnter += new System.EventHandler(this.child_MouseEnter);
            this.radioButtonK.MouseEnter += new System.EventHandler(this.child_MouseEnter);
            this.leftButtonUp.MouseEnter += new System.EventHandler(this.child_MouseEnter);
            this.leftButtonDown.MouseEnter += new System.EventHandler(this.child_MouseEnter);
            this.rightButtonUp.MouseEnter += new System.EventHandler(this.child_MouseEnter);
            this.rightButtonDown.MouseEnter += new System.EventHandler(this.child_MouseEnter);
            this.teamColourPanel.MouseEnter += new System.EventHandler(this.child_MouseEnter);

            this.radioButton0.MouseLeave += new System.EventHandler(this.child_MouseLeave);
            this.radioButton1.MouseLeave += new System.EventHandler(this.child_MouseLeave);
            this.radioButton2.MouseLeave += new System.EventHandler(this.child_MouseLeave);
            this.radioButtonK.MouseLeave += new System.EventHandler(this.child_MouseLeave);
            this.leftButtonUp.MouseLeave += new System.EventHandler(this.child_MouseLeave);
            this.leftButtonDown.MouseLeave += new System.EventHandler(this.child_MouseLeave);
            this.rightButtonUp.MouseLeave += new System.EventHandler(this.child_MouseLeave);
            this.rightButtonDown.MouseLeave += new System.EventHandler(this.child_MouseLeave);
            this.teamColourPanel.MouseLeave += new System.EventHandler(this.child_MouseLeave);
        }

        /// <summary>
        /// Checking radioButton0 runs its CheckedChanged handler, which sets the index to 0 and
        /// raises the change event if the index was not already 0; the team colour is reset to
        /// white.
        /// </summary>
        public void ResetParallelMarket()
        {
            this.radioButton0.Checked = true;
            this.teamColourPanel.BackColor = System.Drawing.Color.White;

            // With no selection or market, the picker panels keep whatever visibility they already
            // had.
            if (this.Ladder.Selection != null && this.Ladder.Selection.Market != null)
            {
                // Correct-score markets use both pickers for two-way moves between selections;
                // over/under markets use only the right picker to step lines; other markets hide
                // both.
                if (this.Ladder.Selection.Market.IsCorrectScoreMarket)
                {
                    this.rightPickerPanel.Visible = true;
                    this.leftPickerPanel.Visible = true;
                }
                else if (this.Ladder.Selection.Market.OverUnderType != null)
                {
                    this.rightPickerPanel.Visible = true;
                    this.leftPickerPanel.Visible = false;
                }
                else
                {
                    this.rightPickerPanel.Visible = false;
                    this.leftPickerPanel.Visible = false;
                }
            }
        }

        /// <summary>
        /// Each radio handler runs when its button becomes checked and again when it becomes
        /// unchecked, so only the Checked branch updates the index while the colouring runs either
        /// way.
        /// </summary>
        private void radioButton0_CheckedChanged(object sender, EventArgs e)
        {
            this.radioButtonK.BackColor = this.BackColor;
            this.radioButton1.BackColor = this.BackColor;
            this.radioButton2.BackColor = this.BackColor;

            if (this.radioButton0.Checked)
            {
                ParallelMarketIndex = 0;
            }
        }

        /// <summary>
        /// K, 1 and 2 are tinted from named palette entries; button 0 never gets a palette colour
        /// and only clears the other three.
        /// </summary>
        private void radioButtonK_CheckedChanged(object sender, EventArgs e)
        {
            this.radioButtonK.BackColor = Palette.Colour("Ladder Parallel K");
            this.radioButton1.BackColor = this.BackColor;
            this.radioButton2.BackColor = this.BackColor;

            if (this.radioButtonK.Checked)
            {
                ParallelMarketIndex = 1;
            }
        }

        private void radioButton1_CheckedChanged(object sender, EventArgs e)
        {
            this.radioButtonK.BackColor = this.BackColor;
            this.radioButton1.BackColor = Palette.Colour("Ladder Parallel One");
            this.radioButton2.BackColor = this.BackColor;

            if (this.radioButton1.Checked)
            {
                ParallelMarketIndex = 2;
            }
        }

        private void radioButton2_CheckedChanged(object sender, EventArgs e)
        {
            this.radioButtonK.BackColor = this.BackColor;
            this.radioButton1.BackColor = this.BackColor;
            this.radioButton2.BackColor = Palette.Colour("Ladder Parallel Two");

            if (this.radioButton2.Checked)
            {
                ParallelMarketIndex = 3;
            }
        }

        /// <summary>
        /// The left picker does nothing outside correct-score markets, since over/under stepping is
        /// handled by the right picker only.
        /// </summary>
        private void leftButtonUp_Click(object sender, EventArgs e)
        {
            if (this.Ladder.Selection == null || this.Ladder.Selection.Market == null)
            {
                return;
            }

            if (this.Ladder.Selection.Market.IsCorrectScoreMarket)
            {
                this.switchSelection(LEFT_UP);
            }
        }

        private void leftButtonDown_Click(object sender, EventArgs e)
        {
            if (this.Ladder.Selection == null || this.Ladder.Selection.Market == null)
            {
                return;
            }

            if (this.Ladder.Selection.Market.IsCorrectScoreMarket)
            {
                this.switchSelection(LEFT_DOWN);
            }
        }

        private void rightButtonUp_Click(object sender, EventArgs e)
        {
            if (this.Ladder.Selection == null || this.Ladder.Selection.Market == null)
            {
                return;
            }

            // On correct-score markets the right picker moves between selections; on over/under
            // markets it replaces the whole market with the adjacent line.
            if (this.Ladder.Selection.Market.IsCorrectScoreMarket)
            {
                this.switchSelection(RIGHT_UP);
            }
            else if (this.Ladder.Selection.Market.OverUnderType != null)
            {
                // A null key from NextOverUnder is ignored by switchMarket's guard, so nothing
                // happens at the end of the range.
                this.switchMarket(this.Ladder.Selection.Market.NextOverUnder());
            }
        }

        private void rightButtonDown_Click(object sender, EventArgs e)
        {
            if (this.Ladder.Selection == null || this.Ladder.Selection.Market == null)
            {
                return;
            }

            if (this.Ladder.Selection.Market.IsCorrectScoreMarket)
            {
                this.switchSelection(RIGHT_DOWN);
            }
            else if (this.Ladder.Selection.Market.OverUnderType != null)
            {
                this.switchMarket(this.Ladder.Selection.Market.PreviousOverUnder());
            }
        }

        /// <summary>
        /// Looks up a target selection id from the current selection id and the direction, then
        /// swaps the ladder's displayed selection to it.
        /// </summary>
        private void switchSelection(long buttonId)
        {
            if (this.Ladder.Selection != null)
            {
                // Zero means "no move": it is the result both for ids mapped explicitly to 0 and
                // for any id missing from the chosen table, such as 16 under LEFT_DOWN or
                // RIGHT_UP.
                long switchId = 0;
                long baseId = this.Ladder.Selection.SelectionKey.SelectionId;
                switch (buttonId)
                {
                    // Worked example: current id 1 with LEFT_UP gives 2, and id 2 with LEFT_DOWN
                    // gives 1, so these two directions undo each other for that pair.
                    case LEFT_UP:
                        switch (baseId)
                        {
                            case 1: switchId = 2; break;
                            case 2: switchId = 5; break;
                            case 3: switchId = 6; break;
                            case 4: switchId = 3; break;
                            case 11: switchId = 0; break;
                            case 12: switchId = 0; break;
                            case 13: switchId = 0; break;
                            case 8: switchId = 7; break;
                            case 9: switchId = 8; break;
                            case 10: switchId = 0; break;
                            case 5: switchId = 10; break;
                            case 6: switchId = 11; break;
                            case 7: switchId = 12; break;
                            case 14: switchId = 13; break;
                            case 15: switchId = 14; break;
                            case 16: switchId = 15; break;
                            case 9063254: switchId = 0; break;
                            case 9063255: switchId = 0; break;
                            case 9063256: switchId = 0; break;
                        }
                        break;
                    case LEFT_DOWN:
                        switch (baseId)
                        {
                            case 1: switchId = 0; break;
                            case 2: switchId = 1; break;
                            case 3: switchId = 4; break;
                            case 4: switchId = 0; break;
                            case 11: switchId = 6; break;
                            case 12: switchId = 7; break;
                            case 13: switchId = 14; break;
                            case 8: switchId = 9; break;
                            case 9: switchId = 0; break;
                            case 10: switchId = 5; break;
                            case 5: switchId = 2; break;
                            case 6: switchId = 3; break;
                            case 7: switchId = 8; break;
                            case 14: switchId = 15; break;
                            case 15: switchId = 16; break;
                            case 9063254: switchId = 0; break;
                            case 9063255: switchId = 0; break;
                            case 9063256: switchId = 0; break;
                        }
                        break;
                    case RIGHT_UP:
                        switch (baseId)
                        {
                            case 1: switchId = 4; break;
                            case 2: switchId = 3; break;
                            case 3: switchId = 8; break;
                            case 4: switchId = 9; break;
                            case 11: switchId = 12; break;
                            case 12: switchId = 13; break;
                            case 13: switchId = 0; break;
                            case 8: switchId = 15; break;
                            case 9: switchId = 16; break;
                            case 10: switchId = 11; break;
                            case 5: switchId = 6; break;
                            case 6: switchId = 7; break;
                            case 7: switchId = 14; break;
                            case 14: switchId = 0; break;
                            case 15: switchId = 0; break;
                            case 9063254: switchId = 0; break;
                            case 9063255: switchId = 0; break;
                            case 9063256: switchId = 0; break;
                        }
                        break;
                    // Worked example: current id 4 with RIGHT_DOWN gives 1, and id 1 with RIGHT_UP
                    // gives 4.
                    case RIGHT_DOWN:
                        switch (baseId)
                        {
                            case 1: switchId = 0; break;
                            case 2: switchId = 0; break;
                            case 3: switchId = 2; break;
                            case 4: switchId = 1; break;
                            case 11: switchId = 10; break;
                            case 12: switchId = 11; break;
                            case 13: switchId = 12; break;
                            case 8: switchId = 3; break;
                            case 9: switchId = 4; break;
                            case 10: switchId = 0; break;
                            case 5: switchId = 0; break;
                            case 6: switchId = 5; break;
                            case 7: switchId = 6; break;
                            case 14: switchId = 7; break;
                            case 15: switchId = 8; break;
                            case 16: switchId = 9; break;
                            case 9063254: switchId = 0; break;
                            case 9063255: switchId = 0; break;
                            case 9063256: switchId = 0; break;
                        }
                        break;
                }

                if (switchId != 0)
                {
                    // The target must be one of the selections offered by the owning ladder
                    // group's selection menu; if the id is absent there, no events fire and
                    // nothing changes.
                    SelectionChooserMenuData menuItem = this.Ladder.LadderRow.Ladders.GetSelectionMenuItems().Find(
                        p => (p.Selection.SelectionKey.SelectionId == switchId));
                    if (menuItem != null)
                    {
                        // The pre- and post-switch events bracket the swap so listeners can react
                        // before and after the displayed selection changes.
                        LadderHeader.PreSelectionSwitch.TriggerEvent(this.Ladder.Selection.Market);
                        this.Ladder.LadderRow.Ladders.Market.selectionDisplayManager.Swap(this.Ladder.Selection, menuItem.Selection);
                        LadderHeader.PostSelectionSwitch.TriggerEvent(this.Ladder.Selection.Market);
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the current market with the one identified by marketKey, keeping the same kind
        /// of view (grid, ladder or both) that the current market has open.
        /// </summary>
        private void switchMarket(MarketKey marketKey)
        {
            if (this.Ladder.Selection == null || this.Ladder.Selection.Market == null || marketKey == null) return;
            // If the target market is already open, nothing is closed or opened.
            if (MarketManager.IsOpen(marketKey)) return;

            MarketManager.OpenMarketViewEnum existingViewType = MarketManager.OpenMarketViewEnum.None;
            // When the current market has neither a grid nor a ladder open, the configured default
            // open mode is used; otherwise the three checks below override it with the views
            // actually open.
            if (!MarketControlManager.GridIsOpen(this.Ladder.Selection.Market) && !MarketControlManager.LadderIsOpen(this.Ladder.Selection.Market))
            {
                existingViewType = ApplicationOptionsManager.ApplicationOptions.DefaultMarketOpen.Value;
            }

            if (MarketControlManager.GridIsOpen(this.Ladder.Selection.Market) && MarketControlManager.LadderIsOpen(this.Ladder.Selection.Market))
            {
                existingViewType = MarketManager.OpenMarketViewEnum.Both;
            }
            else if (MarketControlManager.GridIsOpen(this.Ladder.Selection.Market))
            {
                existingViewType = MarketManager.OpenMarketViewEnum.Grid;
            }
            else if (MarketControlManager.LadderIsOpen(this.Ladder.Selection.Market))
            {
                existingViewType = MarketManager.OpenMarketViewEnum.Ladder;
            }

            // If the current market cannot be closed, the new market is not requested either, so
            // the user stays on the current line.
            if (MarketManager.CanCloseMarket(this.Ladder.Selection.Market))
            {
                MarketManager.CloseMarket(this.Ladder.Selection.Market);
                // The new market is opened indirectly by raising the tree view's market-selected
                // event, tagged with the quick-menu source.
                EventsTreeview.MarketSelected.TriggerEvent(new MarketManager.OpenMarketInfo(marketKey, existingViewType, MarketManager.OpenMarketSourceEnum.QuickMenu));
            }
        }

        /// <summary>
        /// Bound to the strip's Click rather than the menu item's, so a click anywhere on the menu
        /// opens the dialog, seeded with the current panel colour.
        /// </summary>
        private void teamColourContextMenuStrip_Click(object sender, EventArgs e)
        {
            ColorDialog colorDialog = new ColorDialog();
            colorDialog.FullOpen = true;
            colorDialog.AnyColor = true;
            colorDialog.SolidColorOnly = true;
            colorDialog.Color = this.teamColourPanel.BackColor;

            // Any result other than Cancel applies the chosen colour.
            if (colorDialog.ShowDialog() != DialogResult.Cancel)
            {
                this.teamColourPanel.BackColor = colorDialog.Color;
            }
        }

        /// <summary>
        /// Re-raises with this control as sender, so listeners never see which child the pointer
        /// crossed; leaving one child for another can raise a leave followed by an enter.
        /// </summary>
        private void child_MouseLeave(object sender, EventArgs e)
        {
            if (this.LinePsycoffMouseLeave != null)
            {
                this.LinePsycoffMouseLeave(this, new EventArgs());
            }
        }

        private void child_MouseEnter(object sender, EventArgs e)
        {
            if (this.LinePsycoffMouseEnter != null)
            {
                this.LinePsycoffMouseEnter(this, new EventArgs());
            }
        }
    }
}
