/*
 * Builds the info bar's text-row panels and its selection chart panel. TextLinesInfoControl drives
 * the text panels: SetData empties Lines, lets the subclass's GetLines refill them through Add,
 * then sets the header's item count. DoLayout sizes the height from the row count, and OnPaint
 * draws each row as a translated bold label in the left half and the value right-aligned in the
 * right half. Each subclass supplies rows from the main market or the current selection, along
 * with its own options class, header text and visibility rule. MarketStauusControl also listens to
 * a static refusal event and a shared one-second timer, while SelectionGraphControl draws a chart
 * image scaled to the panel width.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;
using FenleVio.Options;
using static FenleVio.Forms.Floating_Controls.FloatingForm;

namespace FenleVio.Controls
{
	/// <summary>
	/// An info bar panel that shows rows of text, one label and value a row; the rows come from
	/// the main info bar's market or selection.
	/// </summary>
	public abstract class TextLinesInfoControl : MainInfoPanel.InfoControl
	{
		/// <summary>
		/// Rebuilt from scratch on every SetData; subclasses append to it only through Add while
		/// GetLines runs.
		/// </summary>
		protected readonly List<KeyValuePair<string, string>> Lines = new List<KeyValuePair<string, string>>();
		/// <summary>
		/// Layout height and paint positions both step by this amount, e.g. 3 rows with 2 pixels of
		/// padding top and bottom give a height of 52.
		/// </summary>
		private const int RowHeight = 16;

		/// <summary>
		/// Each panel derives its own options class: the options file is named by the class.
		/// </summary>
		public abstract class TextLinesDisplayOptions : InfoControlDisplayOptions { }

		/// <summary>
		/// HeaderMainText is virtual and is read here in the base constructor; the overrides shown
		/// all return constants, so the name resolves to the subclass's header text.
		/// </summary>
		protected TextLinesInfoControl(LayoutManager layout_manager, MainInfoPanel mainPanel) : base(layout_manager, mainPanel) { Name = HeaderMainText; }

		/// <summary>
		/// Implementations call Add once per row in display order; Lines is already empty when this
		/// runs.
		/// </summary>
		protected abstract void GetLines();

		protected override void SetData()
		{
			// Without the clear, rows would pile up on every refresh.
			Lines.Clear();
			GetLines();
			// The header's count is the number of rows GetLines produced.
			Header.ItemCount = Lines.Count;
		}

		protected override void SetColors()
		{
			BackColor = Palette.Colour("Control Back Color");
			ForeColor = Color.Black;
		}

		protected override void DoLayout()
		{
			// With zero rows only the padding is left.
			Height = Lines.Count * RowHeight + Padding.Top + Padding.Bottom;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			int y = Padding.Top;
			// Integer division drops an odd pixel, e.g. an inner width of 201 gives two 100-pixel
			// halves.
			int half = (Width - Padding.Left - Padding.Right) / 2;
			using (Brush brush = new SolidBrush(ForeColor))
			{
				foreach (KeyValuePair<string, string> line in Lines)
				{
					// Only the label is translated, under the "Misc Controls" group; the value is
					// drawn as given.
					e.Graphics.DrawString(TranslationManager.Translate("Misc Controls", line.Key), LayoutManager.BoldFont, brush, new RectangleF(Padding.Left, y, half, RowHeight), MainInfoPanel.InfoControl.StringFormat_Left_Center);
					e.Graphics.DrawString(line.Value, LayoutManager.StandardFont, brush, new RectangleF(Padding.Left + half, y, half, RowHeight), MainInfoPanel.InfoControl.StringFormat_Right_Center);
					y += RowHeight;
				}
			}
		}

		protected void Add(string label, string value)
		{
			// A null value is stored as an empty string, so every row always has text to draw.
			Lines.Add(new KeyValuePair<string, string>(label, value ?? ""));
		}
	}

	/// <summary>
	/// The main market's event, time, status, in-play delay and amount matched.
	/// </summary>
	public class MarketInformationControl : TextLinesInfoControl
	{
		public MarketInformationControl(LayoutManager layout_manager, MainInfoPanel mainPanel) : base(layout_manager, mainPanel) { }

		public class MarketInformationDisplayOptions : TextLinesDisplayOptions { protected override FloatingControlOptions NewObjectOptions() { return new MarketInformationDisplayOptions(); } }
		protected override InfoControlDisplayOptions NewOptions { get { return new MarketInformationDisplayOptions(); } }

		public override string HeaderMainText { get { return "Market Information"; } }
		public override string HelpFile { get { return "Market Information"; } }
		public override bool IsSelectionControl { get { return false; } }

		protected override void GetLines()
		{
			Add("Event", Market.DisplayEventName);
			Add("Market", Market.DisplayMarketName);
			Add("Time", Market.DisplayMarketTime);
			// The status and the in-play delay are shown through their ToString text.
			Add("Status", Market.MarketStatus.ToString());
			Add("In-Play Delay", Market.Delay.ToString());
			Add("Total Matched", Market.DisplayTotalMatched);
		}
	}

	/// <summary>
	/// The main market's status and the clock, with the last refusal an order met (stake too
	/// small, market suspended ...), raised through APIErrorHandler.
	/// </summary>
	public class MarketStauusControl : TextLinesInfoControl
	{
		/// <summary>
		/// Static so any code can report an order refusal without holding a control; every instance
		/// subscribes and keeps only the latest message.
		/// </summary>
		public static readonly VoidEventWithParam<string> APIErrorHandler = new VoidEventWithParam<string>();
		/// <summary>
		/// One-second clock shared by the controls that show the time.
		/// </summary>
		public static readonly Timer ClockTimer = new Timer { Interval = 1000, Enabled = true };
		/// <summary>
		/// Empty means no refusal has been seen yet, and GetLines then adds only two rows.
		/// </summary>
		private string lastError = "";
		private DateTime lastErrorTime;

		public MarketStauusControl(LayoutManager layout_manager, MainInfoPanel mainPanel) : base(layout_manager, mainPanel)
		{
			APIErrorHandler.EventHandlers += OnAPIError;
			// Each tick asks visible instances to repaint once a second; hidden ones are skipped.
			ClockTimer.Tick += (s, e) => { if (Visible) Invalidate(); };
		}

		public class MarketStatusDisplayOptions : TextLinesDisplayOptions { protected override FloatingControlOptions NewObjectOptions() { return new MarketStatusDisplayOptions(); } }
		protected override InfoControlDisplayOptions NewOptions { get { return new MarketStatusDisplayOptions(); } }

		public override string HeaderMainText { get { return "Market Status"; } }
		public override string HelpFile { get { return "Market Status"; } }
		public override bool IsSelectionControl { get { return false; } }

		private void OnAPIError(string error)
		{
			lastError = error;
			lastErrorTime = DateTime.Now;
			// The event can be raised off the window's thread, so the refresh is posted with
			// BeginInvoke when needed and run directly otherwise.
			if (InvokeRequired) BeginInvoke(new VoidEvent.VoidDelegate(Refresh)); else Refresh();
		}

		protected override void GetLines()
		{
			Add("Status", Market.MarketStatus.ToString());
			Add("Time", DateTime.Now.ToLongTimeString());
			// The row label is the refusal's short time, and underscores become spaces, e.g.
			// "STAKE_TOO_SMALL" shows as "STAKE TOO SMALL".
			if (lastError.Length > 0) Add(lastErrorTime.ToShortTimeString(), lastError.Replace('_', ' '));
		}
	}

	/// <summary>
	/// The selected runner's name and silk.
	/// </summary>
	public class HorseInfoControl : TextLinesInfoControl
	{
		public HorseInfoControl(LayoutManager layout_manager, MainInfoPanel mainPanel) : base(layout_manager, mainPanel) { }

		public class HorseInfoDisplayOptions : TextLinesDisplayOptions { protected override FloatingControlOptions NewObjectOptions() { return new HorseInfoDisplayOptions(); } }
		protected override InfoControlDisplayOptions NewOptions { get { return new HorseInfoDisplayOptions(); } }

		public override string HeaderMainText { get { return "Horse Information"; } }
		public override string HelpFile { get { return "Horse Information"; } }
		/// <summary>
		/// Hidden unless a current selection exists and it has a silk image.
		/// </summary>
		public override bool ShowMe { get { return base.ShowMe && LayoutManager.Selection != null && LayoutManager.Selection.SilkImage != null; } }

		protected override void GetLines()
		{
			Selection selection = LayoutManager.Selection;
			// With no selection the panel gets no rows.
			if (selection == null) return;
			Add("Selection", selection.DisplayNameFull);
			Add("Last Traded", selection.DisplayLastTradedPrice);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Image silk = LayoutManager.Selection == null ? null : LayoutManager.Selection.SilkImage;
			// The silk goes in an 18 by 15 box at the top right, 20 pixels in from the right
			// padding, drawn after the text rows.
			if (silk != null) e.Graphics.DrawImage(silk, Width - Padding.Right - 20, Padding.Top, 18, 15);
		}
	}

	/// <summary>
	/// While a race runs: each runner with its last traded price, shortest first.
	/// </summary>
	public class HorseRacingLiveInfoControl : TextLinesInfoControl
	{
		public HorseRacingLiveInfoControl(LayoutManager layout_manager, MainInfoPanel mainPanel) : base(layout_manager, mainPanel) { }

		public class HorseRacingLiveInfoDisplayOptions : TextLinesDisplayOptions { protected override FloatingControlOptions NewObjectOptions() { return new HorseRacingLiveInfoDisplayOptions(); } }
		protected override InfoControlDisplayOptions NewOptions { get { return new HorseRacingLiveInfoDisplayOptions(); } }

		public override string HeaderMainText { get { return "Horse Racing Live Info"; } }
		public override string HelpFile { get { return "Horse Racing Live Info"; } }
		public override bool IsSelectionControl { get { return false; } }
		/// <summary>
		/// Shown only for race-timer markets.
		/// </summary>
		public override bool ShowMe { get { return base.ShowMe && Market != null && Market.IsRaceTimerMarket; } }

		protected override void GetLines()
		{
			List<Selection> runners = new List<Selection>(Market.Selections);
			// Runners without a traded price (zero or less) are dropped; the rest sort ascending,
			// so a price of 2.5 lists before 4.0.
			runners.RemoveAll(s => s.LastPriceMatched <= 0);
			runners.Sort((x, y) => x.LastPriceMatched.CompareTo(y.LastPriceMatched));
			foreach (Selection s in runners) Add(s.DisplayName, s.DisplayLastTradedPrice);
		}
	}

	/// <summary>
	/// Once a race is over: the first three by shortest last traded price.
	/// </summary>
	public class HorseRacingQuickResultsControl : TextLinesInfoControl
	{
		public HorseRacingQuickResultsControl(LayoutManager layout_manager, MainInfoPanel mainPanel) : base(layout_manager, mainPanel) { }

		public class HorseRacingQuickResultsDisplayOptions : TextLinesDisplayOptions { protected override FloatingControlOptions NewObjectOptions() { return new HorseRacingQuickResultsDisplayOptions(); } }
		protected override InfoControlDisplayOptions NewOptions { get { return new HorseRacingQuickResultsDisplayOptions(); } }

		public override string HeaderMainText { get { return "Horse Racing Quick Results"; } }
		public override string HelpFile { get { return "Horse Racing Quick Results"; } }
		public override bool IsSelectionControl { get { return false; } }
		/// <summary>
		/// Shown once a race-timer market is no longer ACTIVE.
		/// </summary>
		public override bool ShowMe { get { return base.ShowMe && Market != null && Market.IsRaceTimerMarket && Market.MarketStatus != BetfairAPI.MarketStatusEnum.ACTIVE; } }

		protected override void GetLines()
		{
			List<Selection> runners = new List<Selection>(Market.Selections);
			runners.RemoveAll(s => s.LastPriceMatched <= 0);
			runners.Sort((x, y) => x.LastPriceMatched.CompareTo(y.LastPriceMatched));
			// Up to three rows labelled 1, 2 and 3; with fewer traded runners, fewer rows appear.
			for (int i = 0; i < runners.Count && i < 3; i++) Add((i + 1).ToString(), runners[i].DisplayName);
		}
	}

	/// <summary>
	/// The selected runner's price chart image.
	/// </summary>
	public class SelectionGraphControl : MainInfoPanel.InfoControl
	{
		/// <summary>
		/// Both placeholders are built once per process, one blank and one reading "No Data".
		/// </summary>
		public static readonly Image BlankGraph = NewGraphImage("");
		public static readonly Image BetdaqNoDataGraph = NewGraphImage("No Data");
		private Image chart;

		private static Image NewGraphImage(string text)
		{
			// A fixed 270 by 160 canvas; when no chart is loaded, DoLayout takes its aspect ratio
			// from this image.
			Bitmap bitmap = new Bitmap(270, 160);
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				g.Clear(Color.FromArgb(-657931));
				g.DrawString(text, LayoutManager.StandardFont, Brushes.Black, new RectangleF(0, 0, 270, 160), MainInfoPanel.InfoControl.StringFormat_Center_Center);
			}
			return bitmap;
		}

		public class SelectionGraphDisplayOptions : InfoControlDisplayOptions
		{
			public BOOL Inverse = new BOOL(false);

			protected override void SetObject(object obj)
			{
				base.SetObject(obj);
				// Copies the Inverse flag after the base fields; obj is expected to be a
				// SelectionGraphDisplayOptions, otherwise the as-cast yields null.
				Inverse.Value = (obj as SelectionGraphDisplayOptions).Inverse.Value;
			}

			protected override FloatingControlOptions NewObjectOptions()
			{
				return new SelectionGraphDisplayOptions();
			}
		}

		/// <summary>
		/// A typed view of the base options; the cast relies on NewOptions supplying a
		/// SelectionGraphDisplayOptions.
		/// </summary>
		public new SelectionGraphDisplayOptions DisplayOptions { get { return (SelectionGraphDisplayOptions)base.DisplayOptions; } }

		public SelectionGraphControl(LayoutManager layout_manager, MainInfoPanel mainPanel) : base(layout_manager, mainPanel)
		{
			Name = HeaderMainText;
			// Toggling Inverse triggers Refresh on this control.
			DisplayOptions.Inverse.OnChanged.EventHandlers += Refresh;
			// ChartLoaded is static, so every graph control subscribes and filters by selection in
			// OnChartLoaded.
			Selection.ChartLoaded.EventHandlers += OnChartLoaded;
		}

		/// <summary>
		/// Charts arrive on a worker thread; the repaint is passed to the window's thread.
		/// </summary>
		private void OnChartLoaded(Selection selection)
		{
			// Charts for other selections are ignored, and so is any control that is disposed or
			// has no handle, because BeginInvoke needs a live handle.
			if (selection != LayoutManager.Selection || IsDisposed || !IsHandleCreated) return;
			BeginInvoke((MethodInvoker)Refresh);
		}

		protected override InfoControlDisplayOptions NewOptions { get { return new SelectionGraphDisplayOptions(); } }
		public override string HeaderMainText { get { return "Selection Graph"; } }
		public override string HelpFile { get { return "Selection Graph"; } }

		protected override InfoControlMenu NewContextMenuStrip
		{
			get
			{
				InfoControlMenu menu = new InfoControlMenu(this);
				// The menu's single extra item is bound directly to the Inverse option, with a
				// translated caption.
				menu.Items.Add(new EnhancedTypeBoolMenuItem(((SelectionGraphDisplayOptions)base.DisplayOptions).Inverse, TranslationManager.Translate("Misc Controls", "Inverse Axis")));
				return menu;
			}
		}

		protected override void SetData()
		{
			Selection selection = LayoutManager.Selection;
			// Uses the selection's current chart for the Inverse setting, falling back to the
			// blank image when there is no selection or no chart yet.
			chart = selection == null ? BlankGraph : selection.GetCurrentGraph(DisplayOptions.Inverse.Value, "").Chart ?? BlankGraph;
			// Then asks the selection for its initial graph with the same Inverse setting.
			if (selection != null) selection.GetInitialGraph(DisplayOptions.Inverse.Value, "");
			Header.ItemCount = 1;
		}

		protected override void SetColors()
		{
			BackColor = Palette.Colour("Control Back Color");
		}

		protected override void DoLayout()
		{
			Image image = chart ?? BlankGraph;
			// Scales the image to the inner width while keeping its aspect, e.g. an inner width of
			// 540 with a 270 by 160 image gives 320 plus padding; Math.Max keeps a zero image
			// width from dividing by zero.
			Height = (Width - Padding.Left - Padding.Right) * image.Height / Math.Max(1, image.Width) + Padding.Top + Padding.Bottom;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			// The chart is stretched to fill the padded inner rectangle.
			e.Graphics.DrawImage(chart ?? BlankGraph, new Rectangle(Padding.Left, Padding.Top, Width - Padding.Left - Padding.Right, Height - Padding.Top - Padding.Bottom));
		}
	}
}
