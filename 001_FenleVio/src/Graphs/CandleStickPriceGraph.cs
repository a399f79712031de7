/*
 * Draws a candlestick chart of one selection's price from its chart history, with each price held
 * as a position on the market's odds ladder rather than as odds. GetData fetches four times as
 * many samples at a quarter of the candle sample rate and folds each run of four into one candle.
 * SetYAxis then fits both Y axes to those candles, and YAxis_ScaleFormatEvent turns the
 * whole-number positions back into ladder prices for the labels. The nested options class holds
 * the data type and colours, raises its OnChanged when any of them changes and builds the graph
 * through CreateGraph, the only caller of the private constructor.
 */
using System.Drawing;
using FenleVio.CoreDataTypes;
using FenleVio.Options;
using ZedGraph;
using Selection = FenleVio.CoreDataTypes.Selection;

namespace FenleVio.Graphs
{
    /// <summary>
    /// Price chart of candles: each candle spans one sample at the candle sample rates and is
    /// built from four finer samples of the chosen price (open, high, low, close). Y values are
    /// read as the line price chart reads them, labelled through the market's odds ladder.
    /// </summary>
    public class CandleStickPriceGraph : MarketGraph
    {
        /// <summary>
        /// Number of finer samples folded into one candle; GetData both multiplies the sample count
        /// by it and divides the sample rate by it, so changing it changes both.
        /// </summary>
        private const int SamplesPerCandle = 4;

        /// <summary>
        /// Raw finer samples filled by the chart history and read again on every GetData.
        /// </summary>
        private readonly PointPairList PointPairListPrice = new PointPairList();
        /// <summary>
        /// Candles shown by CandleStickItem; the item was given this list object, so it is cleared
        /// and refilled in place rather than replaced.
        /// </summary>
        private readonly StockPointList StockPointList = new StockPointList();
        private readonly JapaneseCandleStickItem CandleStickItem;
        /// <summary>
        /// Ladder position at the centre of the last fitted range, kept so an empty chart still
        /// opens a window around the last price shown.
        /// </summary>
        private int LastPrice;

        protected new CandleStickPriceGraphOptions Options => base.Options as CandleStickPriceGraphOptions;

        protected override int[] SampleRates => ApplicationOptionsManager.ChartsDropListOptions.CandleSampleRates.ToArray();

        /// <summary>
        /// The last candle, so a change of its open, high, low or close redraws the chart.
        /// </summary>
        protected override PointPair GetLastPointPair
        {
            get
            {
                // With no candles a fresh empty point is returned.
                if (StockPointList.Count == 0) return new StockPt();
                StockPt last = StockPointList[StockPointList.Count - 1] as StockPt;
                // Y is the close and Z packs high and low into one number, high times 10000 plus
                // low, so a change in either gives a different Z; e.g. high 12 and low 9 give
                // 120009.
                return new PointPair(last.X, last.Close, last.High * 10000 + last.Low);
            }
        }

        private CandleStickPriceGraph(CandleStickPriceGraphOptions options) : base(options)
        {
            HasExpandingYAxis = true;
            CandleStickItem = new JapaneseCandleStickItem(TranslationManager.Translate("Graphs", "Candle Stick"), StockPointList);
            CandleStickItem.Stick.IsAutoSize = true;
            // Index 0 puts the candles first in the curve list, which ZedGraph draws last, over
            // any other curve.
            GraphPane.CurveList.Insert(0, CandleStickItem);

            // Both axes keep tick marks and labels inside the plot; SetYAxis gives them the same
            // scale and the format event labels each side according to ShowPrices.
            GraphPane.YAxis.MajorTic.IsInside = true;
            GraphPane.YAxis.MajorTic.IsOpposite = true;
            GraphPane.YAxis.Scale.FontSpec.IsBold = true;
            GraphPane.YAxis.Scale.IsLabelsInside = true;
            GraphPane.Y2Axis.IsVisible = true;
            GraphPane.Y2Axis.MajorTic.IsInside = true;
            GraphPane.Y2Axis.MajorTic.IsOpposite = true;
            GraphPane.Y2Axis.Scale.FontSpec.IsBold = true;
            GraphPane.Y2Axis.Scale.IsLabelsInside = true;
        }

        protected override void PostBaseMenuItems()
        {
            ContextMenuStrip.Items.Add(new GraphHorizontalGridSubMenu(this));
            ContextMenuStrip.Items.Add(new PriceLabelsSubMenu(this));
            ContextMenuStrip.Items.Add(new System.Windows.Forms.ToolStripSeparator());
            ContextMenuStrip.Items.Add(new EnhancedTypeEnumSubMenu<MarketGraphOptionsBase.PriceDisplayTypeEnum>(Options.dataType, TranslationManager.Translate("MACD Chart", "Chart Data"), "MACD Chart", "13"));
            ContextMenuStrip.Items.Add(new ColourChooserSubMenu(Options.risingColour, TranslationManager.Translate("Graphs", "Rising Colour"), true));
            ContextMenuStrip.Items.Add(new ColourChooserSubMenu(Options.fallingColour, TranslationManager.Translate("Graphs", "Falling Colour"), true));
        }

