/*
 * Keeps the markets loaded from an exchange as a tree of nodes keyed by event id, and turns that
 * tree into WinForms TreeNodes. A load call stores a new GetAllMarkets task in UKTask and starts
 * it. OnGotMarketData accepts data only from that task and splits it into records. AddMarket then
 * indexes each MarketData by MarketKey and files it under the node reached by walking its two
 * paths one segment per level. SoccerFixtures builds a separate, filtered hierarchy from the
 * loaded markets that shares the same MarketData instances. Where both locks are held, markets is
 * taken before eventNodes.
 */
using System;
using System.Collections.Generic;
using BetfairAPIImplementations;
using BetfairAPI.Betfair.Sports.Global;
using BetfairAPI.DataTypes;
using BetfairAPI;
using System.Windows.Forms;
using FenleVio.Controls;
using System.Drawing;
using System.Text.RegularExpressions;

namespace FenleVio.CoreDataTypes
{
    public class MarketHierarchy
    {
        /// <summary>
        /// Set once UK data has been processed, or set directly by LoadExchangeEventsData for a
        /// non-UK exchange; HasAllData reports it.
        /// </summary>
        private bool hasUKMarkets = false;

        /// <summary>
        /// Top-level nodes keyed by the first id of each eventHierarchy; SortedList keeps them in
        /// ascending id order, which is the order GetTreeNodes emits them in.
        /// </summary>
        private readonly SortedList<long, MarketHierarchyNode> eventNodes = new SortedList<long, MarketHierarchyNode>();

        /// <summary>
        /// Every non-closed market added so far, one entry per MarketKey, ordered by the key's
        /// default comparer.
        /// </summary>
        private readonly SortedList<MarketKey, MarketData> markets = new SortedList<MarketKey, MarketData>();

        /// <summary>
        /// The task whose results are currently wanted; storing a new one makes OnGotMarketData
        /// drop batches from the previous one.
        /// </summary>
        private BetfairAPI.TaskBase.SportsExchangeTask UKTask;
        /// <summary>
        /// Raised by OnGotMarketData after a batch, once HasAllData is true.
        /// </summary>
        public readonly VoidEvent DataLoaded = new VoidEvent();

        public MarketHierarchy() { }


        public bool HasAllData { get { return this.hasUKMarkets; } }


        /// <summary>
        /// Clears the flag and both collections before starting the task, so a reload never mixes
        /// old and new markets; callers must assign UKTask first.
        /// </summary>
        private void LoadData()
        {
            this.hasUKMarkets = false;

            this.eventNodes.Clear();

            this.markets.Clear();

            this.UKTask.ExecuteTaskAsync();
        }

        public void LoadAllMarketsData()
        {
            this.UKTask = new BetfairAPIImplementations.GetAllMarkets(BettingExchangeType.UK, this);

            this.LoadData();
        }

        /// <summary>
        /// Same as the parameterless load, but the task is built with a date and an event type.
        /// </summary>
        public void LoadAllMarketsData(DateTime date, long eventType)
        {
            this.UKTask = new BetfairAPIImplementations.GetAllMarkets(BettingExchangeType.UK, this, date, eventType);

            this.LoadData();
        }

        /// <summary>
        /// Clears the tree, then starts a UK task for the event type and time range only when
        /// exchange is UK. For any other exchange nothing is loaded, HasAllData is already true,
        /// and DataLoaded is not raised.
        /// </summary>
        public void LoadExchangeEventsData(BettingExchangeType exchange, long eventTypeId, DateTime from, DateTime to)
        {
            this.eventNodes.Clear();

            this.markets.Clear();

            this.hasUKMarkets = exchange == BettingExchangeType.UK ? false : true;

            if (!this.hasUKMarkets)
            {
                this.UKTask = new BetfairAPIImplementations.GetAllMarkets(BettingExchangeType.UK, this, from, to, eventTypeId);

                this.UKTask.ExecuteTaskAsync();
            }
        }

