using System.Collections.Generic;
using System.Drawing;
using System.Xml.Serialization;

using FenleVio.Graphs;

namespace FenleVio.Options
{
    /// <summary>
    /// The charts: the split layout of the ladder charts and of the two floating chart windows,
    /// the settings of each kind of chart by name, and the market overview chart's legend.
    /// </summary>
    public class GraphOptions : ObjectOptions<GraphOptions>
    {
        public enum SortDirectionEnum
        {
            Ascending,
            Descending
        }

        /// <summary>
        /// How many of the market overview's selections are drawn; the value is the count.
        /// </summary>
        public enum ShowTopEnum
        {
            Top_1 = 1, Top_2, Top_3, Top_4, Top_5, Top_6, Top_7, Top_8, Top_9, Top_10, All = 1000
        }

        /// <summary>
        /// Where the market overview's selection legend is shown.
        /// </summary>
        public enum MarketOverviewLegendDisplayEnum
        {
            Graph, Left, Right
        }

        /// <summary>
        /// Each starts as one price chart.
        /// </summary>
        public GraphSplitterNode LadderGraphs = new GraphSplitterNode { GraphName = "Price" };
        public GraphSplitterNode FloatingGraphs1 = new GraphSplitterNode { GraphName = "Price" };
        public GraphSplitterNode FloatingGraphs2 = new GraphSplitterNode { GraphName = "Price" };

        /// <summary>
        /// The settings of each kind of chart, found by name, for the ladder charts and for each
        /// floating chart window.
        /// </summary>
        public List<MarketGraphOptionsBase> StandardLadderGraphs = new List<MarketGraphOptionsBase>();
        public List<MarketGraphOptionsBase> StandardFloatingGraphs1 = new List<MarketGraphOptionsBase>();
        public List<MarketGraphOptionsBase> StandardFloatingGraphs2 = new List<MarketGraphOptionsBase>();

        public MarketOverviewGraph.MarketOverviewGraphOptions MarketOverviewGraphOptions = new MarketOverviewGraph.MarketOverviewGraphOptions("Market Overview");

        public EnhancedType<SortDirectionEnum> SortDirection = new EnhancedType<SortDirectionEnum>(SortDirectionEnum.Descending);
        public EnhancedType<ShowTopEnum> MarketOverviewShowTop = new EnhancedType<ShowTopEnum>(ShowTopEnum.All);
        public EnhancedType<MarketOverviewLegendDisplayEnum> MarketOverviewLegendDisplay = new EnhancedType<MarketOverviewLegendDisplayEnum>(MarketOverviewLegendDisplayEnum.Graph);
        public EnhancedType<float> MarketOverviewLegendFontSize = new EnhancedType<float>(8);
        public readonly EnhancedType<Color> marketOverviewLegendBackColour = new EnhancedType<Color>(Color.White);
        public readonly EnhancedType<Color> marketOverviewLegendTextColour = new EnhancedType<Color>(Color.Black);

        /// <summary>
        /// The legend colours as packed ARGB ints, for the settings file.
        /// </summary>
        public int MarketOverviewLegendBackColour
        {
            get => marketOverviewLegendBackColour.Value.ToArgb();
            set => marketOverviewLegendBackColour.Value = Color.FromArgb(value);
        }

        public int MarketOverviewLegendTextColour
        {
            get => marketOverviewLegendTextColour.Value.ToArgb();
            set => marketOverviewLegendTextColour.Value = Color.FromArgb(value);
        }

        protected override GraphOptions NewObjectOptions()
        {
            return new GraphOptions();
        }

