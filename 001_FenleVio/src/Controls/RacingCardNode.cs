/*
 * Builds the racing card part of the events tree. Events for the card arrive through OnGotEvents,
 * are cached in RawData, converted to market nodes and added by the AddNodes override, which then
 * raises DataLoaded. The static AddNodes can instead group market nodes into meetings. GetEndIndex
 * finds runs of nodes sharing a text prefix, and GetVenueIndex maps a run to a venue row.
 * AddRaceNode builds one meeting per run, filtering, renaming and ordering its markets through
 * DisplayMarket and SetMarketNodeParameters. Lookup tables come from the bulk options file and are
 * shared statically.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using DB_To_XML_Converter;

using BetfairAPI.Betfair.Sports.Global;

using FenleVio.Options;
using FenleVio.CoreDataTypes;
using BetfairAPIImplementations;
using static FenleVio.Controls.RacingTreeView;

namespace FenleVio.Controls
{
    public delegate void MarketSortPriorityHandler(int display_order);


    public class RacingCardNode: EventTypeNode
    {
        public static readonly RaceAbbrieviationsTable Abbrieviations = ApplicationOptionsManager.BulkFile.RaceAbbrieviationsTable;
        public static readonly VenueManagerTable Venues = ApplicationOptionsManager.BulkFile.VenueManagerTable;
        public static readonly CountryTable Countries = ApplicationOptionsManager.BulkFile.CountryTable;
        /// <summary>
        /// Keyed by abbreviation Text, while CountryNames is keyed by country description; the
        /// static constructor keeps the first row for each key.
        /// </summary>
        public static readonly SortedList RaceTypes = new SortedList();
        public static readonly SortedList CountryNames = new SortedList();

        /// <summary>
        /// Raised with the cached response after the nodes are added.
        /// </summary>
        public readonly VoidEventWithParam<GetEventsResp> DataLoaded = new VoidEventWithParam<GetEventsResp>();

        static RacingCardNode()
        {
            foreach (XMLROW row in Abbrieviations.Rows)
            {
                RaceAbbrieviationsData rAbbr = row as RaceAbbrieviationsData;
                if (!RaceTypes.Contains(rAbbr.Text))
                    RaceTypes.Add(rAbbr.Text, rAbbr);
            }
            foreach (XMLROW row in Countries.Rows)
            {
                CountryData cdata = row as CountryData;
                if (!CountryNames.Contains(cdata.Description))
                    CountryNames.Add(cdata.Description, cdata);
            }
        }

        public RacingCardNode(EventType eventType)
            :base(eventType)
        {
            // Event type id 13 stores this node in EventsTreeview.HorseRacingCardNode and id 15
            // stores it in GreyhoundRacingCardNode; a later node with the same id replaces the
            // earlier one.
            if(((EventType)Tag).id == 13)
            {
                EventsTreeview.HorseRacingCardNode = this;
            }
            if(((EventType)Tag).id == 15)
            {
                EventsTreeview.GreyhoundRacingCardNode =  this;
            }
        }


        /// <summary>
        /// Turns one run of market nodes, newNodes[startIndex..endIndex] inclusive, into a meeting
        /// node, a single renamed market node, or nothing. Runs without a known venue are added
        /// unchanged.
        /// </summary>
        private static void AddRaceNode(TreeNode[] newNodes, int startIndex, int endIndex, TreeNodeCollection Nodes, RacingTreeView.TodaysTreeOptions options)
        {
            // Holds a row index into Venues, or -1 while no venue prefix has matched.
            int bestTagLength = -1;
            // Starts longer than any expected text, so the first node replaces it; the loop keeps
            // the shortest text seen up to the first venue match.
            string bestTag = "XXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX";
            for (int i = startIndex; i <= endIndex; i++)
            {
                if (newNodes[i].Text.Length < bestTag.Length)
                    bestTag = newNodes[i].Text;
                // Venue prefixes are matched from character 6, skipping the first six characters
                // of the text.
                bestTagLength = GetVenueIndex(((MarketSummaryNode)newNodes[i]).Text, 6);
                if (bestTagLength != -1)
                    break;
            }
            // Drops the first six characters; the text must be at least six characters long here.
            bestTag = bestTag.Substring(6, bestTag.Length - 6);
            VenueManagerData venue_man = null;
            // With no known venue, a row is added to the shared Venues table for each country
            // whose code appears in parentheses. The search is then repeated on the shortened text
            // from character 0, so the table grows across calls.
            if (bestTagLength == -1)
            {
                foreach (CountryData cdata in CountryNames.Values)
                    if (bestTag.Contains("(" + cdata.CountryCode + ")"))
                        Venues.Rows.Add(new VenueManagerData(bestTag, bestTag.Replace("(" + cdata.CountryCode + ")", "") + " <<<<<<<<<", cdata.CountryCode, cdata.Icon));
                bestTagLength = GetVenueIndex(bestTag, 0);
            }

            if (bestTagLength != -1)
            {
                venue_man = Venues.Rows[bestTagLength] as VenueManagerData;
                // If the venue's country is hidden by the country filter, the whole run is dropped
                // without adding any node.
                foreach (CountryData cdata in CountryNames.Values)
                    if (cdata.CountryCode == venue_man.CountryCode && !options.CountryFilters.ShowItem(cdata.Description))
                        return;

                // The meeting label is the first five characters of the first market's text plus
                // the venue name, and its start time is that market's start time.
                RaceMeetingNode venueEvent = new RaceMeetingNode(((MarketSummaryNode)newNodes[startIndex]).Text.Substring(0, 5) + " " + venue_man.Venue,
                    ((MarketSummary)((MarketSummaryNode)newNodes[startIndex]).Tag).startTime);
                venueEvent.iconID = venue_man.Icon;
                {
                    SortedList<int, MarketSummaryNode> Sorted = new SortedList<int,MarketSummaryNode>();

                    // First we combine all of the information
                    for (int i = startIndex; i <= endIndex; i++)
                    {
                        MarketSummaryNode node = newNodes[i] as MarketSummaryNode;
                        // Numbers are tested from 20 down so that R1 does not claim texts
                        // containing R10 to R19. The last node in the run that matches sets the
                        // final RaceNumber.
                        if (node.Text.Contains("R20") || node.Text.Contains("Race 20")) venueEvent.RaceNumber = 20;
                        else if (node.Text.Contains("R19") || node.Text.Contains("Race 19")) venueEvent.RaceNumber = 19;
                        else if (node.Text.Contains("R18") || node.Text.Contains("Race 18")) venueEvent.RaceNumber = 18;
                        else if (node.Text.Contains("R17") || node.Text.Contains("Race 17")) venueEvent.RaceNumber = 17;
                        else if (node.Text.Contains("R16") || node.Text.Contains("Race 16")) venueEvent.RaceNumber = 16;
                        else if (node.Text.Contains("R15") || node.Text.Contains("Race 15")) venueEvent.RaceNumber = 15;
                        else if (node.Text.Contains("R14") || node.Text.Contains("Race 14")) venueEvent.RaceNumber = 14;
                        else if (node.Text.Contains("R13") || node.Text.Contains("Race 13")) venueEvent.RaceNumber = 13;
                        else if (node.Text.Contains("R12") || node.Text.Contains("Race 12")) venueEvent.RaceNumber = 12;
                        else if (node.Text.Contains("R11") || node.Text.Contains("Race 11")) venueEvent.RaceNumber = 11;
                        else if (node.Text.Contains("R10") || node.Text.Contains("Race 10")) venueEvent.RaceNumber = 10;
                        else if (node.Text.Contains("R9") || node.Text.Contains("Race 9")) venueEvent.RaceNumber = 9;
                        else if (node.Text.Contains("R8") || node.Text.Contains("Race 8")) venueEvent.RaceNumber = 8;
                        else if (node.Text.Contains("R7") || node.Text.Contains("Race 7")) venueEvent.RaceNumber = 7;
                        else if (node.Text.Contains("R6") || node.Text.Contains("Race 6")) venueEvent.RaceNumber = 6;
                        else if (node.Text.Contains("R5") || node.Text.Contains("Race 5")) venueEvent.RaceNumber = 5;
                        else if (node.Text.Contains("R4") || node.Text.Contains("Race 4")) venueEvent.RaceNumber = 4;
                        else if (node.Text.Contains("R3") || node.Text.Contains("Race 3")) venueEvent.RaceNumber = 3;
                        else if (node.Text.Contains("R2") || node.Text.Contains("Race 2")) venueEvent.RaceNumber = 2;
                        else if (node.Text.Contains("R1") || node.Text.Contains("Race 1")) venueEvent.RaceNumber = 1;

                        // Filtering and race-number detection use the original text, so they must
                        // run before SetMarketNodeParameters replaces it.
                        if (DisplayMarket(node,options))
                        {
                            SetMarketNodeParameters(node);
                            // Clashing display orders are bumped to the next free key: two markets
                            // with order 3 become 3 and 4, and a third becomes 5 unless 5 is also
                            // taken. The SortedList then yields the nodes by ascending order.
                            while (Sorted.ContainsKey(node.display_order))
                                node.display_order++;
                            Sorted.Add(node.display_order, node);
                        }
                    }

                    // Then we display all of the information
                    foreach (MarketSummaryNode node in Sorted.Values)
                        venueEvent.Nodes.Add(node);

                    venueEvent.RefreshIcons();
                    // A meeting with one displayed market collapses into that market, which takes
                    // the meeting's label, race number and venue icon; a meeting with none is not
                    // added.
                    if (venueEvent.Nodes.Count > 1)
                        Nodes.Add(venueEvent);
                    else if (venueEvent.Nodes.Count == 1)
                    {
                        MarketSummaryNode mktNode = venueEvent.Nodes[0] as MarketSummaryNode;
                        venueEvent.Nodes.Clear();
                        mktNode.Text = venueEvent.Text;
                        mktNode.RaceNumber = venueEvent.RaceNumber;
                        mktNode.iconID = venue_man.Icon;
                        mktNode.RefreshIcons();
                        Nodes.Add(mktNode);
                    }
                }
            }
            else
            {
                for (int i = startIndex; i <= endIndex; i++)
                    Nodes.Add(newNodes[i]);
            }
        }

        /// <summary>
        /// With CustomRacecard set, NewNodes is split into runs of consecutive nodes sharing a
        /// prefix, and each run goes through AddRaceNode. Otherwise the nodes are added as they are
        /// and options is not used.
        /// </summary>
        public static void AddNodes(TreeNode[] NewNodes, TreeNodeCollection Nodes, bool CustomRacecard, RacingTreeView.TodaysTreeOptions options)
        {
            if (CustomRacecard)
            {
                int start = 0;
                int end = 0;
                do
                {
                    end = GetEndIndex(NewNodes, start);
                    // For an empty array GetEndIndex returns 0, nothing is added, and the loop
                    // ends because 0 is not below -1.
                    if (NewNodes.Length != 0)
                        AddRaceNode(NewNodes, start, end, Nodes, options);
                    // Each run starts right after the last index of the previous one, and the loop
                    // stops once a run reaches the last node.
                    start = end + 1;
                } while (end < NewNodes.Length - 1);
            }
            else
                Nodes.AddRange(NewNodes);
        }

        public delegate void AddNodesDelegate(TreeNode[] NewNodes);

        /// <summary>
        /// Replaces this node's children with NewNodes on the UI thread, then notifies the tree and
        /// the DataLoaded subscribers.
        /// </summary>
        protected override void AddNodes(TreeNode[] NewNodes)
        {
            // When called from another thread, the call is re-posted through Invoke and runs again
            // on the tree's thread.
            if (TreeView != null && TreeView.InvokeRequired)
            {
                TreeView.Invoke(new AddNodesDelegate(AddNodes), new object[] { NewNodes });
                return;
            }

            // Skips null input, and also skips when this node is outside a tree while its first
            // child still reports one.
            if (NewNodes == null || (TreeView == null && Nodes.Count > 0 && Nodes[0].TreeView != null))
                return;
            // BeginUpdate and EndUpdate bracket the rebuild so the tree redraws once.
            if (TreeView != null)
                TreeView.BeginUpdate();
            Nodes.Clear();

            // This path never groups markets into meetings, so options may be null.
            AddNodes(NewNodes, Nodes, false, null);
            
            RacingTreeView.HideOldMeetings(Nodes, false, 10);

            if (TreeView != null)
            {
                // TreeView must be an EventsTreeview here, since NodesAdded is read through an as
                // cast.
                TreeView.EndUpdate();
                (TreeView as EventsTreeview).NodesAdded.TriggerEvent();
            }

            // Subscribers get the cached response, which OnGotEvents stores before calling
            // AddNodes.
            DataLoaded.TriggerEvent(RawData as GetEventsResp);
        }

        /// <summary>
        /// Rebuilds the children from the cached response, and does nothing until a response has
        /// arrived.
        /// </summary>
        public void ReDisplay()
        {
            if (RawData == null)
                return;
            AddNodes(GetEvents.ConvertToTreeNodes(RawData as GetEventsResp, this));
            DataLoaded.TriggerEvent(RawData as GetEventsResp);
        }

        public override void SetImages()
        {
            // Parent defaults are applied before IconManager sets this node's icons, and the image
            // keys follow the resulting iconID.
            Assign_Parent_Default_Images(Parent);
            IconManager.SetNodeIcons(this);
            ImageKey = iconID.ToString();
            SelectedImageKey = iconID.ToString();
        }

        /// <summary>
        /// Handles only tasks whose TreeNode is this node; RawData is set first because AddNodes
        /// passes it to DataLoaded.
        /// </summary>
        public override void OnGotEvents(GetEvents Task)
        {
            if(Task.TreeNode == this)
            {
                RawData = Task.Response;
                AddNodes(GetEvents.ConvertToTreeNodes(Task.Response, this));
                Loaded.TriggerEvent(this);
            }
        }

        /// <summary>
        /// Returns the index of the last node in the run starting at startIndex. Neighbours stay in
        /// the run while their lower-cased texts agree up to the first space found from character
        /// 6. Example: 12:00 Ascot Win and 12:00 Ascot Place both cut at index 11 to 12:00 ascot,
        /// so they join; 12:30 Ascot Win does not.
        /// </summary>
        private static int GetEndIndex(TreeNode[] Nodes, int startIndex)
        {
            try
            {
                for (; startIndex + 1 < Nodes.Length; startIndex++)
                {
                    string pre = ((MarketSummaryNode)Nodes[startIndex]).Text;
                    string aft = ((MarketSummaryNode)Nodes[startIndex + 1]).Text;
                    int lenPre = 9, lenAft = 9;
                    // Any exception from the space search, such as a text shorter than six
                    // characters, falls back to 9 characters.
                    try
                    {
                        lenPre = pre.IndexOf(' ', 6);
                        lenAft = aft.IndexOf(' ', 6);
                        // If either text lacks such a space, both are cut at pre's length when pre
                        // is not longer. They are cut at aft's length when aft is shorter than
                        // pre's cut point, and at 9 characters otherwise.
                        if (lenPre <= 0 || lenAft <= 0)
                        {
                            if (pre.Length <= aft.Length)
                            {
                                lenPre = pre.Length;
                                lenAft = pre.Length;
                            }
                            else if (aft.Length < lenPre)
                            {
                                lenPre = aft.Length;
                                lenAft = aft.Length;
                            }
                            else
                            {
                                lenPre = 9;
                                lenAft = 9;
                            }
                        }
                    }
                    catch (Exception) { lenPre = 9; lenAft = 9; }
                    // A Substring or cast failure lands in the outer catch, which ends the run at
                    // the current index.
                    pre = pre.Substring(0, lenPre).ToLower();
                    aft = aft.Substring(0, lenAft).ToLower();
                    if (pre != aft)
                        break;
                }
            }
            catch (Exception) { }
            return startIndex;
        }

        /// <summary>
        /// Returns the index of the Venues row whose MarketPrefix matches node_text from
        /// start_char, ignoring case, or -1 when none matches. The longest prefix wins and the
        /// earliest row wins ties. Example: prefixes Asc and Ascot against 12:00 Ascot Win from 6
        /// pick Ascot. An empty prefix never exceeds val, so it is never chosen.
        /// </summary>
        public static int GetVenueIndex(string node_text, int start_char)
        {
            int val = 0;
            int defVal = -1;
            for (int i = 0; i < Venues.Rows.Count; i++)
            {
                VenueManagerData data = Venues.Rows[i] as VenueManagerData;
                // The length check runs first, so Substring is never called past the end of the
                // text.
                if (data.MarketPrefix.Length <= node_text.Length - start_char && node_text.Substring(start_char, data.MarketPrefix.Length).ToLower() == data.MarketPrefix.ToLower())
                    if (data.MarketPrefix.Length > val)
                    {
                        val = data.MarketPrefix.Length;
                        defVal = i;
                    }
            }
            return defVal;
        }

        /// <summary>
        /// The first row whose non-empty abbreviation occurs in the text decides, by asking the
        /// market filter about that row's Text. Rows with an empty abbreviation are skipped, and
        /// unmatched markets are treated as Winner.
        /// </summary>
        private static bool DisplayMarket(MarketSummaryNode node, RacingTreeView.TodaysTreeOptions options)
        {
            foreach (XMLROW row in Abbrieviations.Rows)
            {
                RaceAbbrieviationsData rAbbr = row as RaceAbbrieviationsData;
                if (rAbbr.Abbrieviation == "")
                {
                    string defTxt = rAbbr.Text;
                }
                else if (node.Text.Contains(rAbbr.Abbrieviation))
                    return options.MarketFilters.ShowItem(rAbbr.Text);
            }
            return options.MarketFilters.ShowItem("Winner");
        }
        /// <summary>
        /// Sets the icon, translated text and display order from the first abbreviation row whose
        /// abbreviation or Text occurs in the node text, returning at once. A row with an empty
        /// abbreviation only records defaults and lets the search continue.
        /// </summary>
        private static void SetMarketNodeParameters(MarketSummaryNode node)
        {
            string txt = "";
            foreach (XMLROW row in Abbrieviations.Rows)
            {
                RaceAbbrieviationsData rAbbr = row as RaceAbbrieviationsData;
                if (rAbbr.Abbrieviation == "")
                {
                    txt = TranslationManager.Translate("Market Type", rAbbr.Text);
                    node.iconID = rAbbr.Icon;
                    // Default order 1; matched rows use their RaceType instead.
                    node.display_order =1;
                }
                else if (node.Text.Contains(rAbbr.Abbrieviation))
                {
                    node.iconID = rAbbr.Icon;
                    node.Text = TranslationManager.Translate("Market Type", rAbbr.Text);
                    node.display_order = rAbbr.RaceType;
                    return;
                }
                else if (node.Text.Contains(rAbbr.Text))
                {
                    node.iconID = rAbbr.Icon;
                    node.Text = TranslationManager.Translate("Market Type", rAbbr.Text);
                    node.display_order = rAbbr.RaceType;
                    return;
                }
            }

            // Reached only when no row matched. On the Betfair exchange, an unmatched market still
            // carrying the Matched icon keeps its own name if its type is ANTEPOST_WIN or SPECIAL,
            // and switches to the Both icon when it has more than one winner. A Tag that is not a
            // MarketSummary is caught and ignored.
            if (BetfairAPI.TaskBase.BetfairAPITask.BetdaqFlag.Value == BetfairAPI.TaskBase.BetfairAPITask.ProductExchange.Betfair)
            {
                try
                {
                    string MarketType = ((MarketSummary)node.Tag).marketTypeNg;
                    if (node.iconID == (int)CoreDataTypes.IconManager.IconTypes.Matched)
                    {
                        if (MarketType == "ANTEPOST_WIN" || MarketType == "SPECIAL")
                        {
                            txt = ((MarketSummary)node.Tag).marketName;
                            if (((MarketSummary)node.Tag).numberOfWinners > 1)
                                node.iconID = (int)CoreDataTypes.IconManager.IconTypes.Both;
                        }
                    }
                }
                catch (Exception) { }
            }
            // Text becomes the default name, or empty when no empty-abbreviation row exists and
            // the Betfair case did not apply.
            node.Text = txt;
        }
    }
}