        /// <summary>
        /// Callback for a GetAllMarkets task. A batch from any task other than UKTask is ignored,
        /// so a superseded load cannot refill a tree that a newer load has cleared.
        /// </summary>
        public void OnGotMarketData(string MarketData, BettingExchangeType exchange, BetfairAPI.TaskBase.SportsExchangeTask task)
        {
            if (task != this.UKTask) return;

            // Escaped colons inside fields are hidden behind a placeholder token so the ':' split
            // below breaks only between records; the MarketData constructor restores them.
            MarketData = MarketData.Replace("\\:", "AFUCKINGDELIMITER");

            int index = 0;

            int count = 0;

            // Each NextField call consumes one ':'-separated record and advances index; the loop
            // stops once at most one character is left.
            while (index + 1<MarketData.Length)
            {
                this.AddMarket(new MarketData(BetfairAPIImplementations.GetAllMarkets.NextField(MarketData, ':', ref index), exchange), false);

                count++;
            }
            
            // Only a UK batch sets the flag, and it stays set, so DataLoaded fires after this
            // batch and after any later one until a load resets it.
            if (exchange == BettingExchangeType.UK) { this.hasUKMarkets = true; }

            if (this.HasAllData) { this.DataLoaded.TriggerEvent(); }
        }

        /// <summary>
        /// Indexes a market and files it in the tree. With SoccerFixtures set, it uses the
        /// shortened fixture paths instead of menuPath and eventHierarchy, and a match-odds style
        /// market stamps its start time on its node.
        /// </summary>
        protected void AddMarket(MarketData data, bool SoccerFixtures)
        {
            // we're not bothered about closed markets
            if (data.MarketStatus == MarketStatusEnum.CLOSED) return;

            lock (this.markets)
            {
                // For a key seen before, the earlier instance is removed from the node that the
                // new data's paths lead to, and it is replaced in markets, so the add below files
                // only the new instance there.
                if (this.markets.ContainsKey(data.MarketKey)) // If the data already exists
                {
                    MarketHierarchyNode node = this.GetNode(SoccerFixtures ? data.SoccerFixturesMenuPath : data.menuPath, SoccerFixtures ? data.SoccerFixturesEventHierarchy : data.eventHierarchy);

                    node.marketNodes.Remove(this.markets[data.MarketKey]); // remove it

                    this.markets[data.MarketKey] = data; // overwrite existing info
                }

                // After the overwrite above the key is present, so this adds only keys seen for
                // the first time.
                if (!markets.ContainsKey(data.MarketKey)) // if the data doesn't exist on the collection
                {
                    this.markets.Add(data.MarketKey, data);
                }
            }

            try
            {
                // Runs outside the markets lock; GetNode takes the eventNodes lock and creates any
                // missing nodes along the way.
                MarketHierarchyNode node = this.GetNode(SoccerFixtures ? data.SoccerFixturesMenuPath : data.menuPath, SoccerFixtures ? data.SoccerFixturesEventHierarchy : data.eventHierarchy);

                node.marketNodes.Add(data);

                // Only in fixtures mode: a lower-cased name containing match odds, match betting,
                // handicap or moneyline, in English or in its translation, marks this node's main
                // market.
                if ((SoccerFixtures && (data.marketName.ToLower().Contains("match odds") || data.marketName.ToLower().Contains(TranslationManager.Translate("Market Type","Match Odds").ToLower()))) || (SoccerFixtures && (data.marketName.ToLower().Contains("match betting") || data.marketName.ToLower().Contains(TranslationManager.Translate("Market Type","Match Betting").ToLower()))) || (SoccerFixtures && (data.marketName.ToLower().Contains("handicap") || data.marketName.ToLower().Contains(TranslationManager.Translate("Market Type", "Handicap").ToLower())))  || (SoccerFixtures && (data.marketName.ToLower().Contains("moneyline") || data.marketName.ToLower().Contains(TranslationManager.Translate("Market Type", "Moneyline").ToLower()))))
                {
                    // Prefixes the local start time once. A node named "Team A v Team B" with a
                    // market at 15:30 becomes "15:30  Team A v Team B", and a later market with
                    // the same time finds the prefix already there.
                    if (!node.NodeName.Contains(data.startTime.ToLocalTime().ToString("HH:mm"))) node.NodeName = data.startTime.ToLocalTime().ToString("HH:mm") + "  " + node.NodeName;

                    // A later matching market on the same node replaces this one; GetNodes picks
                    // the node's image from it.
                    node.SoccerMatchOddsMarket = data;
                }
            }
            catch (Exception o) 
            {
                ErrorManager.LogException(this, "AddMarket(MarketData data, bool SoccerFixtures)", o);

                MarketHierarchyNode node = this.GetNode(SoccerFixtures ? data.SoccerFixturesMenuPath : data.menuPath, SoccerFixtures ? data.SoccerFixturesEventHierarchy : data.eventHierarchy);
            }
        }

