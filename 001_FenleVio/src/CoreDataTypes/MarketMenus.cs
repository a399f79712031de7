/*
 * Builds the context-menu items that act on a market: closing one or all open markets, switching
 * to another open market, listing upcoming races, other markets in the same event, recent markets,
 * and showing the grid or ladder. Each item holds a subscriber or market as its MenuObject and
 * recomputes its Visible state whenever SetMenu is called, while most run base.SetMenu only once,
 * guarded by a per-item flag. Items with submenus start with a blank placeholder entry so the
 * drop-down can open, then build their real entries in OnDropDownShow. Market entries open markets
 * by raising EventsTreeview.MarketSelected with an OpenMarketInfo tagged as coming from the quick
 * menu.
 */
using FenleVio.Controls;
using FenleVio.Options;
using BetfairAPI;
using BetfairAPI.DataTypes;
using System;
using System.Windows.Forms;

namespace FenleVio.CoreDataTypes
{
    /// <summary>
    /// Closes the subscriber's current market, but only when MarketManager reports that it can be
    /// closed.
    /// </summary>
    public class CloseMarketMenu : FenleVioToolStripMenuItem<IMarketSuscriber>
    {
        public CloseMarketMenu(IMarketSuscriber control) : base(control, TranslationManager.Translate("Market Control", "Close Market")) { ImageKey = "124"; }

        protected override void OnClick(EventArgs e)
        {
            // If CanCloseMarket returns false the click does nothing beyond the base handling, so
            // no partial close is attempted.
            if (MarketManager.CanCloseMarket(MenuObject.Market))
                MarketManager.CloseMarket(MenuObject.Market);

            base.OnClick(e);
        }

        /// <summary>
        /// Visibility is refreshed on every call because the subscriber's market can change, while
        /// base.SetMenu runs only on the first call.
        /// </summary>
        bool menuSet; public override void SetMenu()
        {
            Visible = MenuObject.Market != null;

            if (menuSet)
                return;

            base.SetMenu();

            menuSet = true;
        }
    }

    /// <summary>
    /// Closes every open market at once through MarketManager.CloseAllMarkets.
    /// </summary>
    public class CloseAllMarketsMenu : FenleVioToolStripMenuItem<IMarketSuscriber>
    {
        public CloseAllMarketsMenu(IMarketSuscriber control) : base(control, TranslationManager.Translate("Market Control", "Close All Markets")) { ImageKey = "317"; }

        protected override void OnClick(EventArgs e)
        {
            MarketManager.CloseAllMarkets();

            base.OnClick(e);
        }

        bool menuSet; public override void SetMenu()
        {
            // Shown only when two or more markets are open; with a single market the close-market
            // item already covers it.
            Visible = MarketManager.OpenMarketCount > 1;

            if (menuSet)
                return;

            base.SetMenu();

            menuSet = true;
        }
    }

    /// <summary>
    /// Lists upcoming races from the racing tree view, building the list each time the submenu is
    /// opened so it reflects the current time and the markets open at that moment.
    /// </summary>
    public class NextRacesMenu : FenleVioToolStripMenuItem<IMarketSuscriber>
    {
        const int MAX_MENU_ITEMS = 30; // don't have more that this in the menu
        private readonly RacingTreeView RacingTreeView;

        public NextRacesMenu(IMarketSuscriber IMarketSuscriber, RacingTreeView tv) : base(IMarketSuscriber, TranslationManager.Translate("Market Control", "Next Races"))
        {
            RacingTreeView = tv;
            DropDownItems.Add(""); // So the sub menu becomes visible
        }

        /// <summary>
        /// Rebuilding here, not in SetMenu, means the tree is scanned only when the user actually
        /// opens the submenu.
        /// </summary>
        protected override void OnDropDownShow(EventArgs e)
        {
            PopulateMenu();

            base.OnDropDownShow(e);
        }

