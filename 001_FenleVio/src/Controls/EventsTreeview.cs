/*
 * Provides the right-click menu items and the base tree view for an event navigator, plus an
 * all-markets tree built on it. On a right click, EventsTreeview.OnMouseClick passes the hit node
 * to EventsContextMenu.SetMenu before selecting it; each item's SetMenu then decides its
 * visibility from that node, and its OnClick acts on GetNode(). A refresh runs through the static
 * NavigatorSelector.EventTypesRefreshing and EventTypesRefreshed events, which every tree
 * subscribes to in its constructor. On those events a tree first swaps in a Loading placeholder
 * and then calls LoadData, both only when the exchange flag is Betfair. The expand and collapse
 * items set the shared EventsTreeNode.ExpandingAll flag around their work and raise HeightChange
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Web;
using System.Threading;
using System.Windows.Forms;
using FenleVio.Options;
using FenleVio.CoreDataTypes;
using static FenleVio.CoreDataTypes.IconManager;
using static FenleVio.CoreDataTypes.MarketManager;

using BetfairAPI.ApiNg_Proxy;
using BetfairAPI.Betfair.Sports.Global;
using BetfairAPI.DataTypes;
using BetfairAPI.SportsGolbalTasks;
using BetfairAPI.TaskBase;
using EventType = BetfairAPI.Betfair.Sports.Global.EventType;

namespace FenleVio.Controls
{
	#region Event Menu Items

	/// <summary>
	/// Menu item that reloads the navigator data on a background thread.
	/// </summary>
	public class EventsRefreshFromBetfairMenuItem: EventsContextMenuItem
	{
		public EventsRefreshFromBetfairMenuItem() {
			Text = TranslationManager.Translate("Navigator Tree Menu","Refresh From Betfair");
			ImageKey = "42";
		}
		
		protected override void OnClick(EventArgs e)
		{
			// EventTypesRefreshing fires on the UI thread before the thread starts, so subscribed
			// trees already show the Loading placeholder while the reload runs. For any other
			// exchange the click only reaches base.OnClick.
			if(BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betfair) {
				NavigatorSelector.EventTypesRefreshing.TriggerEvent();
				(new Thread(DataRefresh) { IsBackground = true }).Start();
			}
			base.OnClick(e);
		}
				
		public override void SetMenu(TreeNode node)
		{
			// Shown only for an expanded event or event-type node in a tree whose AllowNodeRefresh
			// is true; AllMarketsTreeView always returns true.
			Visible = ((node is EventNode || node is EventTypeNode) && node.IsExpanded)
				&& ((EventsTreeview)node.TreeView).AllowNodeRefresh;
			base.SetMenu(node);
		}
		
		/// <summary>
		/// Runs on the background thread started in OnClick. EventTypesRefreshed is triggered only
		/// after RefreshData returns, and it makes each subscribed tree call LoadData.
		/// </summary>
		private void DataRefresh() {
			LeftHandMarketTask.Instance.RefreshData();
			NavigatorSelector.EventTypesRefreshed.TriggerEvent();
		}
	}

	/// <summary>
	/// Expands the selected node fully, with expandEventsOnly cleared.
	/// </summary>
	public class EventsExpandAllMenuItem : EventsContextMenuItem
	{
		public EventsExpandAllMenuItem() {
			Text = TranslationManager.Translate("Navigator Tree Menu","Expand All");
			ImageKey = "95";
		}

		protected override void OnClick(EventArgs e)
		{
			GC.Collect();
			TreeNode node = GetNode();
			((EventsTreeview)node.TreeView).expandEventsOnly = false;
			// BeginUpdate and EndUpdate wrap the whole expansion so the tree repaints once at the
			// end.
			node.TreeView.BeginUpdate();
			if(node is EventsTreeNode) {
				EventsTreeNode.ExpandingAll.Value = true;
				((EventsTreeNode)node).IsExpandAll = true;
				// A node that is already expanded does not raise expand events again, so OnExpand
				// is called directly. Otherwise Expand leads to OnAfterExpand, which calls
				// OnExpand.
				if(node.IsExpanded) {
					((EventsTreeNode)node).OnExpand();
				} else node.Expand();
				// ExpandingAll is cleared before HeightChange is raised, so the height change sees
				// the normal state.
				EventsTreeNode.ExpandingAll.Value = false;
				NavigatorSelector.NavigatorSelectorComboBox.HeightChange.TriggerEvent();
			}
			node.TreeView.EndUpdate();
		}
		
		public override void SetMenu(TreeNode node)
		{
			Visible = node is EventNode;
			base.SetMenu(node);
		}

	}
	/// <summary>
	/// Expands the selected node with expandEventsOnly set; otherwise works like Expand All.
	/// </summary>
	public class EventsExpandMenuItem : EventsContextMenuItem
	{
		public EventsExpandMenuItem() {
			Text = TranslationManager.Translate("Navigator Tree Menu","Expand Events");
			ImageKey = "95";
		}

		protected override void OnClick(EventArgs e)
		{
			GC.Collect();
			TreeNode node = GetNode();
			((EventsTreeview)node.TreeView).expandEventsOnly = true;
			node.TreeView.BeginUpdate();
			if(node is EventsTreeNode) {
				EventsTreeNode.ExpandingAll.Value = true;
				((EventsTreeNode)node).IsExpandAll = true;
				if(node.IsExpanded) {
					((EventsTreeNode)node).OnExpand();
				} else node.Expand();
				EventsTreeNode.ExpandingAll.Value = false;
				NavigatorSelector.NavigatorSelectorComboBox.HeightChange.TriggerEvent();
			}
			node.TreeView.EndUpdate();
		}
		
		public override void SetMenu(TreeNode node)
		{
			// The Coupons node is matched by both its untranslated and its translated text, so the
			// item stays hidden in any language.
			Visible = node is EventNode
				&& !(node.Text == "Coupons")
				&& !(node.Text == TranslationManager.Translate("Soccer Coupon Category","Coupons"));
			base.SetMenu(node);
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
		}
	}
	/// <summary>
	/// Collapses a node and its children through EventsTreeNode.CollapseAll.
	/// </summary>
	public class EventsCollapseAllMenuItem : EventsContextMenuItem
	{
		public EventsCollapseAllMenuItem() {
			ImageKey = "96";
			Text = TranslationManager.Translate("Navigator Tree Menu","Collapse All");
		}

		protected override void OnClick(EventArgs e)
		{
			// Unlike the expand items, this one is not wrapped in BeginUpdate/EndUpdate; only the
			// ExpandingAll flag surrounds the collapse.
			EventsTreeNode.ExpandingAll.Value = true;
			TreeNode node = GetNode();
			if(node is EventsTreeNode) ((EventsTreeNode)node).CollapseAll();
			EventsTreeNode.ExpandingAll.Value = false;
			NavigatorSelector.NavigatorSelectorComboBox.HeightChange.TriggerEvent();
		}

		public override void SetMenu(TreeNode node)
		{
			// Visible on every node except market summaries, race meetings and My Markets event
			// types.
			Visible = !(node is MarketSummaryNode) && !(node is RaceMeetingNode) && !(node is MyMarketsEventTypeNode);
			base.SetMenu(node);
		}
	}
	
	/// <summary>
	/// Submenu for one icon category. It holds one child per entry of
	/// IconManager.GetIconList(text): the key becomes the label, and the value becomes the image
	/// key and Tag.
	/// </summary>
	public class EventsIconDisplayMenu : EventsContextMenuItem
	{
		public EventsIconDisplayMenu(string text, IconManager.IconCategoryTypes icon_category_type) {
			Name = Text = text;
			System.Collections.IDictionaryEnumerator en = IconManager.GetIconList(text).GetEnumerator();
			while (en.MoveNext()) {
				ToolStripMenuItem item = new EventsIconDisplayMenuItem(en, icon_category_type);
				DropDownItems.Add(item);
			}
		}
	}	

	/// <summary>
	/// Top-level icon menu for one IconCategoryTypes value: a "None" item followed by one submenu
	/// per entry in m_iconCategories.
	/// </summary>
	public class EventsIconCategoryMenu : EventsContextMenuItem
	{
		private IconManager.IconCategoryTypes m_icon_category_type;
		
		public EventsIconCategoryMenu(IconManager.IconCategoryTypes icon_category_type) {
			m_icon_category_type = icon_category_type;
			Tag = icon_category_type;		

			DropDownItems.Add(new EventsIconDisplayMenuItem(icon_category_type));

			foreach (string iconCat in IconManager.m_iconCategories.Values)
				DropDownItems.Add(new EventsIconDisplayMenu(iconCat, icon_category_type));

			// The label comes from the enum name with underscores turned into spaces, so
			// Set_L1_Default_Icon becomes "Set L1 Default Icon".
			Text = Name = icon_category_type.ToString().Replace('_', ' ');
		}

		public override void SetMenu(TreeNode node)
		{
			// base.SetMenu runs first, so the visibility rules below override whatever it sets.
			base.SetMenu(node);
			// Clearing ImageIndex removes the image left over from the previous node. ImageKey is
			// set again only when an icons row exists for this node.
			ImageIndex = -1;
			DB_To_XML_Converter.EventIconsData row = null;
			// Event types are looked up by EventType.id and events by BFEvent.eventId, both in the
			// same event icons table.
			if (node is EventTypeNode) {
				row = IconManager.m_event_icons_table.FindByEventId(((EventType)node.Tag).id);
			} 
			if (node is EventNode) {				
				row = IconManager.m_event_icons_table.FindByEventId(((BFEvent)node.Tag).eventId);
			}
			if (row != null) {
				if (m_icon_category_type == IconManager.IconCategoryTypes.Set_Icon) {
					ImageKey = row.Icon.ToString();
				}
				if (m_icon_category_type == IconManager.IconCategoryTypes.Set_L1_Default_Icon) {
					ImageKey = row.Default1stChildIcon.ToString();
				}
				if (m_icon_category_type == IconManager.IconCategoryTypes.Set_L2_Default_Icon) {
					ImageKey = row.Default2ndChildIcon.ToString();
				}
				if (m_icon_category_type == IconManager.IconCategoryTypes.Set_L3_Default_Icon) {
					ImageKey = row.Default3rdChildIcon.ToString();
				}
			}
			// Visible only for event-type or event nodes while icons are shown and the tree allows
			// refresh. Racing card nodes offer only Set_Icon, and non-admin users never see the
			// item.
			Visible = (node is EventTypeNode || node is EventNode) && node.TreeView.ImageList != null && ((EventsTreeview)node.TreeView).AllowNodeRefresh;
			if (node is RacingCardNode && m_icon_category_type != IconManager.IconCategoryTypes.Set_Icon)
				Visible = false;
			if (!frmMain.AdminUser) {
				Visible = false;
			}
		}
	}
	
	/// <summary>
	/// Leaf item that assigns one icon id to the right-clicked node for its category.
	/// </summary>
	public class EventsIconDisplayMenuItem : EventsContextMenuItem
	{
		private IconManager.IconCategoryTypes m_icon_category_type;
		/// <summary>
		/// The "None" item stores Tag 0, which OnClick passes as the icon id.
		/// </summary>
		public EventsIconDisplayMenuItem(IconManager.IconCategoryTypes category) {
			Text = "None";
			Tag = 0;
			m_icon_category_type = category;
		}
		/// <summary>
		/// Tag keeps the dictionary value as an object. The (int) casts in OnClick unbox it, so the
		/// value must be a boxed int.
		/// </summary>
		public EventsIconDisplayMenuItem(System.Collections.IDictionaryEnumerator en, IconManager.IconCategoryTypes category) {
			Text=en.Key.ToString();
			ImageKey=en.Value.ToString();
			m_icon_category_type = category;
			Tag = en.Value;
		}

		protected override void OnClick(EventArgs e)
		{
			TreeNode node = GetNode();
			// event_id stays 0 for node types other than event types and events; then nothing is
			// stored, but an EventsTreeNode still gets its in-memory icon fields updated below.
			long event_id = 0;
			if (node is EventTypeNode) {
				 event_id = ((EventType) node.Tag).id;
			} 
			if (node is EventNode) {
				event_id = ((BFEvent) node.Tag).eventId;
			}
			if (event_id != 0) {
				IconManager.SetEventIcon(event_id, (int)Tag, m_icon_category_type);
			}
			
			if(node is EventsTreeNode) {
				EventsTreeNode eventNode = (EventsTreeNode)node;
				// Writes the id into the node field that matches the category, then SetImages
				// applies it on screen.
				if (m_icon_category_type == IconManager.IconCategoryTypes.Set_Icon) {
					eventNode.iconID = (int) Tag;
				}
				if (m_icon_category_type == IconManager.IconCategoryTypes.Set_L1_Default_Icon) {
					eventNode.Icon_D1_ID = (int) Tag;
				}
				if (m_icon_category_type == IconManager.IconCategoryTypes.Set_L2_Default_Icon) {
					eventNode.Icon_D2_ID = (int) Tag;
				}
				if (m_icon_category_type == IconManager.IconCategoryTypes.Set_L3_Default_Icon) {
					eventNode.Icon_D3_ID = (int) Tag;
				}
				eventNode.SetImages();
			}
			
			base.OnClick(e);
		}
	}

	/// <summary>
	/// Toggles icon display for the whole tree by setting or clearing its ImageList.
	/// </summary>
	public class EventsShowIconsMenuItem : EventsContextMenuItem
	{
		public EventsShowIconsMenuItem() {}

		public override void SetMenu(TreeNode node)
		{
			// Reads GetNode() instead of the node parameter. Without a node the item is hidden;
			// otherwise the text offers Show when the tree has no ImageList and Hide when it has
			// one.
			TreeNode tNode = GetNode();
			Visible = tNode != (TreeNode) null;
			if (tNode != (TreeNode) null &&	tNode.TreeView != null && tNode.TreeView.ImageList == null)
			{				
				Text = TranslationManager.Translate("Form Action", "Show Icons");
			}
			else
			{
				Text = TranslationManager.Translate("Form Action", "Hide Icons");
			}
		}

		protected override void OnClick(EventArgs e)
		{
			EventsTreeview tv = (EventsTreeview)GetNode().TreeView;
			if(tv != null) {
				// Turning icons back on assigns the shared IconManager list and calls RefreshIcons
				// so each top-level node re-applies its images. Turning them off only clears the
				// list.
				if(tv.ImageList == null) {
					tv.ImageList = IconManager.m_ImageList;
					tv.RefreshIcons();
				}
				else tv.ImageList = null;
			}
			base.OnClick(e);
		}

	}

	/// <summary>
	/// "Priority" item: adds the market type of the right-clicked summary to the tree's MarketSort
	/// option and repopulates the tree.
	/// </summary>
	public class SortMarketMenu : EventsContextMenuItem
	{
		MarketSummaryNode Node;
		MatchesTreeview TreeView;
		public SortMarketMenu(MatchesTreeview tv) {
			ImageKey = "97";
			Text = TranslationManager.Translate("Navigator Menu","Priority");
			TreeView = tv;
		}

		public override void SetMenu(TreeNode node)
		{
			if((node is MarketSummaryNode)
			&& BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betfair) {
				Visible = true;
				// The node is kept here because OnClick has no node argument. It keeps the value
				// from the last time the item was shown.
				Node = node as MarketSummaryNode;
			} else Visible = false;
			base.SetMenu(node);
		}
		
		protected override void OnClick(EventArgs e)
		{
			// Any exception from adding the sort entry or repopulating is swallowed, so the click
			// still reaches base.OnClick.
			try {
				if(Node != null) {
					TreeView.DisplayOptions.MarketSort.Add(((MarketSummary)Node.Tag).marketTypeNg);
					TreeView.PopulateLoadedData();
				}
			} catch(Exception) {}
			base.OnClick(e);
		}

	}
	
	/// <summary>
	/// "Open" submenu with Grid, Ladder and Both views for a market summary node.
	/// </summary>
	public class OpenMarketMenu : EventsContextMenuItem
	{
		public OpenMarketMenu() {
			ImageKey = "180";
			Text = TranslationManager.Translate("Navigator Menu","Open");
			DropDownItems.Add(new OpenMarketMenuItem(OpenMarketViewEnum.Grid, "172"));
			DropDownItems.Add(new OpenMarketMenuItem(OpenMarketViewEnum.Ladder, "173"));
			DropDownItems.Add(new OpenMarketMenuItem(OpenMarketViewEnum.Both, "178"));
		}
		public override void SetMenu(TreeNode node)
		{
			Visible = node is MarketSummaryNode;
			base.SetMenu(node);
		}
		
		public class OpenMarketMenuItem : EventsContextMenuItem
		{
			MarketSummaryNode Node;
			OpenMarketViewEnum Type;
			
			public OpenMarketMenuItem(OpenMarketViewEnum type, string imageKey) {
				ImageKey = imageKey;
				Text = TranslationManager.Translate("Navigator Menu",type.ToString());
				Type = type;
			}

			public override void SetMenu(TreeNode node)
			{
				// Does not call base.SetMenu. Node is null for other node types, but the parent
				// menu is hidden for them.
				Node = node as MarketSummaryNode;
			}
			
			protected override void OnClick(EventArgs e)
			{
				// Raises the static MarketSelected event with the chosen view and Navigator as the
				// source. A left click in OnNodeMouseClick raises the same event with the default
				// view option.
				EventsTreeview.MarketSelected.TriggerEvent(new OpenMarketInfo(new MarketKey(Node.Tag as MarketSummary), Type, OpenMarketSourceEnum.Navigator));
				base.OnClick(e);
			}
		}
	}

	/// <summary>
	/// Removes the right-clicked market from the user's My Markets list and rebuilds that tree.
	/// </summary>
	public class RemoveMyMarketMenu : EventsContextMenuItem
	{
		public RemoveMyMarketMenu() {
			ImageKey = "96";
			Text = TranslationManager.Translate("Navigator Tree Menu","Remove Market");
		}

		protected override void OnClick(EventArgs e)
		{
			TreeNode node = GetNode();
			MarketSummary summary = node.Tag as MarketSummary;
			// Only the first entry with a matching market id is removed. The break leaves the loop
			// right after Remove, so enumeration does not continue over the changed collection.
			foreach(UserMarket market in ApplicationOptionsManager.ApplicationOptions.MyMarkets) {
				if(market.MarketId == summary.marketId)
				{
					ApplicationOptionsManager.ApplicationOptions.MyMarkets.Remove(market);
					break;
				}
			}
			(node.TreeView as MyMarketsTreeView).PopulateMyMarkets();
			// Toolbars are refreshed after the list change because they may show the My Markets
			// entries.
			Toolbar.RefreshAllToolbars.TriggerEvent();
		}
		public override void SetMenu(TreeNode node)
		{
			Visible = node is MyMarketsMarketSummaryNode;
			base.SetMenu(node);
		}
	}

	#endregion
    /// <summary>
    /// Pairs a meeting name with an icon id; both fields are readonly, so the pair cannot change
    /// after construction.
    /// </summary>
    public class RaceMeetingFilter
    {
        public readonly string MeetingName;
        public readonly int IconId;
        public RaceMeetingFilter(string meetingName, int iconId)
        {
            MeetingName = meetingName;
            IconId = iconId;
        }
    }
	/// <summary>
	/// Base navigator tree. Subclasses supply LoadData, AllowNodeRefresh and, optionally, a derived
	/// options type.
	/// </summary>
	public abstract class EventsTreeview : TreeView
	{
		public const int HORSE_RACE_CARD_ID = 13;
		public const int GREYHOUND_RACE_CARD_ID = 15;
		
		public readonly EventsTreeOptions DisplayOptions;
		
		/// <summary>
		/// These nodes are static, so all trees share them.
		/// </summary>
		public static RacingCardNode HorseRacingCardNode, GreyhoundRacingCardNode;

		/// <summary>
		/// Menu item tied to a tree; its visibility follows the tree's own Visible value.
		/// </summary>
		public abstract class EventsTreeviewToolStripMenuItem: FenleVioToolStripMenuItem<EventsTreeview> {
			public EventsTreeviewToolStripMenuItem(EventsTreeview tv): base(tv,"",tv) {}
			
			public override void SetMenu()
			{
				Visible = MenuObject.Visible;
				base.SetMenu();
			}
		}

		public abstract bool AllowNodeRefresh {get;}
		
		public class EventsTreeOptions: ObjectOptions<EventsTreeOptions> {
			protected override EventsTreeOptions NewObjectOptions()
			{
				return new EventsTreeOptions();
			}
			protected override void SetObject(object obj) {}
		}
		
		protected virtual EventsTreeOptions NewOptions {
			get {return new EventsTreeOptions();}
		}
		
		protected int iconID;

		protected bool performingUpdate;

		/// <summary>
		/// Set by the Expand All and Expand Events items before they expand a node.
		/// </summary>
		public bool expandEventsOnly;

		public bool PerformingUpdate {
			get {return performingUpdate;}
		}
		
		public int IconID {
			get { return iconID; }
		}
		
		public abstract void LoadData();

		/// <summary>
		/// Static, so one subscription receives market-open requests from every tree.
		/// </summary>
		public static readonly VoidEventWithParam<OpenMarketInfo> MarketSelected
			= new VoidEventWithParam<OpenMarketInfo>();
		
		public readonly VoidEvent NodesAdded = new VoidEvent();

		/// <summary>
		/// Initialise adds the Loading placeholder and the context menu before the options load.
		/// The handlers then tie this tree to the line option, profile save and load, and the
		/// shared refresh events.
		/// </summary>
		public EventsTreeview(NavigatorControl.NavigatorMenu menu)
		{
			this.TabStop = false;
			InitializeComponent();
			ImageList = IconManager.m_ImageList;
			ImageKey = "41";
			SelectedImageKey = "41";
			Initialise();

			// Options are created through the virtual NewOptions, so a subclass such as
			// AllMarketsTreeView gets its own options type, which its DisplayOptions property then
			// casts back.
			DisplayOptions = ObjectOptions<EventsTreeOptions>.LoadCoreOptions(NewOptions);

			ResizeRedraw = false;

			ApplicationOptionsManager.ApplicationOptions.ShowNavigatorLines.OnChanged.EventHandlers += SetLines;
			ProfileSchemeManager.SaveSettingsScheme.EventHandlers += DisplayOptions.SaveCustomProfile;
			ProfileSchemeManager.LoadSettingsScheme.EventHandlers += DisplayOptions.LoadCustomProfile;
			
			ProfileSchemeManager.SchemeLoaded1.EventHandlers += OnSchemeLoaded;
			NavigatorSelector.EventTypesRefreshing.EventHandlers += RefreshingData;
			NavigatorSelector.EventTypesRefreshed.EventHandlers += RefreshData;
		}
		
		private void InitializeComponent()
		{
			BorderStyle= System.Windows.Forms.BorderStyle.None;
			Dock= System.Windows.Forms.DockStyle.Fill;
			Font= new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			ForeColor= System.Drawing.Color.Black;
			ImeMode= System.Windows.Forms.ImeMode.On;
			Indent= 15;
			ItemHeight= 19;
			LineColor= System.Drawing.Color.DimGray;
			Location= new System.Drawing.Point(5, 5);
			Name = "EventsTreeview";
			RightToLeft= System.Windows.Forms.RightToLeft.No;
			Scrollable = true;
			ShowRootLines= true;
			Size= new System.Drawing.Size(288, 563);
		}
		public virtual void Initialise()
		{
			// Add the default node
			Nodes.Add(TranslationManager.Translate("Navigator Selection","Loading"));
			// The placeholder uses image key 42, the same key as the refresh menu item.
			Nodes[0].ImageKey = Nodes[0].SelectedImageKey = "42";

			// Set up events menu
			ContextMenuStrip = new EventsContextMenu();
			SetLines();
		}

		private void SetLines() {
			// Lines and plus/minus buttons follow one option. When it is off, OnNodeMouseClick
			// toggles nodes on a left click instead.
			ShowPlusMinus = ShowLines = ApplicationOptionsManager.ApplicationOptions.ShowNavigatorLines.Value;
		}
		
		protected override void Dispose(bool disposing)
		{
			// Options are saved before the thread check. A call from another thread saves once
			// there and again inside the Dispose invoked on the UI thread.
			DisplayOptions.SaveCoreOptions();

			if(InvokeRequired) {
				Invoke((MethodInvoker)delegate { Dispose(disposing); });
				return;
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Handler for EventTypesRefreshing; it replaces every node with the Loading placeholder.
		/// </summary>
		public void RefreshingData() {
			if(BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betfair) {
				Nodes.Clear();
				Nodes.Add(TranslationManager.Translate("Navigator Selection","Loading"));
				Nodes[0].ImageKey = Nodes[0].SelectedImageKey = "42";
			}
		}
		
		/// <summary>
		/// Handler for EventTypesRefreshed; it reloads only when the exchange flag is Betfair.
		/// </summary>
		public void RefreshData() {
			if(BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betfair) LoadData();
		}
		
		protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
		{
			// Pairs with the ResumeLayout in OnAfterExpand, so layout stays suspended while the
			// node expands.
			SuspendLayout();
			base.OnBeforeExpand(e);
		}
		
		protected override void OnAfterExpand(TreeViewEventArgs e)
		{
			base.OnAfterExpand(e);
			if(e.Node is EventsTreeNode) ((EventsTreeNode)e.Node).OnExpand();
			// After an expand the node becomes selected, except in MatchesTreeview.
			if ((SelectedNode != e.Node) && !(this is MatchesTreeview))
				SelectedNode = e.Node;
			ResumeLayout();
			NavigatorControl.TriggerLayout.TriggerEvent();
		}

		protected override void OnAfterCollapse(TreeViewEventArgs e)
		{
			base.OnAfterCollapse(e);
			if(e.Node is EventsTreeNode) ((EventsTreeNode)e.Node).OnCollapse();
			NavigatorControl.TriggerLayout.TriggerEvent();
		}
		  
		protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
		{
			// A left click on a market opens it, and a left click on a coupon link opens a
			// floating coupon form that closes when the coupon raises CloseCoupon.
			if(e.Node.Tag is MarketSummary && e.Button==MouseButtons.Left) {
				MarketSelected.TriggerEvent(new OpenMarketInfo(new MarketKey((MarketSummary)e.Node.Tag), ApplicationOptionsManager.ApplicationOptions.DefaultMarketOpen.Value, OpenMarketSourceEnum.Navigator));
			}

			if(e.Node.Tag is CouponLink && e.Button==MouseButtons.Left) {
				Coupon coupon = Coupon.LoadCoupon(e.Node.Tag as CouponLinkX);
				if(coupon != null) {
                    FloatingCouponControlOptions options = ObjectOptions<Forms.Floating_Controls.FloatingForm.FloatingControlOptions>.LoadCoreOptions(new FloatingCouponControlOptions()) as FloatingCouponControlOptions;
					Forms.Floating_Controls.FloatingCouponForm fcf = new Forms.Floating_Controls.FloatingCouponForm(
						((CouponLink)(e.Node.Tag as CouponLinkX)).couponName, options, new CouponControl(coupon, options));
					coupon.CloseCoupon.EventHandlers += fcf.Close;
					fcf.Show();
				}
			}
			
			// When lines are hidden, a left click on any non-market node toggles it and skips the
			// base handler.
			if(ApplicationOptionsManager.ApplicationOptions.ShowNavigatorLines == false
				&& e.Button == MouseButtons.Left
				&& !(e.Node is MarketSummaryNode))
			{
				if(e.Node.IsExpanded) e.Node.Collapse();
				else e.Node.Expand();
			} else base.OnNodeMouseClick(e);

		}

		protected override void OnGotFocus(EventArgs e)
		{
			if(SelectedNode != (TreeNode) null) SelectedNode.EnsureVisible();
			base.OnGotFocus(e);
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			// The menu is set up for the hit node, which is null on empty space, before the
			// selection moves to that node.
			TreeNode node = HitTest(e.Location).Node;
			
			if(e.Button == MouseButtons.Right) {
				((EventsContextMenu)ContextMenuStrip).SetMenu(node);
				if(node != null && !node.IsSelected) SelectedNode = node;
			}
			base.OnClick(e);
		}

		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			base.OnPaint(e);
		}

		protected virtual void OnSchemeLoaded() {
			SetLines();
		}
		
		/// <summary>
		/// Walks only the top-level nodes; each EventsTreeNode refreshes its own children.
		/// </summary>
		public void RefreshIcons()
		{
			BeginUpdate();
			for(int i = 0; i < Nodes.Count; i++) {
				if(Nodes[i] is EventsTreeNode) ((EventsTreeNode)Nodes[i]).RefreshIcons();
			}
			EndUpdate();
		}
		
		/// <summary>
		/// A plain node counts as 1 and an EventsTreeNode reports its own count; for example, a
		/// tree holding only the Loading placeholder gives 1.
		/// </summary>
		public int VisibleNodes
		{
			get {
				int count = 0;
				foreach(TreeNode node in Nodes) {
					if(node is EventsTreeNode) count += ((EventsTreeNode)node).VisibleNodes;
					else count++;
				}
				return count;
			}
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			// Entering the control clears a selected market or coupon node, so the tree no longer
			// shows it as selected.
			if((SelectedNode is MarketSummaryNode) || (SelectedNode is CouponNode)) SelectedNode = (TreeNode) null;
			base.OnMouseEnter(e);
		}
		
	}

    #region All Markets
    /// <summary>
    /// Tree listing all sports, reloaded when the login state changes.
    /// </summary>
    public class AllMarketsTreeView : EventsTreeview
    {
        protected override EventsTreeOptions NewOptions
        {
            get { return new AllMarketsTreeTreeOptions(); }
        }

        public new AllMarketsTreeTreeOptions DisplayOptions
        {
            get { return (AllMarketsTreeTreeOptions)base.DisplayOptions; }
        }

        public AllMarketsTreeView(NavigatorControl.NavigatorMenu menu)
            : base(menu)
        {
            frmMain.LoggedIn.OnChanged.EventHandlers += LoadData;
            iconID = 41;
            // Creates the window handle at once, which InvokeRequired and Invoke depend on before
            // the control is shown.
            CreateHandle();
            this.Name = "AllMarketsTreeView";
        }

        public override string ToString()
        {
            return "All Markets";
        }


        public override bool AllowNodeRefresh
        {
            get { return true; }
        }

        /// <summary>
        /// Starts the event-types task asynchronously for all sports, passing this tree along with
        /// it.
        /// </summary>
        public override void LoadData()
        {
            (new BetfairAPIImplementations.GetEventTypes(GetEventTypesTask.EventTypesEnum.AllSports, this)).ExecuteTaskAsync();
        }

        public void PopulateLoadedData(TreeNode[] NewNodes)
        {
            // A null or empty array keeps the current nodes, such as the Loading placeholder, but
            // NodesAdded is raised in every case.
            if (NewNodes != null && NewNodes.Length > 0)
            {
                Nodes.Clear();
                Nodes.AddRange(NewNodes);
            }

            NodesAdded.TriggerEvent();
        }

        /// <summary>
        /// Derived options type, so this tree's settings are created as AllMarketsTreeTreeOptions.
        /// </summary>
        public class AllMarketsTreeTreeOptions : EventsTreeOptions
        {
            protected override EventsTreeOptions NewObjectOptions()
            {
                return new AllMarketsTreeTreeOptions();
            }
            protected override void SetObject(object obj) { }
        }
    }
	    #endregion 
}
