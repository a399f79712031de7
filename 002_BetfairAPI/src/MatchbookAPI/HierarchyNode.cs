using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Windows.Forms;
using BetfairAPI.Betfair.Sports.Global;

namespace MatchbookAPI
{
    /// <summary>
    /// Base for the sports, events and markets tree; each node links upward through Parent, and a
    /// null Parent marks the top of the branch.
    /// </summary>
    public abstract class HierarchyNode
    {
        /// <summary>
        /// Parent node; the parent of the event level is the Event Types level.
        /// </summary>
        public HierarchyNode Parent;

        /// <summary>
        /// Depth into the hierarchy; the Event Types level is zero
        /// </summary>
        public int MenuLevel;

        /// <summary>
        /// Index of the sibling underthe parent 
        /// </summary>
        public int OrderIndex;

        /// <summary>
        /// Item separator for the Menu Path
        /// </summary>
        protected const char MenuPathDelimeter = '\\';

        /// <summary>
        /// Setup some common parameters of a HierarchyNode
        /// </summary>
        /// <param name="menuLevel"></param>
        /// <param name="orderIndex"></param>
        /// <param name="parent"></param>
        public abstract void SetNavigationParams(int menuLevel, int orderIndex, HierarchyNode parent);

        /// <summary>
        /// Return this node if this IDs match params or search deeper
        /// </summary>
        /// <param name="SearchID"></param>
        /// <param name="ParentParentID"></param>
        /// <param name="ParentParentParentID"></param>
        /// <returns></returns>
        public abstract HierarchyNode GetByID(long SearchID, long ParentParentID, long ParentParentParentID);

        /// <summary>
        /// Get all BFEvents in this hierarchy
        /// </summary>
        /// <returns></returns>
        public abstract List<BFEvent> GetEvents();

        /// <summary>
        /// Get the Event Type of this Hierarchy branch
        /// </summary>
        /// <returns></returns>
        public abstract long GetEventType();

        /// <summary>
        /// Get the menu path from the root to this leaf
        /// </summary>
        /// <returns></returns>
        public abstract string GetMenuPath();

        /// <summary>
        /// Get the Markets
        /// </summary>
        /// <returns></returns>
        public virtual List<MarketSummary> GetMarkets()
        {
            // Levels that hold no markets return a fresh empty list, never null, so callers can
            // combine results from any level without checks.
            return new List<MarketSummary>();
        }

        /// <summary>
        /// Get the Market
        /// </summary>
        /// <returns></returns>
        public abstract GetMarket.Market GetMarket(long MarketID);

        /// <summary>
        /// Get the Event by Market ID
        /// </summary>
        /// <returns></returns>
        public abstract GetEvent.Event GetEventByMarketID(long MarketID);


        /// <summary>
        /// Walks upward one parent at a time, so tags are gathered from every ancestor into the
        /// caller's list; the caller must supply a non-null list.
        /// </summary>
        public virtual void GetHierarchyTags(List<long> tags)
        {
            // The walk stops at the node whose Parent is null, which ends the recursion.
            if (this.Parent != null)
            {
                this.Parent.GetHierarchyTags(tags);
            }
        }

        /// <summary>
        /// Results are appended to the supplied list rather than returned, so one list can collect
        /// matches across several nodes.
        /// </summary>
        public abstract void GetHierarchyNode(List<GetEvent.MetaTag> MetaTags, List<HierarchyNode> nodes);

        /// <summary>
        /// Get the ID
        /// </summary>
        /// <returns></returns>
        public abstract long ID { get; }

        /// <summary>
        /// Add a BFEvent
        /// </summary>
        /// <param name="Event"></param>
        public abstract void AddEvent(GetEvent.Event Event);

        /// <summary>
        /// Get all Markets 
        /// </summary>
        /// <returns></returns>
        public abstract void GetAllMarkets(long EventTypeID, DateTime DateFrom, DateTime DateTo, List<GetMarket.Market> Markets);

        /// <summary>
        /// Move the markets to the level beneath the Event Type level
        /// </summary>
        public abstract void PopulateMarketEvents();
    }
}
