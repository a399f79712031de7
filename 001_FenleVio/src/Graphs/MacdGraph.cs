/*
 * Draws a MACD chart for the selected runner's price history. GetData fills fast and slow
 * moving-average buffers, using simple or exponential averages as the options choose. It builds
 * the MACD line from those buffers and then the signal line from the MACD line. SetYAxis fits both
 * axes to a range that is symmetric around zero and covers every valid point. The nested
 * MacdGraphOptions class holds the line settings, data type and label placement. It forwards
 * change events from its parts, and its CreateGraph method is the only way to build the graph.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;
using FenleVio.Options;
using BetfairAPI.TaskBase;
using ZedGraph;

namespace FenleVio.Graphs
{
    public class MacdGraph : MarketGraph
    {
        /// <summary>
        /// These two line items are the only curves this graph adds. Initialise binds them to the
        /// MACD and signal point lists, so ZedGraph draws whatever GetData writes into those lists.
        /// </summary>
        private readonly LineItem LineItemMAMACD = new LineItem(TranslationManager.Translate("Graphs", "MACD Average"));
        private readonly LineItem LineItemMASignal = new LineItem(TranslationManager.Translate("Graphs", "MACD Signal"));

        /// <summary>
        /// The fast and slow lists are working buffers: GetData fills them and passes them into the
        /// MACD calculation. No curve is attached to them, and ClearData leaves them as they are.
        /// </summary>
        private readonly PointPairList PointPairListMAFast = new PointPairList();
        private readonly PointPairList PointPairListMASlow = new PointPairList();
        private readonly PointPairList PointPairListMAMACD = new PointPairList();
        private readonly PointPairList PointPairListMASignal = new PointPairList();

        protected MacdGraphOptions Options => base.Options as MacdGraphOptions;

        protected override int[] SampleRates => ApplicationOptionsManager.ChartsDropListOptions.CandleSampleRates.ToArray();

        /// <summary>
        /// Adds up the last MACD point and the last signal point, coordinate by coordinate, so a
        /// move in either line changes the result. For example, MACD (100, 0.5) and signal (100,
        /// 0.3) give (200, 0.8). An empty list adds nothing.
        /// </summary>
        protected override PointPair GetLastPointPair
        {
            get
            {
                var Point = new StockPt();
                if (PointPairListMAMACD.Count > 0)
                {
                    Point.X += PointPairListMAMACD[PointPairListMAMACD.Count - 1].X;
                    Point.Y += PointPairListMAMACD[PointPairListMAMACD.Count - 1].Y;
                }
                if (PointPairListMASignal.Count > 0)
                {
                    Point.X += PointPairListMASignal[PointPairListMASignal.Count - 1].X;
                    Point.Y += PointPairListMASignal[PointPairListMASignal.Count - 1].Y;
                }
                return Point;
            }
        }

        /// <summary>
        /// The constructor is private, so graphs are created only through
        /// MacdGraphOptions.CreateGraph.
        /// </summary>
        private MacdGraph(MacdGraphOptions options) : base(options)
        {
            Initialise();
        }

        /// <summary>
        /// Menu order is grid, labels, data type, a separator, then the MACD and signal line menus.
        /// When the exchange flag is Betdaq, the third data type entry is removed, and a stored LTP
        /// choice is changed to Back.
        /// </summary>
        protected override void PostBaseMenuItems()
        {
            ContextMenuStrip.Items.Add(new GraphHorizontalGridSubMenu(this));
            ContextMenuStrip.Items.Add(new PriceLabelsSubMenu(this));
            var DataTypeSubMenu = new EnhancedTypeEnumSubMenu<MarketGraphOptionsBase.PriceDisplayTypeEnum>(Options.dataType, TranslationManager.Translate("MACD Chart", "Chart Data"), "MACD Chart", "13");
            if (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq)
            {
                DataTypeSubMenu.DropDownItems.Remove(DataTypeSubMenu.DropDownItems[2]);
                if (Options.dataType.Value == MarketGraphOptionsBase.PriceDisplayTypeEnum.LTP)
                {
                    Options.dataType.Value = MarketGraphOptionsBase.PriceDisplayTypeEnum.Back;
                }
            }
            ContextMenuStrip.Items.Add(DataTypeSubMenu);
            ContextMenuStrip.Items.Add(new ToolStripSeparator());
            ContextMenuStrip.Items.Add(Options.MAMACD_LineOptions.ContextMenu(TranslationManager.Translate("Graphs", "MACD"), Options));
            ContextMenuStrip.Items.Add(Options.MASignal_LineOptions.ContextMenu(TranslationManager.Translate("Graphs", "MACD Signal"), Options));
        }

        /// <summary>
        /// Points the two line items at their lists and adds them as curves. It takes the inherited
        /// status curve off the pane. The Y and Y2 axes get identical tic and label styling, and Y2
        /// is made visible so the scale shows on both sides. OnChartTypeChanged then refreshes the
        /// graph.
        /// </summary>
        private void Initialise()
        {
            LineItemMAMACD.Points = PointPairListMAMACD;
            GraphPane.CurveList.Add(LineItemMAMACD);
            LineItemMASignal.Points = PointPairListMASignal;
            GraphPane.CurveList.Add(LineItemMASignal);
            GraphPane.CurveList.Remove(LineItemStatus);
            GraphPane.YAxis.MajorTic.IsInside = true;
            GraphPane.YAxis.MajorTic.IsOpposite = true;
            GraphPane.YAxis.MajorTic.Color = Color.FromArgb(100, 100, 100);
            GraphPane.YAxis.Scale.FontSpec.IsBold = true;
            GraphPane.YAxis.Scale.IsLabelsInside = true;
            GraphPane.YAxis.Title.Gap = 0;
            GraphPane.Y2Axis.IsVisible = true;
            GraphPane.Y2Axis.MajorTic.IsInside = true;
            GraphPane.Y2Axis.MajorTic.IsOpposite = true;
            GraphPane.Y2Axis.MajorTic.Color = Color.FromArgb(100, 100, 100);
            GraphPane.Y2Axis.Scale.FontSpec.IsBold = true;
            GraphPane.Y2Axis.Scale.IsLabelsInside = true;
            GraphPane.Y2Axis.Title.Gap = 0;
            OnChartTypeChanged();
        }

        /// <summary>
        /// Copies option values onto the pane and the line items before the base class applies its
        /// own settings. LabelsInside drives both axes together.
        /// </summary>
        protected override void SetOptions()
        {
            GraphPane.YAxis.MajorGrid.IsVisible = Options.ShowHorizontalGrid;
            Options.MAMACD_LineOptions.SetLineItem(LineItemMAMACD);
            Options.MASignal_LineOptions.SetLineItem(LineItemMASignal);
            GraphPane.Y2Axis.Scale.IsLabelsInside = GraphPane.YAxis.Scale.IsLabelsInside = Options.LabelsInside;
            base.SetOptions();
        }

        /// <summary>
        /// Starts from a range of -2 to 2 and widens it to the floor and ceiling of each valid MACD
        /// point. It does the same for the signal point at the same index, when the signal list is
        /// long enough to have one. Invalid points are skipped. For example, values of -3.4 and 1.2
        /// widen the range to -4 and 2.
        /// </summary>
        protected override bool SetYAxis()
        {
            var YMin = -2;
            var YMax = 2;

            for (var i = 0; i < PointPairListMAMACD.Count; i++)
            {
                var MACDPoint = PointPairListMAMACD[i];
                var Max = (int)System.Math.Ceiling(MACDPoint.Y);
                var Min = (int)System.Math.Floor(MACDPoint.Y);
                if (!MACDPoint.IsInvalid) YMin = YMin < Min ? YMin : Min;
                if (!MACDPoint.IsInvalid) YMax = YMax > Max ? YMax : Max;
                if (PointPairListMASignal.Count > i)
                {
                    var SignalPoint = PointPairListMASignal[i];
                    Max = (int)System.Math.Ceiling(SignalPoint.Y);
                    Min = (int)System.Math.Floor(SignalPoint.Y);
                    if (!SignalPoint.IsInvalid) YMin = YMin < Min ? YMin : Min;
                    if (!SignalPoint.IsInvalid) YMax = YMax > Max ? YMax : Max;
                }
            }
            // Mirrors the larger side so zero sits in the middle: -4 and 2 become -4 and 4, and -1
            // and 3 become -3 and 3.
            if (System.Math.Abs(YMin) > YMax)
            {
                YMax = YMin * -1;
            }
            if (System.Math.Abs(YMin) < YMax)
            {
                YMin = YMax * -1;
            }
            // Both axes get the same limits, a step of 1 and a zero line. The method always
            // returns true.
            GraphPane.YAxis.Scale.Min = GraphPane.Y2Axis.Scale.Min = YMin;
            GraphPane.YAxis.Scale.Max = GraphPane.Y2Axis.Scale.Max = YMax;
            GraphPane.YAxis.Scale.MajorStep = GraphPane.Y2Axis.Scale.MajorStep = 1;
            GraphPane.YAxis.MajorGrid.IsZeroLine = GraphPane.Y2Axis.MajorGrid.IsZeroLine = true;
            return true;
        }

        /// <summary>
        /// Does nothing when no selection is set. The order is required: fast and slow must be
        /// filled before the MACD call reads them, and the MACD list must be filled before the
        /// signal call reads it. Each frequency option is multiplied by 1000 before it is passed
        /// on.
        /// </summary>
        protected override void GetData()
        {
            if (BFSelection != null)
            {
                if (Options.MAMACD_LineOptions.CalculationType == MarketGraphOptionsBase.MacdLineItemOptions.MACDCalculationTypeEnum.SMA)
                {
                    BFSelection.ChartInfoHistory.GetPointPairListMovingAverageData(DataPoints, SampleRate, PointPairListMAFast, (Options.MAMACD_LineOptions.FastFrequency * 1000), Options.DataType, true);
                    BFSelection.ChartInfoHistory.GetPointPairListMovingAverageData(DataPoints, SampleRate, PointPairListMASlow, (Options.MAMACD_LineOptions.SlowFrequency * 1000), Options.DataType, true);
                }
                else
                {
                    BFSelection.ChartInfoHistory.GetPointPairListExponentialMovingAverageData(DataPoints, SampleRate, PointPairListMAFast, (Options.MAMACD_LineOptions.FastFrequency * 1000), Options.DataType, true);
                    BFSelection.ChartInfoHistory.GetPointPairListExponentialMovingAverageData(DataPoints, SampleRate, PointPairListMASlow, (Options.MAMACD_LineOptions.SlowFrequency * 1000), Options.DataType, true);
                }
                BFSelection.ChartInfoHistory.GetPointPairListMacdData(DataPoints, SampleRate, PointPairListMAFast, PointPairListMASlow, PointPairListMAMACD);
                BFSelection.ChartInfoHistory.GetPointPairListMacdSignalData(DataPoints, SampleRate, PointPairListMAMACD, PointPairListMASignal, Options.MASignal_LineOptions.MovingAverageFrequency * 1000);
            }
        }

        /// <summary>
        /// Clears only the two plotted lists before the base clear; the fast and slow buffers are
        /// kept.
        /// </summary>
        public override void ClearData()
        {
            PointPairListMAMACD.Clear();
            PointPairListMASignal.Clear();
            base.ClearData();
        }

        /// <summary>
        /// Writes tick labels as the raw number, with no extra formatting.
        /// </summary>
        protected override string YAxis_ScaleFormatEvent(GraphPane pane, Axis axis, double val, int index)
        {
            return val.ToString();
        }

        private void OnChartTypeChanged()
        {
            Refresh();
        }

        /// <summary>
        /// Treats two points as different when X or Y differs at all; the comparison is exact, with
        /// no tolerance.
        /// </summary>
        protected override bool PointPairChanged(PointPair PointPair1, PointPair PointPair2)
        {
            return (PointPair1.X != PointPair2.X || PointPair1.Y != PointPair2.Y);
        }

        /// <summary>
        /// Settings for the MACD graph. Defaults are LTP data, labels inside, fast and slow
        /// frequencies of 5 and 30, a signal average of 10, a signal frequency of 5 and a label
        /// size of 14.
        /// </summary>
        public class MacdGraphOptions : MarketGraphOptions
        {
            public EnhancedType<int> macdSignalFrequency;
            private BOOL labelsInside;
            public readonly EnhancedType<MarketGraphOptionsBase.PriceDisplayTypeEnum> dataType;
            private MarketGraphOptionsBase.MacdLineItemOptions mAMACD_LineOptions;
            private MarketGraphOptionsBase.MovingAverageLineItemOptions mASignal_LineOptions;

            /// <summary>
            /// Copies settings from another MacdGraphOptions. The line settings are copied into the
            /// existing line option objects rather than replacing them, so their event
            /// subscriptions stay in place.
            /// </summary>
            protected override void SetObject(object obj)
            {
                var options = obj as MacdGraphOptions;
                DataType = options.DataType;
                MAMACD_LineOptions.SetOptions(options.MAMACD_LineOptions);
                MASignal_LineOptions.SetOptions(options.MASignal_LineOptions);
                LabelsInside = options.LabelsInside;
                base.SetObject(obj);
            }

            protected override MarketGraphOptionsBase NewObjectOptions()
            {
                return new MacdGraphOptions();
            }

            /// <summary>
            /// Builds a graph bound to this options instance.
            /// </summary>
            public override IMarketGraph CreateGraph()
            {
                return new MacdGraph(this);
            }

            /// <summary>
            /// Dusk and Night use the same colours. Any scheme not tested here leaves the line
            /// colours unchanged. The base scheme is applied last.
            /// </summary>
            protected override void SetBackgroundScheme(BackgroundSchemeEnum BackgroundScheme)
            {
                {
                    if (BackgroundScheme == BackgroundSchemeEnum.Dusk)
                    {
                        MAMACD_LineOptions.lineColor.Value = Color.Yellow;
                        MASignal_LineOptions.lineColor.Value = Color.Lime;
                    }
                }

                {
                    if (BackgroundScheme == BackgroundSchemeEnum.Bet_Devil)
                    {
                        MAMACD_LineOptions.lineColor.Value = Color.FromArgb(200, 200, 000);
                        MASignal_LineOptions.lineColor.Value = Color.FromArgb(128, 255, 128);
                    }
                }

                {
                    if (BackgroundScheme == BackgroundSchemeEnum.Original)
                    {
                        MAMACD_LineOptions.lineColor.Value = Color.Blue;
                        MASignal_LineOptions.lineColor.Value = Color.Red;
                    }
                }

                {
                    if (BackgroundScheme == BackgroundSchemeEnum.Night)
                    {
                        MAMACD_LineOptions.lineColor.Value = Color.Yellow;
                        MASignal_LineOptions.lineColor.Value = Color.Lime;
                    }
                }
                base.SetBackgroundScheme(BackgroundScheme);
            }

            public int MacdSignalFrequency { get => macdSignalFrequency.Value; set => macdSignalFrequency.Value = value; }

            public MarketGraphOptionsBase.PriceDisplayTypeEnum DataType { get => dataType.Value; set => dataType.Value = value; }

            public bool LabelsInside { get => labelsInside.Value; set => labelsInside.Value = value; }

            /// <summary>
            /// When a different instance is assigned, the setter unsubscribes the old line options
            /// from this object's OnChanged and subscribes the new one. Assigning the current
            /// instance again changes nothing.
            /// </summary>
            public MarketGraphOptionsBase.MacdLineItemOptions MAMACD_LineOptions
            {
                get => mAMACD_LineOptions;
                set
                {
                    if (mAMACD_LineOptions != null && mAMACD_LineOptions != value) mAMACD_LineOptions.OnChanged.EventHandlers -= OnChanged.TriggerEvent;
                    if (mAMACD_LineOptions == null || mAMACD_LineOptions != value)
                        value.OnChanged.EventHandlers += OnChanged.TriggerEvent;
                    mAMACD_LineOptions = value;
                }
            }

            /// <summary>
            /// Uses the same subscription handover as MAMACD_LineOptions, for the signal line.
            /// </summary>
            public MarketGraphOptionsBase.MovingAverageLineItemOptions MASignal_LineOptions
            {
                get => mASignal_LineOptions;
                set
                {
                    if (mASignal_LineOptions != null && mASignal_LineOptions != value) mASignal_LineOptions.OnChanged.EventHandlers -= OnChanged.TriggerEvent;
                    if (mASignal_LineOptions == null || mASignal_LineOptions != value)
                        value.OnChanged.EventHandlers += OnChanged.TriggerEvent;
                    mASignal_LineOptions = value;
                }
            }

            /// <summary>
            /// Creates the backing fields and sets the defaults. It subscribes the two line option
            /// objects and labelsInside, so their changes raise this object's OnChanged.
            /// </summary>
            public MacdGraphOptions()
            {
                macdSignalFrequency = new EnhancedType<int>(5);
                dataType = new EnhancedType<MarketGraphOptionsBase.PriceDisplayTypeEnum>(MarketGraphOptionsBase.PriceDisplayTypeEnum.LTP);
                labelsInside = new BOOL(true);
                mAMACD_LineOptions = new MarketGraphOptionsBase.MacdLineItemOptions();
                mASignal_LineOptions = new MarketGraphOptionsBase.MovingAverageLineItemOptions();
                MAMACD_LineOptions.lineColor.Value = Color.Blue;
                MAMACD_LineOptions.FastFrequency = 5;
                MAMACD_LineOptions.SlowFrequency = 30;
                MAMACD_LineOptions.OnChanged.EventHandlers += OnChanged.TriggerEvent;
                MASignal_LineOptions.lineColor.Value = Color.Red;
                MASignal_LineOptions.MovingAverageFrequency = 10;
                MASignal_LineOptions.OnChanged.EventHandlers += OnChanged.TriggerEvent;
                TextLabelSize = 14;
                labelsInside.OnChanged.EventHandlers += OnChanged.TriggerEvent;
            }

            /// <summary>
            /// Applies all the defaults first, then sets the name.
            /// </summary>
            public MacdGraphOptions(string name) : this()
            {
                Name = name;
            }

            /// <summary>
            /// The menu item is bound to labelsInside, so toggling it raises OnChanged through the
            /// subscription made in the constructor.
            /// </summary>
            public EnhancedTypeBoolMenuItem LabelsMenu()
            {
                return new EnhancedTypeBoolMenuItem(labelsInside, TranslationManager.Translate("Graphs", "Labels Inside"));
            }
        }
    }
}
