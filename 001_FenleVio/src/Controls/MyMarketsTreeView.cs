/*
 * Shows the markets saved in ApplicationOptions.MyMarkets, grouped under copies of the event type
 * nodes handed to PopulateLoadedData. The static UpdateMyMarkets event links the parts:
 * AddMarketMenu saves a market and raises the event, and each tree then rebuilds through
 * PopulateMyMarkets. MyMarketsMenu lists saved markets by reading the static Instance's nodes
 * through GetMenuItems, so it shows only what the tree currently holds.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;
using FenleVio.Options;


namespace FenleVio.Controls
{
    public class MyMarketsTreeView : EventsTreeview
    {
        public MyMarketsTreeView(NavigatorControl.NavigatorMenu menu)
            : base(menu)
        {
            // The last tree constructed becomes Instance; MyMarketsMenu reads it, so a tree has to
            // exist before that menu is set.
            Instance = this;
            frmMain.LoggedIn.OnChanged.EventHandlers += LoadData;
            iconID = 138;
            // The handle is made with its parent's: made before the tree has a parent, it stays in Mono's
            // hidden parking window while the tree is hidden, and the tree paints blank when shown.
            ParentChanged += delegate { if (Parent != null) Parent.HandleCreated += delegate { if (!IsHandleCreated) CreateHandle(); }; };
            UpdateMyMarkets.EventHandlers += PopulateMyMarkets;
        }

        public override string ToString()
        {
            return TranslationManager.Translate("Market Control", "My Markets");
        }

        public override void LoadData()
        {
        }

        public void PopulateLoadedData(TreeNode[] NewNodes)
        {
            // The array cast succeeds only if the array really is an EventTypeNode array; an array
            // created as TreeNode[] throws InvalidCastException.
            EventTypes = (EventTypeNode[])NewNodes;
            PopulateMyMarkets();
        }

        /// <summary>
        /// Nothing shows until PopulateLoadedData has supplied event types; before that the current
        /// nodes are only sorted, and NodesAdded still fires.
        /// </summary>
        public void PopulateMyMarkets()
        {
            if (EventTypes != null && EventTypes.Length != 0)
            {
                // Distinct event type ids of the saved markets: saved markets of types 1, 1 and 2
                // give {1, 2}.
                List<long> EventTypeList = new List<long>();
                foreach (UserMarket m in ApplicationOptionsManager.ApplicationOptions.MyMarkets)
                {
                    if (!EventTypeList.Contains(m.EventTypeId))
                    {
                        EventTypeList.Add(m.EventTypeId);
                    }
                }

                List<TreeNode> NewEventNodeList = new List<TreeNode>();
                foreach (EventTypeNode eventTypeNode in EventTypes)
                {
                    BetfairAPI.Betfair.Sports.Global.EventType eventType = eventTypeNode.Tag as BetfairAPI.Betfair.Sports.Global.EventType;
                    // Each node's Tag must be an EventType. Only types with saved markets get a
                    // group: with ids {1, 2} and nodes for types 1 and 7, one group for 1 is
                    // built, 7 is left out and the type 2 market is not shown.
                    if (EventTypeList.Contains(eventType.id))
                    {
                        MyMarketsEventTypeNode nd = new MyMarketsEventTypeNode();
                        nd.Nodes.Clear();
                        nd.ImageKey = (nd.SelectedImageKey = (nd.StateImageKey = eventTypeNode.ImageKey));
                        nd.Text = eventTypeNode.Text;
                        NewEventNodeList.Add(nd);
                        foreach (UserMarket m in ApplicationOptionsManager.ApplicationOptions.MyMarkets)
                        {
                            if (m.EventTypeId == eventType.id)
                            {
                                nd.Nodes.Add(new MyMarketsMarketSummaryNode(new MarketData(m)));
                            }
                        }

                        nd.Expand();
                    }
                }

                // Runs even when the new list is empty, so removing the last saved market clears
                // the tree.
                Nodes.Clear();
                Nodes.AddRange(NewEventNodeList.ToArray());
            }

            Sort();
            NodesAdded.TriggerEvent();
        }

        public override bool AllowNodeRefresh
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Flattens the market nodes under every group into one list; the list is empty when the
        /// tree has no nodes or when its first node is not a group.
        /// </summary>
        public List<MarketSummaryNode> GetMenuItems()
        {
            List<MarketSummaryNode> MenuItems = new List<MarketSummaryNode>();

            if (Nodes.Count > 0)
            {
                if (Nodes[0] is MyMarketsEventTypeNode)
                {
                    foreach (MyMarketsEventTypeNode Nodes in Nodes)
                    {
                        foreach (MyMarketsMarketSummaryNode Node in Nodes.Nodes)
                        {
                            MenuItems.Add(Node);
                        }
                    }
                }
            }

            return MenuItems;
        }


        public class AddMarketMenu : FenleVioToolStripMenuItem<IMarketSuscriber>
        {
            public AddMarketMenu(IMarketSuscriber MarketSuscriber)
                : base(MarketSuscriber, TranslationManager.Translate("Market Control", "Add to My Markets"))
            {
                ImageKey = "95";
            }

            /// <summary>
            /// List.Contains relies on UserMarket's equality to avoid a duplicate entry; the update
            /// is raised and the trees are rebuilt whether or not anything was added.
            /// </summary>
            protected override void OnClick(System.EventArgs e)
            {
                UserMarket Market = new UserMarket(MenuObject.Market);

                if (!ApplicationOptionsManager.ApplicationOptions.MyMarkets.Contains(Market))
                {
                    ApplicationOptionsManager.ApplicationOptions.MyMarkets.Add(Market);
                }

                MyMarketsTreeView.UpdateMyMarkets.TriggerEvent();

                base.OnClick(e);
            }

            bool menuSet = false;
            public override void SetMenu()
            {
                // The item is hidden when there is no market or when one with the same MarketId is
                // already saved. Visibility is recomputed on every call, but base.SetMenu runs
                // only on the first call, guarded by menuSet.
                bool MarketSelected = false;

                if (MenuObject.Market == null)
                {
                    MarketSelected = true;
                }
                else
                {
                    foreach (UserMarket StoredMarket in ApplicationOptionsManager.ApplicationOptions.MyMarkets)
                    {
                        if (MenuObject.Market.MarketKey.MarketId == StoredMarket.MarketId)
                        {
                            MarketSelected = true;
                        }
                    }
                }

                Visible = !MarketSelected;

                if (menuSet)
                {
                    return;
                }
                
                base.SetMenu();
                menuSet = true;
            }
        }

        public class MyMarketsMenu : FenleVioToolStripMenuItem<IMarketSuscriber>
        {
            public MyMarketsMenu(IMarketSuscriber IMarketSuscriber)
                : base(IMarketSuscriber, TranslationManager.Translate("Market Control", "My Markets"))
            {
                // Holds one empty entry until SetMenu replaces the list with the saved markets.
                DropDownItems.Add("");
                ImageKey = "138";
                Image = IconManager.m_ImageList.Images[ImageKey];
            }

            /// <summary>
            /// Hidden when there are no saved markets. Otherwise the drop-down is rebuilt from the
            /// tree's current nodes, so a saved market whose event type has no group in the tree
            /// does not appear.
            /// </summary>
            public override void SetMenu()
            {
                if (ApplicationOptionsManager.ApplicationOptions.MyMarkets.Count == 0)
                {
                    Visible = false;
                    return;
                }

                Visible = true;

                DropDownItems.Clear();
                foreach (MarketSummaryNode Node in MyMarketsTreeView.Instance.GetMenuItems())
                {
                    DropDownItems.Add(new MarketSummary_Menu(Node, MenuObject, true));
                }
            }
        }

        public static readonly VoidEvent UpdateMyMarkets = new VoidEvent();
        public static MyMarketsTreeView Instance;

        /// <summary>
        /// Set only by PopulateLoadedData; null until then.
        /// </summary>
        EventTypeNode[] EventTypes;
    }
}
