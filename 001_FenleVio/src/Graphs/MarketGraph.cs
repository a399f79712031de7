using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;
using FenleVio.Options;
using ZedGraph;
using MarketStatusEnum = BetfairAPI.MarketStatusEnum;
using Selection = FenleVio.CoreDataTypes.Selection;

namespace FenleVio.Graphs
{
    /// <summary>
    /// Base of the streaming charts: a ZedGraph control bound to one market and selection. Each
    /// tick of GraphRefresher the chart asks its history for DataPoints samples taken SampleRate
    /// milliseconds apart (X is the sample index, 0 the oldest), and redraws when the last point
    /// or the sample moved. The context menu holds the base entries, then the chart's own
    /// (PostBaseMenuItems), then "This Chart Is.." and "Layout" as the last two.
    /// </summary>
    public abstract class MarketGraph : ZedGraphControl, IMarketGraph
    {
        public enum ShowPricesEnum
        {
            Both,
            Left,
            Right,
            None
        }

        /// <summary>
        /// The one timer every chart (and the floating chart windows) refresh on; stopped at exit.
        /// </summary>
        public static readonly Timer GraphRefresher = new Timer { Interval = 1000 };

        /// <summary>
        /// The chart ranges offered in the menu.
        /// </summary>
        public static readonly string[] ChartRanges = { "1min", "2min", "5min", "10min", "15min", "30min", "1h", "2h", "4h" };

        /// <summary>
        /// Sample rates offered, in seconds.
        /// </summary>
        private static readonly int[] DefaultSampleRates = { 1, 2, 5, 10, 15, 30, 60 };

        public readonly VoidEvent MarketChanged = new VoidEvent();

        /// <summary>
        /// Market status changes are drawn as vertical lines from +5000 to -5000, beyond any axis.
        /// </summary>
        protected readonly PointPairList PointPairListStatus = new PointPairList();
        protected readonly LineItem LineItemStatus = new LineItem("");

        private readonly MarketGraphOptions graphOptions;
        private readonly List<KeyValuePair<long, MarketStatusEnum>> StatusChanges = new List<KeyValuePair<long, MarketStatusEnum>>();
        private Selection bfSelection;
        private Market bfMarket;
        private PointPair LastPointPair;
        private long LastSample = -1;
        private bool OptionsApplied;

        public GraphHolder GraphHolder { get; set; }

        public MarketGraphOptionsBase options => graphOptions;

        protected MarketGraphOptions Options => graphOptions;

        /// <summary>
        /// The Y axis follows the data, so every update may move it; a fixed axis is set with the
        /// options only.
        /// </summary>
        protected bool HasExpandingYAxis { get; set; }

        public Selection BFSelection
        {
            get { return bfSelection; }
            set
            {
                if (bfSelection == value) return;
                if (BFMarket != null) ClearData();
                bfSelection = value;
                if (value != null && value.Market != bfMarket) BFMarket = value.Market;
                UpdateData(true);
            }
        }

        public Market BFMarket
        {
            get { return bfMarket; }
            set
            {
                if (bfMarket == value) return;
                if (bfMarket != null) ClearData();
                bfMarket = value;
                StatusChanges.Clear();
                MarketChanged.TriggerEvent();
                UpdateData(true);
            }
        }

        /// <summary>
        /// The sample interval in milliseconds: the chosen rate, or the next offered one above it.
        /// </summary>
        protected int SampleRate
        {
            get
            {
                int[] rates = SampleRates;
                foreach (int rate in rates)
                {
                    if (rate * 1000 >= graphOptions.SampleRate) return rate * 1000;
                }
                return rates.Length > 0 ? rates[rates.Length - 1] * 1000 : 1000;
            }
        }

        /// <summary>
        /// The number of samples across the chart range.
        /// </summary>
        protected int DataPoints => Math.Min(5000, Math.Max(2, (int)(RangeMilliseconds(graphOptions.ChartRange) / SampleRate)));

        /// <summary>
        /// The sample rates this chart offers, in seconds.
        /// </summary>
        protected virtual int[] SampleRates => DefaultSampleRates;

        protected abstract PointPair GetLastPointPair { get; }

