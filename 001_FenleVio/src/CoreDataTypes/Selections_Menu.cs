/*
 * Menu items that let a user choose which selections a MarketControl shows. Each item reaches the
 * control's selectionDisplayManager through MenuObject.Market and calls it on click, to show or
 * hide all selections, show the top n, or change one selection's visibility. The Selections menu
 * has no fixed children: the manager refills its items each time the drop-down opens.
 */
using System;
using System.Windows.Forms;
using FenleVio.Controls;
using FenleVio.CoreDataTypes;
using BetfairAPI.Betfair.Sports.Global;

namespace FenleVio.CoreDataTypes
{
    class Selections_Menu : SelectionDisplayMenuItem
    {
        public Selections_Menu(MarketControl ctrl) : base(ctrl, TranslationManager.Translate("Market Control", "Selections")) 
        {

            // Gives the item a non-empty drop-down so that it can open and raise Opening; the
            // handler clears this separator before filling.
            this.DropDownItems.Add(new ToolStripSeparator());

            this.ImageKey = "160";

            // Filled as its drop-down opens, whichever item shows it: the toolbar's copy takes the drop-down,
            // and Mono then tells only that copy it opened.
            this.DropDown.Opening += DropDown_Opening;
        }

        private void DropDown_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Clearing first stops items from piling up across openings.
            this.DropDownItems.Clear();

            this.MenuObject.Market.selectionDisplayManager.PopulateSelectionsMenu(this.DropDownItems, this.MenuObject);
        }
    }

    class Selections_ShowAll_MenuItem : SelectionDisplayMenuItem
    {
        public Selections_ShowAll_MenuItem(MarketControl ctrl) : base(ctrl, TranslationManager.Translate("Market Control", "Show All")) { this.ImageKey = "160"; }

        protected override void OnClick(EventArgs e)
        {
            this.MenuObject.Market.selectionDisplayManager.ShowAll(true);

            base.OnClick(e);
        }
    }

    class Selections_HideAll_MenuItem : SelectionDisplayMenuItem
    {
        public Selections_HideAll_MenuItem(MarketControl ctrl) : base(ctrl, TranslationManager.Translate("Market Control", "Hide All")) { this.ImageKey = "166"; }

        protected override void OnClick(EventArgs e)
        {
            this.MenuObject.Market.selectionDisplayManager.ShowAll(false);

            base.OnClick(e);
        }
    }

    class Selections_ShowTop_Menu : SelectionDisplayMenuItem
    {
        /// <summary>
        /// Adds items for 1 to n-1, so n = 5 gives 1, 2, 3 and 4. With n below 3 there is at most
        /// one item, and the whole submenu is hidden.
        /// </summary>
        public Selections_ShowTop_Menu(int n, MarketControl ctrl) : base(ctrl, TranslationManager.Translate("Market Control", "Show Top..")) 
        {
            this.ImageKey = "165";

            for(int i = 1; i < n; i++)
            {
                this.DropDownItems.Add(new Selections_ShowTop_MenuItem(i, ctrl));
            }

            if (this.DropDownItems.Count < 2) this.Visible = false;
        }
    }

    class Selections_ShowTop_MenuItem : SelectionDisplayMenuItem
    {
        /// <summary>
        /// The count is kept in Tag and unboxed on click.
        /// </summary>
        public Selections_ShowTop_MenuItem(int n, MarketControl ctrl) : base(ctrl, n.ToString()) { this.Tag = n; }

        protected override void OnClick(EventArgs e)
        {
            this.MenuObject.Market.selectionDisplayManager.ShowTop((int)this.Tag);

            base.OnClick(e);
        }
    }

    class Selections_Filter_MenuItem : SelectionDisplayMenuItem
    {
        public SelectionDisplayManager.SelectionFilter selections_filter;

        /// <summary>
        /// Button of the most recent mouse press, recorded because OnClick gets no button; it is
        /// None until the first press.
        /// </summary>
        MouseButtons last_clicked;

        protected override void OnMouseDown(MouseEventArgs e)
        {
            this.last_clicked = e.Button;

            base.OnMouseDown(e);
        }

        public Selections_Filter_MenuItem(MarketControl ctrl, SelectionDisplayManager.SelectionFilter filter) : base(ctrl, filter.Selection.DisplayName) 
        {
            this.selections_filter = filter;
            
            this.Checked = selections_filter.Visible;
        }

        /// <summary>
        /// Resyncs the check mark with the filter's current visibility.
        /// </summary>
        public override void SetMenu()
        {
            this.Checked = this.selections_filter.Visible;
        }

        protected override void OnClick(EventArgs e)
        {
            // A right click calls SetVisible with true. Any other click hides the selection if it
            // is checked and otherwise calls SetVisible with false.
            if (last_clicked == MouseButtons.Right)
            {
                this.MenuObject.Market.selectionDisplayManager.SetVisible(this.selections_filter.Selection, true);
            }
            else
            {
                if (this.Checked)
                {
                    this.MenuObject.Market.selectionDisplayManager.SetInvisible(this.selections_filter.Selection);
                }
                else
                {
                    this.MenuObject.Market.selectionDisplayManager.SetVisible(this.selections_filter.Selection, false);
                }
            }

            base.OnClick(e);
        }
    }

    /// <summary>
    /// Shared base so that every selection item is built with its MarketControl, which
    /// FenleVioToolStripMenuItem exposes to these items as MenuObject.
    /// </summary>
    public abstract class SelectionDisplayMenuItem : FenleVioToolStripMenuItem<MarketControl> 
    {
        protected SelectionDisplayMenuItem(MarketControl ctrl, string text) : base(ctrl, text) { }
    }
}