        public override void SetMenu()
        {
            // With no tree view or an empty tree there is nothing to list, so the item is hidden
            // and no icon is set.
            if (RacingTreeView == null || RacingTreeView.Nodes.Count == 0)
            {
                Visible = false;
                return;
            }

            ImageKey = RacingTreeView.IconID.ToString();
            Image = IconManager.m_ImageList.Images[RacingTreeView.IconID.ToString()];
            // Using count instead of visible is stupid as it will always be visible
            Visible = DropDownItems.Count > 0;
        }

        /// <summary>
        /// Walks the top-level tree nodes in order, adding a direct entry for a market-summary node
        /// and a nested submenu for a race-meeting node.
        /// </summary>
        private void PopulateMenu()
        {
            DropDownItems.Clear();

            // Count tallies nodes that passed the filters, including market nodes that add no
            // entry because their market is already open, so the cap can be reached with fewer
            // than 30 entries shown.
            int Count = 0;
            foreach (System.Windows.Forms.TreeNode tn in RacingTreeView.Nodes)
            {
                if (!(tn is EventsTreeNode))
                    continue;
                // A node must either carry a market summary itself or have children; a childless
                // non-market node has no start time to read.
                if (!((tn is MarketSummaryNode) || (tn.Nodes.Count > 0)))
                    continue;

                // The start time comes from the node's own tag, or from its first child's tag for
                // a meeting; for example a race that started two minutes ago is skipped only when
                // the option is Future_Races_Only.
                if (((BetfairAPI.Betfair.Sports.Global.MarketSummary)((tn is MarketSummaryNode) ? tn.Tag : tn.Nodes[0].Tag)).startTime.ToLocalTime() <= DateTime.Now
                        && ApplicationOptionsManager.ApplicationOptions.NextRacesInclusion.Value == ApplicationOptions.NextRacesInclusionEnum.Future_Races_Only)
                    continue;

                Count++;
                if (tn is MarketSummaryNode && !MarketManager.IsOpen(new MarketKey(tn.Tag as BetfairAPI.Betfair.Sports.Global.MarketSummary)))
                {
                    DropDownItems.Add(new MarketSummary_Menu((MarketSummaryNode)tn, this.MenuObject, false));
                }
                if (tn is RaceMeetingNode)
                    DropDownItems.Add(new NextRaces_RaceMeeting_Menu((RaceMeetingNode)tn, this.MenuObject));

                // Stops after MAX_MENU_ITEMS counted nodes, so at most 30 entries are added.
                if (Count == MAX_MENU_ITEMS)
                    break;

            }
        }
    }

    /// <summary>
    /// Submenu for one race meeting, listing the meeting's markets that are not already open.
    /// </summary>
    internal class NextRaces_RaceMeeting_Menu : FenleVioToolStripMenuItem<IMarketSuscriber>
    {
        public NextRaces_RaceMeeting_Menu(RaceMeetingNode node, IMarketSuscriber IMarketSuscriber) : base(IMarketSuscriber, node.Text)
        {
            this.Image = IconManager.m_ImageList.Images[node.ImageKey];
            Node = node;
            DropDownItems.Add(""); // So the sub menu becomes visible
        }

        RaceMeetingNode Node;

        protected override void OnDropDownShow(EventArgs e)
        {
            PopulateMenu();

            base.OnDropDownShow(e);
        }

        /// <summary>
        /// The list is built on the first drop-down only; later openings reuse it unchanged.
        /// </summary>
        bool dropDownItemsSet; private void PopulateMenu()
        {
            if (dropDownItemsSet)
                return;

            DropDownItems.Clear();

            // Every child of a meeting node is cast to MarketSummaryNode by the foreach.
            foreach (MarketSummaryNode item in Node.Nodes)
            {
                if (!MarketManager.IsOpen(new MarketKey(item.Tag as BetfairAPI.Betfair.Sports.Global.MarketSummary)))
                    DropDownItems.Add(new MarketSummary_Menu(item, this.MenuObject, false));
            }

            dropDownItemsSet = true;
        }
    }

