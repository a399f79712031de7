/*
 * Serves the Matchbook navigation tree and its markets through Betfair API 6 style request and
 * response objects. Each instance downloads the navigation tree when it is built, and
 * GetEventTypes, GetEvents, GetMarket and GetAllMarkets read from that tree and from the shared
 * Cache and UserCahce stores. Ids go out as the negation of the internal id and come back negated:
 * a node with id 5 is exposed as -5, and a request for -5 is looked up as 5. GetMarket records
 * each market it serves in Cache.MarketCache, where MarketPrices later finds the event id. The
 * static converters turn Matchbook status strings, grading types and runner names into Betfair
 * values and are shared with MarketPrices.
 */
using BetfairAPI.Betfair.Sports.Exchange;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using MarketTypeEnum = BetfairAPI.Betfair.Sports.Global.MarketTypeEnum;
using MarketTypeVariantEnum = BetfairAPI.Betfair.Sports.Global.MarketTypeVariantEnum;
using MarketStatusEnum = BetfairAPI.MarketStatusEnum;

namespace MatchbookAPI
{
    /// <summary>
    /// Response headers are filled by DefaultBetfairAPI6ResponseHeader from the BetfairAPI6Emulator
    /// base.
    /// </summary>
    public class MarketHierarcy : BetfairAPI6Emulator
    {
        /// <summary>
        /// Shared instance behind NavigationTree, created on first access and never rebuilt
        /// afterwards.
        /// </summary>
        static MarketHierarcy navigationTree;

        /// <summary>
        /// Event type id of the navigation entry that LoadAllEvents drops from the event type list.
        /// </summary>
        public const int LIVEBETTING_ID = 402;

        /// <summary>
        /// The first read pays for a full navigation download, and later reads reuse that tree
        /// unchanged.
        /// </summary>
        public static MarketHierarcy NavigationTree
        {
            get
            {
                if (navigationTree == null)
                {
                    navigationTree = new MarketHierarcy();
                }
                return navigationTree;
            }
        }

        /// <summary>
        /// Every construction makes a navigation call, so GetAllMarkets, which builds its own
        /// instance, always works on a freshly fetched tree rather than on NavigationTree.
        /// </summary>
        public MarketHierarcy() : base()
        {
            LoadNavigaion();
        }
        private GetNavigation.NavigationRoot NavigationRoot;

