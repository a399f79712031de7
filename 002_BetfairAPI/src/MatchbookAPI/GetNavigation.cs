/*
 * Reads the sport navigation tree and provides the searches that the exchange emulation runs over
 * it. CallAPI wraps the JSON array of sports in a NavigationRoot. SetNavigationParams must then
 * run so every node knows its parent, level and position; GetEventType, GetMenuPath and Matches
 * depend on that. Events are hung under nodes with AddEvent. The root and nodes then answer
 * lookups by id or market, gather markets and fill the market cache. Each node visits its nested
 * tags first, then its events.
 */
using System;
using System.Collections.Generic;
using BetfairAPI.Betfair.Sports.Global;
using Newtonsoft.Json;

namespace MatchbookAPI
{
    /// <summary>
    /// Reads the navigation tree: sports at the top, each with its nested tags (regions, competitions ...).
    /// The reply is a JSON array of the top nodes.
    /// </summary>
    public class GetNavigation : MatchbookApiClient.MatchbookReadAPICall<GetNavigation.NavigationRoot>
    {
        protected override string FunctionURL
        {
            get { return "navigation"; }
        }

        /// <summary>
        /// With ActiveOnly only open nodes are asked for.
        /// </summary>
        public GetNavigation(bool ActiveOnly)
        {
            if (ActiveOnly)
                AddCallParameter("states", "open");
        }

        /// <summary>
        /// Overridden because the reply is a bare array, which the base reply type cannot hold. The
        /// array is wrapped in a root by hand.
        /// </summary>
        public override NavigationRoot CallAPI()
        {
            return new NavigationRoot()
            {
                EventTypeList = JsonConvert.DeserializeObject<List<NavigationNode>>(MatchbookApiClient.Send("GET", UrlWithParameters, null))
            };
        }

        /// <summary>
        /// True when the node has the id and, for each of the two ids that is not 0, the grandparent and the
        /// great-grandparent have that id.
        /// </summary>
        internal static bool Matches(HierarchyNode node, long SearchID, long ParentParentID, long ParentParentParentID)
        {
            // Needs Parent set by SetNavigationParams. Example: an event 55 under node 30, under
            // 20, under sport 1 matches (55, 20, 1) or (55, 0, 0), but not (55, 30, 0).
            HierarchyNode parentParent = node.Parent?.Parent;
            return node.ID == SearchID
                && (ParentParentID == 0 || (parentParent != null && parentParent.ID == ParentParentID))
                && (ParentParentParentID == 0 || (parentParent?.Parent != null && parentParent.Parent.ID == ParentParentParentID));
        }

        /// <summary>
        /// The top of the tree: the event types (sports).
        /// </summary>
        public class NavigationRoot
        {
            /// <summary>
            /// Holds the sports; after SetNavigationParams they sit at level 0 with no parent.
            /// </summary>
            public List<NavigationNode> EventTypeList = new List<NavigationNode>();

            /// <summary>
            /// Must run after each fresh read, before anything that walks up the parents.
            /// </summary>
            public void SetNavigationParams()
            {
                for (int i = 0; i < EventTypeList.Count; i++)
                    EventTypeList[i].SetNavigationParams(0, i, null);
            }

            /// <summary>
            /// Searches the given event type, or every type when EventTypeID is 0.
            /// </summary>
            public HierarchyNode GetByID(long SearchID, long EventTypeID, long ParentParentID, long ParentParentParentID)
            {
                foreach (NavigationNode node in EventTypeList)
                {
                    // A sport whose id differs is skipped whole. With 0, all sports are searched
                    // and the first match wins.
                    if (EventTypeID != 0 && node.Id != EventTypeID)
                        continue;
                    // Each sport is searched depth-first: the node, then its nested tags, then its
                    // events.
                    HierarchyNode found = node.GetByID(SearchID, ParentParentID, ParentParentParentID);
                    if (found != null)
                        return found;
                }
                return null;
            }

            public void PopulateMarketEvents()
            {
                foreach (NavigationNode node in EventTypeList)
                    node.PopulateMarketEvents();
            }

            public GetEvent.Event GetEventByMarketID(long MarketID)
            {
                foreach (NavigationNode node in EventTypeList)
                {
                    GetEvent.Event found = node.GetEventByMarketID(MarketID);
                    if (found != null)
                        return found;
                }
                return null;
            }

            public void GetHierarchyNode(List<GetEvent.MetaTag> MetaTags, List<HierarchyNode> nodes)
            {
                foreach (NavigationNode node in EventTypeList)
                    node.GetHierarchyNode(MetaTags, nodes);
            }

            public void GetAllMarkets(long EventTypeID, DateTime DateFrom, DateTime DateTo, List<GetMarket.Market> Markets)
            {
                foreach (NavigationNode node in EventTypeList)
                    node.GetAllMarkets(EventTypeID, DateFrom, DateTo, Markets);
            }
        }

        /// <summary>
        /// A tag of the tree; its children are the nested tags, and events are added under it as they are read.
        /// </summary>
        public class NavigationNode : HierarchyNode
        {
            [JsonProperty(PropertyName = "id", NullValueHandling = NullValueHandling.Ignore)]
            public long Id { get; set; }
            [JsonProperty(PropertyName = "name", NullValueHandling = NullValueHandling.Ignore)]
            public string Name { get; set; }
            [JsonProperty(PropertyName = "type", NullValueHandling = NullValueHandling.Ignore)]
            public string Type { get; set; }
            /// <summary>
            /// The JSON name is meta-tags, but these are the nested nodes; it starts empty when the
            /// reply has none.
            /// </summary>
            [JsonProperty(PropertyName = "meta-tags", NullValueHandling = NullValueHandling.Ignore)]
            public List<NavigationNode> Children { get; set; } = new List<NavigationNode>();
            /// <summary>
            /// Not from JSON: filled later through AddEvent.
            /// </summary>
            [JsonIgnore]
            public List<GetEvent.Event> Events = new List<GetEvent.Event>();

