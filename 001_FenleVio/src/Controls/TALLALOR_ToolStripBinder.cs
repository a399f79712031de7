/*
 * Wraps a menu item in a toolbar item. A menu item with no drop-down entries becomes a plain
 * button; one with entries becomes a drop-down button that shares the menu item's drop-down. Each
 * read of IsLive copies the menu item's image and text onto the toolbar item, then reports whether
 * it should be shown.
 */
using FenleVio.CoreDataTypes;
using System.Windows.Forms;

namespace FenleVio.Controls
{
    public class TALLALOR_ToolStripBinder
    {
        public readonly iTALLALOR_ToolbarItem ToolbarItem;
        public bool Hide = false;
        public bool Active = true;

        public TALLALOR_ToolStripBinder(FenleVioToolStripMenuItemBase menuItem)
        {
            if (menuItem.DropDownItems.Count == 0)
                ToolbarItem = new TALLALOR_ToolStripButton(menuItem);
            else
            {
                // The menu item's own DropDown is assigned rather than copied, so the button opens
                // the same entries the menu shows.
                ToolbarItem = new TALLALOR_ToolStripDropDownButton(menuItem);
                (ToolbarItem as TALLALOR_ToolStripDropDownButton).DropDown = menuItem.DropDown;
            }
        }

        public bool IsLive
        {
            get
            {
                // The getter has side effects: it syncs the image key and tooltip on every read,
                // even when it then returns false.
                ToolbarItem.ImageKey = ToolbarItem.MenuItem.ImageKey;
                ToolbarItem.ToolTipText = ToolbarItem.MenuItem.Text;
                return Active && ToolbarItem.MenuItem is ToolbarHolder.ToolbarMenu == false && ToolbarItem.MenuItem.IsVisible && ToolbarItem.MenuItem.Text != TranslationManager.Translate("Form Action", "Show In Taskbar");
            }
        }
    }
}