        /// <summary>
        /// One tree level: an id taken from eventHierarchy, a display name taken from menuPath,
        /// child nodes keyed by id, and the markets filed at this level.
        /// </summary>
        public class MarketHierarchyNode
        {
            public readonly long NodeId;

            /// <summary>
            /// Set from the menu segment when the node is created; AddMarket and SetSoccerEventDate
            /// may later prefix a time to it.
            /// </summary>
            public string NodeName;

            /// <summary>
            /// Set only by AddMarket in fixtures mode; while it is null, GetNodes leaves the node's
            /// image alone.
            /// </summary>
            public MarketData SoccerMatchOddsMarket;

            private readonly SortedList<long, MarketHierarchyNode> eventNodes = new SortedList<long, MarketHierarchyNode>();

            public readonly List<MarketData> marketNodes = new List<MarketData>();

            public MarketHierarchyNode(long nodeId, string nodeName)
            {
                this.NodeId = nodeId;

                this.NodeName = nodeName;
            }

            /// <summary>
            /// Walks down one segment of each path per level: the first '\' field names the child
            /// and the first '/' field is its id. A missing child is created with that name; an
            /// existing child keeps its old name. Recursion stops when the remaining menu path is
            /// empty, so eventHierarchy must supply a numeric id for every menu segment.
            /// </summary>
            public MarketHierarchyNode GetNode(string MenuPath, string EventHierarchy)
            {
                if (MenuPath == "") return this;

                int index = 0; long EventId = Convert.ToInt64(GetAllMarkets.NextField(EventHierarchy, '/', ref index));

                int index1 = 0; string name = GetAllMarkets.NextField(MenuPath, '\\', ref index1);

                if (!eventNodes.ContainsKey(EventId)) this.eventNodes[EventId] = new MarketHierarchyNode(EventId, name);

                return this.eventNodes[EventId].GetNode(MenuPath.Substring(index1, MenuPath.Length - index1), EventHierarchy.Substring(index, EventHierarchy.Length - index));
            }

            /// <summary>
            /// Child event nodes come first, then the markets filed at this node.
            /// </summary>
            public TreeNode[] GetTreeNodes()
            {
                return MarketHierarchy.GetNodes(this.marketNodes, this.eventNodes);
            }

            /// <summary>
            /// Depth-first: children are renamed before this node. A node holding markets gets the
            /// local start time of its first market prefixed. Nothing checks for an existing
            /// prefix, so each call adds another.
            /// </summary>
            public void SetSoccerEventDate()
            {
                foreach (MarketHierarchyNode node in this.eventNodes.Values)
                {
                    node.SetSoccerEventDate();
                }


                if (this.marketNodes.Count > 0) this.NodeName = this.marketNodes[0].startTime.ToLocalTime().ToString("HH:mm") + "  " + this.NodeName;
            }
        }
        
        /// <summary>
        /// All keeps every market and InPlay keeps those turning in-play. OnNow adds no test of its
        /// own, so only the bet-delay test, which applies to every type, lets a market through.
        /// </summary>
        public enum MatchTypeEnum { All, InPlay, OnNow };

