/*
 * Context menu for the events tree. SetMenu records the right-clicked tree node in the menu's Tag,
 * and on opening the menu pushes that node down to every top-level EventsContextMenuItem, which
 * forwards it to its own sub-items. Menu items find the node again through GetNode by walking up
 * their owner chain to the menu. The item list depends on the exchange: the refresh entry exists
 * only when the Betfair exchange is selected.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;
using BetfairAPIImplementations;

using BetfairAPI.Betfair.Sports.Global;
using FenleVio.Controls;

using FenleVio.Options;
using static FenleVio.Controls.RacingTreeView;
namespace FenleVio.Controls
{
    /// <summary>
    /// Base for menu entries that act on the node the menu was opened for.
    /// </summary>
    public abstract class EventsContextMenuItem : ToolStripMenuItem
    {
        /// <summary>
        /// Mouse button of the last press on this item, kept for subclasses.
        /// </summary>
        protected MouseButtons m_button;

        public EventsContextMenuItem()
        {
            DropDown.ImageList = IconManager.m_ImageList;
        }

        /// <summary>
        /// Climbs parent items recursively; only a top-level item owned by an EventsContextMenu
        /// returns the node, so an item hosted anywhere else yields null.
        /// </summary>
        public TreeNode GetNode()
        {
            if (OwnerItem is EventsContextMenuItem)
                return (OwnerItem as EventsContextMenuItem).GetNode();
            if (OwnerItem == null && Owner is EventsContextMenu)
                return Owner.Tag as TreeNode;
            return null;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            m_button = e.Button;
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Each drop-down item is cast to EventsContextMenuItem, so a separator or plain item among
        /// them would throw.
        /// </summary>
        public virtual void SetMenu(TreeNode node)
        {
            foreach (EventsContextMenuItem item in DropDownItems)
                item.SetMenu(node);
        }
    }

    //*********************************************

    public class EventsContextMenu : ContextMenuStrip
    {

        ToolStripMenuItem m_menu_Add_To_Favourites;
        ToolStripSeparator m_separator_1;
        EventsRefreshFromBetfairMenuItem m_menu_Refresh;
        EventsExpandMenuItem m_expand_events;
        EventsExpandAllMenuItem m_menu_Expand_All;
        EventsCollapseAllMenuItem m_menu_Collapse_All;
        RemoveMyMarketMenu m_menu_RemoveMyMarket;
        ToolStripSeparator m_separator_3;

        public EventsContextMenu()
        {
            Name = "EventsContextMenu";

            ImageList = IconManager.m_ImageList;
            RenderMode = ToolStripRenderMode.Professional;

            m_menu_Add_To_Favourites = new ToolStripMenuItem("Add To Favourites");

            m_separator_1 = new ToolStripSeparator();

            // The refresh item stays null for other exchanges, which is why the item list below is
            // built in two variants.
            if (BetfairAPI.TaskBase.BetfairAPITask.BetdaqFlag.Value == BetfairAPI.TaskBase.BetfairAPITask.ProductExchange.Betfair)
                m_menu_Refresh = new EventsRefreshFromBetfairMenuItem();
            m_expand_events = new EventsExpandMenuItem();
            m_menu_Expand_All = new EventsExpandAllMenuItem();
            m_menu_Collapse_All = new EventsCollapseAllMenuItem();
            m_menu_RemoveMyMarket = new RemoveMyMarketMenu();
            m_separator_3 = new ToolStripSeparator();

            if (BetfairAPI.TaskBase.BetfairAPITask.BetdaqFlag.Value != BetfairAPI.TaskBase.BetfairAPITask.ProductExchange.Betfair)
                Items.AddRange(new ToolStripItem[]{new OpenMarketMenu(),
                    m_expand_events,m_menu_Expand_All, m_menu_Collapse_All, m_menu_RemoveMyMarket,
                    new EventsIconCategoryMenu(IconManager.IconCategoryTypes.Set_Icon),
                    new EventsIconCategoryMenu(IconManager.IconCategoryTypes.Set_L1_Default_Icon),
                    new EventsIconCategoryMenu(IconManager.IconCategoryTypes.Set_L2_Default_Icon),
                    new EventsIconCategoryMenu(IconManager.IconCategoryTypes.Set_L3_Default_Icon)});
            else
                Items.AddRange(new ToolStripItem[]{new OpenMarketMenu(),
                    m_menu_Refresh, 
                    m_expand_events, m_menu_Expand_All, m_menu_Collapse_All, m_menu_RemoveMyMarket,
                    new EventsIconCategoryMenu(IconManager.IconCategoryTypes.Set_Icon),
                    new EventsIconCategoryMenu(IconManager.IconCategoryTypes.Set_L1_Default_Icon),
                    new EventsIconCategoryMenu(IconManager.IconCategoryTypes.Set_L2_Default_Icon),
                    new EventsIconCategoryMenu(IconManager.IconCategoryTypes.Set_L3_Default_Icon)});
        }

        /// <summary>
        /// Must be called before the menu opens, because OnOpening reads the node back from Tag.
        /// </summary>
        public void SetMenu(TreeNode node)
        {
            Tag = node;
        }

        /// <summary>
        /// Validates the node and passes it to the items before the base class raises Opening.
        /// </summary>
        protected override void OnOpening(System.ComponentModel.CancelEventArgs e)
        {
            SuspendLayout();
            try
            {
                // A null Tag throws on the next line; the exception is logged and the menu still
                // opens.
                TreeNode tag = Tag as TreeNode;

                // In a RacingTreeView only event, event type and market summary nodes get a menu.
                // For any other node, opening is cancelled and base.OnOpening is skipped, so
                // Opening handlers do not run.
                if (tag.TreeView is RacingTreeView)
                {
                    if (!((tag is EventNode) || (tag is EventTypeNode) || (tag is MarketSummaryNode)))
                    {
                        e.Cancel = true;
                        ResumeLayout();
                        return;
                    }
                }

                // Only top-level items derived from EventsContextMenuItem receive the node, and
                // they pass it on to their sub-items.
                for (int i = 0; i < Items.Count; i++)
                    if (Items[i] is EventsContextMenuItem)
                        (Items[i] as EventsContextMenuItem).SetMenu(tag);

                m_menu_Add_To_Favourites.Visible = (tag is EventNode) || (tag is EventTypeNode) || (tag is MarketSummaryNode);
            }
            catch (Exception ex)
            {
                ErrorManager.LogException(this, "OnOpening(System.ComponentModel.CancelEventArgs e)", ex);
            }

            // Resumed after the catch, so a failure above does not leave layout suspended.
            ResumeLayout();
            base.OnOpening(e);
        }
    }

}
