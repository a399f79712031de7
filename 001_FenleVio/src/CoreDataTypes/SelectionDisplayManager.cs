/*
 * Keeps the display state of one market's runners: which selections are shown, and in what order,
 * for a main view and a separate ladder view. Each selection is wrapped in a SelectionFilter that
 * carries a Visible flag, and two lists hold the same filter objects. Both lists are sorted so
 * visible filters come first and the rest follow the configured sort type and direction. Show and
 * hide calls flip Visible flags, re-sort, and raise the static DisplayChanged event with this
 * manager as its argument, while Swap reorders one list by hand depending on the global ordering
 * option. The manager re-sorts when the market first gets prices or silks if the sort type uses
 * that data, and detaches those handlers when its market closes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using FenleVio.Options;
using BetfairAPI.Betfair;
using FenleVio.Controls;


namespace FenleVio.CoreDataTypes
{
    public class SelectionDisplayManager
    {
        //Data
        private bool SingleSelectionOnly;
        public readonly Market Market;
        public Selection Selected;
        public readonly SelectionSortOptions SelectionSortOptions;

        /// <summary>
        /// Static events shared by every manager instance; the argument tells subscribers which
        /// manager changed.
        /// </summary>
        public static VoidEventWithParam<SelectionDisplayManager> DisplayChanged = new VoidEventWithParam<SelectionDisplayManager>();
        /// <summary>
        /// Raised only by Swap, and only when it reorders the ladder list.
        /// </summary>
        public static VoidEventWithParam<SelectionDisplayManager> LadderDisplayChanged = new VoidEventWithParam<SelectionDisplayManager>();

        /// <summary>
        /// True only while Swap runs, so handlers of the events Swap raises can tell that the
        /// change came from a manual swap.
        /// </summary>
        private bool isSwapping = false;
        public bool IsSwapping
        {
            get { return isSwapping; }
        }

        /// <summary>
        /// Both lists hold the same SelectionFilter objects, because the constructor fills the
        /// ladder list from this one. Visible flags are therefore shared, but the order of the two
        /// lists can differ after Swap.
        /// </summary>
        private readonly List<SelectionFilter> SelectionsFilter = new List<SelectionFilter>();
        private readonly List<SelectionFilter> SelectionsLadderFilter = new List<SelectionFilter>();

        /// <summary>
        /// Builds a new list on each call, in the main list's current order and including hidden
        /// selections; after Sort the visible ones come first.
        /// </summary>
        public List<Selection> Selections
        {
            get
            {
                List<Selection> data = new List<Selection>();
                foreach (SelectionFilter selfil in SelectionsFilter)
                {
                    data.Add(selfil.Selection);
                }
                return data;
            }
        }

        /// <summary>
        /// Same as Selections but in ladder order, which differs from the main order only after a
        /// Swap of the ladder list.
        /// </summary>
        public List<Selection> LadderSelections
        {
            get
            {
                List<Selection> data = new List<Selection>();
                foreach (SelectionFilter selfil in SelectionsLadderFilter)
                {
                    data.Add(selfil.Selection);
                }
                return data;
            }
        }

        public SelectionDisplayManager(Market market, bool single_selection_only)
        {
            //Initialise Data
            Market = market;
            // Sort settings start from the application-wide selection sort options and are tied to
            // this market.
            SelectionSortOptions = new SelectionSortOptions(ApplicationOptionsManager.SelectionSortOptions, market);

            //Load data
            Market.FirstPricesRetrieved.EventHandlers += OnMarketFirstPriceUpdate;
            Market.SilksRetrieved.EventHandlers += OnMarketSilksRetrieved;
            Market.MarketClosed.EventHandlers += OnMarketClosed;

            SingleSelectionOnly = single_selection_only;

            // Example: with single_selection_only true and three selections, only the first in
            // market order (i == 0) starts visible; with false, all three start visible.
            int i = 0;
            foreach (Selection selection in market.Selections)
            {
                SelectionFilter selFilt = new SelectionFilter(selection, this);
                if (!single_selection_only || (single_selection_only && i == 0))
                {
                    selFilt.Visible = true;
                }
                SelectionsFilter.Add(selFilt);
                i++;
            }
            // AddRange copies references, so the ladder list shares the filters; Sort runs next so
            // both lists are ordered before first use.
            SelectionsLadderFilter.AddRange(SelectionsFilter);
            Sort();

            //Set up event delegates

            SelectionSortOptions.Sort.EventHandlers += new VoidEvent.VoidDelegate(Sort);
        }

        private void OnMarketClosed(Market mkt)
        {
            // Only this manager's own market unsubscribes; the subscription to the sort options'
            // Sort event stays in place.
            if (Market == mkt)
            {
                Market.MarketClosed.EventHandlers -= OnMarketClosed;
                Market.FirstPricesRetrieved.EventHandlers -= OnMarketFirstPriceUpdate;
                Market.SilksRetrieved.EventHandlers -= OnMarketSilksRetrieved;
            }
        }

        /// <summary>
        /// Neither sorts nor raises events; callers do both.
        /// </summary>
        private void HideAll()
        {
            foreach (SelectionFilter selfil in SelectionsFilter)
            {
                selfil.Visible = false;
            }
        }

        /// <summary>
        /// In single mode, or when this_selection_only is set, hides every selection and then shows
        /// the given one, reporting a change even if it was already the only one visible. Otherwise
        /// it shows the selection only if it was hidden. A selection not in the list changes
        /// nothing. On a change it re-sorts, which raises DisplayChanged, and then raises
        /// DisplayChanged again.
        /// </summary>
        public void SetVisible(Selection selection, bool this_selection_only)
        {
            bool changed = false;

            foreach (SelectionFilter selfil in SelectionsFilter)
            {
                if (selfil.Selection == selection)
                {
                    if (SingleSelectionOnly || this_selection_only)
                    {
                        HideAll();
                        // The chained assignment sets Visible to true and changed to true.
                        changed = selfil.Visible = true;
                    }
                    else if (!selfil.Visible)
                    {
                        changed = selfil.Visible = true;
                    }
                }
            }

            if (changed)
            {
                Sort();
                DisplayChanged.TriggerEvent(this);
            }
        }
        /// <summary>
        /// Ignored in single mode, so the one visible selection cannot be hidden this way. On a
        /// change only Sort runs, and it raises DisplayChanged itself.
        /// </summary>
        public void SetInvisible(Selection selection)
        {
            bool changed = false;
            if (!SingleSelectionOnly)
            {
                foreach (SelectionFilter selfil in SelectionsFilter)
                {
                    if (selfil.Selection == selection)
                    {
                        if (selfil.Visible == true)
                        {
                            // Assigning false yields false, so the negation sets changed to true.
                            changed = !(selfil.Visible = false);
                        }
                    }
                }
            }

            if (changed)//has changed
            {
                Sort();
            }
        }
        /// <summary>
        /// In single mode the flags are left as they are, but the method still re-sorts and raises
        /// DisplayChanged.
        /// </summary>
        public void ShowAll(bool show)
        {
            if (!SingleSelectionOnly)
            {
                foreach (SelectionFilter selfil in SelectionsFilter)
                {
                    selfil.Visible = show;
                }
            }
            Sort();
            DisplayChanged.TriggerEvent(this);
        }

        /// <summary>
        /// Hides all and sorts, so the order follows the sort options alone. It then marks the
        /// first n entries visible, and the second sort keeps them at the top. Example: with five
        /// selections, n = 3 shows the top three; an n above the count shows all; an n of zero or
        /// less leaves all hidden.
        /// </summary>
        public void ShowTop(int n)
        {
            if (SingleSelectionOnly) return;

            HideAll();
            Sort();
            for (int i = 0; i < n; i++)
            {
                if (SelectionsFilter.Count > i)
                {
                    SelectionsFilter[i].Visible = true;
                }
            }
            Sort();
            DisplayChanged.TriggerEvent(this);
        }

        public int DisplayCount()
        {
            int n = 0;
            foreach (SelectionFilter selfil in SelectionsFilter)
            {
                if (selfil.Visible) n++;
            }
            return n;
        }

        /// <summary>
        /// Relies on visible filters coming first after Sort, so entries below DisplayCount are
        /// exactly the visible selections, in display order. Returns null for an index at or beyond
        /// the visible count.
        /// </summary>
        public Selection GetVisibleSelection(int index)
        {
            if (index >= DisplayCount())
            {
                return null;
            }
            return SelectionsFilter[index].Selection;
        }
        /// <summary>
        /// Both lists use the same comparer, so any manual order from Swap is lost on the next
        /// sort. List.Sort is not stable, so selections that compare equal may change places.
        /// </summary>
        public void Sort()
        {
            SelectionsFilter.Sort(SelectionFilter.SelectionDisplayOrderCompare);
            SelectionsLadderFilter.Sort(SelectionFilter.SelectionDisplayOrderCompare);
            DisplayChanged.TriggerEvent(this);
        }
        /// <summary>
        /// With global ordering on, swaps in the main list and raises DisplayChanged; otherwise
        /// swaps only in the ladder list and raises LadderDisplayChanged. No event is raised when
        /// either selection is not found.
        /// </summary>
        public void Swap(Selection Selection1, Selection Selection2)
        {
            isSwapping = true;

            if (ApplicationOptionsManager.LadderOptions.GlobalOrdering.Value == true)
            {
                if (Swap(Selection1, Selection2, SelectionsFilter))
                {
                    DisplayChanged.TriggerEvent(this);
                }
            }
            else
            {
                if (Swap(Selection1, Selection2, SelectionsLadderFilter))
                {
                    LadderDisplayChanged.TriggerEvent(this);
                }
            }

            isSwapping = false;
        }

        /// <summary>
        /// Run internally
        /// </summary>
        private bool Swap(Selection Selection1, Selection Selection2, List<SelectionFilter> data)
        {
            // Scans the whole list for both positions. If Selection1 and Selection2 are the same,
            // both indices are equal, so the swap leaves the list unchanged but still reports
            // true.
            int i1 = -1;
            int i2 = -1;
            foreach (SelectionFilter foo in data)
            {
                if (foo.Selection == Selection1)
                {
                    i1 = data.IndexOf(foo);
                }
                if (foo.Selection == Selection2)
                {
                    i2 = data.IndexOf(foo);
                }
            }

            // Swaps only when both selections were found; the result tells the caller whether to
            // raise an event.
            if (i1 != -1 && i2 != -1)
            {
                //Valid condition
                SelectionFilter SelectionTemp = data[i1];
                data[i1] = data[i2];
                data[i2] = SelectionTemp;
                return true;
            }
            return false;
        }

        public int GetIndex(Selection Selection)
        {
            // Uses ladder positions only when global ordering is off and the floating chart type
            // is the multi-selection ladder. Otherwise, or if the selection is not in the ladder
            // list, it uses the main position. It returns -1 if the selection is absent, and
            // positions count hidden selections too.
            if (ApplicationOptionsManager.LadderOptions.GlobalOrdering.Value == false && ApplicationOptionsManager.FloatingChartFormOptions.FloatingChartType.Value == FloatingChartFormOptions.FloatingChartTypeEnum.Multi_Selection_Ladder)
            {
                foreach (SelectionFilter foo in SelectionsLadderFilter)
                {
                    if (foo.Selection == Selection)
                    {
                        return SelectionsLadderFilter.IndexOf(foo);
                    }
                }
            }

            foreach (SelectionFilter foo in SelectionsFilter)
            {
                if (foo.Selection == Selection)
                {
                    return SelectionsFilter.IndexOf(foo);
                }
            }
            return -1;
        }

        public Selection GetSelection(int Index)
        {
            // Out-of-range indexes, including negative ones, give null rather than throwing.
            if (Index >= 0 && Index < SelectionsFilter.Count)
            {
                return SelectionsFilter[Index].Selection;
            }
            return null;
        }

        public Selection GetLadderSelection(int Index)
        {
            if (Index >= 0 && Index < SelectionsLadderFilter.Count)
            {
                return SelectionsLadderFilter[Index].Selection;
            }
            return null;
        }

        /// <summary>
        /// Outside single mode, offers Hide all only when something is visible. Show all appears
        /// only when the visible count differs from the market's selection count, and Show top and
        /// a separator always appear there. Every mode then adds one item per selection, ordered by
        /// the menu comparer. That comparer ignores visibility, so menu order stays put while
        /// selections are shown or hidden.
        /// </summary>
        public void PopulateSelectionsMenu(ToolStripItemCollection items, MarketControl ctrl)
        {
            if (!SingleSelectionOnly)
            {
                if (DisplayCount() != 0)
                {
                    items.Add(new Selections_HideAll_MenuItem(ctrl));
                }
                if (DisplayCount().ToString() != Market.Selections.Count.ToString())
                {
                    items.Add(new Selections_ShowAll_MenuItem(ctrl));
                }
                items.Add(new Selections_ShowTop_Menu(SelectionsFilter.Count, ctrl));
                items.Add(new ToolStripSeparator());
            }

            SelectionFilter[] order_data = SelectionsFilter.ToArray();
            Array.Sort(order_data, SelectionFilter.SelectionMenuOrderCompare);

            Selections_Filter_MenuItem[] menu_data = new Selections_Filter_MenuItem[order_data.Length];
            for (int i = 0; i < order_data.Length; i++)
            {
                menu_data[i] = new Selections_Filter_MenuItem(ctrl, order_data[i]);
            }
            items.AddRange(menu_data);
        }

        /// <summary>
        /// Orders by position in the main list, using a freshly built list on each call. A
        /// selection not in the list gets -1, so it sorts before all others.
        /// </summary>
        public int SelectionCompare(Selection x, Selection y)
        {
            List<Selection> selections = Selections;
            return selections.IndexOf(x).CompareTo(selections.IndexOf(y));
        }

        //Internal
        public void OnMarketFirstPriceUpdate(Market market)
        {
            // Re-sorts on first prices only for the Betfair, Price and Volume sort types.
            if (Market == market)
            {
                if (SelectionSortOptions.SortType.Value == SelectionSortOptions.SelectionSortTypeEnum.Betfair
                    || SelectionSortOptions.SortType.Value == SelectionSortOptions.SelectionSortTypeEnum.Price
                    || SelectionSortOptions.SortType.Value == SelectionSortOptions.SelectionSortTypeEnum.Volume)
                {
                    Sort();
                }
            }
        }

        public void OnMarketSilksRetrieved(Market market)
        {
            // Re-sorts on silks retrieval only for the saddlecloth and stall sort types.
            if (Market == market)
            {
                if ((SelectionSortOptions.SortType.Value == SelectionSortOptions.SelectionSortTypeEnum.Saddlecloth_Number ||
                    SelectionSortOptions.SortType.Value == SelectionSortOptions.SelectionSortTypeEnum.Stall_Number))
                {
                    Sort();
                }
            }
        }

        /// <summary>
        /// Pairs a selection with its Visible flag and a back-reference to the owning manager,
        /// which the static comparers use to read the sort options.
        /// </summary>
        public class SelectionFilter
        {
            //Data
            public readonly Selection Selection;
            public bool Visible;
            private readonly SelectionDisplayManager SelectionDisplayManager;

            /// <summary>
            /// Descending direction swaps the arguments, which reverses whichever ascending
            /// comparer is chosen. Settings are read from x's manager, and any other sort type
            /// falls back to Betfair order.
            /// </summary>
            public static int SelectionMenuOrderCompare(SelectionFilter x, SelectionFilter y)
            {
                SelectionFilter order_x = x;
                SelectionFilter order_y = y;
                if (x.SelectionDisplayManager.SelectionSortOptions.SortDirection == SelectionSortOptions.SortDirectionEnum.Descending)
                {
                    order_x = y;
                    order_y = x;
                }

                if (x.SelectionDisplayManager.SelectionSortOptions.SortType == SelectionSortOptions.SelectionSortTypeEnum.Alphabetical)
                {
                    return Selection.SortOrderAlphabetical(order_x.Selection, order_y.Selection);
                }
                else if (x.SelectionDisplayManager.SelectionSortOptions.SortType == SelectionSortOptions.SelectionSortTypeEnum.Price)
                {
                    return Selection.SortOrderPrice(order_x.Selection, order_y.Selection);
                }
                else if (x.SelectionDisplayManager.SelectionSortOptions.SortType == SelectionSortOptions.SelectionSortTypeEnum.Volume)
                {
                    return Selection.SortOrderVolumeTraded(order_x.Selection, order_y.Selection);
                }
                else if (x.SelectionDisplayManager.SelectionSortOptions.SortType == SelectionSortOptions.SelectionSortTypeEnum.Saddlecloth_Number)
                {
                    return Selection.SortOrderSaddlecloth(order_x.Selection, order_y.Selection);
                }
                else if (x.SelectionDisplayManager.SelectionSortOptions.SortType == SelectionSortOptions.SelectionSortTypeEnum.Stall_Number)
                {
                    return Selection.SortOrderStallDraw(order_x.Selection, order_y.Selection);
                }
                //Betfair
                return Selection.SortOrderBetfair(order_x.Selection, order_y.Selection);
            }
            /// <summary>
            /// Visible filters sort before hidden ones whatever the sort options say, and the menu
            /// order applies within each group. Example: with alphabetical sorting, a visible B
            /// comes before a hidden A.
            /// </summary>
            public static int SelectionDisplayOrderCompare(SelectionFilter x, SelectionFilter y)
            {
                //Always have the visible sel around the top
                if (x.Visible && !y.Visible)
                {
                    return -1;
                }
                if (!x.Visible && y.Visible)
                {
                    return 1;
                }
                return SelectionMenuOrderCompare(x, y);
            }

            //Constructor
            public SelectionFilter(Selection selection, SelectionDisplayManager sdMgr)
            {
                SelectionDisplayManager = sdMgr;
                Selection = selection;
            }
        }
    }
}
