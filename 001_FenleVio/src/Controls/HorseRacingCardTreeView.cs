/*
 * Builds the horse and greyhound racing card trees from a GetEventsResp. It filters markets by
 * day, meeting, country and market type, and removes races that started more than a set number of
 * minutes ago. PopulateLoadedData stores the response and calls Populate, which rebuilds the tree,
 * snapshots the top-level nodes into AllNodes and collects MeetingFilters. ApplyMeetingFilter then
 * shows a subset of AllNodes without converting the response again; Reload runs both in that
 * order. The nested menu items change TodaysTreeOptions and call Reload, and one static timer
 * calls HideOldMeetings on every instance each minute.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BetfairAPI;
using BetfairAPI.Betfair.Sports.Global;
using FenleVio.CoreDataTypes;
using FenleVio;
using FenleVio.Controls;
using BetfairAPIImplementations;
using System.Drawing;
using Ionic.Zip;
using BetfairAPI.Betfair;
using DB_To_XML_Converter;

namespace FenleVio.Controls
{
    /// <summary>
    /// Shared base for the racing views; subclasses supply the icon, name, options type and the
    /// LoadData source whose DataLoaded event feeds PopulateLoadedData.
    /// </summary>
    public abstract class RacingTreeView : EventsTreeview
    {
        /// <summary>
        /// Last response received; Populate and ApplyMeetingFilter both return early while it is
        /// null.
        /// </summary>
        protected GetEventsResp Response;
        protected RacingFilterEnum RacingType;
        /// <summary>
        /// Top-level nodes as left by Populate after old meetings were hidden; ApplyMeetingFilter
        /// rebuilds the visible list from this snapshot, so nodes later removed by the timer can
        /// come back when a filter is applied.
        /// </summary>
        public EventsTreeNode[] AllNodes = null;
        /// <summary>
        /// Last meeting filter passed in, kept so Reload can re-apply it; while null, Reload leaves
        /// the unfiltered tree from Populate.
        /// </summary>
        private RaceMeetingFilter Filter;
        /// <summary>
        /// True while the node list is being rebuilt, so OnAfterExpand skips the base expand
        /// handling for programmatic expansions.
        /// </summary>
        private bool Populating = false;

        /// <summary>
        /// Meetings seen in the last Populate, keyed by meeting name followed by icon id; the fixed
        /// key "00000" holds the All Meetings entry.
        /// </summary>
        public readonly SortedList<string, RaceMeetingFilter> MeetingFilters = new SortedList<string, RaceMeetingFilter>();
        protected override EventsTreeOptions NewOptions { get { return new TodaysTreeOptions(); } }

        public TodaysTreeOptions DisplayOptions { get { return base.DisplayOptions as TodaysTreeOptions; } }

        /// <summary>
        /// Hooks data loading and the shared refresh timer, then appends this view's entries to the
        /// navigator menu in the order they appear there.
        /// </summary>
        public RacingTreeView(NavigatorControl.NavigatorMenu menu)
            : base(menu)
        {
            // LoadData is supplied by each subclass and starts loading that view's card data once
            // event types are available.
            NavigatorSelector.EventTypesLoaded.EventHandlers += LoadData;
            // Every instance adds its own handler to the one static timer, so each view is checked
            // on every tick.
            DataRefreshTimer.Tick += new EventHandler(data_refresh_timer_Tick);
            
            menu.Items.Add(new ControlToolStripSeparator(this));
            menu.Items.Add(new RacingCardHideRaceAfterMenu(this));
            menu.Items.Add(new ExpandedMeetingsMenuItem(this));
            menu.Items.Add(new ControlToolStripSeparator(this));
            menu.Items.Add(new RacingCardQuickFilterMenu(this));
            menu.Items.Add(new RacingCardCountryMenu(this));
            menu.Items.Add(new RacingCardMarketTypesMenu(this));
            // Seed entry so the meeting list is never empty before data arrives; Populate clears
            // and re-adds it.
            MeetingFilters.Add("00000", new RaceMeetingFilter("All Meetings", (int)IconManager.Icon.awardic));
        }

        public override bool AllowNodeRefresh { get { return false; } }
        public enum RacingFilterEnum { All, Today, Tomorrow, Antepost };
        /// <summary>
        /// Single timer shared by all racing views; a Windows Forms timer raises Tick on the UI
        /// thread, so handlers can change tree nodes directly.
        /// </summary>
        private static readonly System.Windows.Forms.Timer DataRefreshTimer = new System.Windows.Forms.Timer();

        static RacingTreeView()
        {
            // 60000 ms gives a one-minute check; the static constructor runs before the first
            // instance, so the timer is already running when views subscribe.
            DataRefreshTimer.Interval = 60000;
            DataRefreshTimer.Start();
        }

        /// <summary>
        /// Raised at the end of every Populate, after Populating has been cleared.
        /// </summary>
        public static VoidEvent Populated = new VoidEvent();
        /// <summary>
        /// Handler for the data source's DataLoaded event. It rebuilds the tree with the current
        /// day filter but does not re-apply the stored meeting filter, so the full card is shown
        /// after new data arrives.
        /// </summary>
        public void PopulateLoadedData(GetEventsResp resp)
        {
            // Both flags are raised around Populate so node expansions made while building are
            // treated as bulk updates, and they are lowered straight after.
            EventsTreeNode.ExpandingAll.Value = true;
            performingUpdate = true;
            Response = resp;
            Populate(RacingType);
            performingUpdate = false;
            EventsTreeNode.ExpandingAll.Value = false;
            // The rebuilt tree may change height, so the selector is told to resize, then the main
            // form's toolbar is refreshed.
            NavigatorSelector.NavigatorSelectorComboBox.HeightChange.TriggerEvent();

            (MainInfoPanel.Instance.FindForm() as frmMain).Toolbar.RefreshToolBar();
        }

        /// <summary>
        /// Rebuilds the whole tree from Response. It filters markets by day, adds meeting nodes,
        /// removes expired ones, snapshots the result, gathers meeting filters and prefixes race
        /// numbers. The racing type is stored before the null check, so a later PopulateLoadedData
        /// uses it.
        /// </summary>
        public void Populate(RacingFilterEnum racingType)
        {
            this.RacingType = racingType;
            if (Response == null)
                return;

            Populating = true;
            BeginUpdate();
            Nodes.Clear();
            MeetingFilters.Clear();
            MeetingFilters.Add("00000", new RaceMeetingFilter("All Meetings", (int)IconManager.Icon.awardic));
            // Local midnight at the end of today, the boundary between Today and Tomorrow. At
            // 22:30, a race at 00:15 local time the next day is at or after this value, so Today
            // drops it and Tomorrow keeps it.
            DateTime startOfTomorrow = DateTime.Now.Date.AddDays(1);
            
            // The foreach below casts each converted node to MarketSummaryNode; a node of another
            // type would throw InvalidCastException.
            TreeNode[] tree = GetEvents.ConvertToTreeNodes(Response, null);

            List<TreeNode> filteredTree = new List<TreeNode>();
            foreach (MarketSummaryNode t in tree)
            {
                // All keeps every market; Today keeps starts before local midnight, Tomorrow keeps
                // starts from it onward, and Antepost skips every market.
                if (RacingType != RacingFilterEnum.All)
                {
                    if ((RacingType == RacingFilterEnum.Today) && (((MarketSummary)t.Tag).startTime.ToLocalTime() >= startOfTomorrow))
                        continue;
                    else if ((RacingType == RacingFilterEnum.Tomorrow) && (((MarketSummary)t.Tag).startTime.ToLocalTime() < startOfTomorrow))
                        continue;
                    else if (RacingType == RacingFilterEnum.Antepost)
                        continue;
                }
                filteredTree.Add(t);
            }

            //
            //  Next add the meeting nodes.
            //
            RacingCardNode.AddNodes(filteredTree.ToArray(), this.Nodes,true,this.DisplayOptions);
            
            // Expired meetings are removed before the snapshot, so they are left out of AllNodes.
            HideOldMeetings(Nodes,true,DisplayOptions.HideRacesAfter);

            // Copy of the top-level nodes that ApplyMeetingFilter reuses instead of converting the
            // response again.
            AllNodes = new EventsTreeNode[Nodes.Count];
            Nodes.CopyTo(AllNodes, 0);
            
            foreach (EventsTreeNode node in Nodes)
            {
                if (DisplayOptions.ExpandedMeetings)
                    node.Expand();
                // The first six characters of the text are treated as a prefix and the rest as the
                // meeting name. A text shorter than six characters makes Substring throw, and one
                // of exactly six gives an empty name.
                string MeetingName = node.Text.Substring(0+6,node.Text.Length-6);


                // The key joins the name and IconID, so later races at the same meeting are
                // skipped. The same name under another icon gets its own entry: name "Ascot" with
                // IconID 28 gives key "Ascot28".
                if (!MeetingFilters.ContainsKey(MeetingName+node.IconID))
                    MeetingFilters.Add(MeetingName +node.IconID, new RaceMeetingFilter(MeetingName, node.IconID));

                // A node that is neither type keeps 0 and its text is left unchanged.
                int RaceNumber = 0;

                if (node is RaceMeetingNode)
                    RaceNumber = (node as RaceMeetingNode).RaceNumber;
                if (node is MarketSummaryNode)
                    RaceNumber = (node as MarketSummaryNode).RaceNumber;

                // Inserts the race number after the six-character prefix: "14:30 Ascot" with race
                // 3 becomes "14:30  - R3 - Ascot". The meeting name stays at the end, which the
                // suffix match in ApplyMeetingFilter relies on.
                if (RaceNumber > 0)
                    node.Text = node.Text.Substring(0, 6) + " - R" + RaceNumber.ToString() + " - " + node.Text.Substring(6, node.Text.Length - 6);
            }
            
            //
            //  if the filter has eliminated all the nodes, then add a new "no markets" node.
            //
            if (Nodes.Count == 0)
            {
                // Placeholder shown when filtering leaves nothing, using the view's own icon.
                Nodes.Add(new RaceMeetingNode("No Markets To Display", new DateTime()));
                Nodes[0].ImageKey = Nodes[0].SelectedImageKey = IconID.ToString();
            }

            EndUpdate();

            // NodesAdded fires while Populating is still true; Populated fires after it is
            // cleared.
            NodesAdded.TriggerEvent();
            Populating = false;
            Populated.TriggerEvent();
        }

        /// <summary>
        /// Shows only the snapshot nodes that belong to the chosen meeting, or all of them for "All
        /// Meetings". The filter is stored before the null checks so Reload can re-apply it later.
        /// </summary>
        public void ApplyMeetingFilter(RaceMeetingFilter filter)
        {
            Filter = filter;
            if (Response == null || Filter == null)
                return;
            
            Populating = true;
            BeginUpdate();
            Nodes.Clear();

            if (AllNodes != null)
            {
                // Compared with the untranslated literal that Populate uses when it seeds
                // MeetingFilters.
                if (filter.MeetingName == "All Meetings")
                {
                    Nodes.AddRange(AllNodes);
                }
                else
                    for (int i = 0; i < AllNodes.Length; i++)
                    {
                        // A node matches when its text is longer than the meeting name, its icon
                        // equals the filter's, and its text ends with the name. "14:30  - R3 -
                        // Ascot" with icon 28 matches filter "Ascot" with icon 28.
                        if (((AllNodes[i].Text.Length - filter.MeetingName.Length) > 0) && (AllNodes[i].IconID == filter.IconId))
                            if (AllNodes[i].Text.Substring(AllNodes[i].Text.Length - filter.MeetingName.Length, filter.MeetingName.Length) == filter.MeetingName)
                                Nodes.Add(AllNodes[i]);
                    }

            }

            //
            //  if the filter has eliminated all the nodes, then add a new "no markets" node.
            //

            if (Nodes.Count == 0)
            {
                Nodes.Add(new RaceMeetingNode("No Markets To Display", new DateTime()));
                Nodes[0].SelectedImageKey = Nodes[0].ImageKey = IconID.ToString();
            }

            
            // Unlike Populate, Populating is cleared before NodesAdded fires.
            this.EndUpdate();
            Populating = false;
            NodesAdded.TriggerEvent();

            // Hiding is skipped when exactly one node is shown, whether that is the placeholder or
            // a single meeting; a lone expired meeting stays until the next timer tick.
            if (Nodes.Count != 1)
            HideOldMeetings(Nodes, true, this.DisplayOptions.HideRacesAfter);
        }

        /// <summary>
        /// Rebuilds from the stored response, then re-applies the stored meeting filter; the menu
        /// items call this after changing options.
        /// </summary>
        public void Reload()
        {
            Populate(RacingType);
            ApplyMeetingFilter(Filter);
        }

        /// <summary>
        /// Expansions made while building or updating do not reach the base handler.
        /// </summary>
        protected override void OnAfterExpand(TreeViewEventArgs e)
        {
            if (Populating || performingUpdate)
                return;

            base.OnAfterExpand(e);
        }

        /// <summary>
        /// Runs every minute for each view; it removes expired nodes from the visible list only,
        /// leaving AllNodes unchanged.
        /// </summary>
        public void data_refresh_timer_Tick(object sender, EventArgs e)
        {
           HideOldMeetings(Nodes,true, this.DisplayOptions.HideRacesAfter);
        }

        /// <summary>
        /// The tree is rebuilt before the base class handles the loaded scheme.
        /// </summary>
        protected override void OnSchemeLoaded()
        {
            Reload();
            base.OnSchemeLoaded();
        }


        /// <summary>
        /// Removes top-level meeting and market nodes whose local start time is more than
        /// HideRacesAfter minutes ago. It does nothing when UseCustomRacecard is false. Only the
        /// given collection is checked, not child nodes.
        /// </summary>
        public static void HideOldMeetings(TreeNodeCollection Nodes, bool UseCustomRacecard, int HideRacesAfter)
        {
            // With HideRacesAfter 10 at 15:00, expiryTime is 14:50: a race at 14:45 is removed and
            // one at 14:55 is kept.
            DateTime expiryTime = DateTime.Now.AddMinutes(-HideRacesAfter);

            // Nodes are collected first and removed afterwards, because removing from a
            // TreeNodeCollection while enumerating it invalidates the enumerator.
            List<TreeNode> expiredNodes = new List<TreeNode>();

            if (UseCustomRacecard == true)
            {
                foreach (TreeNode node in Nodes)
                {
                    if (node is RaceMeetingNode)
                    {


                        if (expiryTime > ((RaceMeetingNode)node).m_race_time.ToLocalTime())
                        {
                            expiredNodes.Add(node);
                        }
                    }
                }

                foreach (TreeNode node in Nodes)
                {
                    if (node is MarketSummaryNode)
                    {
                        // A market node's start time comes from the MarketSummary held in its Tag.
                        if (expiryTime > ((MarketSummary)((MarketSummaryNode)node).Tag).startTime.ToLocalTime())
                        {
                            expiredNodes.Add(node);
                        }

                    }
                }

                foreach (TreeNode node in expiredNodes)
                {
                    node.Remove();
                }
            }


        }
        /// <summary>
        /// Base for this view's menu entries; the tree view is passed as MenuObject, and each entry
        /// is visible only while the tree is visible.
        /// </summary>
        abstract class RacingTreeViewToolStripMenuItem : FenleVioToolStripMenuItem<RacingTreeView>
        {

            public RacingTreeViewToolStripMenuItem(RacingTreeView tv, string text)
                : base(tv, text, tv)
            {

            }

            public override void SetMenu()
            {
                this.Visible = MenuObject.Visible;

                base.SetMenu();
            }

        }

        /// <summary>
        /// One country or market-type entry bound to a filter list. Its icon appears only while its
        /// item is shown.
        /// </summary>
        class RacingCardFilterMenuItem : RacingTreeViewToolStripMenuItem
        {

            int IconId;
            TodaysTreeOptions.RacingCardFilterList List;


            public RacingCardFilterMenuItem(RacingTreeView tv, string country, int icon_id, TodaysTreeOptions.RacingCardFilterList list)
                : base(tv, country)
            {
                this.List = list;
                this.IconId = icon_id;
            }



            public override void SetMenu()
            {


                // When the item is hidden, the empty key matches no image in the list, so the
                // entry shows none.
                ImageKey = List.ShowItem(Text) ? IconId.ToString() : "";
                Image = IconManager.m_ImageList.Images[ImageKey];

            }

            protected override void OnClick(EventArgs e)
            {

                // Counts the sibling entries still shown, whether the parent is a menu item or a
                // toolbar drop-down button.
                int nOfSelected = 0;
                if (OwnerItem is ToolStripMenuItem)
                    foreach (ToolStripMenuItem item in (OwnerItem as ToolStripMenuItem).DropDownItems)
                        if (List.ShowItem(item.Text))
                            nOfSelected++;
                if (OwnerItem is ToolStripDropDownButton)
                    foreach (ToolStripMenuItem item in (OwnerItem as ToolStripDropDownButton).DropDownItems)
                        if (List.ShowItem(item.Text))
                            nOfSelected++;

                // Right-click on the only shown entry shows everything again; right-click on any
                // other entry shows just that one. Left-click toggles this entry alone.
                if (this.LastMouseButton == MouseButtons.Right)
                {
                    if ((nOfSelected == 1) && (List.ShowItem(this.Text)))
                    {
                        List.ShowAll();
                    }
                    else
                    {
                        List.SetItemExclusive(Text);
                    }
                }
                else
                    List.ToggleFilter(Text);
                // Rebuilds the tree so the changed filter takes effect at once.
                this.MenuObject.Reload();

            }

        }

        /// <summary>
        /// Drop-down with one entry per country flagged for this view's kind, horses or greyhounds,
        /// all bound to CountryFilters.
        /// </summary>
        class RacingCardCountryMenu : RacingTreeViewToolStripMenuItem
        {
            public RacingCardCountryMenu(RacingTreeView tv)
                : base(tv, TranslationManager.Translate("Navigator Menu", "Country Display"))
            {
                this.ImageKey = "16";
                foreach (CountryData country in RacingCardNode.CountryNames.Values)
                {
                    if ((((tv as RacingTreeView) is HorseRacingTreeView) && (country.Horses))
                         || (((tv as RacingTreeView) is GreyhoundRacingTreeView) && (country.Greyhounds)))
                        this.DropDownItems.Add(new RacingCardFilterMenuItem(tv, TranslationManager.Translate("Country", country.Description), country.Icon, tv.DisplayOptions.CountryFilters));
                }
            }
        }
        /// <summary>
        /// Drop-down with one entry per race type flagged for this view's kind, all bound to
        /// MarketFilters.
        /// </summary>
        class RacingCardMarketTypesMenu : RacingTreeViewToolStripMenuItem
        {
            public RacingCardMarketTypesMenu(RacingTreeView tv)
                : base(tv, TranslationManager.Translate("Navigator Menu", "Market Display"))
            {
                this.ImageKey = "35";
                foreach (RaceAbbrieviationsData type in RacingCardNode.RaceTypes.Values)
                {
                    if ((((tv as RacingTreeView) is HorseRacingTreeView) && (type.Horses))
                         || (((tv as RacingTreeView) is GreyhoundRacingTreeView) && (type.Greyhounds)))
                    this.DropDownItems.Add(new RacingCardFilterMenuItem(tv, TranslationManager.Translate("Market Type", type.Text), type.Icon, tv.DisplayOptions.MarketFilters));
                }
            }
        }


        /// <summary>
        /// Entry that sets how many minutes after its start a race stays visible; it shows a check
        /// mark when it matches the current setting.
        /// </summary>
        class RacingCardHideRaceAfterMenuItem : RacingTreeViewToolStripMenuItem
        {
            readonly int Minutes;

            public RacingCardHideRaceAfterMenuItem(RacingTreeView tv, int minutes)
                : base(tv, minutes + " " + TranslationManager.Translate("Time", "Minutes"))
            {
                Minutes = minutes;
            }

            protected override void OnClick(EventArgs e)
            {
                // The new value is stored in the options, and Reload rebuilds and hides races with
                // it.
                MenuObject.DisplayOptions.HideRacesAfter = Minutes;
                MenuObject.Reload();
                base.OnClick(e);
            }

            public override void SetMenu()
            {
                Checked = (Minutes == MenuObject.DisplayOptions.HideRacesAfter);

                base.SetMenu();
            }

        }

 
        /// <summary>
        /// Drop-down of hide-after choices.
        /// </summary>
        class RacingCardHideRaceAfterMenu : RacingTreeViewToolStripMenuItem
        {
            public RacingCardHideRaceAfterMenu(RacingTreeView tv)
                : base(tv, TranslationManager.Translate("Navigator Menu","Hide Races After.."))
            {
                this.ImageKey = "9";
                // Adds 5 to 70 minutes in steps of 5, which is 14 entries, then 600 minutes, or
                // ten hours.
                for (int i = 5; i < 75; i += 5)
                    this.DropDownItems.Add(new RacingCardHideRaceAfterMenuItem(tv, i));

                this.DropDownItems.Add(new RacingCardHideRaceAfterMenuItem(tv, 600));
            }
        }
        /// <summary>
        /// Toggles whether meeting nodes are expanded on rebuild; the text and icon offer the
        /// opposite of the current state.
        /// </summary>
        class ExpandedMeetingsMenuItem : RacingTreeViewToolStripMenuItem
        {

            public ExpandedMeetingsMenuItem(RacingTreeView tv)
                : base(tv, "Expanded Meetings")
            {

            }

            public override void SetMenu()
            {
                ImageKey = MenuObject.DisplayOptions.ExpandedMeetings ? "96" : "95";
                Text = MenuObject.DisplayOptions.ExpandedMeetings ? TranslationManager.Translate("Navigator Menu","Collapse All Meetings") : TranslationManager.Translate("Navigator Menu", "Expand All Meetings");
                base.SetMenu();
            }

            protected override void OnClick(EventArgs e)
            {
                this.MenuObject.DisplayOptions.ExpandedMeetings = !MenuObject.DisplayOptions.ExpandedMeetings;
                MenuObject.Reload();
                base.OnClick(e);
            }
        }
        /// <summary>
        /// Preset that sets both filter lists at once; a null array means show all of that list.
        /// </summary>
        class RacingCardQuickFilterMenuItem : RacingTreeViewToolStripMenuItem
        {
            readonly string[] Countries, Markets;

            public RacingCardQuickFilterMenuItem(RacingTreeView tv, string DisplayText, string[] countries, string[] markets)
                : base(tv, DisplayText)
            {
                Countries = countries;
                Markets = markets;
            }
            public RacingCardQuickFilterMenuItem(RacingTreeView tv, string DisplayText, string[] countries, string[] markets, string imageKey)
                : this(tv, DisplayText,countries,markets)
            {
                this.ImageKey = imageKey;
            }
            /// <summary>
            /// Both lists are set before one Reload, so the tree is rebuilt only once.
            /// </summary>
            protected override void OnClick(EventArgs e)
            {
                ApplyFilter(MenuObject.DisplayOptions.CountryFilters, Countries);
                ApplyFilter(MenuObject.DisplayOptions.MarketFilters, Markets);
                MenuObject.Reload();
                base.OnClick(e);
            }

            /// <summary>
            /// SetItemExclusive on the first name hides every other entry, and ToggleFilter then
            /// shows each remaining name again. With {win, place}, everything but win is hidden,
            /// then place is shown again.
            /// </summary>
            static void ApplyFilter(TodaysTreeOptions.RacingCardFilterList list, string[] filterlist)
            {

                if (filterlist == null)
                {
                    list.ShowAll();
                    return;
                }
                list.SetItemExclusive(filterlist[0]);
                for (int i = 1; i < filterlist.Length; i++)
                    list.ToggleFilter(filterlist[i]);
            }
        }
        /// <summary>
        /// Quick filter presets. GB and AUS appear in both views; IRL, Europe and US appear only in
        /// the horse view. The labels are translated once, when the menu is built.
        /// </summary>
        class RacingCardQuickFilterMenu : RacingTreeViewToolStripMenuItem
        {
            public RacingCardQuickFilterMenu(RacingTreeView tv)
                : base(tv, TranslationManager.Translate("Navigator Menu", "Quick Filter"))
            {
                ImageKey = "174";

                string win = TranslationManager.Translate("Market Type", "Winner");
                string place = TranslationManager.Translate("Market Type", "To Be Placed");
                string gb = TranslationManager.Translate("Country", "United Kingdom");
                string ie = TranslationManager.Translate("Country", "Ireland");
                string au = TranslationManager.Translate("Country", "Australia");
                string de = TranslationManager.Translate("Country", "Germany");
                string fr = TranslationManager.Translate("Country", "France");
                string it = TranslationManager.Translate("Country", "Italy");
                string se = TranslationManager.Translate("Country", "Sweden");
                string tr = TranslationManager.Translate("Country", "Turkey");
                string us = TranslationManager.Translate("Country", "United States");
                string es = TranslationManager.Translate("Country", "Spain");

                this.DropDownItems.Add(new RacingCardQuickFilterMenuItem(tv, TranslationManager.Translate("Navigator Menu", "All Markets"), null, null, "16"));
                this.DropDownItems.Add(new ToolStripSeparator());
                // In menu text "&&" displays as a single "&", because a single "&" marks a
                // mnemonic.
                this.DropDownItems.Add(new RacingCardQuickFilterMenuItem(tv, ("GB -- " + win + " && " + place), new string[] { gb }, new string[] { win, place }, "28"));
                this.DropDownItems.Add(new RacingCardQuickFilterMenuItem(tv, ("GB -- " + win), new string[] { gb }, new string[] { win }, "35"));
                this.DropDownItems.Add(new RacingCardQuickFilterMenuItem(tv, ("GB -- " + place), new string[] { gb }, new string[] { place }, "33"));
                this.DropDownItems.Add(new ToolStripSeparator());

                if (tv is HorseRacingTreeView)
                {
                    this.DropDownItems.Add(new RacingCardQuickFilterMenuItem(tv, ("IRL -- " + win + " && " + place), new string[] { ie }, new string[] { win, place }, "23"));
                    this.DropDownItems.Add(new RacingCardQuickFilterMenuItem(tv, ("IRL -- " + win), new string[] { ie }, new string[] { win }, "35"));
                    this.DropDownItems.Add(new RacingCardQuickFilterMenuItem(tv, ("IRL -- " + place), new string[] { ie }, new string[] { place }, "33"));
                    this.DropDownItems.Add(new ToolStripSeparator());
                }

                if (tv is HorseRacingTreeView)
                {
                    this.DropDownItems.Add(new RacingCardQuickFilterMenuItem(tv, TranslationManager.Translate("Country", "Europe") + " -- " + win + " && " + place, new string[] { gb, ie, de, fr, it, se, es, tr }, new string[] { win, place }, "19"));
                    this.DropDownItems.Add(new RacingCardQuickFilterMenuItem(tv, TranslationManager.Translate("Country", "Europe") + " -- " + win, new string[] { gb, ie, de, fr, it, se, es, tr }, new string[] { win }, "35"));
                    this.DropDownItems.Add(new RacingCardQuickFilterMenuItem(tv, TranslationManager.Translate("Country", "Europe") + " -- " + place, new string[] { gb, ie, de, fr, it, se, es, tr }, new string[] { place }, "33"));
                    this.DropDownItems.Add(new ToolStripSeparator());
                }

                if (tv is HorseRacingTreeView)
                {
                    this.DropDownItems.Add(new RacingCardQuickFilterMenuItem(tv, ("US -- " + win + " && " + place), new string[] { us }, new string[] { win, place }, "29"));
                    this.DropDownItems.Add(new RacingCardQuickFilterMenuItem(tv, ("US -- " + win), new string[] { us }, new string[] { win }, "35"));
                    this.DropDownItems.Add(new RacingCardQuickFilterMenuItem(tv, ("US -- " + place), new string[] { us }, new string[] { place }, "33"));
                    this.DropDownItems.Add(new ToolStripSeparator());
                }
                this.DropDownItems.Add(new RacingCardQuickFilterMenuItem(tv, ("AUS -- " + win + " && " + place), new string[] { au }, new string[] { win, place }, "17"));
                this.DropDownItems.Add(new RacingCardQuickFilterMenuItem(tv, ("AUS -- " + win), new string[] { au }, new string[] { win }, "35"));
                this.DropDownItems.Add(new RacingCardQuickFilterMenuItem(tv, ("AUS -- " + place), new string[] { au }, new string[] { place }, "33"));
            }
        }

        /// <summary>
        /// Display options for the racing views. The filter lists and hide-after minutes are copied
        /// by SetObject.
        /// </summary>
        public class TodaysTreeOptions : EventsTreeOptions
        {
            protected override EventsTreeOptions NewObjectOptions()
            {
                return new TodaysTreeOptions();
            }
            /// <summary>
            /// Filters lists the hidden items by untranslated name, so an empty list shows
            /// everything.
            /// </summary>
            public abstract class RacingCardFilterList
            {
                public abstract void SetItemExclusive(string filter);
                public void ShowAll()
                {
                    Filters.Clear();
                }
                public readonly List<string> Filters = new List<string>();
                protected void AddFilter(string filter)
                {
                    if (!Filters.Contains(filter))
                        Filters.Add(filter);
                }
                protected void RemoveFilter(string filter)
                {
                    if (Filters.Contains(filter))
                        Filters.Remove(filter);
                }
                private string Category()
                {
                    // Chooses the translation category for reverse lookup from the list's concrete
                    // type.
                    return this is RacingCardRaceTypeFilter ? "Market Type" : "Country";
                }
                public bool ShowItem(string filter)
                {
                    // Filters hold untranslated names, so the menu text is reverse-translated
                    // before lookup, using the category that matches this list.
                    return !Filters.Contains(TranslationManager.ReverseTranslate(Category(), filter));
                }


                /// <summary>
                /// A shown item becomes hidden and a hidden one shown, always stored by its
                /// untranslated name.
                /// </summary>
                public void ToggleFilter(string filter)
                {
                    if (ShowItem(filter))
                        AddFilter(TranslationManager.ReverseTranslate(Category(), filter));
                    else
                        RemoveFilter(TranslationManager.ReverseTranslate(Category(), filter));
                }
            }

            public class RacingCardCountryFilter : RacingCardFilterList
            {
                /// <summary>
                /// Clears the list, then hides every country whose translated description differs
                /// from the given menu text, leaving only the chosen one shown.
                /// </summary>
                public override void SetItemExclusive(string country)
                {
                    ShowAll();
                    foreach (CountryData ctry in RacingCardNode.CountryNames.Values)
                    {
                        if (TranslationManager.Translate("Country", ctry.Description) != country)
                            AddFilter((ctry.Description));
                    }
                }
            }
            public class RacingCardRaceTypeFilter : RacingCardFilterList
            {
                /// <summary>
                /// Same as the country version, keyed on race type text in the "Market Type"
                /// category.
                /// </summary>
                public override void SetItemExclusive(string racetype)
                {
                    ShowAll();
                    foreach (RaceAbbrieviationsData type in RacingCardNode.RaceTypes.Values)
                    {
                        if (TranslationManager.Translate("Market Type", type.Text) != racetype)
                            AddFilter(type.Text);
                    }
                }
            }
            public bool ExpandedMeetings;
            public RacingCardCountryFilter CountryFilters = new RacingCardCountryFilter();
            public RacingCardRaceTypeFilter MarketFilters = new RacingCardRaceTypeFilter();
            /// <summary>
            /// Default of 10 minutes after race start.
            /// </summary>
            public int HideRacesAfter = 10;
            public RacingFilterEnum RacingType;


            /// <summary>
            /// Copies list contents into the existing filter objects instead of swapping
            /// references, so holders of these list objects, such as the filter menu items, see the
            /// new contents.
            /// </summary>
            protected override void SetObject(object obj)
            {
                TodaysTreeOptions o = obj as TodaysTreeOptions;
                base.SetObject(obj);
                CountryFilters.Filters.Clear();
                CountryFilters.Filters.AddRange(o.CountryFilters.Filters);
                MarketFilters.Filters.Clear();
                MarketFilters.Filters.AddRange(o.MarketFilters.Filters);
                HideRacesAfter = o.HideRacesAfter;
                ExpandedMeetings = o.ExpandedMeetings;
            }


        }
    }


    /// <summary>
    /// Horse racing card view. The static Instance points to the last one constructed.
    /// </summary>
    public class HorseRacingTreeView : RacingTreeView
    {
        static HorseRacingTreeView instance;
        public static HorseRacingTreeView Instance { get { return instance; } }

        public HorseRacingTreeView(NavigatorControl.NavigatorMenu menu)
            : base(menu)
        {
            iconID = (int)IconManager.Icon.horse;
            instance = this;
            // Horses start on the Today filter; the greyhound view keeps the enum default, All.
            this.RacingType = RacingFilterEnum.Today;
            this.Name = "HorseRacingTreeView";
        }
        protected override EventsTreeOptions NewOptions { get { return new TodaysHorsesTreeOptions(); } }

        /// <summary>
        /// Hides the base property with the horse options type, which NewOptions creates.
        /// </summary>
        public new TodaysHorsesTreeOptions DisplayOptions { get { return base.DisplayOptions as TodaysHorsesTreeOptions; } }

        public override string ToString()
        {
            return "Horses";
        }

        /// <summary>
        /// Subscribes to the horse card data before asking it to load, so the DataLoaded event
        /// reaches PopulateLoadedData.
        /// </summary>
        public override void LoadData()
        {
            if (HorseRacingCardNode != null)
            {
                HorseRacingCardNode.DataLoaded.EventHandlers += PopulateLoadedData;
                HorseRacingCardNode.Populate();
            }
        }



        public class TodaysHorsesTreeOptions : TodaysTreeOptions
        {
            protected override EventsTreeOptions NewObjectOptions()
            {
                return new TodaysHorsesTreeOptions();
            }
            protected override void SetObject(object obj)
            {
                base.SetObject(obj);

            }

        }

    }

    /// <summary>
    /// Greyhound racing card view. The static Instance points to the last one constructed.
    /// </summary>
    public class GreyhoundRacingTreeView : RacingTreeView
    {
        static GreyhoundRacingTreeView instance;
        public static GreyhoundRacingTreeView Instance { get { return instance; } }


        public GreyhoundRacingTreeView(NavigatorControl.NavigatorMenu menu)
            : base(menu)
        {
            instance = this;
            iconID = (int)IconManager.Icon.greyhound;
            this.Name = "GreyhoundRacingTreeView";
        }
        protected override EventsTreeOptions NewOptions { get { return new TodaysDogsTreeOptions(); } }

        public new TodaysDogsTreeOptions DisplayOptions { get { return base.DisplayOptions as TodaysDogsTreeOptions; } }

        public override string ToString()
        {
            return "Dogs";
        }

        /// <summary>
        /// Same loading sequence as the horse view, using the greyhound card data source.
        /// </summary>
        public override void LoadData()
        {


            if (GreyhoundRacingCardNode != null)
            {
                GreyhoundRacingCardNode.DataLoaded.EventHandlers += PopulateLoadedData;
                GreyhoundRacingCardNode.Populate();
            }
        }



        public class TodaysDogsTreeOptions : TodaysTreeOptions
        {
            protected override EventsTreeOptions NewObjectOptions()
            {
                return new TodaysDogsTreeOptions();
            }
            protected override void SetObject(object obj)
            {
                base.SetObject(obj);

            }

        }

    }


}