        protected MarketGraph(MarketGraphOptions options)
        {
            graphOptions = options;
            Name = options.Name;
            Dock = DockStyle.Fill;
            IsShowContextMenu = false;
            IsShowPointValues = false;
            IsEnableHZoom = IsEnableVZoom = IsEnableWheelZoom = false;
            IsEnableHPan = IsEnableVPan = false;

            GraphPane.Title.IsVisible = false;
            GraphPane.Legend.IsVisible = false;
            GraphPane.XAxis.Title.IsVisible = false;
            GraphPane.YAxis.Title.IsVisible = false;
            GraphPane.Y2Axis.Title.IsVisible = false;
            GraphPane.Margin.All = 2;
            GraphPane.XAxis.Scale.FontSpec.Border.IsVisible = false;
            GraphPane.XAxis.ScaleFormatEvent += XAxis_ScaleFormatEvent;
            GraphPane.YAxis.ScaleFormatEvent += OnYAxisScaleFormat;
            GraphPane.Y2Axis.ScaleFormatEvent += OnYAxisScaleFormat;

            LineItemStatus.Points = PointPairListStatus;
            LineItemStatus.Color = Color.Red;
            LineItemStatus.Symbol.Type = SymbolType.None;
            LineItemStatus.Line.Style = DashStyle.Dash;
            GraphPane.CurveList.Add(LineItemStatus);

            ContextMenuStrip = new MarketGraphMenu(this);
            ContextMenuStrip.Items.Add(new GraphTimePeriodSubMenu(options.chartRange, ChartRanges));
            ContextMenuStrip.Items.Add(new SampleRateSubMenu(this));
            ContextMenuStrip.Items.Add(new EnhancedTypeEnumSubMenu<MarketGraphOptions.BackgroundSchemeEnum>(options.backgroundScheme, TranslationManager.Translate("Graphs", "Background"), "Graphs", "163"));
            ContextMenuStrip.Items.Add(new EnhancedTypeBoolMenuItem(options.autoShrinkYAxis, TranslationManager.Translate("Graphs", "Auto Shrink Axis")));
            ContextMenuStrip.Items.Add(new ToolStripSeparator());
            PostBaseMenuItems();
            ContextMenuStrip.Items.Add(new GraphHolder.GraphSwitcherSubMenu(options, this));
            ContextMenuStrip.Items.Add(new GraphHolder.GraphLayoutSubMenu(this));

            options.OnChanged.EventHandlers += SetOptions;
            GraphRefresher.Tick += GraphRefresher_Tick;
            if (!GraphRefresher.Enabled) GraphRefresher.Start();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                GraphRefresher.Tick -= GraphRefresher_Tick;
                graphOptions.OnChanged.EventHandlers -= SetOptions;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// ZedGraphControl's constructor already makes the handle (it measures the pane), before
        /// the pane and this chart's options are set: options are applied from the handles made
        /// after that.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (graphOptions != null) SetOptions();
        }

        protected virtual void PostBaseMenuItems()
        {
        }

        private void GraphRefresher_Tick(object sender, EventArgs e)
        {
            UpdateData();
        }

        public void UpdateData()
        {
            UpdateData(false);
        }

        /// <summary>
        /// Fetches the data and redraws when the last point, the sample or the axis moved; a
        /// hidden chart or one without a market does nothing.
        /// </summary>
        private void UpdateData(bool force)
        {
            if (IsDisposed || BFMarket == null || (!force && !Visible)) return;
            try
            {
                if (!OptionsApplied) SetOptions();
                UpdateStatusLine();
                GetData();
                PointPair last = GetLastPointPair;
                long sample = DateTime.Now.Ticks / TimeSpan.FromMilliseconds(SampleRate).Ticks;
                bool changed = force || LastPointPair == null || sample != LastSample || PointPairChanged(last, LastPointPair);
                LastPointPair = last == null ? null : last.Clone();
                LastSample = sample;
                if (HasExpandingYAxis) changed |= SetYAxis();
                if (changed)
                {
                    SetXAxis();
                    AxisChange();
                    Invalidate();
                }
            }
            catch (Exception ex)
            {
                ErrorManager.LogException(this, "UpdateData()", ex);
            }
        }

        private void SetXAxis()
        {
            GraphPane.XAxis.Scale.Min = 0;
            GraphPane.XAxis.Scale.Max = DataPoints - 1;
        }

