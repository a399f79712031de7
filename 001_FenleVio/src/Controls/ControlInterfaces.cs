/*
 * Declares the back, lay or both header choice and several small WinForms contracts. One exposes a
 * parent context menu with its change event, and another performs layout on request. A third
 * describes a dockable, roll-up sub-control header with drag-drop handling and a form location,
 * and a fourth a toolbar item with a menu item, image key, tooltip and bounds.
 */
using System.Drawing;
using System.Windows.Forms;

namespace FenleVio.Controls
{
    public enum BetHeaderTypeEnum
    {
        Back,
        Lay,
        Both
    }

    internal interface IContextMenuStrip
    {
        ContextMenuStrip ParentMenu { get; }
        VoidEvent ContextMenuChange { get; }
    }

    public interface IDoLayout
    {
        void DoLayout();
    }

    public interface ISubControlHeader
    {
        bool RolledUp { get; set; }
        bool HideMe { get; set; }
        bool IsDocked { get; set; }
        string HeaderSubText { get; }
        string HeaderMainText { get; }
        void OnDragDrop(object sender, DragEventArgs drgevent);
        void Refresh();
        Point FormLocation { get; set; }
    }

    public interface iTALLALOR_ToolbarItem
    {
        FenleVio.FenleVioToolStripMenuItemBase MenuItem { get; }
        string ImageKey { get; set; }
        string ToolTipText { get; set; }
        Rectangle Bounds { get; }
    }
}