        protected override void SetOptions()
        {
            // Colours are read again from the options on every call, so a changed option reaches
            // the chart here before the base class applies its own options.
            CandleStickItem.Stick.RisingFill = new Fill(Options.risingColour.Value);
            CandleStickItem.Stick.FallingFill = new Fill(Options.fallingColour.Value);
            CandleStickItem.Stick.Color = Options.textLabelColour.Value;
            base.SetOptions();
        }

        protected override void GetData()
        {
            if (BFSelection == null) return;
            // Asks for DataPoints times four samples at a quarter of the candle rate, but at least
            // 1; e.g. a rate of 30000 asks at 7500, so four finer samples cover one candle's span.
            BFSelection.ChartInfoHistory.GetPointPairListGraphData(DataPoints * SamplesPerCandle, System.Math.Max(1, SampleRate / SamplesPerCandle), PointPairListPrice, Options.DataType);

            StockPointList.Clear();
            StockPt candle = null;
            int candleIndex = -1;
            foreach (PointPair point in PointPairListPrice)
            {
                // The cast applies before the division, so sample X values 0 to 3 become candle 0
                // and 4 to 7 candle 1; a new index closes the candle being built.
                int index = (int)point.X / SamplesPerCandle;
                if (index != candleIndex)
                {
                    if (candle != null) StockPointList.Add(candle);
                    // The first sample of a candle sets its open, high, low and close alike, with
                    // volume 0.
                    candle = new StockPt(index, point.Y, point.Y, point.Y, point.Y, 0);
                    candleIndex = index;
                }
                else
                {
                    // Later samples widen high and low and move the close; the open stays the
                    // first sample's value.
                    candle.High = System.Math.Max(candle.High, point.Y);
                    candle.Low = System.Math.Min(candle.Low, point.Y);
                    candle.Close = point.Y;
                    // Keeps the point's Y on the candle's high.
                    candle.Y = candle.High;
                }
            }
            // Adds the last candle, which no later index closed.
            if (candle != null) StockPointList.Add(candle);
        }

        /// <summary>
        /// The range of the candles plus one step each side, at least nine steps of the odds
        /// ladder; with no candles a small window around the last price.
        /// </summary>
        protected override bool SetYAxis()
        {
            double oldMin = GraphPane.YAxis.Scale.Min;
            double oldMax = GraphPane.YAxis.Scale.Max;
            // The ladder size bounds the fitted range, as positions run from 0 to count - 1.
            int count = BFMarket.OddsManager.AllOdds().Count;
            // Start values no candle can keep, so max >= min afterwards means at least one candle
            // was seen.
            int min = 1000000;
            int max = 0;
            foreach (StockPt candle in StockPointList)
            {
                // Floor and ceiling keep fractional positions inside the axis.
                min = System.Math.Min(min, (int)System.Math.Floor(candle.Low));
                max = System.Math.Max(max, (int)System.Math.Ceiling(candle.High));
            }
            if (max >= min)
            {
                // One step of margin each side, then widened alternately, top first, to at least
                // nine steps; e.g. candles from 10.2 to 12.7 give 10 and 13, then 9 and 14, then 7
                // and 16.
                min--;
                max++;
                while (max - min < 9)
                {
                    max++;
                    if (max - min < 9) min--;
                }
                // Clamping comes after widening, so near either end of the ladder the range can be
                // narrower than nine steps.
                min = System.Math.Max(0, min);
                max = System.Math.Min(count - 1, max);
                LastPrice = (min + max) / 2;
            }
            else
            {
                // LastPrice is held between 3 and count - 4, so the seven-step window stays
                // between 0 and count - 1 when the ladder has at least seven prices.
                LastPrice = System.Math.Min(System.Math.Max(LastPrice, 3), count - 4);
                min = LastPrice - 3;
                max = LastPrice + 3;
            }
            GraphPane.YAxis.Scale.Min = GraphPane.Y2Axis.Scale.Min = min;
            GraphPane.YAxis.Scale.Max = GraphPane.Y2Axis.Scale.Max = max;
            // The added one keeps the step at least one when Options.MaxPriceLabels is positive,
            // even when the range holds fewer steps than labels.
            GraphPane.YAxis.Scale.MajorStep = GraphPane.Y2Axis.Scale.MajorStep = (max - min) / Options.MaxPriceLabels + 1;
            GraphPane.YAxis.MajorGrid.IsVisible = Options.ShowHorizontalGrid;
            // True tells the caller the visible range moved.
            return oldMin != min || oldMax != max;
        }