        /// <summary>
        /// The chart layouts are taken over as they are (the chart windows pick them up again when
        /// a layout is loaded); chart settings are copied into the charts of the same name.
        /// </summary>
        protected override void SetObject(object obj)
        {
            GraphOptions options = obj as GraphOptions;
            LadderGraphs = options.LadderGraphs;
            FloatingGraphs1 = options.FloatingGraphs1;
            FloatingGraphs2 = options.FloatingGraphs2;
            CopyGraphs(StandardLadderGraphs, options.StandardLadderGraphs);
            CopyGraphs(StandardFloatingGraphs1, options.StandardFloatingGraphs1);
            CopyGraphs(StandardFloatingGraphs2, options.StandardFloatingGraphs2);
            MarketOverviewGraphOptions.SetOptions(options.MarketOverviewGraphOptions);
            SortDirection.Value = options.SortDirection.Value;
            MarketOverviewShowTop.Value = options.MarketOverviewShowTop.Value;
            MarketOverviewLegendDisplay.Value = options.MarketOverviewLegendDisplay.Value;
            MarketOverviewLegendFontSize.Value = options.MarketOverviewLegendFontSize.Value;
            marketOverviewLegendBackColour.Value = options.marketOverviewLegendBackColour.Value;
            marketOverviewLegendTextColour.Value = options.marketOverviewLegendTextColour.Value;
        }

        private static void CopyGraphs(List<MarketGraphOptionsBase> graphs, List<MarketGraphOptionsBase> source)
        {
            foreach (MarketGraphOptionsBase graph in graphs)
            {
                MarketGraphOptionsBase other = source.Find(item => item != null && item.Name == graph.Name && item.GetType() == graph.GetType());
                if (other != null)
                {
                    graph.SetOptions(other);
                }
            }
        }

        /// <summary>
        /// Called once loaded: every kind of chart missing from a list is added with its defaults,
        /// and the market overview's lines report their changes.
        /// </summary>
        public void Initialise()
        {
            AddStandardGraphs(StandardLadderGraphs);
            AddStandardGraphs(StandardFloatingGraphs1);
            AddStandardGraphs(StandardFloatingGraphs2);
            MarketOverviewGraphOptions.Initialise();
        }

        private static void AddStandardGraphs(List<MarketGraphOptionsBase> graphs)
        {
            graphs.RemoveAll(item => item == null);
            foreach (MarketGraphOptionsBase graph in new MarketGraphOptionsBase[] {
                new LinePriceGraph.LinePriceGraphOptions("Price"),
                new CandleStickPriceGraph.CandleStickPriceGraphOptions("Candle Stick"),
                new TradedVolumeGraph.TradedVolumeGraphOptions("Traded Volume"),
                new TradedVolumeMovingAverageGraph.TradedVolumeMovingAverageGraphOptions("Traded Volume Moving Average"),
                new WeightOfMoneyGraph.WeightOfMoneyGraphOptions("Weight of Money"),
                new MacdGraph.MacdGraphOptions("MACD"),
                new BetfairMarketGraph.BetfairMarketGraphOptions("Exchange Chart") })
            {
                if (!graphs.Exists(item => item.GetType() == graph.GetType()))
                {
                    graphs.Add(graph);
                }
            }
        }

        /// <summary>
        /// A new chart of the given name for a chart window of the given type; null for an unknown
        /// name.
        /// </summary>
        public IMarketGraph GetGraph(string name, MultiGraphSplitContainer.ChartTypeEnum chartType)
        {
            List<MarketGraphOptionsBase> graphs = chartType == MultiGraphSplitContainer.ChartTypeEnum.Ladder ? StandardLadderGraphs
                : chartType == MultiGraphSplitContainer.ChartTypeEnum.Floating1 ? StandardFloatingGraphs1 : StandardFloatingGraphs2;
            MarketGraphOptionsBase options = graphs.Find(item => item.Name == name);
            return options == null ? null : options.CreateGraph();
        }
    }

    /// <summary>
    /// The values offered in the charts' drop-down lists: the candle sample rates, in seconds.
    /// </summary>
    public class ChartsDropListOptions : ObjectOptions<ChartsDropListOptions>
    {
        public List<int> CandleSampleRates = new List<int>();

        protected override ChartsDropListOptions NewObjectOptions()
        {
            return new ChartsDropListOptions();
        }

        protected override void SetObject(object obj)
        {
            ChartsDropListOptions options = obj as ChartsDropListOptions;
            CandleSampleRates.Clear();
            CandleSampleRates.AddRange(options.CandleSampleRates);
            Initialise();
        }

        /// <summary>
        /// Fills an empty list with the default rates.
        /// </summary>
        public void Initialise()
        {
            if (CandleSampleRates.Count == 0)
            {
                CandleSampleRates.AddRange(new int[] { 5, 10, 15, 30, 60, 120, 300 });
            }
        }
    }
}