        /// <summary>
        /// Replaces the whole root, so events attached by LoadAllEvents to the previous tree are
        /// lost.
        /// </summary>
        private void LoadNavigaion()
        {
            NavigationRoot = new GetNavigation(true).CallAPI();
            NavigationRoot.SetNavigationParams();
        }
        /// <summary>
        /// Builds a request with only an empty header and leaves FlushCache as the request type
        /// initializes it.
        /// </summary>
        public BetfairAPI.Betfair.Sports.Global.GetEventTypesResp GetEventTypes()
        {
            BetfairAPI.Betfair.Sports.Global.GetEventTypesReq GetEventTypesReq = new BetfairAPI.Betfair.Sports.Global.GetEventTypesReq
            {
                header = new BetfairAPI.Betfair.Sports.Global.APIRequestHeader()
            };
            return GetEventTypes(GetEventTypesReq);
        }
        public BetfairAPI.Betfair.Sports.Global.GetEventTypesResp GetEventTypes(BetfairAPI.Betfair.Sports.Global.GetEventTypesReq GetEventTypesReq)
        {
            // With FlushCache set, the tree is reloaded before listing, which discards any events
            // added since the last load.
            if (GetEventTypesReq.FlushCache)
            {
                LoadNavigaion();

            }
            List<BetfairAPI.Betfair.Sports.Global.EventType> EventTypeItems = new List<BetfairAPI.Betfair.Sports.Global.EventType>();
            // A tree without an event type list still gives an OK response, with an empty
            // eventTypeItems array.
            if(NavigationRoot.EventTypeList != null)
                foreach (GetNavigation.NavigationNode item in NavigationRoot.EventTypeList)
                {
                    BetfairAPI.Betfair.Sports.Global.EventType Type = new BetfairAPI.Betfair.Sports.Global.EventType();
                    Type.exchangeId = 1;
                    // Negated for output, so navigation id 12 is exposed as event type -12.
                    Type.id = -item.Id;
                    Type.name = item.Name;
                    Type.nextMarketId = 0;
                    EventTypeItems.Add(Type);
                }
            BetfairAPI.Betfair.Sports.Global.GetEventTypesResp GetEventTypesResp = new BetfairAPI.Betfair.Sports.Global.GetEventTypesResp();
            GetEventTypesResp.header = new BetfairAPI.Betfair.Sports.Global.APIResponseHeader();
            GetEventTypesResp.header.errorCode = BetfairAPI.Betfair.Sports.Global.APIErrorEnum.OK;
            GetEventTypesResp.header.minorErrorCode = "";
            // The caller's session token is echoed back unchanged.
            GetEventTypesResp.header.sessionToken = GetEventTypesReq.header.sessionToken;
            GetEventTypesResp.header.timestamp = System.DateTime.Now.ToUniversalTime();
            GetEventTypesResp.errorCode = BetfairAPI.Betfair.Sports.Global.GetEventsErrorEnum.OK;
            GetEventTypesResp.eventTypeItems = EventTypeItems.ToArray();
            GetEventTypesResp.minorErrorCode = "";
            return GetEventTypesResp;
        }
        public BetfairAPI.Betfair.Sports.Global.GetEventsResp GetEvents(long ParentID)
        {
            BetfairAPI.Betfair.Sports.Global.GetEventsReq Req = new BetfairAPI.Betfair.Sports.Global.GetEventsReq();
            Req.header = new BetfairAPI.Betfair.Sports.Global.APIRequestHeader();
            Req.eventParentId = ParentID;
            return GetEvents(Req);
        }
        public BetfairAPI.Betfair.Sports.Global.GetEventsResp GetEvents(BetfairAPI.Betfair.Sports.Global.GetEventsReq GetEventsReq)
        {
            BetfairAPI.Betfair.Sports.Global.GetEventsResp GetEventsResp = new BetfairAPI.Betfair.Sports.Global.GetEventsResp();
            // Every incoming id is negated back to its internal form, so a request with
            // eventParentId -7 and eventTypeID -1 looks up GetByID(7, 1, ...).
            HierarchyNode Level = NavigationRoot.GetByID(-GetEventsReq.eventParentId, -GetEventsReq.eventTypeID, -GetEventsReq.eventParentParentID, -GetEventsReq.eventParentParentParentID);
            if (Level != null)
            {
                GetEventsResp.header = DefaultBetfairAPI6ResponseHeader(GetEventsReq.header);
                GetEventsResp.couponLinks = new BetfairAPI.Betfair.Sports.Global.CouponLink[0];
                GetEventsResp.errorCode = BetfairAPI.Betfair.Sports.Global.GetEventsErrorEnum.OK;
                // Events and markets come straight from the matched node of the tree.
                GetEventsResp.eventItems = Level.GetEvents().ToArray();
                GetEventsResp.eventParentId = GetEventsReq.eventParentId;
                GetEventsResp.marketItems = Level.GetMarkets().ToArray();
                GetEventsResp.minorErrorCode = "";

                NavigationRoot.PopulateMarketEvents();

                //Convert the event id to the negatives
                foreach (BetfairAPI.Betfair.Sports.Global.BFEvent item in GetEventsResp.eventItems)
                {
                    // Child events are turned into external ids here, while eventTypeId is copied
                    // from the request because it is already in external form.
                    item.eventId = -item.eventId;
                    item.eventTypeId = GetEventsReq.eventTypeID;
                }
            }
            else
            {
                // With no matching node, only errorCode is set on the response.
                GetEventsResp.errorCode = BetfairAPI.Betfair.Sports.Global.GetEventsErrorEnum.INVALID_EVENT_ID;
            }
            return GetEventsResp;
        }
        public GetMarketResp GetMarket(long MarketID)
        {
            GetMarketReq GetMarketReq = new GetMarketReq();
            GetMarketReq.header = new APIRequestHeader();
            GetMarketReq.marketId = MarketID;
            return GetMarket(GetMarketReq);
        }
        /// <summary>
        /// The market is fetched from the API using an event id taken from Cache.MarketCache or,
        /// failing that, from UserCahce.UserMarketCache, and the Matchbook market is then mapped
        /// field by field onto a Betfair Market.
        /// </summary>
        public GetMarketResp GetMarket(GetMarketReq GetMarketReq)
        {
            GetMarketResp GetMarketResp = new GetMarketResp();
            GetMarketResp.header = DefaultBetfairAPI6ResponseHeader(GetMarketReq.header);
            GetMarketResp.market = new BetfairAPI.Betfair.Sports.Exchange.Market();

            // Makes sure a bets-placed entry exists for this market id, even when the lookup below
            // finds nothing.
            if(!Cache.MarketBetsPlaced.Keys.Contains(GetMarketReq.marketId))
                Cache.MarketBetsPlaced.Add(GetMarketReq.marketId, new Cache.MarketBetPlacedData());

            GetMarket.Market Market = null;
            if (Cache.MarketCache.ContainsKey(GetMarketReq.marketId))
            {


                // Cache.MarketCache holds internal ids, so each hierarchy tag, the event type and
                // the parent event are negated for the response.
                Market = new GetMarket(Cache.MarketCache[GetMarketReq.marketId].EventID, GetMarketReq.marketId, true, false, 1).CallAPI();
                long?[] EventHierarchy = new long?[Cache.MarketCache[GetMarketReq.marketId].HierarchyTags.Count];
                for (int i = 0; i < Cache.MarketCache[GetMarketReq.marketId].HierarchyTags.Count; i++)
                {
                    EventHierarchy[i] = -Cache.MarketCache[GetMarketReq.marketId].HierarchyTags[i];
                }

                GetMarketResp.market.menuPath = Cache.MarketCache[GetMarketReq.marketId].MenuPath;
                GetMarketResp.market.eventHierarchy = EventHierarchy;
                GetMarketResp.market.eventTypeId = -Cache.MarketCache[GetMarketReq.marketId].EventTypeID;
                GetMarketResp.market.parentEventId = -Cache.MarketCache[GetMarketReq.marketId].EventID;
            }
            else if (UserCahce.UserMarketCache.ContainsKey(GetMarketReq.marketId))
            {
                // UserCahce.UserMarketCache holds the hierarchy already in external form, so it is
                // copied as is, while its event type and event ids are negated.
                Market = new GetMarket(UserCahce.UserMarketCache[GetMarketReq.marketId].EventID, GetMarketReq.marketId, true, false, 1).CallAPI();
                GetMarketResp.market.menuPath = UserCahce.UserMarketCache[GetMarketReq.marketId].MenuPath;
                GetMarketResp.market.eventHierarchy = UserCahce.UserMarketCache[GetMarketReq.marketId].EventHierarchy;
                GetMarketResp.market.eventTypeId = -UserCahce.UserMarketCache[GetMarketReq.marketId].EventTypeID;
                GetMarketResp.market.parentEventId = -UserCahce.UserMarketCache[GetMarketReq.marketId].EventID;


                // The hierarchy is negated back to internal ids before it is stored, matching what
                // the first branch expects on the next call.
                List<long> EventHierarchy = new List<long>();
                foreach (long?item in UserCahce.UserMarketCache[GetMarketReq.marketId].EventHierarchy)
                {
                    EventHierarchy.Add(-item.Value);
                }
                // Copies the market into Cache.MarketCache, so later calls for this id take the
                // first branch and MarketPrices can find its event id.
                Cache.MarketCache.Add(GetMarketReq.marketId, new Cache.MarketCacheData(
                    UserCahce.UserMarketCache[GetMarketReq.marketId].SportID,
                    Market.GradingType,
                    GetMarketResp.market.menuPath,
                    UserCahce.UserMarketCache[GetMarketReq.marketId].EventTypeID,
                    UserCahce.UserMarketCache[GetMarketReq.marketId].EventID,
                    EventHierarchy));

            }
            // Market stays null when neither cache knows the id, and that case is reported as
            // API_ERROR.
            if (Market == null)
            {
                GetMarketResp.errorCode = BetfairAPI.Betfair.Sports.Exchange.GetMarketErrorEnum.API_ERROR;
            }
            else
            {

                GetMarketResp.market.countryISO3 = "";
                GetMarketResp.market.discountAllowed = false;
                // Stored as a Windows file time: 100-nanosecond ticks since 1601-01-01 UTC.
                GetMarketResp.market.lastRefresh = System.DateTime.Now.ToFileTimeUtc();
                GetMarketResp.market.marketBaseRate = 2f;
                GetMarketResp.market.marketDescription = Market.FullMarketName;
                GetMarketResp.market.marketDescriptionHasDate = false;
                GetMarketResp.market.marketDisplayTime = Market.Start;
                GetMarketResp.market.marketId = Market.Id;
                GetMarketResp.market.marketStatus = ConvertMarketStatusExchange(Market.Status);
                GetMarketResp.market.marketSuspendTime = System.DateTime.MinValue;
                GetMarketResp.market.marketTime = Market.Start;
                // The type and variant are both taken from the market's grading type.
                GetMarketResp.market.marketType = ConvertMarketTypeExchange(Market.GradingType);
                GetMarketResp.market.marketTypeVariant = ConvertMarketTypeVariantExchange(Market.GradingType);
                GetMarketResp.market.name = Market.FullMarketName;
                GetMarketResp.market.numberOfWinners = Market.NumberOfWinners;
                GetMarketResp.market.turnInPlayEnabled = Market.AllowLiveBeting;
                List<BetfairAPI.Betfair.Sports.Exchange.Runner> Selections = new List<BetfairAPI.Betfair.Sports.Exchange.Runner>();
                foreach (GetRunner.Runner item in Market.Runners)
                {
                    // The runner is converted with the market type just chosen, because that type
                    // decides how the name and handicap are amended.
                    BetfairAPI.Betfair.Sports.Exchange.Runner Runner = ConvertRunner(item, GetMarketResp.market.marketType);
                    // Only the first handicap seen for a selection id is kept, and later calls do
                    // not overwrite it.
                    if (!Cache.SelectionCache.ContainsKey(Runner.selectionId))
                        Cache.SelectionCache.Add(Runner.selectionId, new Cache.SelectionCacheData(Runner.handicap));
                    // Withdrawn runners are still added to the selection cache but are left out of
                    // the returned runners.
                    if(!item.Withdrawn.GetValueOrDefault(false))
                        Selections.Add(Runner);
                }
                GetMarketResp.market.runners = Selections.ToArray();
                GetMarketResp.market.unit = "";
                GetMarketResp.market.maxUnitValue = 0;
                GetMarketResp.market.minUnitValue = 0;
                GetMarketResp.market.interval = 0;
                GetMarketResp.market.runnersMayBeAdded = false;
                GetMarketResp.market.timezone = "";
                GetMarketResp.market.licenceId = 0;
                GetMarketResp.market.bspMarket = false;
            }
            return GetMarketResp;
        }