        private void UpdateStatusLine()
        {
            MarketStatusEnum status = BFMarket.MarketStatus;
            if (StatusChanges.Count == 0 || StatusChanges[StatusChanges.Count - 1].Value != status)
                StatusChanges.Add(new KeyValuePair<long, MarketStatusEnum>(DateTime.Now.Ticks, status));

            PointPairListStatus.Clear();
            long now = DateTime.Now.Ticks;
            double step = TimeSpan.FromMilliseconds(SampleRate).Ticks;
            // The first entry is the status found when the chart started, not a change.
            for (int i = 1; i < StatusChanges.Count; i++)
            {
                double x = DataPoints - 1 - (now - StatusChanges[i].Key) / step;
                if (x < 0) continue;
                PointPairListStatus.Add(x, 5000);
                PointPairListStatus.Add(x, -5000);
                PointPairListStatus.Add(PointPair.Missing, PointPair.Missing);
            }
        }

        protected virtual bool PointPairChanged(PointPair PointPair1, PointPair PointPair2)
        {
            return PointPair1.X != PointPair2.X || PointPair1.Y != PointPair2.Y || PointPair1.Z != PointPair2.Z;
        }

        /// <summary>
        /// Applies the options to the pane: fills, label fonts and colours, the horizontal grid;
        /// the Y axis is set once a market is known.
        /// </summary>
        protected virtual void SetOptions()
        {
            OptionsApplied = true;
            MarketGraphOptions o = graphOptions;
            GraphPane.Fill = o.BackgroundFill.Fill;
            GraphPane.Chart.Fill = o.ChartFill.Fill;
            GraphPane.Border.IsVisible = false;
            foreach (Axis axis in new Axis[] { GraphPane.XAxis, GraphPane.YAxis, GraphPane.Y2Axis })
            {
                axis.Scale.FontSpec.Size = o.TextLabelSize;
                axis.Scale.FontSpec.FontColor = o.textLabelColour.Value;
                axis.Color = o.textLabelColour.Value;
            }
            GraphPane.YAxis.MajorGrid.IsVisible = o.ShowHorizontalGrid;
            GraphPane.YAxis.MajorGrid.Color = o.horizontalGridColour.Value;
            GraphPane.YAxis.MajorGrid.DashOn = 1;
            GraphPane.YAxis.MajorGrid.DashOff = o.HorizontalGridType == MarketGraphOptions.HorizontalGridTypeEnum.Dotted ? 2 : 0;
            if (BFMarket != null)
            {
                SetXAxis();
                SetYAxis();
            }
            AxisChange();
            Invalidate();
        }

        /// <summary>
        /// Sets the Y axis range; true when it moved.
        /// </summary>
        protected abstract bool SetYAxis();

        protected abstract void GetData();

        public virtual void ClearData()
        {
            PointPairListStatus.Clear();
            LastPointPair = null;
            Invalidate();
        }

        /// <summary>
        /// Widens min and max (ladder indexes) to the Y values of a visible list.
        /// </summary>
        protected void SetMinMaxYAxis(ref int min, ref int max, PointPairList list, bool isVisible)
        {
            if (!isVisible || list == null) return;
            foreach (PointPair point in list)
            {
                if (point.IsInvalid) continue;
                min = Math.Min(min, (int)Math.Floor(point.Y));
                max = Math.Max(max, (int)Math.Ceiling(point.Y));
            }
        }

        protected virtual string YAxis_ScaleFormatEvent(GraphPane pane, Axis axis, double val, int index)
        {
            return val.ToString();
        }

        private string OnYAxisScaleFormat(GraphPane pane, Axis axis, double val, int index)
        {
            return YAxis_ScaleFormatEvent(pane, axis, val, index);
        }

        /// <summary>
        /// A sample index shows as the clock time of that sample.
        /// </summary>
        private string XAxis_ScaleFormatEvent(GraphPane pane, Axis axis, double val, int index)
        {
            return DateTime.Now.AddMilliseconds(-(DataPoints - 1 - val) * SampleRate).ToString("HH:mm:ss");
        }

        /// <summary>
        /// Milliseconds of a range such as "30s", "5min", "1h" or "1d"; an unknown text gives five
        /// minutes.
        /// </summary>
        public static double RangeMilliseconds(string range)
        {
            double value;
            if (range != null)
            {
                if (range.EndsWith("min") && double.TryParse(range.Substring(0, range.Length - 3), out value)) return value * 60000;
                if (range.EndsWith("s") && double.TryParse(range.Substring(0, range.Length - 1), out value)) return value * 1000;
                if (range.EndsWith("h") && double.TryParse(range.Substring(0, range.Length - 1), out value)) return value * 3600000;
                if (range.EndsWith("d") && double.TryParse(range.Substring(0, range.Length - 1), out value)) return value * 86400000;
            }
            return 300000;
        }

