/*
 * Base tree for one sport's matches. LoadData(date, matchType) stores the date and match type,
 * shows a "Loading" node and asks a private MarketHierarchy to load all markets for the subclass's
 * EventType. PopulateLoadedData is wired to that hierarchy's DataLoaded event; it builds event
 * nodes from the fixtures filtered by date, match type, event type and free text, and expands them
 * to markets when they fit the navigator height. ChangeMatchtype and ChangeFreeText rebuild from
 * data already loaded.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;
using static FenleVio.CoreDataTypes.MarketHierarchy;


namespace FenleVio.Controls
{
    public abstract class MatchesTreeview : EventsTreeview
    {
        private readonly MarketHierarchy MarketHierarchy = new MarketHierarchy();

        protected MatchTypeEnum MatchType;
        protected DateTime Date;

        public MatchesTreeview(int icon, NavigatorControl.NavigatorMenu menu)
            : base(menu)
        {
            iconID = icon;
            MarketHierarchy.DataLoaded.EventHandlers += PopulateLoadedData;
            ImageKey = SelectedImageKey = icon.ToString();
            // The market sort menu is added only on Betfair, which is also the only exchange where
            // the soccer, tennis and cricket trees set MatchesTreeviewNodeSorter.
            if (BetfairAPI.TaskBase.BetfairAPITask.BetdaqFlag.Value == BetfairAPI.TaskBase.BetfairAPITask.ProductExchange.Betfair)
            {
                ContextMenuStrip.Items.Add(new SortMarketMenu(this));
            }
            // The handle is made with its parent's: made before the tree has a parent, it stays in Mono's
            // hidden parking window while the tree is hidden, and the tree paints blank when shown.
            ParentChanged += delegate { if (Parent != null) Parent.HandleCreated += delegate { if (!IsHandleCreated) CreateHandle(); }; };
        }

        protected override EventsTreeOptions NewOptions
        {
            get
            {
                return new MatchesTreeOptions();
            }
        }

        public MatchesTreeOptions DisplayOptions
        {
            get
            {
                return base.DisplayOptions as MatchesTreeOptions;
            }
        }

        public override bool AllowNodeRefresh
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Has an empty body: this tree loads only through the overload below, which needs a date
        /// and a match type.
        /// </summary>
        public override void LoadData()
        {
        }

        public void LoadData(DateTime date, MatchTypeEnum matchType)
        {
            try
            {
                MatchType = matchType;
                Date = date;
                // Replaces whatever tree was shown with a single "Loading" node using image key
                // "42"; Refresh paints it before the load call runs.
                Nodes.Clear();
                Nodes.Add(TranslationManager.Translate("Navigator Selection", "Loading"));
                Nodes[0].ImageKey = (Nodes[0].SelectedImageKey = 42.ToString());
                Refresh();
                MarketHierarchy.LoadAllMarketsData(date, EventType);
                NodesAdded.TriggerEvent();
            }
            catch (Exception e)
            {
                // Any failure is logged and swallowed, so the tree can be left showing only the
                // Loading node.
                ErrorManager.LogException(this, "LoadData(DateTime date, MarketHierarchy.MatchTypeEnum matchType)", e);
            }
        }

        public void PopulateLoadedData()
        {
            BeginUpdate();

            performingUpdate = true;


            TreeNode[] event_nodes = MarketHierarchy.SoccerFixtures(Date, MatchType, EventType, DisplayOptions.FreeTextFilter).GetTreeNodes();

            // Sums what ExpandToMarkets(false) returns for each event node, then compares that sum
            // times ItemHeight with the navigator limit. With ItemHeight 16 and a sum of 30, the
            // nodes are expanded only if MaxTreeHeight exceeds 480.
            int markets = 0;

            foreach (TreeNode node in event_nodes)
            {
                if (node is EventsTreeNode)
                {
                    markets += (node as EventsTreeNode).ExpandToMarkets(false);
                }
            }

            if (NavigatorControl.MaxTreeHeight > (markets * ItemHeight))
            {
                foreach (TreeNode node in event_nodes)
                {
                    (node as EventsTreeNode).ExpandToMarkets(true);
                }
            }

            Nodes.Clear();
            Nodes.AddRange(event_nodes);

            // Uses TreeViewNodeSorter when a subclass has set one, otherwise the TreeView's own
            // ordering; the "No Matches" node is added after sorting.
            Sort();

            if (Nodes.Count == 0)
            {
                Nodes.Add(new TreeNode(TranslationManager.Translate("Navigator Selection", "No Matches")));
            }

            performingUpdate = false;

            EndUpdate();

            NodesAdded.TriggerEvent();
        }

        /// <summary>
        /// Refilters the data already loaded and makes no new load call, so Date stays as it was
        /// last loaded.
        /// </summary>
        public void ChangeMatchtype(MatchTypeEnum matchType)
        {
            MatchType = matchType;
            PopulateLoadedData();
        }

        /// <summary>
        /// Saves the filter into DisplayOptions, where PopulateLoadedData reads it, then rebuilds.
        /// </summary>
        public void ChangeFreeText(string freeText)
        {
            DisplayOptions.FreeTextFilter = freeText;
            PopulateLoadedData();
        }

        protected abstract long EventType
        {
            get;
        }

        public class MatchesTreeOptions : EventsTreeOptions
        {
            public string FreeTextFilter;
            public MarketTypeSortList MarketSort = new MarketTypeSortList();

            public MatchesTreeOptions()
            {

            }

            public class MarketTypeSortList
            {
                /// <summary>
                /// Moves marketType to the front with Order 1, bumps every other entry by one and
                /// drops any earlier entry of the same type. With A:1, B:2, C:3, Add("B") gives
                /// B:1, A:2, C:4. The orders stay ascending but gaps can appear, which the sorter
                /// tolerates because it compares orders only relative to each other. Exceptions are
                /// swallowed.
                /// </summary>
                public void Add(string marketType)
                {
                    try
                    {
                        List<MarketType> NewList = new List<MarketType>();
                        NewList.Add(new MarketType(1, marketType));

                        foreach (MarketType SortItem in MarketTypes)
                        {
                            if (SortItem.Type != marketType)
                            {
                                SortItem.Order = SortItem.Order + 1;
                                NewList.Add(SortItem);
                            }
                        }

                        MarketTypes.Clear();
                        MarketTypes.AddRange(NewList);
                    }
                    catch (Exception)
                    {

                    }
                }

                public List<MarketType> MarketTypes = new List<MarketType>();

            }

            public class MarketType
            {
                public MarketType()
                {

                }

                public MarketType(int order, string type)
                {
                    Order = order;
                    Type = type;
                }

                public int Order;
                public string Type;
            }

            protected override EventsTreeOptions NewObjectOptions()
            {
                return new MatchesTreeOptions();
            }

            /// <summary>
            /// obj must be a MatchesTreeOptions; otherwise Options is null and the copy fails after
            /// base.SetObject has run. The copied MarketType objects are shared by reference, so a
            /// later Add that bumps Order changes both lists.
            /// </summary>
            protected override void SetObject(object obj)
            {
                MatchesTreeOptions Options = obj as MatchesTreeOptions;

                base.SetObject(obj);
                MarketSort.MarketTypes.Clear();
                MarketSort.MarketTypes.AddRange(Options.MarketSort.MarketTypes);
                FreeTextFilter = Options.FreeTextFilter;
            }
        }
    }
}
