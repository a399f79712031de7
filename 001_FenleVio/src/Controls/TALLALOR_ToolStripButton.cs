/*
 * A toolbar button that stands in for a menu item. A click is forwarded to the menu item's ClickMe
 * before the button's own click handling runs. The toolbar interface's ImageKey and ToolTipText
 * map explicitly onto the inherited button properties.
 */
using FenleVio.CoreDataTypes;
using System;
using System.Windows.Forms;

namespace FenleVio.Controls
{
    #region TALLALOR_ToolStripButton
    public class TALLALOR_ToolStripButton : ToolStripButton, iTALLALOR_ToolbarItem
    {
        public readonly FenleVioToolStripMenuItemBase menuItem;
        public FenleVioToolStripMenuItemBase MenuItem { get { return menuItem; } }

        public TALLALOR_ToolStripButton(FenleVioToolStripMenuItemBase Item)
        {
            menuItem = Item;
        }

        /// <summary>
        /// The menu item's action runs first, so it has already happened when Click subscribers on
        /// this button are called.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            MenuItem.ClickMe(e);
            base.OnClick(e);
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
