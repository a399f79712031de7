/*
 * Builds the strip of drop-down selectors above the navigator. One combo switches between market
 * trees, and the others filter the chosen tree by day, match type, event type, race day, meeting
 * or free text. Each filter handler pushes its choice into the currently selected tree. A change
 * of tree runs OnMatchFilterChange, which reloads data, stores the tree index in the shared
 * display options and calls DoLayout to pick which filters are visible and how they dock. Height
 * changes are relayed through HeightChange so the owner can resize, and the nested ImageComboBox
 * base class owner-draws every combo as an icon plus translated text with typed item access.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;
using static FenleVio.CoreDataTypes.MarketHierarchy;
using FenleVio.Options;
using BetfairAPI.TaskBase;
using BetfairAPIImplementations;
namespace FenleVio.Controls {
    /// <summary>The Navigator comtrol's selector which allows you to select the way you view your markets.</summary>
    public class NavigatorSelector : Panel {
        // Fields //////////////////////////////////////////////////////////////
        /// <summary>Triggered when the height of the Navigator changes.</summary>
        public readonly VoidEvent HeightChange = new VoidEvent();
        /// <summary>Triggered when the treeviews change.</summary>
        public readonly VoidEvent Changed = new VoidEvent();
        /// <summary>
        /// Lists the tree views and keeps only the selected one visible; it is built in the
        /// constructor because it needs the display options and the menu.
        /// </summary>
        private readonly NavigatorSelectorComboBox SwitchCombo;
        /// <summary>
        /// Auto-sized holder for the filter combos; DoLayout moves the free-text box and meeting
        /// combo between this container and the panel itself, depending on the tree and layout
        /// type.
        /// </summary>
        private readonly Panel ComboContainer = new Panel();
        private readonly DayComboBox MatchesDayComboBox = new DayComboBox();
        private readonly MarketTypeComboBox MatchesTypeComboBox = new MarketTypeComboBox();
        private readonly AllMarketsEventTypeComboBox EventTypesCombo = new AllMarketsEventTypeComboBox();
        private readonly HorseRacingFilterComboBox RacingFilterCombo = new HorseRacingFilterComboBox();
        private readonly RaceMeetingFilterCombeBox MeetingFilterCombo = new RaceMeetingFilterCombeBox();
        /// <summary>
        /// Shared options that hold the selected tree index, the all-markets event type, the
        /// event-type display mode and the free-text visibility; scheme loads reapply them through
        /// OnSchemeLoaded.
        /// </summary>
        private readonly NavigatorControl.NavigatorDisplayOptions DisplayOptions;
        private readonly FreeTextFilterBox FreeTextFilter = new FreeTextFilterBox();

        // Constructor /////////////////////////////////////////////////////////
        /// <summary>The Navigator Selector Panel</summary>
        /// <param name="options">The display options to use on the panel.</param>
        /// <param name="menu">The menu of the Navigator.</param>
        public NavigatorSelector(NavigatorControl.NavigatorDisplayOptions options, NavigatorControl.NavigatorMenu menu) {
            DisplayOptions = options;
            this.Dock = DockStyle.Top;
            this.AutoSize = true;
            
            SwitchCombo = new NavigatorSelectorComboBox(DisplayOptions, menu);
            this.BackColor = Palette.Colour("Control Back Color");

            ComboContainer.AutoSize = true;
            ComboContainer.Dock = DockStyle.Top;

            // Add the filters
            ComboContainer.Controls.Add(FreeTextFilter);
            ComboContainer.Controls.Add(MeetingFilterCombo);
            ComboContainer.Controls.Add(RacingFilterCombo);
            ComboContainer.Controls.Add(EventTypesCombo);
            ComboContainer.Controls.Add(MatchesTypeComboBox);
            ComboContainer.Controls.Add(MatchesDayComboBox);
            // Docking is applied from the last control in a collection backwards, so SwitchCombo,
            // added last, takes the outermost slot and the filters stack after it in reverse order
            // of adding.
            ComboContainer.Controls.Add(SwitchCombo);

            // Add the container
            this.Controls.Add(ComboContainer);

            // Events
            GetEventTypes.NotifyCompleted.EventHandlers += PopulateEventTypes;
            // Event types are delivered through GetEventTypes.NotifyCompleted into
            // PopulateEventTypes, and toggling whether they appear inside the tree re-runs
            // OnEventTypesInTreeChanged.
            DisplayOptions.EventTypesInTree.OnChanged.EventHandlers += OnEventTypesInTreeChanged;
            MeetingFilterCombo.SelectedIndexChanged += MeetingFilterCombo_SelectedIndexChanged;
            EventTypesCombo.SelectedIndexChanged += EventTypesComboChanged;

            // Node additions and height changes from the switch combo are re-raised as this
            // panel's own events; the combo class's HeightChange is static, so this panel also
            // relays height changes raised by any other NavigatorSelectorComboBox instance.
            SwitchCombo.Changed.EventHandlers += Changed.TriggerEvent;
            NavigatorSelectorComboBox.HeightChange.EventHandlers += HeightChange.TriggerEvent;
            // A change of tree and a change of day both go through OnMatchFilterChange, so either
            // one reloads matches data and redoes the layout.
            SwitchCombo.SelectedIndexChanged += OnMatchFilterChange;
            MatchesDayComboBox.SelectedIndexChanged += OnMatchFilterChange;
            MatchesTypeComboBox.SelectedIndexChanged += MatchesTypeComboChanged;
            RacingFilterCombo.SelectedIndexChanged += RacingFilterCombo_SelectedIndexChanged;
            // Every racing tree population refreshes the meeting list, because the meetings come
            // from the tree's own MeetingFilters.
            RacingTreeView.Populated.EventHandlers += PopulateMeetingFilters;

            // Initial layout
            SwitchCombo.SelectedIndex = DisplayOptions.SwitchComboIndex;
            // Index 0 of the race day combo is Today; handlers are already attached here, so the
            // restored tree index above and this selection both run their change handlers.
            RacingFilterCombo.SelectedIndex = 0;
            // After a scheme load, OnSchemeLoaded reapplies the saved selections; pressing Enter
            // in the free-text box applies its text via FreeTextFilterChanged.
            ProfileSchemeManager.SchemeLoaded1.EventHandlers += OnSchemeLoaded;
            FreeTextFilter.ApplyChanges.EventHandlers += FreeTextFilterChanged;
        }
        /// <summary>
        /// Passes the box's text to the selected tree. The cast fails unless a MatchesTreeview is
        /// selected, and any exception, that one included, is swallowed, so Enter has no effect on
        /// other trees.
        /// </summary>
        private void FreeTextFilterChanged() {
            try {
                ((MatchesTreeview)SwitchCombo.SelectedItem).ChangeFreeText(FreeTextFilter.Text);
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Applies the new match type to the selected tree, which must be a MatchesTreeview for the
        /// cast to succeed. Type indexes are 0 All, 1 InPlay, 2 OnNow, and day index 1 is today, so
        /// choosing OnNow forces the day to today. For example, day index 3 plus OnNow resets the
        /// day to 1, which raises the day combo's change event and reloads through
        /// OnMatchFilterChange.
        /// </summary>
        private void MatchesTypeComboChanged(object sender, EventArgs e) {
            ((MatchesTreeview)SwitchCombo.SelectedItem).ChangeMatchtype(MatchesTypeComboBox.SelectedItem);
            if (MatchesDayComboBox.SelectedIndex != 1 && MatchesTypeComboBox.SelectedIndex == 2) {
                MatchesDayComboBox.SelectedIndex = 1;
            }
        }
        /// <summary>
        /// Runs on a tree or day change. It refreshes and lays out the selected tree and saves its
        /// index. For matches trees it reconciles day and type, reloads data for that pair and
        /// shows the tree's saved free text. For racing trees it then refreshes the meeting list,
        /// and for all trees it signals the height change.
        /// </summary>
        private void OnMatchFilterChange(object sender, EventArgs e) {
            SwitchCombo.SelectedItem.Refresh();
            DoLayout();
            DisplayOptions.SwitchComboIndex = SwitchCombo.SelectedIndex;
            if (SwitchCombo.SelectedItem is MatchesTreeview) {
                // Inverse of the rule in MatchesTypeComboChanged: OnNow (2) is only kept for today
                // (day index 1), so picking another day downgrades the type to InPlay (1); that
                // assignment raises MatchesTypeComboChanged, which applies the new type to the
                // tree.
                if (MatchesDayComboBox.SelectedIndex != 1 && MatchesTypeComboBox.SelectedIndex == 2) {
                    MatchesTypeComboBox.SelectedIndex = 1;
                }
                ((MatchesTreeview)SwitchCombo.SelectedItem).LoadData(MatchesDayComboBox.SelectedItem, MatchesTypeComboBox.SelectedItem);
                FreeTextFilter.Text = ((MatchesTreeview)SwitchCombo.SelectedItem).DisplayOptions.FreeTextFilter;
            }
            PopulateMeetingFilters();
            HeightChange.TriggerEvent();
            // A second DoLayout follows the data load and the height notification, so docking is
            // redone after them.
            DoLayout();
        }
        // Event Type selection ///////////////////////////////////////////////
        private void PopulateEventTypes(EventTypeNode[] nodes) {
            if (this.EventTypesCombo.Items.Length != 0) {
                EventTypesCombo.Clear();
            }
            EventTypesCombo.AddRange(nodes);
            if (SwitchCombo.tv_MyMarkets != null) {
                SwitchCombo.tv_MyMarkets.PopulateLoadedData(nodes);
            }
            if (DisplayOptions.EventTypesInTree == true) {
                SwitchCombo.tv_All.PopulateLoadedData(nodes);
            }
            // Selecting by text raises EventTypesComboChanged, which writes the same text back
            // and, in combo mode, fills the all-markets tree with that type's children; if several
            // items share the text, the last one stays selected.
            foreach (EventTypeNode s in EventTypesCombo.Items) {
                if (s.Text == DisplayOptions.AllMarketsEventType) {
                    EventTypesCombo.SelectedItem = s;
                }
            }
            if (EventTypesCombo.SelectedIndex == -1) {
                EventTypesCombo.SelectedIndex = 0;
            }
            EventTypesLoaded.TriggerEvent();
            HeightChange.TriggerEvent();
        }
        /// <summary>
        /// Stores the chosen event type's text and, when event types are shown in the combo rather
        /// than the tree, replaces the all-markets tree's nodes with that type's child nodes.
        /// OnEventTypesInTreeChanged also calls it with null arguments.
        /// </summary>
        private void EventTypesComboChanged(object sender, EventArgs e) {
            if (EventTypesCombo.SelectedIndex != -1) {
                DisplayOptions.AllMarketsEventType = EventTypesCombo.SelectedItem.Text;
            }
            if (!DisplayOptions.EventTypesInTree.Value && EventTypesCombo.SelectedItem != null) {
                // The Loaded handler is attached before OnExpand is called, so a Loaded raised
                // during OnExpand is still caught. When OnExpand returns true, the children are
                // copied at once and the handler is detached; otherwise OnEventTypeNodeLoaded
                // copies them when Loaded fires.
                EventTypesCombo.SelectedItem.Loaded.EventHandlers += OnEventTypeNodeLoaded;
                if (EventTypesCombo.SelectedItem.OnExpand()) {
                    EventTypesCombo.SelectedItem.Loaded.EventHandlers -= OnEventTypeNodeLoaded;
                    SwitchCombo.tv_All.Nodes.Clear();
                    foreach (TreeNode n in EventTypesCombo.SelectedItem.Nodes) {
                        SwitchCombo.tv_All.Nodes.Add(n);
                    }
                    HeightChange.TriggerEvent();
                }
            }
        }
        /// <summary>
        /// Detaches itself, so each subscription handles a single load. It copies the children only
        /// if combo mode is still active and the loaded node is still the selected one, so a load
        /// for a type the user has moved away from does not overwrite the tree.
        /// BeginUpdate/EndUpdate make the copy repaint once.
        /// </summary>
        private void OnEventTypeNodeLoaded(EventTypeNode node) {
            node.Loaded.EventHandlers -= OnEventTypeNodeLoaded;
            if (!DisplayOptions.EventTypesInTree.Value && node == EventTypesCombo.SelectedItem) {
                EventTypesCombo.SelectedItem.OnExpand();
                SwitchCombo.tv_All.BeginUpdate();
                SwitchCombo.tv_All.Nodes.Clear();
                foreach (TreeNode n in node.Nodes) {
                    SwitchCombo.tv_All.Nodes.Add(n);
                }
                SwitchCombo.tv_All.EndUpdate();
            }
            HeightChange.TriggerEvent();
        }
        /// <summary>
        /// Switches between the two event-type modes. In tree mode, the all-markets tree gets every
        /// event type from the combo. In combo mode, the handler for the current combo selection
        /// refills the tree with that type's children. Layout follows because the event type combo
        /// is visible only in combo mode.
        /// </summary>
        private void OnEventTypesInTreeChanged() {
            if (DisplayOptions.EventTypesInTree == true) {
                SwitchCombo.tv_All.PopulateLoadedData(EventTypesCombo.Items);
            }
            else {
                EventTypesComboChanged(null,null);
            }
            DoLayout();
            HeightChange.TriggerEvent();
        }
        #region Horse Racing Filter
        /// <summary>
        /// Only horse racing trees take the race day filter; with any other tree selected, the
        /// choice stays in the combo and is not applied.
        /// </summary>
        private void RacingFilterCombo_SelectedIndexChanged(object sender, EventArgs e) {
            if (SwitchCombo.SelectedItem is HorseRacingTreeView) {
                ((HorseRacingTreeView)SwitchCombo.SelectedItem).Populate(RacingFilterCombo.SelectedItem);
            }
        }
        /// <summary>
        /// Applies the chosen meeting to either racing tree, horse or greyhound.
        /// </summary>
        private void MeetingFilterCombo_SelectedIndexChanged(object sender, EventArgs e) {
            if ((SwitchCombo.SelectedItem is RacingTreeView)) {
                (SwitchCombo.SelectedItem as RacingTreeView).ApplyMeetingFilter(MeetingFilterCombo.SelectedItem);
            }
        }
        /// <summary>
        /// Refreshes the meeting list from the selected racing tree; with any other tree, the combo
        /// keeps its old items and DoLayout hides it.
        /// </summary>
        private void PopulateMeetingFilters() {
            if (SwitchCombo.SelectedItem is RacingTreeView) {
                MeetingFilterCombo.Populate((SwitchCombo.SelectedItem as RacingTreeView).MeetingFilters);
            }
        }
        #endregion
        /// <summary>
        /// Sets widths, visibility and docking of the selectors for the current tree and layout
        /// type. Layout is suspended on both panels so it is calculated once on resume. Runs after
        /// tree changes, mode changes and scheme loads.
        /// </summary>
        public void DoLayout() {
            this.SuspendLayout();
            ComboContainer.SuspendLayout();
            // Width and dropdown width
            if(SwitchCombo.SelectedItem is HorseRacingTreeView || SwitchCombo.SelectedItem is GreyhoundRacingTreeView) {
                // Racing trees get a 100-pixel switch combo and all others 165; the drop-down list
                // is 165 wide in both cases.
                SwitchCombo.Width = 100;
            } else {
                SwitchCombo.Width = 165;
            }
            this.SwitchCombo.DropDownWidth = 165;

            // Visibility
            this.EventTypesCombo.Visible = SwitchCombo.SelectedItem is AllMarketsTreeView && !DisplayOptions.EventTypesInTree.Value;
            // Together with the event type rule above, each filter is shown only for the trees
            // that use it. That means day and match type for matches trees, race day for horse
            // racing and meetings for both racing trees. Free text shows for matches trees only
            // when the options enable it.
            this.MatchesTypeComboBox.Visible = SwitchCombo.SelectedItem is MatchesTreeview;
            this.MatchesDayComboBox.Visible = SwitchCombo.SelectedItem is MatchesTreeview;
            this.RacingFilterCombo.Visible = SwitchCombo.SelectedItem is HorseRacingTreeView;
            this.MeetingFilterCombo.Visible = SwitchCombo.SelectedItem is HorseRacingTreeView || SwitchCombo.SelectedItem is GreyhoundRacingTreeView;
            this.FreeTextFilter.Visible = SwitchCombo.SelectedItem is MatchesTreeview && DisplayOptions.FreeTextSearchVisible.Value;
            
            // Layout
            if (SwitchCombo.SelectedItem is GreyhoundRacingTreeView || SwitchCombo.SelectedItem is MyMarketsTreeView
                || SwitchCombo.SelectedItem is AllMarketsTreeView && DisplayOptions.EventTypesInTree.Value
                || (DisplayOptions.LayoutType == LayoutManager.BetLayoutTypeEnum.Slim || DisplayOptions.LayoutType == LayoutManager.BetLayoutTypeEnum.Ultra_Slim) && !(SwitchCombo.SelectedItem is HorseRacingTreeView)) {
                // Since && binds tighter than ||, the condition reads: greyhound, my markets, all
                // markets in tree mode, or a slim layout for anything but horse racing. Those dock
                // the switch combo on top across the full width; everything else docks it to the
                // left edge. Greyhound is redocked left further down.
                SwitchCombo.Dock = DockStyle.Top;
            }
            else {
                SwitchCombo.Dock = DockStyle.Left;
            }

            if (SwitchCombo.SelectedItem is MatchesTreeview) {
                // For matches trees the free-text box is moved out of the container onto this
                // panel, since adding a control to a new collection removes it from the old one.
                // Sending the container and switch combo to the back makes them dock first, ahead
                // of the text box.
                this.Controls.Add(FreeTextFilter);
                ComboContainer.SendToBack();
                SwitchCombo.SendToBack();
            }

            if (SwitchCombo.SelectedItem is HorseRacingTreeView) {
                // In list and standard layouts the race day combo docks left and the meeting combo
                // is put back in the container. In other layouts the race day combo docks on top
                // and the meeting combo moves onto this panel, docking after the container.
                if (DisplayOptions.LayoutType == LayoutManager.BetLayoutTypeEnum.List
                    || DisplayOptions.LayoutType == LayoutManager.BetLayoutTypeEnum.Standard) {
                    RacingFilterCombo.Dock = DockStyle.Left;
                    ComboContainer.Controls.Add(MeetingFilterCombo);
                    RacingFilterCombo.SendToBack();
                    SwitchCombo.SendToBack();
                }
                else {
                    RacingFilterCombo.Dock = DockStyle.Top;
                    this.Controls.Add(MeetingFilterCombo);
                    ComboContainer.SendToBack();
                    SwitchCombo.SendToBack();
                }
            }
            if (SwitchCombo.SelectedItem is GreyhoundRacingTreeView) {
                // Greyhound racing always keeps the meeting combo in the container and docks the
                // switch combo left, overriding the Top chosen above.
                RacingFilterCombo.Dock = DockStyle.Top;
                SwitchCombo.Dock = DockStyle.Left;
                ComboContainer.Controls.Add(MeetingFilterCombo);
                RacingFilterCombo.SendToBack();
                SwitchCombo.SendToBack();
            }

            // The container resumes before the panel so its own layout is settled when the panel
            // lays out; the overridden Refresh then sends the switch combo to the back again
            // before painting.
            ComboContainer.ResumeLayout();
            this.ResumeLayout();
            Refresh();

            // If any selector combo holds focus, focus moves to the panel itself, as
            // ImageComboBox.OnDropDownClosed does for its parent.
            if (SwitchCombo.Focused || MatchesDayComboBox.Focused || EventTypesCombo.Focused || MatchesTypeComboBox.Focused || RacingFilterCombo.Focused || MeetingFilterCombo.Focused) {
                this.Select();
            }
        }

        /// <summary>Sets the colors.</summary>
        public void SetColors() {
            // Only the direct children of the panel and of the combo container are recoloured. The
            // free-text box and meeting combo are reached through whichever of the two collections
            // holds them at the time.
            this.BackColor = Palette.Colour("Control Back Color");
            // Set the colors of the containers
            foreach (Control c in this.Controls) {
                c.BackColor = Palette.Colour("Control Back Color");
            }
            // Set the colors of the comboboxes
            foreach (Control c in ComboContainer.Controls) {
                c.BackColor = Palette.Colour("Control Back Color");
            }
        }

        /// <summary>Controls the painting of the Navigator and its children.</summary>
        public override void Refresh() {
            // Sending the switch combo to the back before each repaint keeps it docked first, in
            // the outermost slot of its container.
            SwitchCombo.SendToBack();
            base.Refresh();
        }

        // Events /////////////////////////////////////////////////////////////
        /// <summary>The profile has been loaded.</summary>
        public void OnSchemeLoaded() {
            // Reapplies the saved options after a scheme load: the event type mode, then the saved
            // all-markets event type matched by text, then the saved tree index, then the layout.
            // Setting the tree index runs OnMatchFilterChange when it differs from the current
            // one.
            OnEventTypesInTreeChanged();
            foreach (EventTypeNode n in EventTypesCombo.Items) {
                if (n.Text == DisplayOptions.AllMarketsEventType) {
                    EventTypesCombo.SelectedItem = n;
                }
            }
            SwitchCombo.SelectedIndex = DisplayOptions.SwitchComboIndex;
            this.DoLayout();
        }
        /// <summary>The EventTypes have been loaded.</summary>
        public static readonly VoidEvent EventTypesLoaded = new VoidEvent();

        // Events - Helper
        /// <summary>The EventTypes will be refreshed.</summary>
        public static readonly VoidEvent EventTypesRefreshing = new VoidEvent();
        /// <summary>The EventTypes have been refreshed.</summary>
        public static readonly VoidEvent EventTypesRefreshed = new VoidEvent();

        // Properties /////////////////////////////////////////////////////////
        /// <summary>The TreeViews in the Navigator.</summary>
        public EventsTreeview[] TreeViews { get { return SwitchCombo.Items; } }
        /// <summary>The current TreeView.</summary>
        public EventsTreeview SelectedTree { get { return SwitchCombo.SelectedItem; } }

        /// <summary>The required size for the Navigator when using the current Treeview.</summary>
        public int RequiredHeight { get { return (1 + SwitchCombo.SelectedItem.VisibleNodes) * SwitchCombo.SelectedItem.ItemHeight + this.Height; } }

        /// <summary>Allows filtering by text (i.e. sport specific match searches).</summary>
        public class FreeTextFilterBox : TextBox {
            /// <summary>Apply the changes.</summary>
            public readonly VoidEvent ApplyChanges = new VoidEvent();

            /// <summary>Constructor</summary>
            public FreeTextFilterBox() {
                this.Dock = DockStyle.Top;
                this.Font = new Font("Tahoma", 10f, System.Drawing.FontStyle.Bold);
            }
            /// <summary>Applies the changes if you hit enter</summary>
            protected override void OnKeyPress(KeyPressEventArgs e) {
                // Enter arrives in KeyPress as a carriage return. It raises ApplyChanges, which
                // the selector handles in FreeTextFilterChanged, and the key is marked handled.
                if (e.KeyChar == '\r') {
                    ApplyChanges.TriggerEvent();
                    e.Handled = true;
                }
            }
        }
        /// <summary>The ComboBox used to make Filter selection easier.</summary>
        public abstract class ImageComboBox<T> : ComboBox {

            /// <summary>The constructor.</summary>
            public ImageComboBox() {
                this.Dock = DockStyle.Top;
                // Owner drawing routes every item through OnDrawItem, and DropDownList makes every
                // combo pick-only, with no typed text.
                this.DrawMode = DrawMode.OwnerDrawFixed;
                this.Font = new Font("Tahoma", 10f, System.Drawing.FontStyle.Regular);
                this.DropDownStyle = ComboBoxStyle.DropDownList;
                this.FlatStyle = FlatStyle.Flat;
                this.DropDownHeight = 700;
            }
            /// <summary>Selects the parent when the dropdown closes.</summary>
            protected override void OnDropDownClosed(EventArgs e) {
                // If our parent doesn't lose focus while we do, nothing is drawn properly! 
                if (this.Parent != null) {
                    this.Parent.Select();
                }
                base.OnDropDownClosed(e);
            }
            /// <summary>Paints the owner drawn ComboBoxItems.</summary>
            protected override void OnDrawItem(DrawItemEventArgs e) {
                // Index -1 means there is no item to draw, for example in an empty list, so
                // nothing is painted.
                if (e.Index == -1) {
                    return;
                }

                StringFormat sf = new StringFormat(StringFormatFlags.NoClip);
                sf.LineAlignment = StringAlignment.Center;
                sf.Alignment = StringAlignment.Near;

                // Text is white only on the highlighted row of an open list, where DrawBackground
                // paints the selection colour. In the closed box the background is not repainted
                // and text is black.
                Color foreColor = (e.State & DrawItemState.Focus) == DrawItemState.Focus && this.DroppedDown ? Color.White : Color.Black;
                if (this.DroppedDown) {
                    e.DrawBackground();
                }

                Image itemImage = ItemImage(e);
                Font font = this.Font;

                if (e.Index == 9) {
                    font = this.Font;
                }
                // Focused, selected and edit-area items are drawn in bold Tahoma at the same
                // 10-point size.
                if ((e.State & DrawItemState.Focus) == DrawItemState.Focus || (e.State & DrawItemState.Selected) == DrawItemState.Selected || (e.State & DrawItemState.ComboBoxEdit) == DrawItemState.ComboBoxEdit) {
                    font = new Font("Tahoma", 10f, System.Drawing.FontStyle.Bold);
                }
                // Draw the item text
                using (Brush brush = new SolidBrush(foreColor)) {
                    // Text starts 6 pixels past the image width, and the image is drawn at x = 4,
                    // centred vertically. For example, a 16-pixel image in a 20-pixel row puts the
                    // text at x = 22 and the image at Top + 2. With no image, the text starts at
                    // 0.
                    e.Graphics.DrawString(ItemText(e), font, brush, new Rectangle(itemImage == null ? 0 : itemImage.Width + 6, e.Bounds.Top, e.Bounds.Width, e.Bounds.Height), sf);
                }

                // Draw the image        
                if (itemImage != null) {
                    e.Graphics.DrawImage(itemImage, 4, e.Bounds.Top + (e.Bounds.Height - itemImage.Height) / 2);
                }

                base.OnDrawItem(e);
            }
            /// <summary>The text to display for the ComboBox item.</summary>
            protected abstract string ItemText(DrawItemEventArgs e);
            /// <summary>The image to display for the ComboBox item.</summary>
            protected abstract Image ItemImage(DrawItemEventArgs e);
            #region Array access methods
            /// <summary>The items.</summary>
            public new T[] Items {
                get {
                    // Each read copies the underlying list into a new typed array, casting every
                    // entry to T, so changing the returned array does not change the combo.
                    T[] arr = new T[base.Items.Count];
                    for (int i = 0; i < base.Items.Count; i++) {
                        arr[i] = (T)base.Items[i];
                    }

                    return arr;
                }
            }
            /// <summary>The selected item.</summary>
            public new T SelectedItem {
                get {
                    return (T)base.SelectedItem;
                }
                set {
                    base.SelectedItem = value;
                }
            }
            /// <summary>Clears the items.</summary>
            public new void Clear() {
                base.Items.Clear();
            }
            /// <summary>Adds an item.</summary>
            public void Add(T new_item) {
                base.Items.Add(new_item);
            }
            /// <summary>Adds multiple items.</summary>
            public void AddRange(T[] new_items) {
                // A null array adds nothing. The items are copied one by one into an object array
                // because T may be a value type, such as DateTime or an enum, whose arrays cannot
                // be passed as object[].
                if (new_items == null) return;

                object[] arr = new object[new_items.Length];
                for (int i = 0; i < new_items.Length; i++) {
                    arr[i] = new_items[i];
                }
                base.Items.AddRange(arr);
            }
            #endregion
        }
        /// <summary>The Market Type ComboBox (i.e. MatchTypeEnum).</summary>
        class MarketTypeComboBox : ImageComboBox<MatchTypeEnum> {
            /// <summary>Initializes the MarketType combobox.</summary>
            public MarketTypeComboBox() {
                // The adding order fixes the indexes the selector tests: 0 All, 1 InPlay, 2 OnNow.
                // The combo starts on All.
                this.Add(MatchTypeEnum.All);
                this.Add(MatchTypeEnum.InPlay);
                this.Add(MatchTypeEnum.OnNow);
                this.SelectedIndex = 0;
            }

            /// <summary>The text to be used.</summary>
            protected override string ItemText(DrawItemEventArgs e) {
                // Any value other than InPlay or OnNow gets the All text, and the image lookup
                // below falls back to the All icon in the same way.
                MatchTypeEnum m = Items[e.Index];
                if (m == MatchTypeEnum.InPlay) {
                    return TranslationManager.Translate("Navigator Selection", "In Play");
                } else if (m == MatchTypeEnum.OnNow) {
                    return TranslationManager.Translate("Navigator Selection", "On Now");
                }
                return TranslationManager.Translate("Navigator Selection", "All");
            }
            /// <summary>The icon to be displayed.</summary>
            protected override Image ItemImage(DrawItemEventArgs e) {
                MatchTypeEnum m = this.Items[e.Index];
                if (m == MatchTypeEnum.InPlay) {
                    return IconManager.m_ImageList.Images["109"];
                } else if (m == MatchTypeEnum.OnNow) {
                    return IconManager.m_ImageList.Images["108"];
                }
                return IconManager.m_ImageList.Images["6"];
            }
        }
        /// <summary>The Day Combobox which allows for selection between the dates of a filter.</summary>
        public class DayComboBox : ImageComboBox<DateTime> {
            /// <summary>The day to start the DayComboBox.</summary>
            public DayComboBox() {
                // Holds ten items starting yesterday: the loop runs i = -1 to 8, so index 0 is
                // yesterday, index 1 today and index 9 eight days ahead. Today is selected, and
                // the dates are taken when the control is built.
                DateTime d = DateTime.Now.Date.AddDays(-1);
                for (int i = -1; i < 9; i++) {
                    this.Add(d);
                    d = d.AddDays(1);
                }
                this.SelectedIndex = 1;
                this.Dock = DockStyle.Left;
            }

            /// <summary>The ComboBox text.</summary>
            protected override string ItemText(DrawItemEventArgs e) {
                return DateDisplay(Items[e.Index]);
            }
            /// <summary>All items use the same icon.</summary>
            protected override Image ItemImage(DrawItemEventArgs e) {
                return IconManager.m_ImageList.Images["80"];
            }

            /// <summary>How a day should be displayed (i.e. Today, Yesterday, Tomorrow, Day or Day dd MMMM).</summary>
            public static string DateDisplay(DateTime date) {
                // Compares against the current date at call time. Yesterday, today and tomorrow
                // get their own words, and other days from today up to eight days ahead get the
                // weekday name. Anything else gets the weekday plus "dd MMMM"; for example, a date
                // five days ahead shows only its weekday, while one two days back shows weekday
                // and day-month.
                if (date.Date == DateTime.Now.Date.AddDays(-1)) {
                    return TranslationManager.Translate("Navigator Selection", "Yesterday");
                }
                if (date.Date == DateTime.Now.Date) {
                    return TranslationManager.Translate("Navigator Selection", "Today");
                }
                if (date.Date == DateTime.Now.Date.AddDays(1)) {
                    return TranslationManager.Translate("Navigator Selection", "Tomorrow");
                }
                if (date.Date >= DateTime.Now.Date && date.Date < DateTime.Now.Date.AddDays(9)) {
                    return TranslationManager.Translate("Day", date.DayOfWeek.ToString());
                }

                return TranslationManager.Translate("Day", date.DayOfWeek.ToString()) + " " + date.ToString("dd MMMM");
            }
        }
        /// <summary>The horse racing comboBox filter (i.e. RacingFilterEnum).</summary>
        class HorseRacingFilterComboBox : ImageComboBox<RacingTreeView.RacingFilterEnum> {
            /// <summary>The days in the horse racing combo box.</summary>
            public HorseRacingFilterComboBox() {
                // Today is index 0, which the selector selects in its constructor; Tomorrow is 1
                // and All is 2.
                this.Add(RacingTreeView.RacingFilterEnum.Today);
                this.Add(RacingTreeView.RacingFilterEnum.Tomorrow);
                this.Add(RacingTreeView.RacingFilterEnum.All);
            }

            /// <summary>The text of each item.</summary>
            protected override string ItemText(DrawItemEventArgs e) {
                // The enum name itself is the translation key for each label.
                return TranslationManager.Translate("Navigator Selection", Items[e.Index].ToString());
            }
            /// <summary>The icon of each item.</summary>
            protected override Image ItemImage(DrawItemEventArgs e) {
                if (Items[e.Index] == RacingTreeView.RacingFilterEnum.Antepost) {
                    return IconManager.m_ImageList.Images["39"];
                }
                return IconManager.m_ImageList.Images["80"];

            }
        }
        /// <summary>The ComboBox which switches Navigator treeviews.</summary>
        public class NavigatorSelectorComboBox : ImageComboBox<EventsTreeview> {
            /// <summary>The HeightCahnge event for the Navigator.</summary>
            public readonly static VoidEvent HeightChange = new VoidEvent();
            /// <summary>The AllMarketsTreeView.</summary>
            public readonly AllMarketsTreeView tv_All;
            /// <summary>The MyMarketsTreeView.</summary>
            public readonly MyMarketsTreeView tv_MyMarkets;
            /// <summary>Triggered when the treeviews change.</summary>
            public readonly VoidEvent Changed = new VoidEvent();

            /// <summary>Constructs the list of TreeViews.</summary>
            public NavigatorSelectorComboBox(NavigatorControl.NavigatorDisplayOptions DisplayOptions, NavigatorControl.NavigatorMenu menu) {
                // The first two trees are always tv_All at index 0 and tv_MyMarkets at index 1.
                // The racing trees are added only when the exchange flag is not Betdaq, and four
                // extra sports trees only when it is. Indexes after 1 therefore name different
                // trees on each exchange, and the saved SwitchComboIndex follows whichever list is
                // built.
                AddTreeview(tv_All = new AllMarketsTreeView(menu));
                AddTreeview(tv_MyMarkets = new MyMarketsTreeView(menu));
                if (BetfairAPITask.BetdaqFlag.Value != BetfairAPITask.ProductExchange.Betdaq) {
                    AddTreeview(new HorseRacingTreeView(menu));
                    AddTreeview(new GreyhoundRacingTreeView(menu));
                }
                AddTreeview(new SoccerMatchesTreeview(menu));
                AddTreeview(new TennisMatchesTreeview(menu));
                AddTreeview(new CricketMatchesTreeview(menu));
                if (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq) {
                    AddTreeview(new BaseballMatchesTreeview(menu));
                    AddTreeview(new BasketballMatchesTreeview(menu));
                    AddTreeview(new AmericianFootballTreeview(menu));
                    AddTreeview(new CollegeFootballTreeview(menu));
                }
                this.SelectedIndex = 0;
                this.Width = 200;
                this.DropDownWidth = 165;
            }
            private void AddTreeview(EventsTreeview TreeView) {
                // Expanding or collapsing a tree can change the navigator's height, and new nodes
                // in any tree raise Changed, which the selector re-raises.
                TreeView.AfterExpand += this.OnTreeviewExpandCollapse;
                TreeView.AfterCollapse += this.OnTreeviewExpandCollapse;
                TreeView.NodesAdded.EventHandlers += Changed.TriggerEvent;
                Add(TreeView);

            }
            /// <summary>Refreshes the height of the Navigator when a node is expanded or collapsed.</summary>
            protected void OnTreeviewExpandCollapse(object sender, TreeViewEventArgs e) {
                // HeightChange is suppressed during a bulk expand (ExpandingAll), while the tree
                // reports PerformingUpdate, and for every tree other than the one shown.
                if (!EventsTreeNode.ExpandingAll.Value && !((EventsTreeview)sender).PerformingUpdate && this.SelectedItem == sender) {
                    HeightChange.TriggerEvent();
                }
            }

            /// <summary>When the User changes the TreeView, Show the correct one!</summary>
            protected override void OnSelectedIndexChanged(EventArgs e) {
                // ExpandingAll stays set while trees are shown or hidden and while the base change
                // event runs, so their expand and collapse events do not raise HeightChange one by
                // one. A single HeightChange follows once the flag is cleared. Only the selected
                // tree stays visible, and every tree loses its selected node.
                EventsTreeNode.ExpandingAll.Value = true;
                foreach (EventsTreeview t in this.Items) {
                    t.Visible = (t == this.SelectedItem);
                    t.SelectedNode = null;
                }
                base.OnSelectedIndexChanged(e);

                EventsTreeNode.ExpandingAll.Value = false;

                HeightChange.TriggerEvent();
            }

            /// <summary>The choice of sports or specialty filter.</summary>
            protected override string ItemText(DrawItemEventArgs e) {
                // The tree's ToString is the translation key for its label.
                return TranslationManager.Translate("Navigator Selection", Items[e.Index].ToString());
            }
            /// <summary>The icon for each filter.</summary>
            protected override Image ItemImage(DrawItemEventArgs e) {
                // Icons are looked up by the tree's IconID as a string key.
                return IconManager.m_ImageList.Images[Items[e.Index].IconID.ToString()];
            }
        }
        /// <summary>The EventType comboBox used when all markets are displayed in an EventType list by EventType text.</summary>
        class AllMarketsEventTypeComboBox : ImageComboBox<EventTypeNode> {
            /// <summary>Constructor.</summary>
            public AllMarketsEventTypeComboBox() {
            }
            /// <summary>The text of each Event Type.</summary>
            protected override string ItemText(DrawItemEventArgs e) {
                return Items[e.Index].Text;
            }
            /// <summary>The icon for the each EventType.</summary>
            protected override Image ItemImage(DrawItemEventArgs e) {
                // When the event type's icon key is not in the image list, the indexer returns
                // null and a fixed fallback key is used instead.
                Image result = IconManager.m_ImageList.Images[Items[e.Index].IconID.ToString()];
                if (result == null) {
                    result = IconManager.m_ImageList.Images[41.ToString()];
                }
                return result;
            }
        }
        /// <summary>The filter for selecting the meeting.</summary>
        class RaceMeetingFilterCombeBox : ImageComboBox<RaceMeetingFilter> {
            /// <summary>Each meeting has its own icon.</summary>
            protected override Image ItemImage(DrawItemEventArgs e) {
                Image result = IconManager.m_ImageList.Images[Items[e.Index].IconId.ToString()];
                if (result == null) {
                    result = IconManager.m_ImageList.Images[41.ToString()];
                }
                return result;
            }
            /// <summary>The name of each meeting.</summary>
            protected override string ItemText(DrawItemEventArgs e) {

                string meetingName;

                // Only the literal "All Meetings" name is translated; real meeting names are shown
                // as given.
                if (Items[e.Index].MeetingName == "All Meetings") {
                    meetingName = TranslationManager.Translate("Navigator Selection", "All Meetings");
                } else {
                    meetingName = Items[e.Index].MeetingName;
                }
                
                return meetingName;
            }

            /// <summary>
            /// Rebuilds the list only when it differs from MeetingFilters: a different count, or
            /// any incoming filter with no item of equal IconId and MeetingName. Otherwise the
            /// current items and selection are kept. For example, items [A, B] against filters [A,
            /// C] have equal counts, but C is unmatched, so the list is replaced.
            /// </summary>
            public void Populate(SortedList<string, RaceMeetingFilter> MeetingFilters) {
                bool repopulate = false;
                if (MeetingFilters.Count != this.Items.Length) {
                    repopulate = true;
                }
                if (!repopulate) {
                    foreach (RaceMeetingFilter filter in MeetingFilters.Values) {
                        bool found = false;
                        foreach (RaceMeetingFilter filterThis in this.Items) {
                            if (filter.IconId == filterThis.IconId && filter.MeetingName == filterThis.MeetingName) {
                                found = true;
                            }
                        }
                        if (!found) {
                            repopulate = true;
                        }
                    }
                }
                if (repopulate) {
                    this.Clear();
                    RaceMeetingFilter[] filters = new RaceMeetingFilter[MeetingFilters.Count];
                    MeetingFilters.Values.CopyTo(filters,0);
                    this.AddRange(filters);
                    // The new items follow the sorted list's key order. Selecting index 0 raises
                    // the change handler, which applies that first filter to the selected racing
                    // tree.
                    this.SelectedIndex = 0;
                }
            }
        }
    }
}
