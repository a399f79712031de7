/*
 * Requests the children of a navigator tree node and turns the response into tree nodes. The
 * constructor derives the node's own id, event type, parent id and grandparent id from where the
 * node sits in the tree. OnSuccess then prefixes some market names with start times, rewrites raw
 * fixture event names into dated display names, and notifies the requesting node through one of
 * two static events. ConvertToTreeNodes takes a response and a node, sorts events, markets and
 * coupon links with the nested comparers, and builds child nodes in that order. IsFixture is
 * shared by OnSuccess and the event comparer so that renamed fixtures still sort as fixtures.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BetfairAPI.Betfair.Sports.Global;
using FenleVio.Controls;
using BetfairAPI;
using BetfairAPI.TaskBase;
using BetfairAPI.ApiNg_Proxy;
using EventType = BetfairAPI.Betfair.Sports.Global.EventType;

namespace BetfairAPIImplementations
{
    public class GetEvents : BetfairAPI.SportsGolbalTasks.GetEventsTask
    {
        /// <summary>
        /// Both notification events are static, so every instance shares them. OnSuccess raises the
        /// TreeView variant when a TreeView was supplied and the plain one otherwise.
        /// </summary>
        public static readonly VoidTreeViewEvent<GetEvents> NotifyGotRawDataTV = new VoidTreeViewEvent<GetEvents>();
        public static readonly VoidEventWithParam<GetEvents> NotifyGotRawData = new VoidEventWithParam<GetEvents>();

        public readonly FenleVio.Controls.EventsTreeNode TreeNode;
        public readonly TreeView TreeView;
        public readonly int EventParentId;

        /// <summary>
        /// The static helpers run before the base constructor. They throw when the node, its parent
        /// or its grandparent carries a tag they don't handle, so construction fails for such
        /// nodes.
        /// </summary>
        public GetEvents(FenleVio.Controls.EventsTreeNode treeNode, TreeView treeView) : base(GetEventParentId(treeNode), GetEventTypeId(treeNode), GetEventParentParentId(treeNode), GetEventParentParentParentId(treeNode))
        {
            TreeNode = treeNode;
            TreeView = treeView;
        }
        /// <summary>
        /// Works like the two-argument constructor and then stores the coupon filters in
        /// Couponfilters.
        /// </summary>
        public GetEvents(FenleVio.Controls.EventsTreeNode treeNode, TreeView treeView, List<CouponFilter> couponFilters) : this(treeNode, treeView)
        {
            Couponfilters = couponFilters;
        }

        /// <summary>
        /// Orders events in this sequence: type 7 events with a known venue, then fixtures by start
        /// time, then the translated Coupons event, then the rest by name. See Compare for the
        /// exact precedence between Coupons and fixtures.
        /// </summary>
        public class BFEventComparer : System.Collections.Generic.IComparer<BFEvent>
        {
            public int Compare(BFEvent x, BFEvent y)
            {
                // Reference-equal events compare equal at once.
                if (x == y)
                    return 0;

                // Only x's event type is tested here. For type 7, an event whose name
                // GetVenueIndex finds (index not -1) sorts before one it can't find. When both or
                // neither are found, the rules below decide.
                if (x.eventTypeId == 7)
                {
                    int x_index = RacingCardNode.GetVenueIndex(x.eventName, 0);
                    int y_index = RacingCardNode.GetVenueIndex(y.eventName, 0);

                    if (x_index == -1 && y_index != -1)
                    {
                        return 1;
                    }
                    else if (x_index != -1 && y_index == -1)
                    {
                        return -1;
                    }
                }
                // Two fixtures sort by start time, with ties broken by orderIndex. Otherwise the
                // translated Coupons event comes first, then any fixture, then the rest by name.
                // For example, a fixture compared with an ordinary event returns -1, so the
                // fixture comes first.
                if (IsFixture(x.eventName, true) && IsFixture(y.eventName, true))
                {
                    if (x.startTime != y.startTime)
                        return x.startTime.CompareTo(y.startTime);
                    else
                        return x.orderIndex.CompareTo(y.orderIndex);
                }
                else if (x.eventName == FenleVio.CoreDataTypes.TranslationManager.Translate("Soccer Coupon Category", "Coupons"))
                    return (-1);
                else if (y.eventName == FenleVio.CoreDataTypes.TranslationManager.Translate("Soccer Coupon Category", "Coupons"))
                    return (1);
                else if (IsFixture(x.eventName, true))
                    return (-1);
                else if (IsFixture(y.eventName, true))
                    return (1);
                return x.eventName.CompareTo(y.eventName);
            }
            /// <summary>
            /// Does a case-insensitive prefix test against two translated labels. The first is the
            /// Navigator Tree Menu "Fixtures" text, skipped when that translation is "Cupões". The
            /// second is the Programmer Specials "Fixtures" text, tested only when
            /// test_post_conversion is true; OnSuccess writes that text into renamed events.
            /// </summary>
            public static bool IsFixture(string str, bool test_post_conversion)
            {
                string fixtures_language = FenleVio.CoreDataTypes.TranslationManager.Translate("Navigator Tree Menu", "Fixtures");
                // The length check stops Substring from throwing on names shorter than the label.
                if (fixtures_language != "Cupões" && str.Length >= fixtures_language.Length && str.Substring(0, fixtures_language.Length).ToLower() == fixtures_language.ToLower())
                    return true;

                fixtures_language = FenleVio.CoreDataTypes.TranslationManager.Translate("Programmer Specials", "Fixtures");
                if (test_post_conversion && str.Length >= fixtures_language.Length && str.Substring(0, fixtures_language.Length).ToLower() == fixtures_language.ToLower())
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Start times come first only when x has event type 24735152712200. Every other case,
        /// including equal start times, is ordered by market name.
        /// </summary>
        public class MatchbookMarketSummaryComparer : System.Collections.Generic.IComparer<MarketSummary>
        {
            public int Compare(MarketSummary x, MarketSummary y)
            {
                if (x.eventTypeId == 24735152712200L && x.startTime != y.startTime)
                {
                    return x.startTime.CompareTo(y.startTime);
                }
                return x.marketName.CompareTo(y.marketName);
            }
        }
        public class MarketSummaryComparer : System.Collections.Generic.IComparer<MarketSummary>
        {
            public int Compare(MarketSummary x, MarketSummary y)
            {
                // For types 13 and 15 the order is start time, then the Betfair WIN rule below,
                // then market name.
                if (x.eventTypeId == 13 || x.eventTypeId == 15)
                {
                    if (x.startTime != y.startTime)
                    {
                        return x.startTime.CompareTo(y.startTime);
                    }
                    // For example, take two markets with equal start times and the same parent,
                    // one WIN and one of another type. The result is -1 when x is the WIN market
                    // and 1 when y is. On other exchanges, or under different parents, the name
                    // decides.
                    if (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betfair && x.eventParentId == y.eventParentId && x.marketTypeNg != y.marketTypeNg)
                    {
                        if (x.marketTypeNg == "WIN")
                        {
                            return (-1);
                        }
                        else if (y.marketTypeNg == "WIN")
                        {
                            return (1);
                        }
                    }
                    return x.marketName.CompareTo(y.marketName);
                }
                else if (x.eventTypeId == 7)
                {
                    if (x.startTime != y.startTime)
                    {
                        return x.startTime.CompareTo(y.startTime);
                    }
                    return x.marketName.CompareTo(y.marketName);
                }
                else if (x.eventTypeId == 6231)
                {
                    if (x.startTime != y.startTime)
                    {
                        return x.startTime.CompareTo(y.startTime);
                    }
                }
                return x.marketName.CompareTo(y.marketName);
            }
        }

        public class CouponLinkComparer : System.Collections.Generic.IComparer<CouponLink>
        {
            public int Compare(CouponLink x, CouponLink y)
            {
                return x.couponName.CompareTo(y.couponName);
            }
        }

        /// <summary>
        /// Builds children in a fixed order: an optional synthetic Coupons event, sorted events,
        /// sorted markets, then sorted coupon links. The response arrays are sorted in place, so
        /// the caller's Response sees the new order.
        /// </summary>
        public static TreeNode[] ConvertToTreeNodes(GetEventsResp Response, FenleVio.Controls.EventsTreeNode TreeNode)
        {
            List<TreeNode> treeNodes = new List<TreeNode>();

            if (TreeNode != null && TreeNode.Tag is EventType && BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betfair)
            {
                long eventTypeId = ((EventType)TreeNode.Tag).id;

                List<CouponFilter> filters = FenleVio.Options.ApplicationOptionsManager.CouponOptions.GetAllFilters(eventTypeId);

                if (filters != null && filters.Count > 0)
                {
                    // The synthetic node has eventId -1234 and menuLevel 2. It is added only on
                    // Betfair, when the node is an EventType and at least one configured filter
                    // for that type has ukExchange set.
                    if (filters.Exists(p => p != null && p.ukExchange))
                    {
                        BFEvent CouponEvent = new BFEvent();
                        CouponEvent.eventId = -1234;
                        CouponEvent.eventName = "Coupons";
                        CouponEvent.eventTypeId = eventTypeId;
                        CouponEvent.menuLevel = 2;
                        treeNodes.Add(new EventNode(CouponEvent, TreeNode));
                    }
                }
            }

            if (Response.eventItems != null && Response.eventItems.Length > 0)
            {
                Array.Sort(Response.eventItems, new BFEventComparer());
                for (int i = 0; i < Response.eventItems.Length; i++)
                {
                    EventNode Event = new EventNode(Response.eventItems[i], TreeNode);
                    treeNodes.Add(Event);
                }

                // For event types 1 and 100003, SoccerGroupingNode.Populate receives the whole
                // list built so far, including the synthetic Coupons node if one was added.
                if (TreeNode.Tag is EventType && (((EventType)TreeNode.Tag).id == 1 || ((EventType)TreeNode.Tag).id == 100003))
                {
                    SoccerGroupingNode.Populate(treeNodes);
                }
            }

            if (Response.marketItems != null && Response.marketItems.Length > 0)
            {
                // Matchbook uses its own comparer. Any other exchange value uses
                // MarketSummaryComparer.
                if (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Matchbook)
                {
                    Array.Sort(Response.marketItems, new MatchbookMarketSummaryComparer());
                }
                else
                {
                    Array.Sort(Response.marketItems, new MarketSummaryComparer());
                }

                for (int i = 0; i < Response.marketItems.Length; i++)
                {
                    MarketSummaryNode Market = new MarketSummaryNode(Response.marketItems[i]);
                    treeNodes.Add(Market);
                }
            }

            if (Response.couponLinks != null && Response.couponLinks.Length > 0)
            {
                Array.Sort(Response.couponLinks, new CouponLinkComparer());
                
                // Coupon links are grouped only under an EventNode of event type 1 at menu level
                // 2. Anywhere else, each link becomes a plain CouponNode in name order.
                bool groupingNodesPopulated = (TreeNode is EventNode && ((BFEvent)TreeNode.Tag).eventTypeId == 1 && ((BFEvent)TreeNode.Tag).menuLevel == 2);
                if (groupingNodesPopulated)
                {
                    SoccerCouponGroupingNode.Populate(Response.couponLinks, treeNodes, TreeNode);
                }
                else
                {
                    foreach (CouponLink cl in Response.couponLinks)
                    {
                        treeNodes.Add(new CouponNode(cl));
                    }
                }
            }

            return treeNodes.ToArray();
        }

        /// <summary>
        /// Returns the node's own id: an EventType's id or a BFEvent's eventId. A null node or any
        /// other tag throws.
        /// </summary>
        public static long GetEventParentId(FenleVio.Controls.EventsTreeNode TreeNode)
        {
            if (TreeNode != null && TreeNode.Tag is EventType)
            {
                return ((EventType)TreeNode.Tag).id;
            }
            else if (TreeNode != null && TreeNode.Tag is BFEvent)
            {
                return ((BFEvent)TreeNode.Tag).eventId;
            }
            throw new Exception("GetEvents.GetEventParentId -- Invalid Data passed to function");
        }
        /// <summary>
        /// Returns 0 at the root, or when the parent is a SoccerGroupingNode whose tag is neither
        /// type. Otherwise it returns the parent's EventType id or BFEvent eventId. Any other
        /// parent, or a null node, throws.
        /// </summary>
        public static long GetEventParentParentId(FenleVio.Controls.EventsTreeNode TreeNode)
        {
            if (TreeNode != null)
            {
                if (TreeNode.Parent == null)
                {
                    return 0;
                }
                else if (TreeNode.Parent.Tag is EventType)
                {
                    return ((EventType)TreeNode.Parent.Tag).id;
                }
                else if (TreeNode.Parent.Tag is BFEvent)
                {
                    return ((BFEvent)TreeNode.Parent.Tag).eventId;
                }
                else if (TreeNode.Parent is SoccerGroupingNode)
                {
                    return (0);
                }
            }
            throw new Exception("GetEvents.GetEventParentId -- Invalid Data passed to function");
        }
        /// <summary>
        /// Works like GetEventParentParentId one level higher. It returns 0 when the node has fewer
        /// than two ancestors.
        /// </summary>
        public static long GetEventParentParentParentId(FenleVio.Controls.EventsTreeNode TreeNode)
        {
            if (TreeNode != null)
            {
                if (TreeNode.Parent == null || TreeNode.Parent.Parent == null)
                {
                    return 0;
                }
                else if (TreeNode.Parent.Parent.Tag is EventType)
                {
                    return ((EventType)TreeNode.Parent.Parent.Tag).id;
                }
                else if (TreeNode.Parent.Parent.Tag is BFEvent)
                {
                    return ((BFEvent)TreeNode.Parent.Parent.Tag).eventId;
                }
                else if (TreeNode.Parent.Parent is SoccerGroupingNode)
                {
                    return 0;
                }
            }
            throw new Exception("GetEvents.GetEventParentParentParentId -- Invalid Data passed to function");
        }
        /// <summary>
        /// On Betfair the type comes from the tree root when the root is tagged with an EventType,
        /// so nested events inherit it. Otherwise, and on other exchanges, the node's own EventType
        /// id or BFEvent eventTypeId is used. Anything else throws.
        /// </summary>
        public static long GetEventTypeId(FenleVio.Controls.EventsTreeNode TreeNode)
        {
            if (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betfair)
            {
                TreeNode RootNode = TreeNode;
                while (RootNode.Parent != null)
                {
                    RootNode = RootNode.Parent;
                }
                if (RootNode.Tag is EventType)
                {
                    return ((EventType)RootNode.Tag).id;
                }
            }
            if (TreeNode != null && TreeNode.Tag is EventType)
            {
                return ((EventType)TreeNode.Tag).id;
            }
            else if (TreeNode != null && TreeNode.Tag is BFEvent)
            {
                return ((BFEvent)TreeNode.Tag).eventTypeId;
            }
            throw new Exception("GetEvents.GetEventTypeId -- Invalid Data passed to function");
        }

        protected override void OnSuccess()
        {
            if (Response.marketItems != null)
            {
                // For event types 15, 13, 7 and 4339, each market with a set start time gets its
                // local HH:mm prefixed. A year of 1 marks the DateTime default, which is skipped.
                // For example, market X starting at 14:30 local becomes "14:30 X".
                if ((GetEventTypeId(TreeNode) == 15) || (GetEventTypeId(TreeNode) == 13) || (GetEventTypeId(TreeNode) == 7) || (GetEventTypeId(TreeNode) == 4339))
                {
                    for (int i = 0; i < Response.marketItems.Length; i++)
                    {
                        if (Response.marketItems[i].startTime.Year != 1)
                        {
                            Response.marketItems[i].marketName = Response.marketItems[i].startTime.ToLocalTime().ToString("HH:mm") + " " + Response.marketItems[i].marketName;
                        }
                    }
                }
            }
            // Passing false means only the Navigator Tree Menu label matches here, so names
            // already rewritten with the Programmer Specials label are left alone.
            foreach (BFEvent bfEvent in Response.eventItems ?? new BFEvent[0])
            {
                if (BFEventComparer.IsFixture(bfEvent.eventName, false))
                {
                    try
                    {
                        string prefix = FenleVio.CoreDataTypes.TranslationManager.Translate("Navigator Tree Menu", "Fixtures");
                        // Removes " - " separators and then the prefix plus one space. For
                        // example, an 8-character prefix leaves the text from index 9 onward as
                        // the date.
                        string date = bfEvent.eventName.Replace(" - ", " ").Substring((prefix + " ").Length, bfEvent.eventName.Replace(" - ", " ").Length - (prefix + " ").Length);
                        try
                        {
                            // Parsing tries the current culture first and then the language's
                            // culture. If both fail, the outer catch logs the error and the event
                            // keeps its original name and start time.
                            bfEvent.startTime = DateTime.Parse(date);
                        }
                        catch(Exception ex)
                        {
                            ex.ToString();
                            bfEvent.startTime = DateTime.Parse(date, FenleVio.CoreDataTypes.TranslationManager.CultureByLanguage());
                        }
                        // The new name uses the Programmer Specials label, which IsFixture accepts
                        // when test_post_conversion is true. BFEventComparer therefore still
                        // treats the event as a fixture and sorts it by the parsed startTime.
                        bfEvent.eventName = FenleVio.CoreDataTypes.TranslationManager.Translate("Programmer Specials", "Fixtures") + " - " + FenleVio.Controls.NavigatorSelector.DayComboBox.DateDisplay(bfEvent.startTime);
                    }
                    catch (Exception ex)
                    {
                        ErrorManager.LogException(this, "OnSuccess()", ex);
                    }
                }
            }
            // The node's handler is attached only around the trigger. It receives this task's
            // result and does not stay subscribed to the shared static event for later tasks.
            if (TreeView == null)
            {
                NotifyGotRawData.EventHandlers += TreeNode.OnGotEvents;
                NotifyGotRawData.TriggerEvent(this);
                NotifyGotRawData.EventHandlers -= TreeNode.OnGotEvents;
            }
            else
            {
                NotifyGotRawDataTV.EventHandlers += TreeNode.OnGotEvents;
                NotifyGotRawDataTV.TriggerEvent(this, TreeView);
                NotifyGotRawDataTV.EventHandlers -= TreeNode.OnGotEvents;
            }
            MarkFinished();
        }
    }
}