        /// <summary>
        /// Finds the event that owns the market in the loaded tree and returns that event's menu
        /// path.
        /// </summary>
        private string GetMenuPath(long MarketID)
        {
            return NavigationRoot.GetEventByMarketID(MarketID).GetMenuPath();
        }

        /// <summary>
        /// Fetches every event of one internal event type between the given dates and attaches each
        /// event to the tree nodes that its meta tags point to.
        /// </summary>
        public void LoadAllEvents(long eventTypeID, System.DateTime from, System.DateTime to)
        {
            //Remove the live betting category.
            GetNavigation.NavigationNode[] navigationNodes = NavigationRoot.EventTypeList.ToArray();
            // Loops over an array copy because removing from EventTypeList while enumerating the
            // list itself would throw.
            foreach (GetNavigation.NavigationNode item in navigationNodes)
            {
                if (item.Id == LIVEBETTING_ID)
                    NavigationRoot.EventTypeList.Remove(item);
            }
            GetEvents GetEvents = new GetEvents(true, false, false, eventTypeID, from, to);
            GetEvents.Events events = GetEvents.CallAPI();
            foreach (GetEvent.Event item in events.EventList)
            {
                // Writes the meta tag count and the name of each fetched event to the trace
                // output, with 0 for events that have no tags.
                Trace.WriteLine("--" +
                    (item.MetaTags != null ? item.MetaTags.Count.ToString() : "0" )                    
                    +" - "+item.Name);
            }

            // Iterates over a copy of the event list.
            foreach (GetEvent.Event item in events.EventList.ToArray())
            {
                if (item.MetaTags != null)
                {
                    //Remove the fake root tag.
                    item.MetaTags.RemoveAll(x => x.Id == 410468520880009);
                    List<HierarchyNode> ToHomeNavNode = new List<HierarchyNode>();
                    // Collects into ToHomeNavNode every tree node that matches the event's
                    // remaining tags.
                    NavigationRoot.GetHierarchyNode(item.MetaTags, ToHomeNavNode);
                    foreach (HierarchyNode hierarchyNode in ToHomeNavNode)
                    {
                        // One event can be attached under several nodes when its tags match more
                        // than one.
                        hierarchyNode.AddEvent(item);
                    }

                }
            }
            // Runs once after all events are attached.
            NavigationRoot.PopulateMarketEvents();
        }
        /// <summary>
        /// Wraps a single external event type id and an optional date range into a
        /// GetAllMarketsReq.
        /// </summary>
        public static GetAllMarketsResp GetAllMarkets(long EventTypeID, System.DateTime? DateFrom, System.DateTime? DateTo)
        {
            GetAllMarketsReq GetAllMarketsReq = new GetAllMarketsReq();
            GetAllMarketsReq.header = new APIRequestHeader();
            GetAllMarketsReq.eventTypeIds = new long?[1] { EventTypeID };
            GetAllMarketsReq.fromDate = DateFrom;
            GetAllMarketsReq.toDate = DateTo;
            return MarketHierarcy.GetAllMarkets(GetAllMarketsReq);
        }
        /// <summary>
        /// Builds the compressed marketData string: each market becomes one record that starts with
        /// ':' and holds '~'-separated fields.
        /// </summary>
        public static GetAllMarketsResp GetAllMarkets(GetAllMarketsReq GetAllMarketsReq)
        {
            GetAllMarketsResp GetAllMarketsResp = new GetAllMarketsResp();
            GetAllMarketsResp.header = MarketHierarcy.DefaultBetfairAPI6ResponseHeader(GetAllMarketsReq.header);
            GetAllMarketsResp.marketData = "";
            List<GetMarket.Market> Events = new List<GetMarket.Market>();
            // A new instance is used, so this static call reloads navigation rather than touching
            // NavigationTree.
            MarketHierarcy marketHierarcy = new MarketHierarcy();

            //We are getting ALL markets!!
            if (GetAllMarketsReq.eventTypeIds == null || GetAllMarketsReq.eventTypeIds.Length == 0)
            {
                // With no type ids, every market already in the fresh tree is collected with type
                // 0, and LoadAllEvents is not called first. A missing date becomes
                // DateTime.MinValue or DateTime.MaxValue.
                marketHierarcy.NavigationRoot.GetAllMarkets(0, GetAllMarketsReq.fromDate.HasValue ? GetAllMarketsReq.fromDate.Value : System.DateTime.MinValue,
                    GetAllMarketsReq.toDate.HasValue ? GetAllMarketsReq.toDate.Value : System.DateTime.MaxValue, Events);
            }
            else
            {
                foreach (long Type in GetAllMarketsReq.eventTypeIds)
                {
                    // The external type id is negated back to internal form, and events are loaded
                    // before markets are collected for that type.
                    marketHierarcy.LoadAllEvents(-Type, GetAllMarketsReq.fromDate.GetValueOrDefault(System.DateTime.MinValue), GetAllMarketsReq.toDate.GetValueOrDefault(System.DateTime.MaxValue));
                    marketHierarcy.NavigationRoot.GetAllMarkets(
                        -Type,
                        GetAllMarketsReq.fromDate.HasValue ? GetAllMarketsReq.fromDate.Value.ToUniversalTime() : System.DateTime.MinValue,
                        GetAllMarketsReq.toDate.HasValue ? GetAllMarketsReq.toDate.Value : System.DateTime.MaxValue, Events);
                }
            }

            foreach (GetMarket.Market item in Events)
            {
                // Looked up in the same tree the market came from.
                GetEvent.Event Event = marketHierarcy.NavigationRoot.GetEventByMarketID(item.Id);
                string MarketData = ":" + item.Id.ToString() + "~";
                MarketData += item.FullMarketName + "~";
                MarketData += ConvertMarketTypeExchange(item.GradingType).ToString() + "~";
                MarketData += "~";
                MarketData += ConvertMarketStatusExchange(item.Status).ToString() + "~";
                // Start time written as milliseconds since 1970-01-01, taken from Start without
                // any time zone conversion.
                MarketData += (item.Start - new System.DateTime(1970, 1, 1)).TotalMilliseconds.ToString() + "~";
                MarketData += marketHierarcy.GetMenuPath(item.Id) + "~";
                List<long> EventHierarchy = new List<long>();
                // Fills the list with the event's hierarchy tags.
                Event.GetHierarchyTags(EventHierarchy);
                // The order is reversed and each tag is written with a '-' prefix, so tags [30,
                // 20, 10] for market 123 become "/-10/-20/-30/123~".
                EventHierarchy.Reverse();
                foreach (long Node in EventHierarchy)
                {
                    MarketData += "/-" + Node.ToString();
                }
                MarketData += "/" + item.Id.ToString() + "~";
                // Written as "5" when InRunningFlag is set and "0" otherwise.
                MarketData += (item.InRunningFlag ? "5" : "0") + "~";
                MarketData += "1" + "~";
                MarketData += "   " + "~";
                // The current time in milliseconds since 1970-01-01, rounded to a whole number.
                MarketData += (System.Math.Round(((System.DateTime.Now - new System.DateTime(1970, 1, 1)).TotalMilliseconds))).ToString() + "~";
                // The runner count prefers RunnerIDs, then Runners, and falls back to 0.
                if (item.RunnerIDs != null)
                    MarketData += item.RunnerIDs.Count.ToString() + "~";
                else if (item.Runners != null)
                    MarketData += item.Runners.Count.ToString() + "~";
                else
                    MarketData += "0" + "~";

                MarketData += "1" + "~";
                MarketData += "0.0" + "~";
                MarketData += "N" + "~";
                // The last field has no trailing '~', because the next record begins with ':'.
                MarketData += item.AllowLiveBeting ? "Y" : "N";
                GetAllMarketsResp.marketData += MarketData;                
            }

            return GetAllMarketsResp;


        }
        /// <summary>
        /// "pending", "open" and "suspended" map to INACTIVE, ACTIVE and SUSPENDED, and every other
        /// value, null included, maps to CLOSED.
        /// </summary>
        public static MarketStatusEnum ConvertMarketStatusExchange(string status)
        {
            switch (status)
            {
                case "pending":
                    return MarketStatusEnum.INACTIVE;
                case "open":
                    return MarketStatusEnum.ACTIVE;
                case "suspended":
                    return MarketStatusEnum.SUSPENDED;
                default:
                    return MarketStatusEnum.CLOSED;
            }
        }
        /// <summary>
        /// Returns O whatever grading type is passed.
        /// </summary>
        public static MarketTypeEnum ConvertMarketTypeExchange(string GradingType)
        {
            return MarketTypeEnum.O;
        }
        /// <summary>
        /// The cast keeps the numeric enum value, so the two enums must line up for the result to
        /// name the same member.
        /// </summary>
        public static BetfairAPI.Betfair.Sports.Global.MarketTypeEnum ConvertMarketTypeGlobal(string GradingType)
        {
            return (BetfairAPI.Betfair.Sports.Global.MarketTypeEnum)ConvertMarketTypeExchange(GradingType);
        }
        /// <summary>
        /// "asian-handicap" and "point-spread" both map to ADL, and every other grading type maps
        /// to D.
        /// </summary>
        public static MarketTypeVariantEnum ConvertMarketTypeVariantExchange(string GradingType)
        {
            switch (GradingType)
            {
                case "asian-handicap":
                    return MarketTypeVariantEnum.ADL;
                case "point-spread":
                    return MarketTypeVariantEnum.ADL;
                default:
                    return MarketTypeVariantEnum.D;
            }
        }
        public static BetfairAPI.Betfair.Sports.Global.MarketTypeVariantEnum ConvertMarketTypeVariantGlobal(string GradingType)
        {
            return (BetfairAPI.Betfair.Sports.Global.MarketTypeVariantEnum)ConvertMarketTypeVariantExchange(GradingType);
        }
        /// <summary>
        /// Builds a Betfair runner with an amended name, the selection id and the selection's
        /// handicap.
        /// </summary>
        public static BetfairAPI.Betfair.Sports.Exchange.Runner ConvertRunner(GetRunner.Runner selection, MarketTypeEnum MarketType)
        {
            BetfairAPI.Betfair.Sports.Exchange.Runner Runner = new BetfairAPI.Betfair.Sports.Exchange.Runner();
            Runner.name = AmendedRunnerName(selection.Name, MarketType);
            Runner.selectionId = selection.Id;
            Runner.handicap = selection.Handicap;
            if(MarketType == MarketTypeEnum.A && selection.AsianHandicap != null)
            {                
                double low = System.Convert.ToDouble(selection.AsianHandicap.Substring(0, selection.AsianHandicap.IndexOf('/')));
                double high = System.Convert.ToDouble(selection.AsianHandicap.Substring(selection.AsianHandicap.IndexOf('/') + 1));
                // Only the first half carries the sign, so a leading '-' is applied to the second
                // half too.
                if (selection.AsianHandicap[0] == '-')
                {
                    high = -high;
                }
                // The handicap is the mean of the two halves, rounded to 2 places: "-0.5/1" gives
                // (-0.5 + -1) / 2 = -0.75, and "0/0.5" gives 0.25.
                Runner.handicap = System.Math.Round((low + high) / 2, 2);
            }
            return Runner;
        }
        /// <summary>
        /// Removes all text between the start and end chars including the chars themselves. If the end char cannot be found or comes first the text is returned unchanged.
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="Text"></param>
        /// <returns></returns>
        private static string RemoveText(char start, char end, string Text)
        {
            // Only the first pair is removed: for "Ann {3} Bob", '{' is at 4 and '}' at 6, so
            // Remove(4, 3) leaves "Ann  Bob". When neither char appears, both indexes are -1 and
            // the text is returned as is.
            if (Text.IndexOf(start) < Text.IndexOf(end))
            {
                return Text.Remove(Text.IndexOf(start), (Text.IndexOf(end) - Text.IndexOf(start)) + 1);
            }
            else
                return Text;
        }
        /// <summary>
        /// Removes the start char, the char before it and everything after it. If the start char cannot be found the text is returned unchanged.
        /// </summary>
        /// <param name="start"></param>
        /// <param name="Text"></param>
        /// <returns></returns>
        private static string RemoveText(char start, string Text)
        {
            if (Text.IndexOf(start) != -1)
            {
                // Cuts from one position before the char, which drops the separating space: for
                // "Lakers +5.5", '+' is at 7, so Remove(6) leaves "Lakers".
                return Text.Remove(Text.IndexOf(start) - 1);
            }
            else
                return Text;
        }

