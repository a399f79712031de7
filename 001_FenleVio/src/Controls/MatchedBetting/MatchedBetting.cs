/*
 * Builds a floating matched-betting window whose panel stacks a filter header, a filter control, a
 * column header and a scrolling list of result rows. The form's options hold the filter ranges and
 * ID lists, and SetObject copies them across. On a tick, the panel runs the api and broadcasts its
 * snapshot through a static event. onUpdate, subscribed to that event, passes the list to
 * MatchedItemsPanel, which adds row controls as needed and clears leftover rows. FilterData and
 * FilterDataItem carry filter values and named entries, and FilterDataItem formats its name for
 * display.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;
using FenleVio.Forms;
using FenleVio.Forms.Floating_Controls;
using Ionic.Zip;
using Newtonsoft.Json;

namespace FenleVio.Controls.MatchedBetting
{
	public class MatchedBettingForm : FloatingForm 
	{
		public new MatchedBettingFormOptions DisplayOptions => base.DisplayOptions as MatchedBettingFormOptions;
		public MatchedBettingForm(MatchedBettingFormOptions options) :base(options, new MatchedBettingPanel(options), false)
		{
			this.DoubleBuffered = true;
			this.Icon = IconManager.GetIcon(301);
			this.Header.Refresh();
			this.Text=TranslationManager.Translate("MatchedBetting", "Matched Betting");
			this.JustHideOnClose = true;
			// Set before the handler is attached on the next line, so this assignment does not run
			// OnHideMeChanged; later changes to HideMe toggle Visible.
			this.HideMe.Value = true;
			HideMe.OnChanged.EventHandlers+=OnHideMeChanged;
			
		}
		public BOOL HideMe => DisplayOptions.HideMe;
		public void OnHideMeChanged()
		{
			Visible=!HideMe.Value;
		}
		public override void DoLayout()
		{
			// The height adds the header strip above bm's height, and the width follows bm alone.
			this.Height=this.bm.Height+this.Header.Height;
			this.Width=this.bm.Width;
		}
		public class MatchedBettingFormOptions : FloatingControlOptions
		{
			public EnhancedType<decimal> MatchRatingFrom = new EnhancedType<decimal>(80);
			public EnhancedType<decimal> MatchRatingTo = new EnhancedType<decimal>(200);
			public EnhancedType<decimal> BackOddsFrom = new EnhancedType<decimal>(1.01M);
			public EnhancedType<decimal> BackOddsTo = new EnhancedType<decimal>(20);
			public EnhancedType<decimal> MinLiquidity = new EnhancedType<decimal>(10);
			public EnhancedType<decimal> Commission = new EnhancedType<decimal>(10);
			public List<long> EventTypes = new List<long>();
			public List<long> MarketTypes = new List<long>();
			public List<long> ExchangeTypes = new List<long>();
			public List<long> BookieTypes = new List<long>();
			/// <summary>
			/// Scalar values are overwritten, but the lists are appended with AddRange, so entries
			/// already present stay and copying twice duplicates IDs. If obj is not a
			/// MatchedBettingFormOptions, options is null and the first read throws.
			/// </summary>
			protected override void SetObject(object obj)
			{
				base.SetObject(obj);
				MatchedBettingFormOptions options = obj as MatchedBettingFormOptions;
				MatchRatingFrom.Value = options.MatchRatingFrom.Value;
				MatchRatingTo.Value = options.MatchRatingTo.Value;
				BackOddsFrom.Value = options.BackOddsFrom.Value;
				BackOddsTo.Value = options.BackOddsTo.Value;
				MinLiquidity.Value = options.MinLiquidity.Value;
				Commission.Value = options.Commission.Value;
				EventTypes.AddRange(options.EventTypes);
				MarketTypes.AddRange(options.MarketTypes);
				ExchangeTypes.AddRange(options.ExchangeTypes);
				BookieTypes.AddRange(options.BookieTypes);
			}
			protected override FloatingControlOptions NewObjectOptions()
			{
				return new MatchedBettingFormOptions();
			}
		}
	}

	class MatchedBettingPanel : Panel, IHelpFile, IMatchedBettingFilterControl
	{
		public string HelpFile => "Matched Betting";
		/// <summary>
		/// Static, so every panel instance subscribes to this one event and receives the same
		/// snapshot.
		/// </summary>
		readonly static public VoidEventWithParam<List<MatchedItem>> MatchedItemsChanged = new VoidEventWithParam<List<MatchedItem>>();
		private readonly System.Windows.Forms.Timer ThreadTimer = new System.Windows.Forms.Timer();
		private MatchedBettingFilterControl matchedBettingFilterControl;
		private readonly OddsMatcherApi api = new OddsMatcherApiImpl();
		private MatchedItemsPanel matchedItemsPanel;
		private ItemsHeader itemsHeader;
		private MatchedBettingFilterHeader header;
		private bool rolledUp;
		public MatchedBettingPanel(MatchedBettingForm.MatchedBettingFormOptions options) : base()
		{
			this.DoubleBuffered = true;
			// The filter control and this panel share one api instance.
			matchedBettingFilterControl = new MatchedBettingFilterControl(options, api);
			matchedBettingFilterControl.Dock = DockStyle.Top;
			header = new MatchedBettingFilterHeader(this);
			header.Dock = DockStyle.Top;
			this.Width = 986;
			matchedItemsPanel = new MatchedItemsPanel();
			// Top-docked controls added later sit higher, so from top to bottom the order is
			// header, filter control, itemsHeader, then the item list.
			this.Controls.Add(matchedItemsPanel);
			itemsHeader = new ItemsHeader();
			itemsHeader.Dock = DockStyle.Top;
			this.Controls.Add(itemsHeader);
			this.Controls.Add(matchedBettingFilterControl);
			this.Controls.Add(header);
			doLayout();
			MatchedItemsChanged.EventHandlers+=onUpdate;
			this.PerformLayout();
		}
		/// <summary>
		/// Hidden panels ignore updates. A null snap reaches setData unchanged, and setData returns
		/// early, so the rows keep their previous data.
		/// </summary>
		public void onUpdate(List<MatchedItem> snap)
		{
			if (!Visible)
			{
				return;
			}
			SuspendLayout();
			matchedItemsPanel.setData(snap == null ? null : snap);
			ResumeLayout();
		}
		/// <summary>
		/// Does nothing while hidden. An exception from execute or from reading the snapshot is
		/// discarded, and no listener is notified on that tick.
		/// </summary>
		void onTick(object sender, EventArgs e)
		{
			if (!Visible)
			{
				return;
			}
			try
			{
				
				api.execute(null);
				MatchedItemsChanged.TriggerEvent(api.Snap.MatchedItems);
			}
			catch (Exception)
			{
			}
		}
		public bool RolledUp
		{
			get => rolledUp;
			// Hiding the filter control alone would leave a gap, so doLayout recomputes the
			// heights right after.
			set
			{
				rolledUp = value;
				matchedBettingFilterControl.Visible = !rolledUp;
				doLayout();
			}
		}
		void doLayout()
		{
			// When rolled up, the list grows to 610 pixels to take the filter control's space;
			// otherwise it is 398. In both cases the panel height is the sum of the visible parts
			// plus 2.
			if (RolledUp)
			{
				matchedItemsPanel.Height=609+1;
				this.Height = header.Height + itemsHeader.Height + matchedItemsPanel.Height + 2;
				return;
			}
			matchedItemsPanel.Height = 397+1;
			this.Height = header.Height + matchedBettingFilterControl.Height + itemsHeader.Height + matchedItemsPanel.Height + 2;
		}
	}

	public class MatchedItemsPanel : Panel
    {
		int page = 0;
		public int Page
		{
			get=>page;
			set=> page=value;
		}
		List<MatchedOddsItem> matchedOddsItems = new List<MatchedOddsItem>();

		public MatchedItemsPanel():base()
		{
			this.Width = 986;
			this.Height = 398;
			this.AutoScroll = true;
			this.Dock = DockStyle.Top;
			this.BackColor = FenleVio.Options.Palette.Colour("Control Back Color");
		}
		/// <summary>
		/// Rows are created first so every item has one. Row i then shows item i, and rows beyond
		/// the item count get null. For example, with 5 rows and 3 items, rows 0 to 2 are filled
		/// and rows 3 and 4 are cleared.
		/// </summary>
		public void setData(List<MatchedItem> items)
		{
			if (items == null)
			{
				return;
			}
			IncreaseMatchedOddsItems(items);

			int i = 0;
			foreach (MatchedOddsItem item in matchedOddsItems)
			{
				if (i < items.Count)
				{
					item.setData(items[i]);
					item.BringToFront();
				}
				else
				{
					item.setData(null);
				}
				i++;
			}
		}

		private void IncreaseMatchedOddsItems(List<MatchedItem> items)
		{
			if (items == null)
			{
				return;
			}
			// Rows are only ever added, never removed, so the row count matches the largest list
			// seen so far.
			int missing = items.Count - matchedOddsItems.Count;
			if (missing > 0)
			{
				for (int i = 0; i < missing; i++)
				{
					MatchedOddsItem matchedOddsItem = new MatchedOddsItem();
					matchedOddsItems.Add(matchedOddsItem);
					this.Controls.Add(matchedOddsItem);
					matchedOddsItem.BringToFront();
				}
			}
		}
	}

	public class MatchedItemsSnap
	{
		public List<MatchedItem>MatchedItems { get; set; }
	}
	public class FilterData
	{
		public decimal MatchRatingFrom { get; set; }
		public decimal MatchRatingTo { get; set; }
		public decimal BackOddsFrom { get; set; }
		public decimal BackOddsTo { get; set; }
		public decimal MinLiquidity { get; set; }
		public decimal Commission { get; set; }
		public  List<FilterDataItem> EventTypes = new List<FilterDataItem>();
		public  List<FilterDataItem> MarketTypes = new List<FilterDataItem>();
		public  List<FilterDataItem> Bookmakers = new List<FilterDataItem>();
		public  List<FilterDataItem> Exchanges = new List<FilterDataItem>();

		public FilterData()
		{
			// Every numeric filter starts at zero until a caller assigns it.
			MatchRatingFrom = 0;
			MatchRatingTo = 0;
			BackOddsFrom = 0;
			BackOddsTo = 0;
			MinLiquidity = 0;
			Commission = 0;
		}
	}

	public class FilterDataItem
	{
		public long Id;
		public string Name;
		public string ImageLocation;
		public FilterDataItem(long id, string name, string imageLocation)
		{
			this.Id = id;
			this.Name = name;
			this.ImageLocation = imageLocation;
		}
		/// <summary>
		/// ImageLocation is left null by this overload.
		/// </summary>
		public FilterDataItem(long id,string name)
		{
			this.Id=id;
			this.Name=name;	
		}
		/// <summary>
		/// Replaces underscores with spaces, lowercases the name, and capitalises the first letter
		/// only when the result is longer than two characters. For example, "HORSE_RACING" becomes
		/// "Horse racing" and "UK" becomes "uk". A null Name gives an empty string.
		/// </summary>
		public override string ToString()
		{
			try
			{
				string n = Name==null ? string.Empty : Name.Replace("_", " ");
				n = n.ToLowerInvariant();
				if(n.Length>2)
				{
					n = char.ToUpperInvariant(n[0])+n.Substring(1);
				}
				return n;
			}
			catch
			{
				return Name;
			}
		}
	}
}
