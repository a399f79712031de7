/*
 * A toolbar drop-down button that stands in for a menu item with sub-entries. Each time its
 * drop-down opens, every entry that is a FenleVioToolStripMenuItemBase recomputes its state
 * through SetMenu. The interface's ImageKey and ToolTipText map onto the inherited properties.
 */
using FenleVio.CoreDataTypes;
using System;
using System.Windows.Forms;

namespace FenleVio.Controls
{
    #region TALLALOR_ToolStripDropDownButton
    public class TALLALOR_ToolStripDropDownButton : ToolStripDropDownButton, iTALLALOR_ToolbarItem
    {
        public readonly FenleVioToolStripMenuItemBase menuItem;
        public FenleVioToolStripMenuItemBase MenuItem { get { return menuItem; } }

        public TALLALOR_ToolStripDropDownButton(FenleVioToolStripMenuItemBase Item)
        {
            menuItem = Item;
        }

        /// <summary>
        /// When the binder assigns the menu item's DropDown, these DropDownItems are the menu
        /// item's own entries. Entries of other ToolStripItem types are skipped.
        /// </summary>
        protected override void OnDropDownOpened(EventArgs e)
        {
            foreach (ToolStripItem item in DropDownItems)
            {
                if (item is FenleVioToolStripMenuItemBase)
                    (item as FenleVioToolStripMenuItemBase).SetMenu();
            }
            base.OnDropDownOpened(e);
        }

        #region Interface implementations

        string iTALLALOR_ToolbarItem.ImageKey
        { get { return this.ImageKey; } set { this.ImageKey = value; } }

        string iTALLALOR_ToolbarItem.ToolTipText
        { get { return this.ToolTipText; } set { this.ToolTipText = value; } }

        #endregion
    }
    #endregion
}
