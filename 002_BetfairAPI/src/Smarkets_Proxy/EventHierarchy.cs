/*
 * Reads the odds feed into in-memory registries and indexes and answers Betfair-style API requests
 * from them. Event types and hierarchy nodes are looked up or created by name and parent, and each
 * lookup or creation stamps LastAccessed. After each load, the update methods keep only the
 * entries stamped since the load began, sort them, and rebuild the event and market indexes keyed
 * by ID. GetEventTypes, GetEvents, GetMarket and GetMarketPricesCompressed read only these live
 * lists and indexes, so they return empty results until an update has run. Hierarchy nodes get ids
 * that count down from -1, event types get ids that count up from 1, and each counter is seeded by
 * its Initialise method from whatever its list already holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BetfairAPI.Betfair.Sports.Exchange;

namespace BetfairAPI.Smarkets_Proxy
{
    /// <summary>
    /// A grouping node keyed by (EventTypeID, ParentID, Name). The type-level traversal passes the
    /// event type's own ID as the first ParentID, so top-level nodes hang directly under their type
    /// and deeper nodes hang under another node's ID.
    /// </summary>
    public class EventHierarchy : IComparable<EventHierarchy> 
    {
        /// <summary>
        /// Nodes stamped since the latest update began, sorted by ParentID and then Name.
        /// GetChildren reads this list, not the full registry.
        /// </summary>
        private static List<EventHierarchy> LiveEventHierarchyList = new List<EventHierarchy>();
        /// <summary>
        /// Feed events grouped under the last entry of their MyEventHierarchy, which is the node or
        /// id they sit beneath. GetEvents uses it once no node children exist.
        /// </summary>
        private static Dictionary<long, List<OddsFeed_Event>> LiveEventsParentIndex = new Dictionary<long, List<OddsFeed_Event>>();
        /// <summary>
        /// Feed events by their own ID, used by GetEvents to list an event's markets. If the feed
        /// repeats an ID, the first event seen is kept.
        /// </summary>
        private static Dictionary<long, OddsFeed_Event> LiveEventsIndex = new Dictionary<long, OddsFeed_Event>();
        /// <summary>
        /// Feed markets by ID across all events, read by GetMarket and GetMarketPricesCompressed.
        /// The first market seen for a repeated ID is kept.
        /// </summary>
        private static Dictionary<long, OddsFeed_Market> LiveMarketsIndex = new Dictionary<long, OddsFeed_Market>();

        public long ID;
        public long EventTypeID;
        public long ParentID;
        public String Name;

        /// <summary>
        /// Every node ever created. Nothing here removes entries: stale nodes stay in this list and
        /// are only left out of the live list.
        /// </summary>
        public static List<EventHierarchy> EventHierarchyList = new List<EventHierarchy>();

        /// <summary>
        /// Set at creation and refreshed on each matching lookup. UpdateEventHierarchies compares
        /// it with UpdateStart to decide liveness.
        /// </summary>
        public DateTime LastAccessed = DateTime.Now;
        
        /// <summary>
        /// Holds the most recently issued node ID. Values are zero or negative and only move
        /// downward.
        /// </summary>
        private static long LastAutoNumberID = 0;

        /// <summary>
        /// Returns the ID of the node matching all three keys and stamps it as accessed, or
        /// creates, registers and returns a new node. The search is linear and the name match is
        /// exact, so "Football" and "football" become two nodes.
        /// </summary>
        public static long GetEventHierarchyID(long EventTypeID, long ParentID, String Name)
        {
            // The loop walks an array copy, so the scan works on a fixed snapshot even if the list
            // grows meanwhile.
            foreach (EventHierarchy EventHierarchy in EventHierarchyList.ToArray())
            {
                if (EventHierarchy.EventTypeID == EventTypeID && EventHierarchy.ParentID == ParentID && EventHierarchy.Name == Name)
                {
                    EventHierarchy.LastAccessed = DateTime.Now;
                    return EventHierarchy.ID;
                }
            }

            // Pre-decrement means the first node on an empty counter gets -1 and the next gets -2.
            // After Initialise has seen -5, the next node gets -6.
            EventHierarchy newNode = new EventHierarchy()
            {
                ID = --LastAutoNumberID, 
                EventTypeID = EventTypeID, 
                ParentID = ParentID, 
                Name = Name
            };
            
            EventHierarchyList.Add(newNode);

            return newNode.ID;
        }

        /// <summary>
        /// Lowers the counter to the smallest ID already in the registry, so new nodes cannot reuse
        /// an existing ID. Call it after the list is filled and before any GetEventHierarchyID.
        /// With IDs -1, -5 and -3 the counter ends at -5, and an empty list leaves it at 0.
        /// </summary>
        public static void Initialise()
        {
            foreach (EventHierarchy EventHierarchy in EventHierarchyList)
            {
                LastAutoNumberID = LastAutoNumberID < EventHierarchy.ID ? LastAutoNumberID : EventHierarchy.ID;
            }
        }

        /// <summary>
        /// Returns live nodes with the given parent and type, in live-list order. That order is by
        /// Name, because all matches share one ParentID. The result is empty before the first
        /// update or when nothing was stamped.
        /// </summary>
        public static List<EventHierarchy> GetChildren(long EventTypeID, long ParentID)
        {
            List<EventHierarchy> Children = new List<EventHierarchy>();
            foreach (EventHierarchy EventHierarchy in LiveEventHierarchyList)
            {
                if(EventHierarchy.ParentID == ParentID && EventHierarchy.EventTypeID == EventTypeID)
                {
                    Children.Add(EventHierarchy);
                }
            }
            return Children;
        }

        /// <summary>
        /// Orders by ParentID first, so siblings sit together, then by Name. A null Name on this
        /// node throws.
        /// </summary>
        public Int32 CompareTo(EventHierarchy other)
        {
            if (this.ParentID != other.ParentID) { return this.ParentID.CompareTo(other.ParentID); }
            return this.Name.CompareTo(other.Name);
        }

        /// <summary>
        /// Rebuilds the event and market indexes from this feed, then recomputes the live node list
        /// from the LastAccessed stamps. The type pass in the same load must run before this,
        /// because any node lookups made there have to be stamped before the filter reads them.
        /// </summary>
        public static void UpdateEventHierarchies(OddsFeed OddsFeed, DateTime UpdateStart)
        {
            // All three indexes are cleared rather than merged, so events and markets missing from
            // this feed disappear from every lookup.
            LiveEventsParentIndex.Clear();
            LiveEventsIndex.Clear();
            LiveMarketsIndex.Clear();

            foreach (OddsFeed_Event OddsFeed_Event in OddsFeed.Events)
            {
                // Last() throws on an event with an empty MyEventHierarchy, and that exception
                // aborts the whole update.
                long ParentID = OddsFeed_Event.MyEventHierarchy.Last();
                if (!LiveEventsParentIndex.Keys.Contains(ParentID))
                {
                    LiveEventsParentIndex.Add(ParentID, new List<OddsFeed_Event>());
                }
                LiveEventsParentIndex[ParentID].Add(OddsFeed_Event);

                if (!LiveEventsIndex.Keys.Contains(OddsFeed_Event.ID))
                {
                    LiveEventsIndex.Add(OddsFeed_Event.ID, OddsFeed_Event);
                }

                foreach (OddsFeed_Market OddsFeed_Market in OddsFeed_Event.Markets)
                {
                    if (!LiveMarketsIndex.ContainsKey(OddsFeed_Market.ID))
                    {
                        LiveMarketsIndex.Add(OddsFeed_Market.ID, OddsFeed_Market);
                    }
                }
            }

            // Keeps only nodes looked up or created at or after UpdateStart. A node not touched
            // during this load drops out of GetChildren but stays registered.
            LiveEventHierarchyList.Clear();
            foreach(EventHierarchy EventHierarchy in EventHierarchyList)
            {
                if (EventHierarchy.LastAccessed >= UpdateStart) 
                { 
                    LiveEventHierarchyList.Add(EventHierarchy); 
                }
            }

            // Sorting puts siblings together in name order, so GetChildren and GetEvents return
            // them alphabetically.
            LiveEventHierarchyList.Sort();

            // Each group is sorted with OddsFeed_Event's own ordering, which then becomes the
            // orderIndex sequence in GetEvents.
            foreach (List<OddsFeed_Event> OddsFeed_Events in LiveEventsParentIndex.Values)
            {
                OddsFeed_Events.Sort();
            }
        }

        /// <summary>
        /// Walks every live node under ParentID depth first through GetChildren and stops where a
        /// node has no live children. It returns nothing and changes no state.
        /// </summary>
        public static void TestLiveHierarchy(long EventTypeID, long ParentID, int depth)
        {
            List<EventHierarchy> ChildEventHierarchies = GetChildren(EventTypeID, ParentID);
            foreach (EventHierarchy ChildEventHierarchy in ChildEventHierarchies)
            {
                TestLiveHierarchy(EventTypeID, ChildEventHierarchy.ID, depth + 1);
            }
        }

        /// <summary>
        /// Fills a Betfair-style market from the live market index. The response is always marked
        /// OK: an unknown marketId just leaves market unassigned.
        /// </summary>
        public static GetMarketResp GetMarket(GetMarketReq GetMarketReq)
        {
            GetMarketResp GetMarketResp = new GetMarketResp { errorCode = GetMarketErrorEnum.OK, minorErrorCode = "" };

            GetMarketResp.header = new APIResponseHeader { errorCode = APIErrorEnum.OK, minorErrorCode = "" };

            if (LiveMarketsIndex.ContainsKey(GetMarketReq.marketId))
            {
                OddsFeed_Market OddsFeed_Market = LiveMarketsIndex[GetMarketReq.marketId];
                GetMarketResp.market = new Market
                {
                    numberOfWinners = OddsFeed_Market.Winners,
                    marketDescription = OddsFeed_Market.Name,
                    marketId = OddsFeed_Market.ID,
                    marketTime = OddsFeed_Market.Event.MarketTime,
                    parentEventId = OddsFeed_Market.Event.ID
                };
                // Runners are copied in feed order, so the array index matches the runner's
                // position in the feed's list.
                GetMarketResp.market.runners = new Runner[OddsFeed_Market.Runners.Count];
                for (int i = 0; i < OddsFeed_Market.Runners.Count; i++ )
                {
                    GetMarketResp.market.runners[i] = new Runner
                    {
                        name = OddsFeed_Market.Runners[i].Name,
                        selectionId = OddsFeed_Market.Runners[i].ID
                    };
                }
            }

            return GetMarketResp;
        }

        /// <summary>
        /// Answers in three tiers on eventParentId. First come live child nodes; failing those,
        /// feed events grouped under that id; failing those, the markets of the event with that id.
        /// If none match, neither eventItems nor marketItems is assigned, yet the response still
        /// reports OK.
        /// </summary>
        public static BetfairAPI.Betfair.Sports.Global.GetEventsResp GetEvents(BetfairAPI.Betfair.Sports.Global.GetEventsReq GetEventsReq)
        {
            BetfairAPI.Betfair.Sports.Global.GetEventsResp GetEventsResp = new BetfairAPI.Betfair.Sports.Global.GetEventsResp
            {
                errorCode = global::BetfairAPI.Betfair.Sports.Global.GetEventsErrorEnum.OK,
                eventParentId = GetEventsReq.eventParentId,
                minorErrorCode = ""
            };

            GetEventsResp.header = new BetfairAPI.Betfair.Sports.Global.APIResponseHeader
            {
                errorCode = global::BetfairAPI.Betfair.Sports.Global.APIErrorEnum.OK,
                minorErrorCode = "",
                sessionToken = GetEventsReq.header.sessionToken,
                timestamp = DateTime.Now
            };

            // Node children take priority, so an id that is both a node and a feed-event parent
            // only shows its node children.
            List<EventHierarchy> Children = GetChildren(GetEventsReq.eventTypeID, GetEventsReq.eventParentId);
            if (Children.Count > 0)
            {
                GetEventsResp.eventItems = new BetfairAPI.Betfair.Sports.Global.BFEvent[Children.Count];
                for (int i = 0; i < Children.Count; i++)
                {
                    GetEventsResp.eventItems[i] = new BetfairAPI.Betfair.Sports.Global.BFEvent
                    {
                        eventId = Children[i].ID,
                        eventName = Children[i].Name,
                        eventTypeId = GetEventsReq.eventTypeID,
                        orderIndex = i
                    };
                }
            }
            else if (LiveEventsParentIndex.ContainsKey(GetEventsReq.eventParentId))
            {
                // orderIndex is the position in the sorted group. Names are rewritten, so "A vs.
                // B" is returned as "A v B".
                List<OddsFeed_Event> OddsFeed_Events = LiveEventsParentIndex[GetEventsReq.eventParentId];
                GetEventsResp.eventItems = new BetfairAPI.Betfair.Sports.Global.BFEvent[OddsFeed_Events.Count];
                for (int i = 0; i < OddsFeed_Events.Count; i++)
                {
                    GetEventsResp.eventItems[i] = new BetfairAPI.Betfair.Sports.Global.BFEvent
                    {
                        eventId = OddsFeed_Events[i].ID,
                        eventName = OddsFeed_Events[i].Name.Replace(" vs. ", " v "),
                        eventTypeId = GetEventsReq.eventTypeID,
                        orderIndex = i
                    };
                }
            }
            else if (LiveEventsIndex.ContainsKey(GetEventsReq.eventParentId))
            {
                // Every market of the event is listed with the same fixed exchangeId and market
                // type. Its start time is the event's MarketTime.
                OddsFeed_Event OddsFeed_Event = LiveEventsIndex[GetEventsReq.eventParentId];
                GetEventsResp.marketItems = new BetfairAPI.Betfair.Sports.Global.MarketSummary[OddsFeed_Event.Markets.Count];
                for (int i = 0; i < OddsFeed_Event.Markets.Count; i++)
                {
                    GetEventsResp.marketItems[i] = new BetfairAPI.Betfair.Sports.Global.MarketSummary
                    {
                        eventParentId = OddsFeed_Event.ID,
                        eventTypeId = GetEventsReq.eventTypeID,
                        exchangeId = 1,
                        marketName = OddsFeed_Event.Markets[i].Name,
                        marketId = OddsFeed_Event.Markets[i].ID,
                        numberOfWinners = OddsFeed_Event.Markets[i].Winners,
                        marketType = BetfairAPI.Betfair.Sports.Global.MarketTypeEnum.O,
                        startTime = OddsFeed_Event.MarketTime,
                    };

                }
            }
            return GetEventsResp;
        }

        /// <summary>
        /// Builds the compressed price string from the live market. Header fields are separated by
        /// '~', each runner section starts with ':', and '|' separates a runner's fixed fields, its
        /// offers and its bids. An unknown marketId sets both error codes and leaves marketPrices
        /// unassigned.
        /// </summary>
        public static GetMarketPricesCompressedResp GetMarketPricesCompressed(GetMarketPricesCompressedReq GetMarketPricesCompressedReq)
        {
            GetMarketPricesCompressedResp GetMarketPricesCompressedResp = new GetMarketPricesCompressedResp
            {
                errorCode = GetMarketPricesErrorEnum.OK,
                minorErrorCode = ""
            };

            GetMarketPricesCompressedResp.header = new APIResponseHeader
            {
                errorCode = APIErrorEnum.OK,
                minorErrorCode = "",
                sessionToken = GetMarketPricesCompressedReq.header.sessionToken
            };

            if(LiveMarketsIndex.ContainsKey(GetMarketPricesCompressedReq.marketId))
            {
                OddsFeed_Market OddsFeed_Market = LiveMarketsIndex[GetMarketPricesCompressedReq.marketId];

                // For market 123 with 1 winner the header comes out as
                // "123~GBP~ACTIVE~0~1~~true~1.0~0~~N~".
                String MarketData = "";
                MarketData += OddsFeed_Market.ID.ToString() + "~";
                MarketData += "GBP~";
                MarketData += MarketStatusEnum.ACTIVE.ToString() + "~";
                MarketData += "0~";
                MarketData += OddsFeed_Market.Winners.ToString() + "~";
                MarketData += "".Replace(":", "\\:").Replace("~", "\\~") + "~";
                MarketData += "true~";
                MarketData += "1.0~";
                MarketData += "0~";
                MarketData = MarketData ?? "";
                MarketData += "~";
                MarketData += "N~";

                foreach (OddsFeed_Runner OddsFeed_Runner in OddsFeed_Market.Runners)
                {
                    if (OddsFeed_Runner != null)
                    {
                        // Status and most runner fields are constants. The index is the runner's
                        // position in the Runners list, null entries included, and a runner listed
                        // twice gets the index of its first occurrence.
                        String RunnerStatus = 0.ToString();
                        MarketData += ":" + OddsFeed_Runner.ID + "~" + OddsFeed_Market.Runners.IndexOf(OddsFeed_Runner) + "~" + RunnerStatus + "~0.0~" + (0) + "~0.0~false~~~~|";
                        int n = 1;
                        foreach (price price in OddsFeed_Runner.offers)
                        {
                            // Offers are tagged L and numbered from 1 in list order. Prices are
                            // rounded to 3 places with halves away from zero, so 2.0005 becomes
                            // 2.001.
                            MarketData += ((Math.Round(price.Decimal, 3, MidpointRounding.AwayFromZero)).ToString()) + "~" + (price.BackerStake.ToString()) + "~L~" + (n++) + "~";
                        }
                        
                        // This '|' separates offers from bids. n restarts so the bid depth also
                        // counts from 1.
                        MarketData += "|";
                        n = 1;
                        foreach (price price in OddsFeed_Runner.bids)
                        {
                            MarketData += ((Math.Round(price.Decimal, 3, MidpointRounding.AwayFromZero))) + "~" + (price.BackerStake.ToString()) + "~B~" + (n++) + "~";
                        }
                    }
                }
                GetMarketPricesCompressedResp.marketPrices = MarketData;
            }
            else
            {
                // An unknown market is the only case in which this method reports an error.
                GetMarketPricesCompressedResp.header.errorCode = APIErrorEnum.INTERNAL_ERROR;
                GetMarketPricesCompressedResp.errorCode = GetMarketPricesErrorEnum.API_ERROR;
            }

            return GetMarketPricesCompressedResp;
        }
    }

    /// <summary>
    /// Event types keyed by name alone, with positive ids issued in creation order. Their liveness
    /// works the same way as for hierarchy nodes.
    /// </summary>
    public class EventType : IComparable<EventType>
    {
        private static List<EventType> LiveEventTypeList = new List<EventType>(); 
        
        public long ID;
        public String Name;

        /// <summary>
        /// This field has no initialiser, so it must be assigned before GetEventTypeID,
        /// UpdateEventTypes or Initialise runs.
        /// </summary>
        public static List<EventType> EventTypeList;

        public DateTime LastAccessed = DateTime.Now;
        
        private static long LastAutoNumberID = 0;

        /// <summary>
        /// Returns the ID of the type whose name equals the event's EventTypeName and stamps it as
        /// accessed. Otherwise it appends a new type with the next ID: 1 on a fresh counter, or 4
        /// after Initialise has seen 3.
        /// </summary>
        public static long GetEventTypeID(OddsFeed_Event Event)
        {
            foreach (EventType EventType in EventTypeList)
            {
                if (Event.EventTypeName == EventType.Name)
                {
                    EventType.LastAccessed = DateTime.Now;
                    return EventType.ID;
                }
            }
            EventTypeList.Add(new EventType
            {
                ID = ++LastAutoNumberID, 
                Name = Event.EventTypeName 
            });
            
            return LastAutoNumberID;
        }

        /// <summary>
        /// Registers the type of every feed event, which stamps LastAccessed, and calls
        /// SetMarketEvent on each one. It then keeps as live only the types stamped since
        /// UpdateStart, sorted by name.
        /// </summary>
        public static void UpdateEventTypes(OddsFeed OddsFeed, DateTime UpdateStart)
        {
            foreach (OddsFeed_Event Event in OddsFeed.Events)
            {
                long EventTypeID = GetEventTypeID(Event);
                Event.SetMarketEvent();
            }

            LiveEventTypeList.Clear();
            foreach (EventType EventType in EventTypeList)
            {
                if (EventType.LastAccessed >= UpdateStart)
                {
                    LiveEventTypeList.Add(EventType);
                }
            }

            LiveEventTypeList.Sort();
        }

        /// <summary>
        /// Raises the counter to the largest ID already in the list, so new types do not reuse an
        /// existing ID. An empty list leaves it at 0.
        /// </summary>
        public static void Initialise()
        {
            foreach (EventType EventType in EventTypeList)
            {
                LastAutoNumberID = LastAutoNumberID > EventType.ID ? LastAutoNumberID : EventType.ID;
            }
        }

        public Int32 CompareTo(EventType other)
        {
            return this.Name.CompareTo(other.Name);
        }

        /// <summary>
        /// Each type's tree is entered with the type's own ID as the parent, at depth 1.
        /// </summary>
        public static void TestLiveHierarchy()
        {
            foreach (EventType EventType in LiveEventTypeList)
            {
                EventHierarchy.TestLiveHierarchy(EventType.ID, EventType.ID, 1);
            }
        }

        /// <summary>
        /// Lists the live types in name order, each with exchangeId 1. The list is empty before the
        /// first update.
        /// </summary>
        public static BetfairAPI.Betfair.Sports.Global.GetEventTypesResp GetEventTypes(BetfairAPI.Betfair.Sports.Global.GetEventTypesReq GetEventTypesReq)
        {
            BetfairAPI.Betfair.Sports.Global.GetEventTypesResp GetEventTypesResp = new BetfairAPI.Betfair.Sports.Global.GetEventTypesResp
            {
                errorCode = BetfairAPI.Betfair.Sports.Global.GetEventsErrorEnum.OK,
                minorErrorCode = ""
            };

            GetEventTypesResp.header = new BetfairAPI.Betfair.Sports.Global.APIResponseHeader
            {
                errorCode = BetfairAPI.Betfair.Sports.Global.APIErrorEnum.OK,
                minorErrorCode = "",
                sessionToken = GetEventTypesReq.header.sessionToken,
                timestamp = DateTime.Now.ToUniversalTime()
            };
            GetEventTypesResp.eventTypeItems = new BetfairAPI.Betfair.Sports.Global.EventType[LiveEventTypeList.Count];
            for (int i = 0; i < LiveEventTypeList.Count; i++)
            {
                GetEventTypesResp.eventTypeItems[i] = new BetfairAPI.Betfair.Sports.Global.EventType
                {
                    id = LiveEventTypeList[i].ID,
                    exchangeId = 1,
                    name = LiveEventTypeList[i].Name
                };
            }
            return GetEventTypesResp;
        }
    }
}