        /// <summary>
        /// Refreshes its entries on opening. The layout entries act on the chart's splitter, so a
        /// chart held outside a splitter (the market overview) hides them.
        /// </summary>
        private class MarketGraphMenu : ContextMenuStrip
        {
            private readonly MarketGraph Graph;

            public MarketGraphMenu(MarketGraph graph)
            {
                Graph = graph;
                ImageList = IconManager.m_ImageList;
            }

            protected override void OnOpening(System.ComponentModel.CancelEventArgs e)
            {
                bool inSplitter = Graph.GraphHolder != null && Graph.GraphHolder.ParentContainer != null;
                foreach (ToolStripItem item in Items)
                {
                    if (item is GraphHolder.GraphSwitcherSubMenu || item is GraphHolder.GraphLayoutSubMenu)
                    {
                        item.Visible = inSplitter;
                        if (!inSplitter) continue;
                    }
                    if (item is FenleVioMenu) (item as FenleVioMenu).SetMenu();
                }
                base.OnOpening(e);
            }
        }

        private class SampleRateSubMenu : TimeSubMenu
        {
            public SampleRateSubMenu(MarketGraph graph)
                : base(graph.graphOptions.sampleRate, Array.ConvertAll(graph.SampleRates, rate => rate * 1000), TranslationManager.Translate("Graphs", "Sample Rate"))
            {
            }
        }

        /// <summary>
        /// Which sides carry price labels, how many, their size and colour.
        /// </summary>
        public class PriceLabelsSubMenu : FenleVioToolStripMenuItem<MarketGraphOptions>
        {
            public PriceLabelsSubMenu(MarketGraph graph) : base(graph.graphOptions, TranslationManager.Translate("Graphs", "Price Labels"))
            {
                ImageKey = "13";
                MarketGraphOptions options = graph.graphOptions;
                DropDownItems.Add(new EnhancedTypeEnumSubMenu<ShowPricesEnum>(options.showPrices, TranslationManager.Translate("Graphs", "Show Prices"), "Graphs"));
                DropDownItems.Add(new EnhancedTypeIntSubMenu(options.maxPriceLabels, TranslationManager.Translate("Graphs", "Number of Labels"), 2, 20, null));
                DropDownItems.Add(new EnhancedTypeFloatSubMenu(options.textLabelSize, TranslationManager.Translate("Graphs", "Text Size"), 6f, 24f, 1f, null));
                DropDownItems.Add(new ColourChooserSubMenu(options.textLabelColour, TranslationManager.Translate("Graphs", "Text Colour"), true));
                if (options is LinePriceGraph.LinePriceGraphOptions) DropDownItems.Add((options as LinePriceGraph.LinePriceGraphOptions).LabelsMenu());
                if (options is MacdGraph.MacdGraphOptions) DropDownItems.Add((options as MacdGraph.MacdGraphOptions).LabelsMenu());
                if (options is MarketOverviewGraph.MarketOverviewGraphOptions) DropDownItems.Add((options as MarketOverviewGraph.MarketOverviewGraphOptions).LabelsMenu());
                SetMenu();
            }
        }

        /// <summary>
        /// The horizontal grid: off, dotted or solid, and its colour.
        /// </summary>
        public class GraphHorizontalGridSubMenu : FenleVioToolStripMenuItem<MarketGraphOptions>
        {
            public GraphHorizontalGridSubMenu(MarketGraph graph) : base(graph.graphOptions, TranslationManager.Translate("Graphs", "Horizontal Grid"))
            {
                ImageKey = "160";
                DropDownItems.Add(new EnhancedTypeEnumSubMenu<MarketGraphOptions.HorizontalGridTypeEnum>(graph.graphOptions.horizontalGridType, TranslationManager.Translate("Graphs", "Grid Lines"), "Graphs"));
                DropDownItems.Add(new ColourChooserSubMenu(graph.graphOptions.horizontalGridColour, TranslationManager.Translate("Graphs", "Grid Colour"), true));
                SetMenu();
            }
        }