        public override void ClearData()
        {
            // Emptying both lists makes the next SetYAxis, finding no candles, fall back to the
            // window around LastPrice.
            PointPairListPrice.Clear();
            StockPointList.Clear();
            base.ClearData();
        }

        protected override string YAxis_ScaleFormatEvent(GraphPane pane, Axis axis, double val, int index)
        {
            // ShowPrices picks which axes are labelled; an axis without labels gets empty strings.
            bool left = Options.ShowPrices == ShowPricesEnum.Both || Options.ShowPrices == ShowPricesEnum.Left;
            bool right = Options.ShowPrices == ShowPricesEnum.Both || Options.ShowPrices == ShowPricesEnum.Right;
            if ((axis == GraphPane.YAxis && left) || (axis == GraphPane.Y2Axis && right))
                if (BFSelection != null && BFMarket != null && val >= 0 && BFMarket.OddsManager.AllOdds().Count > val)
                    return BFMarket.DisplayLadderPrice(BFMarket.OddsManager.AllOdds().Keys[(int)val]);
            // Values outside the ladder, or any value when there is no selection or market, get no
            // label.
            return "";
        }

        public class CandleStickPriceGraphOptions : MarketGraphOptions
        {
            /// <summary>
            /// LTP by default; a change here or to either colour raises the options' OnChanged
            /// through the handlers added in the constructor.
            /// </summary>
            public readonly EnhancedType<MarketGraphOptionsBase.PriceDisplayTypeEnum> dataType = new EnhancedType<MarketGraphOptionsBase.PriceDisplayTypeEnum>(MarketGraphOptionsBase.PriceDisplayTypeEnum.LTP);
            public readonly EnhancedType<Color> risingColour = new EnhancedType<Color>(Color.LimeGreen);
            public readonly EnhancedType<Color> fallingColour = new EnhancedType<Color>(Color.Red);

            public CandleStickPriceGraphOptions()
            {
                TextLabelSize = 14;
                SampleRate = 30000;
                ChartRange = "30min";
                // Forwards each option's change to the options' own OnChanged, so one subscription
                // sees them all.
                dataType.OnChanged.EventHandlers += OnChanged.TriggerEvent;
                risingColour.OnChanged.EventHandlers += OnChanged.TriggerEvent;
                fallingColour.OnChanged.EventHandlers += OnChanged.TriggerEvent;
            }

            public CandleStickPriceGraphOptions(string name) : this()
            {
                Name = name;
            }

            public MarketGraphOptionsBase.PriceDisplayTypeEnum DataType { get { return dataType.Value; } set { dataType.Value = value; } }
            /// <summary>
            /// Colours are exposed as ARGB integers and converted both ways through Color.
            /// </summary>
            public int RisingColour { get { return risingColour.Value.ToArgb(); } set { risingColour.Value = Color.FromArgb(value); } }
            public int FallingColour { get { return fallingColour.Value.ToArgb(); } set { fallingColour.Value = Color.FromArgb(value); } }

            protected override void SetObject(object obj)
            {
                // Copies this class's three options, then lets the base copy the shared ones.
                CandleStickPriceGraphOptions other = obj as CandleStickPriceGraphOptions;
                DataType = other.DataType;
                RisingColour = other.RisingColour;
                FallingColour = other.FallingColour;
                base.SetObject(obj);
            }

            protected override MarketGraphOptionsBase NewObjectOptions()
            {
                // Fresh instance with the constructor defaults, for the base class's copying.
                return new CandleStickPriceGraphOptions();
            }

            public override IMarketGraph CreateGraph()
            {
                // The only way to build this graph, as its constructor is private.
                return new CandleStickPriceGraph(this);
            }

            protected override void SetBackgroundScheme(BackgroundSchemeEnum BackgroundScheme)
            {
                // Base scheme first, then the candle colours are set over it: lime and magenta on
                // the dark Dusk and Night schemes, LimeGreen and red otherwise; setting them
                // raises OnChanged like any other change.
                base.SetBackgroundScheme(BackgroundScheme);
                if (BackgroundScheme == BackgroundSchemeEnum.Dusk || BackgroundScheme == BackgroundSchemeEnum.Night)
                {
                    risingColour.Value = Color.Lime;
                    fallingColour.Value = Color.Magenta;
                }
                else
                {
                    risingColour.Value = Color.LimeGreen;
                    fallingColour.Value = Color.Red;
                }
            }
        }
    }
}
