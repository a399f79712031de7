/*
 * Builds a lazily loaded navigation tree of event types, events, market summaries and race
 * meetings on top of the WinForms TreeNode. Each loadable node starts with one blank placeholder
 * child. OnExpand spots that placeholder, relabels it as loading and calls Populate, which for
 * event type and event nodes starts an asynchronous GetEvents task. The task's result comes back
 * through OnGotEvents. AddNodes then swaps the placeholder for the real children and re-enters
 * OnExpand, so expand-all can cascade down the tree. Icon IDs are inherited from parent to child
 * and double as image keys.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using BetfairAPI;
using BetfairAPI.Betfair.Sports.Global;
using BetfairAPI.TaskBase;
using BetfairAPIImplementations;
using FenleVio.Controls;
using FenleVio.CoreDataTypes;
using DB_To_XML_Converter;
using BetfairAPI.ApiNg_Proxy;
using FenleVio.Options;
using EventType = BetfairAPI.Betfair.Sports.Global.EventType;

namespace FenleVio.Controls
{
    public abstract class EventsTreeNode : TreeNode
    {
        /// <summary>
        /// Image key for this node: SetImages and RefreshIcons turn it into ImageKey and
        /// SelectedImageKey with ToString.
        /// </summary>
        public int iconID;

        /// <summary>
        /// Icon_D1_ID to Icon_D3_ID are per-level default icons that EventNode children copy in
        /// Assign_Parent_Default_Images; zero means none is set at that level.
        /// </summary>
        public int Icon_D1_ID;

        public int Icon_D2_ID;

        public int Icon_D3_ID;

        public bool IsExpandAll;

        /// <summary>
        /// Set after one empty response has triggered a Refresh, so a second empty response does
        /// not reload again; cleared as soon as any children arrive.
        /// </summary>
        public bool RetryAPI;

        protected APIResponse RawData;

        /// <summary>
        /// Static, so one instance is shared by every node in every tree.
        /// </summary>
        static public BOOL ExpandingAll = new BOOL(false);

        public EventsTreeNode() : base()
        {
            // The placeholder makes the expand glyph show before any children are loaded; OnExpand
            // recognises it by its empty text.
            Nodes.Add("");
            Nodes[0].SelectedImageKey = Nodes[0].ImageKey = 42.ToString();
        }

        public EventsTreeNode(TreeNode parent) : this()
        {
            Assign_Parent_Default_Images(parent);
        }

        /// <summary>
        /// Counts levels from this node down, and a childless node counts as 1. A node that holds
        /// only the placeholder gives 1 + 1 = 2.
        /// </summary>
        public int Depth
        {
            get
            {
                if (Nodes.Count < 1)
                    return 1;

                int max_node_depth = 0;

                // A plain TreeNode child (such as the blank placeholder) counts as a leaf.
                foreach (TreeNode node in Nodes)
                {
                    int node_depth = node is EventsTreeNode ? ((EventsTreeNode)node).Depth : 1;

                    if (node_depth > max_node_depth)
                        max_node_depth = node_depth;
                }

                return max_node_depth + 1;
            }
        }

        /// <summary>
        /// Descends only into expanded nodes, so a collapsed node counts as 1 however many children
        /// it has. An expanded node that holds only the placeholder gives 2.
        /// </summary>
        public int VisibleNodes
        {
            get
            {
                int visible_nodes = 1;

                if (IsExpanded)
                    foreach (TreeNode node in this.Nodes)
                    {
                        if (node is EventsTreeNode)
                            visible_nodes += ((EventsTreeNode)node).VisibleNodes;
                        else
                            visible_nodes++;
                    }

                return visible_nodes;
            }
        }

        public int IconID
        {
            get { return iconID; }
        }

        public ApiNgFilterData FilterData { get; set; }

        protected virtual void Assign_Parent_Default_Images(TreeNode parent)
        {
        }

        /// <summary>
        /// Reapplies the defaults inherited from the current Parent first, so IconManager can then
        /// override them, and recurses into all EventsTreeNode children.
        /// </summary>
        public virtual void SetImages()
        {            
            Assign_Parent_Default_Images(Parent);

            IconManager.SetNodeIcons(this);

            ImageKey = iconID.ToString();
            SelectedImageKey = iconID.ToString();

            // Update all tree nodes
            foreach (TreeNode node in this.Nodes)
                if (node is EventsTreeNode)
                    ((EventsTreeNode)node).SetImages();
        }

        public virtual void Populate()
        { }

        /// <summary>
        /// Replaces all children inside BeginUpdate/EndUpdate so the tree repaints only once for
        /// the whole batch.
        /// </summary>
        protected virtual void AddNodes(TreeNode[] NewNodes)
        {
            if (TreeView != null) TreeView.BeginUpdate();

            try
            {
                Nodes.Clear();
            }
            catch (Exception ee)
            {
                ErrorManager.LogException(this, "AddNodes(TreeNode[] NewNodes)", ee);
            }

            Nodes.AddRange(NewNodes);
            if (TreeView != null) TreeView.EndUpdate();


            // A lone child is auto-expanded, except in expand-all mode, where OnExpand drives
            // expansion instead.
            if (Nodes.Count == 1 && IsExpandAll == false)
                Nodes[0].Expand();

            // When children arrive, OnExpand runs again to apply the bold font and continue
            // expand-all. On the first empty result, Refresh puts the placeholder back and reloads
            // once; later empty results leave the node empty.
            if (Nodes.Count != 0)
            {
                RetryAPI = false; // ok got stuff back
                OnExpand();
            }
            else if (RetryAPI == false)
            {
                this.Refresh();
                RetryAPI = true;
            }
            // Fires whether or not anything came back; the cast requires the node to sit in an
            // EventsTreeview.
            if (TreeView != null)
                ((EventsTreeview)TreeView).NodesAdded.TriggerEvent();

        }

        public virtual void OnGotEvents(GetEvents Task)
        { }


        /// <summary>
        /// Returns the node to its unloaded state, so the OnExpand call below starts a fresh
        /// Populate.
        /// </summary>
        public void Refresh()
        {
            // Reset node
            Nodes.Clear();
            Nodes.Add("");
            Nodes[0].SelectedImageKey = Nodes[0].ImageKey = 42.ToString();

            // Update node
            OnExpand();
        }

        public void RefreshIcons()
        {
            SelectedImageKey = ImageKey = iconID.ToString();

            // Update all tree nodes
            for (int x = 0; x < Nodes.Count; x++)
                if (Nodes[x] is EventsTreeNode)
                    ((EventsTreeNode)Nodes[x]).RefreshIcons();
        }


        public void OnCollapse()
        {
            // Reverts the bold font set in OnExpand; assigning Text to itself makes the node
            // repaint.
            NodeFont = TreeView.Font;
            this.Text = this.Text; // force redraw
        }

        /// <summary>
        /// Recurses into every child, even under a node that was already collapsed, so no expanded
        /// descendant is left behind.
        /// </summary>
        public void CollapseAll()
        {
            if (TreeView != null) TreeView.BeginUpdate();

            if (IsExpanded == true)
                Collapse();

            foreach (TreeNode node in Nodes)
                if (node is EventsTreeNode)
                    ((EventsTreeNode)node).CollapseAll();

            if (TreeView != null) TreeView.EndUpdate();
        }

        /// <summary>
        /// Returns false when it has just started a load, and true when real children were already
        /// present.
        /// </summary>
        public bool OnExpand()
        {
            if (TreeView != null && IsExpanded == true)
            {
                NodeFont = new Font(TreeView.Font, FontStyle.Bold);
                this.Text = this.Text; // force redraw
            }

            // If Nodes is empty, there is no placeholder to relabel, so only Populate runs.
            if (Nodes.Count == 0 || (Nodes.Count == 1 && Nodes[0].Text == ""))
            {
                if (Nodes.Count == 1)
                    Nodes[0].Text =TranslationManager.Translate("Navigator Selection", "Loading");
                // Skips loading once the tree control is disposed; a node not yet in any tree
                // still populates.
                if (TreeView == null || TreeView.IsDisposed == false)
                    Populate();
                SetImages();
                return false;
            }

            // In expand-all mode, each child is flagged and either expanded or re-run through
            // OnExpand if it is already open. Each child then loads its own children, and its
            // AddNodes call continues the cascade.
            if (IsExpandAll == true)
            {
                bool expanded_node = false;

                foreach (TreeNode node in Nodes)
                    if (node is EventsTreeNode)
                    {
                        EventsTreeNode ytn = node as EventsTreeNode;

                        // track whether any child is an event
                        if (node.Tag is BFEvent)
                            expanded_node = true;

                        ytn.IsExpandAll = true;

                        if (ytn.IsExpanded == true)
                            ytn.OnExpand();
                        else
                            node.Expand();

                        IsExpandAll = false;
                    }

                // user only wants event nodes not all
                if (!expanded_node && ((EventsTreeview)TreeView).expandEventsOnly)
                    this.Collapse();
            }

            return true;
        }

        /// <summary>
        /// Returns 1 plus the totals from its descendants. Descent stops at a node that already has
        /// a MarketSummaryNode child, which counts as 1. A node with two child nodes that each hold
        /// markets returns 1 + 1 + 1 = 3. ExpandMe affects only this node; descendants are always
        /// expanded.
        /// </summary>
        public int ExpandToMarkets(bool ExpandMe)
        {
            int Markets = 1;

            bool findMarkets = false;
            foreach (TreeNode tn in this.Nodes)
                if (tn is MarketSummaryNode)
                    findMarkets = true;

            if (findMarkets == false)
            {
                if (ExpandMe == true)
                    Expand();

                foreach (TreeNode node in this.Nodes)
                    if (node is EventsTreeNode)
                        Markets += ((EventsTreeNode)node).ExpandToMarkets(true);
            }

            return Markets;
        }
    }
}

#region Event Types

namespace FenleVio.Controls
{
    public class EventTypeNode : EventsTreeNode, IComparable<EventTypeNode>
    {
        /// <summary>
        /// Raised after every OnGotEvents call, including calls for a task that belonged to another
        /// node.
        /// </summary>
        public VoidEventWithParam<EventTypeNode> Loaded = new VoidEventWithParam<EventTypeNode>();

        public EventTypeNode(EventType eventType) : base()
        {
            Text = eventType.name;
            Tag = eventType;

            IconManager.SetNodeIcons(this);
            SetImages();
        }

        public override void Populate()
        {
            // set off an update
            new GetEvents(this, TreeView).ExecuteTaskAsync();
        }

        public override void OnGotEvents(GetEvents Task)
        {
            if (Task.TreeNode == this)
            {
                AddNodes(GetEvents.ConvertToTreeNodes(Task.Response, this));
            }

            Loaded.TriggerEvent(this);
        }

        /// <summary>
        /// Sorts by display text with the culture-sensitive String.CompareTo.
        /// </summary>
        public int CompareTo(EventTypeNode node)
        {
            return this.Text.CompareTo(node.Text);
        }
    }
}

#endregion

#region Events

namespace FenleVio.Controls
{
    public class EventNode : EventsTreeNode
    {
        /// <summary>
        /// Only set when the event's eventId is -1234; otherwise it stays null when passed to
        /// GetEvents.
        /// </summary>
        List<CouponFilter> couponFilters;

        public EventNode(BFEvent bfEvent, TreeNode parent) : base(parent)
        {
            SetNodeParameters(bfEvent);

            IconManager.SetNodeIcons(this);
            SetImages();
        }

        /// <summary>
        /// Shifts the parent's icons down one level. With a parent whose D1 = 5, D2 = 8 and D3 = 0,
        /// the result is iconID = 5, D1 = 8, D2 = 8 and D3 = 5.
        /// </summary>
        protected override void Assign_Parent_Default_Images(TreeNode parent)
        {
            // copy Parent Icon IDs if they exist
            if (parent is EventsTreeNode)
            {
                EventsTreeNode Node = (EventsTreeNode)parent;

                iconID = Icon_D1_ID = Icon_D2_ID = Icon_D3_ID = Node.Icon_D1_ID;

                if (Node.Icon_D2_ID != 0)
                {
                    Icon_D1_ID = Node.Icon_D2_ID;
                    Icon_D2_ID = Node.Icon_D2_ID;
                }

                if (Node.Icon_D3_ID != 0)
                    Icon_D2_ID = Node.Icon_D3_ID;
            }
        }

        void SetNodeParameters(BFEvent bfEvent)
        {
            Tag = bfEvent;

            // horse racing venue info
            if (bfEvent.eventTypeId == 7 || bfEvent.eventTypeId == 4339 || bfEvent.eventTypeId == 256284) // race & greyhounds,esport
                Text = Venue(bfEvent.eventName, false);
            else
                Text = bfEvent.eventName;

            if (bfEvent.eventId == -1234)
                couponFilters = ApplicationOptionsManager.CouponOptions.GetFilters(bfEvent.eventTypeId, true);
        }

        public override void Populate()
        {
            // set off an update
            new GetEvents(this, TreeView, couponFilters).ExecuteTaskAsync();
        }

        public override void OnGotEvents(GetEvents Task)
        {
            if (Task.TreeNode == this)
            {
                AddNodes(GetEvents.ConvertToTreeNodes(Task.Response,this));
            }
        }

        /// <summary>
        /// Looks up the venue row for the text. With ReturnVenueOnly, it returns just the venue
        /// name. Otherwise it removes the prefix-length start of the text and appends " - " plus
        /// the venue. Example: prefix length 3, text "XYZ 1m", venue "V" gives " 1m - V", which
        /// becomes "1m - V" if no abbreviation matches.
        /// </summary>
        public static String Venue(String Text,bool ReturnVenueOnly)
        {
            int VenueIdx = RacingCardNode.GetVenueIndex(Text, 0);

            // modify the race venue
            if (VenueIdx != -1)
            {
                VenueManagerData market_data = (VenueManagerData)RacingCardNode.Venues.Rows[VenueIdx];

                if (ReturnVenueOnly == true)
                    return market_data.Venue;

                // replace market prefix and append venue after
                Text = Text.Replace(Text.Substring(0, market_data.MarketPrefix.Length), "") + " - " + market_data.Venue;
            }

            // find race abbrieviation
            string RaceAbb = "";

            // The longest matching abbreviation wins, so a short one contained inside a longer one
            // cannot strip only part of it; empty entries are skipped.
            foreach (RaceAbbrieviationsData abb in RacingCardNode.Abbrieviations.Rows)
                if (abb.Abbrieviation != "" && Text.Contains(abb.Abbrieviation) && abb.Abbrieviation.Length > RaceAbb.Length)
                    RaceAbb = abb.Abbrieviation;


            // remove the abbrieviation
            if (RaceAbb != "")
                Text = Text.Replace(RaceAbb, "");

            // Removes the leading whitespace left behind by removing the prefix or the
            // abbreviation.
            Text = Text.TrimStart();
            return Text;
        }
    }
}

#endregion

#region Market Summaries

namespace FenleVio.Controls
{
    /// <summary>
    /// A leaf node: the constructor drops the placeholder so no expand glyph appears, and Populate
    /// does nothing.
    /// </summary>
    public class MarketSummaryNode : EventsTreeNode
    {
        public int RaceNumber;
        public int display_order;
        public string OverUnderType;
        public string CountryCode;

        public MarketSummaryNode(MarketSummary marketSummary)
            : base()
        {
            Text = marketSummary.marketName;
            Tag = marketSummary;

            // For type O, the icon depends on numberOfWinners: 1, 0, or any other count each get
            // their own set.
            if (marketSummary.marketType == MarketTypeEnum.O)
                if (marketSummary.numberOfWinners == 1)
                    SetIcons(35, 110, 111);
                else if (marketSummary.numberOfWinners == 0)
                    SetIcons(30, 116, 117);
                else
                    SetIcons(33, 114, 115);

            if (marketSummary.marketType == MarketTypeEnum.A)
                SetIcons(31, 112, 113);

            if (marketSummary.marketType == MarketTypeEnum.R)
                SetIcons(34, 118, 119);

            if (marketSummary.marketType == MarketTypeEnum.L)
                SetIcons(32, 120, 121);

            // Set here directly because this constructor never calls SetImages.
            SelectedImageKey = ImageKey = iconID.ToString();

            // remove dummy node
            Nodes.Clear();

            // setup over/under details
            if (marketSummary.marketTypeNg == "OVER_UNDER_05" || marketSummary.marketTypeNg == "OVER_UNDER_15" || marketSummary.marketTypeNg == "OVER_UNDER_25"
                || marketSummary.marketTypeNg == "OVER_UNDER_35" || marketSummary.marketTypeNg == "OVER_UNDER_45" || marketSummary.marketTypeNg == "OVER_UNDER_55"
                || marketSummary.marketTypeNg == "OVER_UNDER_65" || marketSummary.marketTypeNg == "OVER_UNDER_75" || marketSummary.marketTypeNg == "OVER_UNDER_85")
                this.OverUnderType = marketSummary.marketTypeNg;

            if (marketSummary.country != null)
                this.CountryCode = marketSummary.country;
        }

        public override void Populate()
        {
        }

        /// <summary>
        /// Picks the in-play icon when betDelay is above zero, else the going-in-play icon when
        /// turningInplay is set. It keeps normalId when Tag is not MarketData.
        /// </summary>
        public void SetIcons(int normalId, int goingInPlayId, int InPlayId)
        {
            iconID = normalId;

            if (Tag is MarketData)
            {
                if (((MarketData)Tag).betDelay > 0)
                    iconID = InPlayId;
                else
                    if (((MarketData)Tag).turningInplay == true)
                    iconID = goingInPlayId;
            }
        }
    }
}

#endregion

namespace FenleVio.Controls
{
    /// <summary>
    /// The placeholder is removed, so expanding this node never triggers a load; the base Populate
    /// is empty.
    /// </summary>
    public class RaceMeetingNode : EventsTreeNode
    {
        public DateTime m_race_time;
        public int RaceNumber;

        public RaceMeetingNode(string text,DateTime race_time) : base()
        {
            Text = text;

            // initially dont populate
            Nodes.Clear();

            m_race_time = race_time;
        }
    }
}