    /// <summary>
    /// Entry for a single market, built either from a tree node or from a recent-markets record;
    /// its Tag holds the MarketKey used when it is clicked.
    /// </summary>
    internal class MarketSummary_Menu : FenleVioToolStripMenuItem<IMarketSuscriber>
    {
        public MarketSummary_Menu(MarketSummaryNode node, IMarketSuscriber IMarketSuscriber, bool UseEventTypeImage) : base(IMarketSuscriber, node.Text)
        {
            // When UseEventTypeImage is set the icon is chosen from the market's event type id,
            // otherwise the tree node's own image key is reused.
            this.Image = IconManager.m_ImageList.Images[(UseEventTypeImage ? IconManager.GetImakeKeyByEventId((node.Tag as BetfairAPI.Betfair.Sports.Global.MarketSummary).eventTypeId).ToString() : node.ImageKey)];
            this.Tag = new MarketKey(node.Tag as BetfairAPI.Betfair.Sports.Global.MarketSummary);
        }
        /// <summary>
        /// Recent markets carry no tree node, so the key is built from the stored exchange and
        /// market id and the icon from the event type.
        /// </summary>
        public MarketSummary_Menu(UserMarket RecentMarket, IMarketSuscriber IMarketSuscriber) : base(IMarketSuscriber, RecentMarket.MarketName)
        {
            this.Image = IconManager.m_ImageList.Images[IconManager.GetImakeKeyByEventId(RecentMarket.EventTypeId).ToString()];
            this.Tag = new MarketKey(RecentMarket.Exchange, RecentMarket.MarketId);
        }

        bool menuSet; public override void SetMenu()
        {
            if (menuSet)
                return;

            base.SetMenu();

            menuSet = true;
        }

        protected override void OnClick(EventArgs e)
        {
            // A right click opens the market in the default view without touching the current
            // market.
            if (this.LastMouseButton == MouseButtons.Right)
            {
                EventsTreeview.MarketSelected.TriggerEvent(new MarketManager.OpenMarketInfo(this.Tag as MarketKey, ApplicationOptionsManager.ApplicationOptions.DefaultMarketOpen.Value, MarketManager.OpenMarketSourceEnum.QuickMenu));
            }
            else
            {
                // A left click swaps markets: the new market opens in whatever view the current
                // market has, falling back to the default view when neither grid nor ladder is
                // open; for example grid open and ladder closed gives Grid.
                MarketManager.OpenMarketViewEnum view = MarketManager.OpenMarketViewEnum.None;

                if (!MarketControlManager.GridIsOpen(MenuObject.Market) && !MarketControlManager.LadderIsOpen(MenuObject.Market))
                    view = ApplicationOptionsManager.ApplicationOptions.DefaultMarketOpen.Value;

                if (MarketControlManager.GridIsOpen(MenuObject.Market) && MarketControlManager.LadderIsOpen(MenuObject.Market))
                    view = MarketManager.OpenMarketViewEnum.Both;
                else if (MarketControlManager.GridIsOpen(MenuObject.Market))
                    view = MarketManager.OpenMarketViewEnum.Grid;
                else if (MarketControlManager.LadderIsOpen(MenuObject.Market))
                    view = MarketManager.OpenMarketViewEnum.Ladder;

                // The new market is opened only after the current one has been closed; if closing
                // is not allowed nothing is opened and the click falls through to the base
                // handling.
                if (MarketManager.CanCloseMarket(MenuObject.Market))
                {
                    MarketManager.CloseMarket(MenuObject.Market);
                    EventsTreeview.MarketSelected.TriggerEvent(new MarketManager.OpenMarketInfo(this.Tag as MarketKey, view, MarketManager.OpenMarketSourceEnum.QuickMenu));
                    return;
                }
            }
            base.OnClick(e);
        }
    }

