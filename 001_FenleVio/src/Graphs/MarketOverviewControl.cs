/*
 * Combines a market overview graph and its selection legend into one control that shows a single
 * Market. The constructor hosts the graph inside GraphHolder, builds the legend around that graph,
 * and subscribes DoLayout to four legend options and to runner removal, so colour and legend
 * layout refresh whenever these change.
 */
using System.Windows.Forms;
using FenleVio.Controls;
using FenleVio.CoreDataTypes;

namespace FenleVio.Graphs
{
	/// <summary>
	/// Market Overview graph that combines
	/// the Market Overview Graph and the Chart Selection Legend.
	/// </summary>
	public class MarketOverviewControl : Control, IHelpFile, IContextMenuStrip
	{
		public void DoLayout()
		{
			BackColor = Options.ApplicationOptionsManager.GraphOptions.marketOverviewLegendBackColour.Value;
			SelectionLegendPanel.DoLayout();
		}

		private SelectionLegendPanel SelectionLegendPanel;

		public string HelpFile
		{
			get
			{
				return "Market Overview Graph";
			}
		}

		public Market Market
		{
			get
			{
				return GraphHolder.Market;
			}
			set
			{
				// Graph and legend are set together so both show the same market.
				GraphHolder.Market = value;
				SelectionLegendPanel.Market = value;
			}
		}

		private GraphHolder GraphHolder = new GraphHolder(null);

		public readonly VoidEvent contextMenuChange = new VoidEvent();

		public MarketOverviewControl()
		{
			GraphHolder.Dock = DockStyle.Fill;
			Controls.Add(GraphHolder);
			// The legend is tied to GraphHolder's first child; the as-cast hands it null if that
			// child is not a MarketOverviewGraph.
			Controls.Add(SelectionLegendPanel = new SelectionLegendPanel((GraphHolder.Controls[0] as MarketOverviewGraph)));

			Options.ApplicationOptionsManager.GraphOptions.MarketOverviewLegendDisplay.OnChanged.EventHandlers += DoLayout;
			Options.ApplicationOptionsManager.GraphOptions.MarketOverviewLegendFontSize.OnChanged.EventHandlers += DoLayout;
			Options.ApplicationOptionsManager.GraphOptions.marketOverviewLegendBackColour.OnChanged.EventHandlers += DoLayout;
			Options.ApplicationOptionsManager.GraphOptions.marketOverviewLegendTextColour.OnChanged.EventHandlers += DoLayout;

			// rebuild layout after a runner is deleted
			Market.AfterRunnerRemoved.EventHandlers += OnAfterRunnerRemoved;
		}

		#region IContextMenuStrip Members

		public ContextMenuStrip ParentMenu
		{
			get
			{
				return SelectionLegendPanel.ContextMenuStrip;
			}
		}

		// Layout Market overview
		public void OnAfterRunnerRemoved(Market mkt)
		{
			// Removal events can name any market, so only a removal from the shown one triggers a
			// relayout.
			if (Market == mkt)
			{
				DoLayout();
			}
		}
		public VoidEvent ContextMenuChange
		{
			get
			{
				return contextMenuChange;
			}
		}

		#endregion
	}
}