        /// <summary>
        /// The settings every chart has: background scheme and fills, price labels, grid, Y axis
        /// behaviour, chart range and sample rate.
        /// </summary>
        public abstract class MarketGraphOptions : MarketGraphOptionsBase
        {
            public enum BackgroundSchemeEnum
            {
                System,
                Original,
                Traditional,
                Snow,
                Dusk,
                Night,
                Bet_Devil,
                TALLALOR_Pro
            }

            public enum HorizontalGridTypeEnum
            {
                Off,
                Dotted,
                Solid
            }

            private string name = "";
            private bool Loading;
            public readonly EnhancedType<BackgroundSchemeEnum> backgroundScheme = new EnhancedType<BackgroundSchemeEnum>(BackgroundSchemeEnum.System);
            public readonly EnhancedType<ShowPricesEnum> showPrices = new EnhancedType<ShowPricesEnum>(ShowPricesEnum.Both);
            public readonly EnhancedType<int> maxPriceLabels = new EnhancedType<int>(5);
            public readonly EnhancedType<float> textLabelSize = new EnhancedType<float>(12);
            public readonly EnhancedType<Color> textLabelColour = new EnhancedType<Color>(Color.Black);
            public readonly EnhancedType<Color> horizontalGridColour = new EnhancedType<Color>(Color.LightGray);
            public readonly EnhancedType<HorizontalGridTypeEnum> horizontalGridType = new EnhancedType<HorizontalGridTypeEnum>(HorizontalGridTypeEnum.Dotted);
            public readonly BOOL autoShrinkYAxis = new BOOL(true);
            public readonly EnhancedType<string> chartRange = new EnhancedType<string>("5min");
            /// <summary>
            /// Milliseconds between samples.
            /// </summary>
            public readonly EnhancedType<int> sampleRate = new EnhancedType<int>(2000);
            private FillOptions backgroundFill = new FillOptions();
            private FillOptions chartFill = new FillOptions();

            protected MarketGraphOptions()
            {
                backgroundFill.fillColour1.Value = backgroundFill.fillColour2.Value = SystemColors.Control;
                chartFill.fillColour1.Value = chartFill.fillColour2.Value = Color.White;
                backgroundScheme.OnChanged.EventHandlers += OnBackgroundSchemeChanged;
                foreach (VoidEvent changed in new VoidEvent[] { backgroundScheme.OnChanged, showPrices.OnChanged, maxPriceLabels.OnChanged, textLabelSize.OnChanged,
                    textLabelColour.OnChanged, horizontalGridColour.OnChanged, horizontalGridType.OnChanged, autoShrinkYAxis.OnChanged, chartRange.OnChanged,
                    sampleRate.OnChanged, backgroundFill.OnChanged, chartFill.OnChanged })
                {
                    changed.EventHandlers += OnChanged.TriggerEvent;
                }
            }

            /// <summary>
            /// A scheme picked by the user repaints the chart; one read from a file or copied in
            /// keeps the colours stored with it.
            /// </summary>
            public BackgroundSchemeEnum BackgroundScheme
            {
                get { return backgroundScheme.Value; }
                set
                {
                    Loading = true;
                    backgroundScheme.Value = value;
                    Loading = false;
                }
            }

            public override string Name
            {
                get { return name; }
                set { name = value; }
            }

            public ShowPricesEnum ShowPrices { get { return showPrices.Value; } set { showPrices.Value = value; } }
            public int MaxPriceLabels { get { return Math.Max(1, maxPriceLabels.Value); } set { maxPriceLabels.Value = value; } }
            public float TextLabelSize { get { return textLabelSize.Value; } set { textLabelSize.Value = value; } }
            public int TextLabelColour { get { return textLabelColour.Value.ToArgb(); } set { textLabelColour.Value = Color.FromArgb(value); } }
            public int HorizontalGridColour { get { return horizontalGridColour.Value.ToArgb(); } set { horizontalGridColour.Value = Color.FromArgb(value); } }
            public HorizontalGridTypeEnum HorizontalGridType { get { return horizontalGridType.Value; } set { horizontalGridType.Value = value; } }
            public bool AutoShrinkYAxis { get { return autoShrinkYAxis.Value; } set { autoShrinkYAxis.Value = value; } }
            public string ChartRange { get { return chartRange.Value; } set { chartRange.Value = value; } }
            public int SampleRate { get { return sampleRate.Value; } set { sampleRate.Value = value; } }