        /// <summary>
        /// Builds a new hierarchy of fixtures for one event type. A market qualifies by its
        /// marketTypeNg or by one of the listed names, matched exactly or by containing a
        /// translation. It must then match FreeTextFilter, a case-insensitive regular expression
        /// over its fixture menu path, and pass the match type. Only qualifying markets enter the
        /// new index; their siblings appear only in node lists.
        /// </summary>
        public MarketHierarchy SoccerFixtures(DateTime date, MatchTypeEnum MatchType, long EventTypeId, string FreeTextFilter)
        {
            MarketHierarchy new_market_hierarchy = new MarketHierarchy();

            lock (this.markets)
            {
                foreach (MarketData market in this.markets.Values)
                {
                   // EventType is parsed on every pass, so a market whose hierarchy starts with a
                   // non-numeric field throws and ends the whole build.
                   if(market.EventType == EventTypeId && (
                      (market.marketTypeNg == "MATCH_ODDS" || market.marketTypeNg == "MATCH_ODDS_UNMANAGED") ||
                       market.marketName.ToLower() == "jogo 01" || market.marketName.ToLower() == "jogo 13" ||
                       market.marketName.ToLower() == "juego 01" || market.marketName.ToLower() == "juego 13" ||  
                       market.marketName.ToLower() == "1º game" || market.marketName.ToLower() == "13º game" || 
                       market.marketName.ToLower() == "game 01" || market.marketName.ToLower() == "game 13" || 
                       market.marketName.ToLower() == "hra 01" || market.marketName.ToLower() == "hra 13" ||
                       market.marketName.ToLower() == "01-й гейм" || market.marketName.ToLower() == "13-й гейм" ||
                       market.marketName.ToLower() == "spiel 01" || market.marketName.ToLower() == "spiel 13" ||
                       market.marketName.ToLower() == "01 gem" || market.marketName.ToLower() == "13 gem" ||
                       market.marketName.ToLower() == "game 01" || market.marketName.ToLower() == "game 13" ||
                       market.marketName.ToLower() == "игра 01" || market.marketName.ToLower() == "игра 13" ||
                       market.marketName.ToLower() == "winner" || market.marketName.ToLower().Contains(TranslationManager.Translate("Market Type", "Winner").ToLower()) ||
                       market.marketName.ToLower() == "handicap" || market.marketName.ToLower().Contains(TranslationManager.Translate("Market Type", "handicap").ToLower()) ||
                       market.marketName.ToLower() == "moneyline" || market.marketName.ToLower().Contains(TranslationManager.Translate("Market Type", "moneyline").ToLower()) ||
                       market.marketName.ToLower() == "match odds"|| market.marketName.ToLower().Contains(TranslationManager.Translate("Market Type","Match Odds").ToLower()) 
                   ||
                      (market.marketName.ToLower() == "match betting" || market.marketName.ToLower().Contains(TranslationManager.Translate("Market Type","Match Betting").ToLower()))
                   ))
                    {
                        // A null filter skips the test; an invalid pattern makes Regex.IsMatch
                        // throw and ends the whole build.
                        if (FreeTextFilter == null || Regex.IsMatch(market.SoccerFixturesMenuPath, FreeTextFilter, RegexOptions.IgnoreCase))
                        {
                            // A market with a non-zero bet delay passes whatever MatchType is.
                            if (MatchType == MatchTypeEnum.All || (MatchType == MatchTypeEnum.InPlay && market.turningInplay) ||
                                market.betDelay > 0) // In Running Now
                            {
                                // copy the market
                                new_market_hierarchy.AddMarket(market, true);

                                var dd = new_market_hierarchy.GetNode(market.SoccerFixturesMenuPath, market.SoccerFixturesEventHierarchy);

                                // Drops what AddMarket just filed, so the fixture node ends up
                                // holding exactly the markets taken from the original node below.
                                dd.marketNodes.Clear();

                                var tt = GetNode(market.menuPath, market.eventHierarchy).marketNodes;

                                if (MatchType == MatchTypeEnum.All) { dd.marketNodes.AddRange(tt); }
                                else
                                {
                                    List<MarketData> d = new List<MarketData>();
                                    // For InPlay, markets turning in-play are kept. For either
                                    // filtered type, markets with a bet delay that are not closed
                                    // are kept too. A sibling with turningInplay false and
                                    // betDelay 0 is dropped.
                                    foreach (MarketData m in tt) { if ((MatchType == MatchTypeEnum.InPlay && m.turningInplay) || (m.betDelay > 0 && m.MarketStatus != MarketStatusEnum.CLOSED)) d.Add(m); }

                                    dd.marketNodes.AddRange(d);
                                }

                            }
                        }
                    }

                }
            }

            return new_market_hierarchy;
        }

        /// <summary>
        /// The root holds no markets of its own, only top-level event nodes.
        /// </summary>
        public TreeNode[] GetTreeNodes()
        {
            return MarketHierarchy.GetNodes(new List<MarketData>(), this.eventNodes);
        }