    /// <summary>
    /// Entry for another open market; clicking it raises the static MarketSelected event with that
    /// market's selection display manager.
    /// </summary>
    internal class CurrentMarketMenuItem : FenleVioToolStripMenuItem<Market>
    {
        public CurrentMarketMenuItem(Market Market) : base(Market, Market.DisplayMarketName)
        {
            this.Image = IconManager.m_ImageList.Images[IconManager.GetImakeKeyByEventId(Market.EventTypeId).ToString()];
        }
        // Sneaky use, does same thing and EventsTreeview.MarketSelected in EventsTreeNode (uses a selection directly I mean?)
        public static readonly VoidEventWithParam<SelectionDisplayManager> MarketSelected = new VoidEventWithParam<SelectionDisplayManager>();

        protected override void OnClick(EventArgs e)
        {
            MarketSelected.TriggerEvent(MenuObject.selectionDisplayManager);
            base.OnClick(e);
        }
    }

    /// <summary>
    /// Submenu listing every open market except the subscriber's own, so the user can switch
    /// between them.
    /// </summary>
    internal class CurrentMarketsSubMenu : FenleVioToolStripMenuItem<IMarketSuscriber>
    {
        public CurrentMarketsSubMenu(IMarketSuscriber IMarketSuscriber) : base(IMarketSuscriber, TranslationManager.Translate("Misc Controls", "Switch Market To.."))
        {
            DropDownItems.Add(""); // Add a blank item so the sub menu can be viewed
            ImageKey = "211";
            Image = IconManager.m_ImageList.Images["211"];
        }

        public override void SetMenu()
        {
            // Rebuilt on each SetMenu call, which also removes the blank placeholder; the item is
            // hidden when no other market is open.
            DropDownItems.Clear();

            foreach (Market item in MarketManager.AllOpenMarkets())
                if (item != MenuObject.Market)
                    DropDownItems.Add(new CurrentMarketMenuItem(item));

            Visible = DropDownItems.Count > 0;

            base.SetMenu();
        }
    }

    /// <summary>
    /// Submenu titled with the current event's name, listing the other markets of that event that
    /// are not yet open.
    /// </summary>
    public class ThisEventMenu : FenleVioToolStripMenuItem<IMarketSuscriber>
    {
        public ThisEventMenu(IMarketSuscriber IMarketSuscriber) : base(IMarketSuscriber, "")
        {
            DropDownItems.Add(""); // So the sub menu is visible
            Image = IconManager.m_ImageList.Images["6"];
        }
        /// <summary>
        /// marketID records which market the list was built for, so the list is rebuilt only when
        /// the subscriber's market changes.
        /// </summary>
        bool menuItemsSet; long marketID = -1;
        protected override void OnDropDownShow(EventArgs e)
        {
            PoplulateItems();

            base.OnDropDownShow(e);
        }

        protected void PoplulateItems()
        {
            if (menuItemsSet && marketID == MenuObject.Market.MarketKey.MarketId)
                return;

            DropDownItems.Clear();
            // Only market-summary children of the event node are listed, and any already open
            // market is left out.
            foreach (TreeNode node in MenuObject.Market.EventNode.Nodes)
            {
                if (!(node is MarketSummaryNode))
                    continue;
                if (MarketManager.IsOpen(new MarketKey(node.Tag as BetfairAPI.Betfair.Sports.Global.MarketSummary)))
                    continue;
                DropDownItems.Add(new MarketSummary_Menu(node as MarketSummaryNode, this.MenuObject, false));
            }

            menuItemsSet = true;
            marketID = MenuObject.Market.MarketKey.MarketId;
        }

        public override void SetMenu()
        {
            // Hidden when there is no market, the event node has no children or a blank first
            // child, or the event type id is one of the listed values.
            if (MenuObject.Market == null || MenuObject.Market.EventNode.Nodes == null || MenuObject.Market.EventNode.Nodes.Count == 0
                || MenuObject.Market.EventTypeId == 7
                || MenuObject.Market.EventTypeId == 4339
                || MenuObject.Market.EventTypeId == 26397698
                || MenuObject.Market.EventTypeId == 100004
                || MenuObject.Market.EventTypeId == 100008
                || MenuObject.Market.EventNode.Nodes[0].Text == "")
            {
                Visible = false;
                return;
            }
            Visible = true;
            // The caption is set here because the constructor gives an empty text.
            this.Text = MenuObject.Market.DisplayEventName;
        }
    }

