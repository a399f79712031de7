/*
 * A list of toolbar binders with linear searches over every binder, matching either the menu item
 * behind a toolbar item or the toolbar item itself by ==. Activation switches a binder back on by
 * its menu item.
 */
using FenleVio.CoreDataTypes;
using System.Collections.Generic;
using System.Windows.Forms;

namespace FenleVio.Controls
{
    public class TALLALOR_ToolStripBinderList : List<TALLALOR_ToolStripBinder>
    {
        public bool ContainsMenuItem(FenleVioToolStripMenuItemBase item)
        {
            foreach (TALLALOR_ToolStripBinder binder in this)
                if (binder.ToolbarItem.MenuItem == item)
                    return true;
            return false;
        }

        public bool ContainsToolbarItem(ToolStripItem item)
        {
            foreach (TALLALOR_ToolStripBinder binder in this)
                if (binder.ToolbarItem == item)
                    return true;
            return false;
        }

        /// <summary>
        /// Sets Active on every binder whose menu item matches, not just the first. Nothing here
        /// sets Active back to false.
        /// </summary>
        public void ActivateToolbarItem(FenleVioToolStripMenuItemBase item)
        {
            foreach (TALLALOR_ToolStripBinder binder in this)
                if (binder.ToolbarItem.MenuItem == item)
                    binder.Active = true;
        }
    }
}
