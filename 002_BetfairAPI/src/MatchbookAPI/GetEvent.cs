/*
 * Models a sports event as it comes from the exchange's event lists, and makes it a leaf of the
 * navigation tree built in GetNavigation. Once a navigation node adopts an event through AddEvent,
 * its Parent lets it work out its sport and menu path. It also turns its markets into the
 * summaries the rest of the program reads. PopulateMarketEvents writes each market into the shared
 * market cache under a lock, along with the event's tree position. The search and collection
 * methods either match the event itself or look only at its markets, since an event has no child
 * nodes.
 */
using System;
using System.Collections.Generic;
using BetfairAPI.Betfair.Sports.Global;
using Newtonsoft.Json;

namespace MatchbookAPI
{
    /// <summary>
    /// The event of the exchange's event lists. An event is a leaf of the navigation tree: it hangs under every
    /// node its meta tags lead to and holds its markets.
    /// </summary>
    public static class GetEvent
    {
        /// <summary>
        /// A navigation tag of an event (sport, region, competition ...).
        /// </summary>
        public class MetaTag
        {
            /// <summary>
            /// A JSON null is ignored, so Id stays 0 and Name and Type stay null.
            /// </summary>
            [JsonProperty(PropertyName = "id", NullValueHandling = NullValueHandling.Ignore)]
            public long Id { get; set; }
            [JsonProperty(PropertyName = "name", NullValueHandling = NullValueHandling.Ignore)]
            public string Name { get; set; }
            [JsonProperty(PropertyName = "type", NullValueHandling = NullValueHandling.Ignore)]
            public string Type { get; set; }
        }

        public class Event : HierarchyNode
        {
            [JsonProperty(PropertyName = "id", NullValueHandling = NullValueHandling.Ignore)]
            public long Id { get; set; }
            [JsonProperty(PropertyName = "name", NullValueHandling = NullValueHandling.Ignore)]
            public string Name { get; set; }
            [JsonProperty(PropertyName = "sport-id", NullValueHandling = NullValueHandling.Ignore)]
            public long SportID { get; set; }
            [JsonProperty(PropertyName = "start", NullValueHandling = NullValueHandling.Ignore)]
            public DateTime Start { get; set; }
            [JsonProperty(PropertyName = "status", NullValueHandling = NullValueHandling.Ignore)]
            public string State { get; set; }
            [JsonProperty(PropertyName = "meta-tags", NullValueHandling = NullValueHandling.Ignore)]
            public List<MetaTag> MetaTags { get; set; }
            /// <summary>
            /// Starts as an empty list, so the loops below work even when the reply omits markets.
            /// </summary>
            [JsonProperty(PropertyName = "markets", NullValueHandling = NullValueHandling.Ignore)]
            public List<GetMarket.Market> Markets { get; set; } = new List<GetMarket.Market>();

            /// <summary>
            /// Exposes the JSON id through the id the tree code uses.
            /// </summary>
            public override long ID { get { return Id; } }

            public override void SetNavigationParams(int menuLevel, int orderIndex, HierarchyNode parent)
            {
                MenuLevel = menuLevel;
                OrderIndex = orderIndex;
                Parent = parent;
            }

            public override HierarchyNode GetByID(long SearchID, long ParentParentID, long ParentParentParentID)
            {
                // Only the event itself can match; its markets are not nodes.
                return GetNavigation.Matches(this, SearchID, ParentParentID, ParentParentParentID) ? this : null;
            }

            /// <summary>
            /// Events hold no events.
            /// </summary>
            public override List<BFEvent> GetEvents()
            {
                return new List<BFEvent>();
            }

            /// <summary>
            /// The event's markets, with the event and event type ids negated as the emulation hands them out.
            /// </summary>
            public override List<MarketSummary> GetMarkets()
            {
                // orderIndex is the market's position in Markets. eventTypeId comes from the tree
                // when the event has a parent, or from SportID when it does not.
                List<MarketSummary> markets = new List<MarketSummary>();
                for (int i = 0; i < Markets.Count; i++)
                {
                    GetMarket.Market market = Markets[i];
                    markets.Add(new MarketSummary()
                    {
                        exchangeId = 1,
                        eventParentId = -Id,
                        eventTypeId = -GetEventType(),
                        marketId = market.Id,
                        marketName = market.FullMarketName,
                        marketType = MarketHierarcy.ConvertMarketTypeGlobal(market.GradingType),
                        marketTypeVariant = MarketHierarcy.ConvertMarketTypeVariantGlobal(market.GradingType),
                        numberOfWinners = market.NumberOfWinners,
                        orderIndex = i,
                        startTime = market.Start,
                    });
                }
                return markets;
            }

            public override long GetEventType()
            {
                // Under a tree this walks up to the top node, whose id is the sport. A detached
                // event falls back to its own sport id.
                return Parent != null ? Parent.GetEventType() : SportID;
            }

            public override string GetMenuPath()
            {
                // The path always begins with the delimiter; a detached event gives just the
                // delimiter and its name.
                return (Parent != null ? Parent.GetMenuPath() : "") + MenuPathDelimeter + Name;
            }

            public override GetMarket.Market GetMarket(long MarketID)
            {
                // Returns null when no market has the id.
                return Markets.Find(m => m.Id == MarketID);
            }

            public override Event GetEventByMarketID(long MarketID)
            {
                // Lets a tree search stop at the event that owns the market.
                return GetMarket(MarketID) != null ? this : null;
            }

            public override void GetHierarchyTags(List<long> tags)
            {
                // The event's own id goes in first, and the rest come from the base class.
                tags.Add(Id);
                base.GetHierarchyTags(tags);
            }

            /// <summary>
            /// Empty because an event has no child nodes to match meta tags against.
            /// </summary>
            public override void GetHierarchyNode(List<MetaTag> MetaTags, List<HierarchyNode> nodes)
            {
            }

            /// <summary>
            /// Empty because events cannot hold events.
            /// </summary>
            public override void AddEvent(Event Event)
            {
            }

            /// <summary>
            /// Adds the markets starting between the two times, once each, when the event is of the given type
            /// (0 for any).
            /// </summary>
            public override void GetAllMarkets(long EventTypeID, DateTime DateFrom, DateTime DateTo, List<GetMarket.Market> Markets)
            {
                // With EventTypeID 0 the type check is skipped.
                if (EventTypeID != 0 && GetEventType() != EventTypeID)
                    return;
                foreach (GetMarket.Market market in this.Markets)
                {
                    // Both ends are inclusive. The Contains check keeps a market from being added
                    // twice when the same event is reached along two paths.
                    if (market.Start >= DateFrom && market.Start <= DateTo && !Markets.Contains(market))
                        Markets.Add(market);
                }
            }

            /// <summary>
            /// Records each market with its place in the tree in Cache.MarketCache, so the price and market calls
            /// can find its event.
            /// </summary>
            public override void PopulateMarketEvents()
            {
                // The list is collected once for the event and shared by all of its markets' cache
                // entries.
                List<long> tags = new List<long>();
                GetHierarchyTags(tags);
                // The event's own id was added first; after the reverse it comes last.
                tags.Reverse();
                foreach (GetMarket.Market market in Markets)
                {
                    // The cache is shared, so each write is locked. Menu path and event type are
                    // recomputed for each market by walking up the parents.
                    lock (Cache.MarketCache)
                        Cache.MarketCache[market.Id] = new Cache.MarketCacheData(SportID, market.GradingType, GetMenuPath(), GetEventType(), Id, tags);
                }
            }
        }
    }
}