        /// <summary>
        /// Cleans a runner name for display: all bracket pairs are stripped, and for market type A
        /// the line figures and parentheses are also removed while a half marker is kept.
        /// </summary>
        private static string AmendedRunnerName(string Name, MarketTypeEnum MarketType)
        {
            //The formatting used follows BetFair's conventions, as defined their API Help page, for removing unnecessary text
            //from selection names found in Market files, whilst retaining the useful content.

            //Remove starters from Tennis tie-break games            
            Name = RemoveText('{', '}', Name);

            //The square brackets in the name are part of the selection name, but we don't need them
            //for the market tree view.
            Name = RemoveText('[', ']', Name);            

            if (MarketType == MarketTypeEnum.A)
            {
                // The half marker is read before truncation because it may sit after the sign and
                // would be cut off with it.
                string Inning = Name.Contains("1H") || Name.Contains("1h") ? " 1H" : "";

                //All numbers after + or - sign, including the sign itself, are removed
                Name = RemoveText('+', Name);
                Name = RemoveText('-', Name);

                //Remove teams in braces for American Sports line markets and anything else in round brackets.
                Name = RemoveText('(', ')', Name);

                // For "Lakers +5.5 1H", the marker is " 1H", truncation leaves "Lakers", and the
                // result is "Lakers 1H".
                Name = Name + Inning;

            }
            // Trim removes the spaces left where bracketed text was cut out.
            return Name.Trim();
        }
    }
}