        /// <summary>
        /// Returns the icon for the second id in the market's eventHierarchy. For "/1/7/9", IndexOf
        /// from position 1 finds 2, the next slash is at 4, and Substring(3, 1) gives 7. Returns
        /// null for an unknown key or when either slash is missing.
        /// </summary>
        public Icon Level1_Icon(MarketKey Key)
        {
            if (markets.ContainsKey(Key))
            {
                string EventHierarchy = markets[Key].eventHierarchy;

                int index = EventHierarchy.IndexOf("/", 1);

                if (index == -1) return null;

                int index1 = EventHierarchy.IndexOf("/", index + 1);

                if (index1 == -1) return null;

                long l = Convert.ToInt64(EventHierarchy.Substring(index + 1, (index1 - index - 1)));

                return IconManager.GetIconByEventId(Convert.ToInt64(EventHierarchy.Substring(index + 1, (index1 - index - 1))));
            }

            return null;
        }

        /// <summary>
        /// Returns DateTime.MinValue for an unknown key; otherwise the stored start time converted
        /// to local time.
        /// </summary>
        public DateTime StartTime(MarketKey MarketKey)
        {
            if (!this.markets.Keys.Contains(MarketKey)) return DateTime.MinValue;

            return this.markets[MarketKey].startTime.ToLocalTime();
        }

        public MarketData GetMarket(MarketKey MarketKey)
        {
            if (this.markets.Keys.Contains(MarketKey)) return this.markets[MarketKey];

            return null;
        }


        /// <summary>
        /// Fills one array with event nodes first, in ascending id order, each with its children
        /// built recursively, then a MarketSummaryNode for each market. With 2 events and 3
        /// markets, slots 0 and 1 hold the events and slots 2 to 4 hold marketNodes[0] to [2]. Each
        /// event's position is passed as its orderIndex.
        /// </summary>
        private static TreeNode[] GetNodes(List<MarketData> marketNodes, SortedList<long, MarketHierarchyNode> eventNodes)
        {
            TreeNode[] nodes = new TreeNode[eventNodes.Count + marketNodes.Count];

            int count = 0;
            for (; count < eventNodes.Count; count++)
            {
                MarketHierarchyNode node = eventNodes.Values[count];

                nodes[count] = new EventNode(new BetfairAPI.Betfair.Sports.Global.BFEvent() { eventId = node.NodeId, eventName = node.NodeName, orderIndex = count }, null);

                nodes[count].Nodes.Clear();

                nodes[count].Nodes.AddRange(eventNodes.Values[count].GetTreeNodes());

                // A node with a main market gets one of three image keys, chosen by INPLAY status
                // first, then turning in-play, else the last; nodes without one keep the
                // EventNode's own image.
                if (node.SoccerMatchOddsMarket != null)
                {
                    if (node.SoccerMatchOddsMarket.MarketStatus == MarketStatusEnum.INPLAY)
                    {
                        nodes[count].ImageKey = nodes[count].SelectedImageKey = "108";
                    }
                    else
                    {
                        if (node.SoccerMatchOddsMarket.turningInplay)
                        {
                            nodes[count].ImageKey = nodes[count].SelectedImageKey = "109";
                        }
                        else
                        {
                            nodes[count].ImageKey = nodes[count].SelectedImageKey = "6";
                        }
                    }
                }
            }

            for (int i = count; i < eventNodes.Count + marketNodes.Count; i++)
            {
                MarketData marketNode = marketNodes[i - count];

                nodes[i] = new MarketSummaryNode(marketNodes[i - count]);

                nodes[i].Nodes.Clear();
            }

            return nodes;
        }

        /// <summary>
        /// Does the same walk as MarketHierarchyNode.GetNode under the eventNodes lock. It has no
        /// empty-path check, so it always goes through a top-level node before recursing.
        /// </summary>
        private MarketHierarchyNode GetNode(string MenuPath, string EventHierarchy)
        {
            lock (this.eventNodes)
            {
                int index = 0; long EventId = Convert.ToInt64(GetAllMarkets.NextField(EventHierarchy, '/', ref index));

                int index1 = 0; string name = GetAllMarkets.NextField(MenuPath, '\\', ref index1);

                if (!this.eventNodes.ContainsKey(EventId)) this.eventNodes[EventId] = new MarketHierarchyNode(EventId, name);

                return this.eventNodes[EventId].GetNode(MenuPath.Substring(index1, MenuPath.Length - index1), EventHierarchy.Substring(index, EventHierarchy.Length - index));
            }
        }
    }
}