    // Show recent markets
    public class RecentMarketsMenu : FenleVioToolStripMenuItem<IMarketSuscriber>
    {
        public RecentMarketsMenu(IMarketSuscriber IMarketSuscriber) : base(IMarketSuscriber, TranslationManager.Translate("Market Control", "Recent Markets"))
        {
            DropDownItems.Add(""); // So the sub menu is visible
            ImageKey = "97";
            Image = IconManager.m_ImageList.Images["97"];
        }

        protected override void OnDropDownShow(EventArgs e)
        {
            PoplulateItems();

            base.OnDropDownShow(e);
        }

        /// <summary>
        /// When the recent list is empty the placeholder is left in place; SetMenu hides the item
        /// in that case.
        /// </summary>
        protected void PoplulateItems()
        {
            if (ApplicationOptionsManager.ApplicationOptions.RecentMarkets.Count == 0)
                return;

            DropDownItems.Clear();
            // Each recent market becomes an entry built from its stored exchange, market id and
            // name.
            foreach (UserMarket um in ApplicationOptionsManager.ApplicationOptions.RecentMarkets)
                DropDownItems.Add(new MarketSummary_Menu(um, this.MenuObject));
        }

        public override void SetMenu()
        {
            if (ApplicationOptionsManager.ApplicationOptions.RecentMarkets.Count == 0)
            {
                Visible = false;
                return;
            }
            Visible = true;
        }
    }

    // Open the grid on this market
    internal class OpenGridMenu : FenleVioToolStripMenuItem<IMarketSuscriber>
    {
        /// <summary>
        /// Shows the grid for the current market by raising MarketManager.GridShow.
        /// </summary>
        public OpenGridMenu(IMarketSuscriber IMarketSuscriber) : base(IMarketSuscriber, TranslationManager.Translate("Main Info Bar Menu", "Show Grid"))
        {
            ImageKey = "172";
        }

        bool menuSet; public override void SetMenu()
        {
            // Hidden when there is no market or its grid is already open.
            Visible = MenuObject.Market != null && !MarketControlManager.GridIsOpen(MenuObject.Market);
            if (menuSet)
                return;

            base.SetMenu();

            menuSet = true;
        }

        protected override void OnClick(EventArgs e)
        {
            // Base click handling runs before GridShow is raised.
            base.OnClick(e);
            MarketManager.GridShow.TriggerEvent(MenuObject.Market);
        }
    }

    // Open the ladder on this market
    internal class OpenLadderMenu : FenleVioToolStripMenuItem<IMarketSuscriber>
    {
        /// <summary>
        /// Shows the ladder for the current market by raising MarketManager.LadderShow.
        /// </summary>
        public OpenLadderMenu(IMarketSuscriber IMarketSuscriber) : base(IMarketSuscriber, TranslationManager.Translate("Main Info Bar Menu", "Show Ladder"))
        {
            ImageKey = "173";
        }

        bool menuSet; public override void SetMenu()
        {
            // In tabbed ladder mode visibility follows the shared tabbed ladder form rather than
            // whether this market has a ladder.
            if (ApplicationOptionsManager.LadderOptions.LadderOperationMode.Value == FenleVio.Options.LadderOptions.LadderOperationModeEnum.Tabbed)
                Visible = !MainInfoPanel.Instance.TabbedLadderForm.Visible && MenuObject.Market != null;
            else
                Visible = MenuObject.Market != null && !MarketControlManager.LadderIsOpen(MenuObject.Market);

            if (menuSet)
                return;

            base.SetMenu();

            menuSet = true;
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            MarketManager.LadderShow.TriggerEvent(MenuObject.Market);
        }
    }
}