            public override long ID { get { return Id; } }

            /// <summary>
            /// Levels grow by one per step down, and each child's index is its position among its
            /// siblings.
            /// </summary>
            public override void SetNavigationParams(int menuLevel, int orderIndex, HierarchyNode parent)
            {
                MenuLevel = menuLevel;
                OrderIndex = orderIndex;
                Parent = parent;
                for (int i = 0; i < Children.Count; i++)
                    Children[i].SetNavigationParams(menuLevel + 1, i, this);
            }

            public override HierarchyNode GetByID(long SearchID, long ParentParentID, long ParentParentParentID)
            {
                if (GetNavigation.Matches(this, SearchID, ParentParentID, ParentParentParentID))
                    return this;
                foreach (HierarchyNode node in Nodes())
                {
                    HierarchyNode found = node.GetByID(SearchID, ParentParentID, ParentParentParentID);
                    if (found != null)
                        return found;
                }
                return null;
            }

            /// <summary>
            /// The nested tags and then the events under this node, as events one level down.
            /// </summary>
            public override List<BFEvent> GetEvents()
            {
                List<BFEvent> events = new List<BFEvent>();
                // Tags and events report the same event type, that of this node's top sport. Only
                // events carry a start time.
                foreach (NavigationNode child in Children)
                    events.Add(new BFEvent() { eventId = child.Id, eventName = child.Name, eventTypeId = GetEventType(), menuLevel = child.MenuLevel, orderIndex = child.OrderIndex });
                foreach (GetEvent.Event ev in Events)
                    events.Add(new BFEvent() { eventId = ev.Id, eventName = ev.Name, eventTypeId = GetEventType(), menuLevel = ev.MenuLevel, orderIndex = ev.OrderIndex, startTime = ev.Start });
                return events;
            }

            public override long GetEventType()
            {
                // Walks up to the top node, whose id is the sport id.
                return Parent != null ? Parent.GetEventType() : Id;
            }

            public override string GetMenuPath()
            {
                // Example: sport "Soccer" with child "England" gives the delimiter, Soccer, the
                // delimiter, England.
                return (Parent != null ? Parent.GetMenuPath() : "") + MenuPathDelimeter + Name;
            }

            public override GetMarket.Market GetMarket(long MarketID)
            {
                // Depth-first through nested tags, then events; returns the first market found, or
                // null.
                foreach (HierarchyNode node in Nodes())
                {
                    GetMarket.Market found = node.GetMarket(MarketID);
                    if (found != null)
                        return found;
                }
                return null;
            }

            public override GetEvent.Event GetEventByMarketID(long MarketID)
            {
                foreach (HierarchyNode node in Nodes())
                {
                    GetEvent.Event found = node.GetEventByMarketID(MarketID);
                    if (found != null)
                        return found;
                }
                return null;
            }

            public override void GetHierarchyTags(List<long> tags)
            {
                tags.Add(Id);
                base.GetHierarchyTags(tags);
            }

            /// <summary>
            /// Adds the deepest nodes of this branch whose ids are among the tags: this node when it is tagged and
            /// none of its children leads further.
            /// </summary>
            public override void GetHierarchyNode(List<GetEvent.MetaTag> MetaTags, List<HierarchyNode> nodes)
            {
                // A node that is not tagged cuts off its whole branch, even if a deeper node
                // carries one of the tags.
                if (!MetaTags.Exists(t => t.Id == Id))
                    return;
                // Remembering the count shows whether any tagged descendant was added below.
                int count = nodes.Count;
                foreach (NavigationNode child in Children)
                    child.GetHierarchyNode(MetaTags, nodes);
                // Example: tags 1, 20 and 30 on sport 1, with children 20 and then 30 under 20,
                // add only node 30. With tag 30 absent, node 20 is added.
                if (nodes.Count == count)
                    nodes.Add(this);
            }

            public override void AddEvent(GetEvent.Event Event)
            {
                // An event already held under this node, by id, is not added again.
                if (Events.Exists(e => e.Id == Event.Id))
                    return;
                Events.Add(Event);
                // Events are numbered after the nested tags: with 3 tags, the first event added
                // gets index 3.
                Event.SetNavigationParams(MenuLevel + 1, Children.Count + Events.Count - 1, this);
            }

            public override void GetAllMarkets(long EventTypeID, DateTime DateFrom, DateTime DateTo, List<GetMarket.Market> Markets)
            {
                foreach (HierarchyNode node in Nodes())
                    node.GetAllMarkets(EventTypeID, DateFrom, DateTo, Markets);
            }

            public override void PopulateMarketEvents()
            {
                foreach (HierarchyNode node in Nodes())
                    node.PopulateMarketEvents();
            }

            /// <summary>
            /// Lists nested tags first, then events, which sets the search order for every walk
            /// above.
            /// </summary>
            private IEnumerable<HierarchyNode> Nodes()
            {
                foreach (NavigationNode child in Children)
                    yield return child;
                foreach (GetEvent.Event ev in Events)
                    yield return ev;
            }
        }
    }
}