            public bool ShowHorizontalGrid => horizontalGridType.Value != HorizontalGridTypeEnum.Off;

            public FillOptions BackgroundFill
            {
                get { return backgroundFill; }
                set { backgroundFill.SetOptions(value); }
            }

            public FillOptions ChartFill
            {
                get { return chartFill; }
                set { chartFill.SetOptions(value); }
            }

            /// <summary>
            /// The font of the labels a chart draws itself.
            /// </summary>
            public Font GetFont()
            {
                return new Font("Tahoma", Math.Max(6f, TextLabelSize * 0.6f), FontStyle.Bold);
            }

            private void OnBackgroundSchemeChanged()
            {
                if (!Loading) SetBackgroundScheme(backgroundScheme.Value);
            }

            /// <summary>
            /// Sets the background, label and grid colours of a scheme; the charts add their line
            /// colours.
            /// </summary>
            protected virtual void SetBackgroundScheme(BackgroundSchemeEnum BackgroundScheme)
            {
                switch (BackgroundScheme)
                {
                    case BackgroundSchemeEnum.System:
                        SetColours(SystemColors.Control, SystemColors.Control, Color.White, Color.White, SystemColors.ControlText, Color.LightGray);
                        break;
                    case BackgroundSchemeEnum.Original:
                        SetColours(Color.White, Color.LightGoldenrodYellow, Color.White, Color.White, Color.Black, Color.LightGray);
                        break;
                    case BackgroundSchemeEnum.Traditional:
                        SetColours(Palette.Colour("Header Light Shade"), Palette.Colour("Header Dark Shade"), Color.White, Palette.Colour("Header Light Shade"), Palette.Colour("Header Text"), Color.Gray);
                        break;
                    case BackgroundSchemeEnum.Snow:
                        SetColours(Color.White, Color.White, Color.White, Color.WhiteSmoke, Color.DimGray, Color.Gainsboro);
                        break;
                    case BackgroundSchemeEnum.Dusk:
                        SetColours(Color.MidnightBlue, Color.Black, Color.FromArgb(30, 30, 60), Color.Black, Color.White, Color.DimGray);
                        break;
                    case BackgroundSchemeEnum.Night:
                        SetColours(Color.Black, Color.Black, Color.Black, Color.Black, Color.White, Color.FromArgb(60, 60, 60));
                        break;
                    case BackgroundSchemeEnum.Bet_Devil:
                        SetColours(Color.FromArgb(240, 246, 254), Color.FromArgb(240, 246, 254), Color.White, Color.White, Color.Black, Color.FromArgb(200, 210, 230));
                        break;
                    case BackgroundSchemeEnum.TALLALOR_Pro:
                        SetColours(Palette.Colour("Control Back Color"), Palette.Colour("Control Back Color"), Palette.Colour("Ladder Chart Background"), Palette.Colour("Ladder Chart Background"), Palette.Colour("Header Dark Shade"), Palette.Colour("Header Light Shade"));
                        break;
                }
            }

            private void SetColours(Color back1, Color back2, Color chart1, Color chart2, Color text, Color grid)
            {
                backgroundFill.fillColour1.Value = back1;
                backgroundFill.fillColour2.Value = back2;
                chartFill.fillColour1.Value = chart1;
                chartFill.fillColour2.Value = chart2;
                chartFill.Gradient = backgroundFill.Gradient = 90;
                textLabelColour.Value = text;
                horizontalGridColour.Value = grid;
            }

            /// <summary>
            /// Copies the settings of every chart into this one; the scheme is taken without
            /// repainting, as its colours are copied too.
            /// </summary>
            protected override void SetObject(object obj)
            {
                MarketGraphOptions other = obj as MarketGraphOptions;
                Name = other.Name;
                BackgroundScheme = other.BackgroundScheme;
                ShowPrices = other.ShowPrices;
                MaxPriceLabels = other.MaxPriceLabels;
                TextLabelSize = other.TextLabelSize;
                TextLabelColour = other.TextLabelColour;
                HorizontalGridColour = other.HorizontalGridColour;
                HorizontalGridType = other.HorizontalGridType;
                AutoShrinkYAxis = other.AutoShrinkYAxis;
                ChartRange = other.ChartRange;
                SampleRate = other.SampleRate;
                backgroundFill.SetOptions(other.BackgroundFill);
                chartFill.SetOptions(other.ChartFill);
            }
        }
    }
}
