/*
 * Draws a legend for the market overview chart as a panel docked beside it, with one row per
 * overview selection holding a colour swatch, the name and the last traded price; a left click on
 * a row flips that selection's line option. DoLayout does the sizing and placement. It runs again
 * on the static ExecuteLayout event, on the graph's UpdateLegend, on a new Market and on first
 * prices for this market. Its RowHeight then drives both OnPaint and the hit test in RowAt. The
 * context menu is rebuilt from the graph's line options each time it opens.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;
using FenleVio.Options;
using static FenleVio.Graphs.MarketOverviewGraph;

namespace FenleVio.Graphs
{
    /// <summary>
    /// The market overview chart's legend beside the chart: one row per selection with its line
    /// colour, name and last traded price. A click shows or hides that selection's line; the menu
    /// holds each line's options. With the legend set to Graph the panel hides and the chart
    /// shows its own legend.
    /// </summary>
    public class SelectionLegendPanel : Panel
    {
        /// <summary>
        /// Lays out every legend again.
        /// </summary>
        public static readonly VoidEvent ExecuteLayout = new VoidEvent();

        private readonly MarketOverviewGraph Graph;
        private Market market;
        /// <summary>
        /// Row pitch in pixels, reset from the font on each DoLayout; painting and click hit
        /// testing both read it, so they agree only after a layout.
        /// </summary>
        private int RowHeight = 16;

        public SelectionLegendPanel(MarketOverviewGraph graph)
        {
            Graph = graph;
            DoubleBuffered = true;
            Dock = DockStyle.Right;
            ContextMenuStrip = new ContextMenuStrip { ImageList = IconManager.m_ImageList };
            ContextMenuStrip.Opening += ContextMenuStrip_Opening;
            // Static events hold the panel through these handlers, so Dispose removes each one.
            ExecuteLayout.EventHandlers += DoLayout;
            if (Graph != null) Graph.UpdateLegend.EventHandlers += DoLayout;
            Market.FirstPricesRetrieved.EventHandlers += OnMarketChanged;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ExecuteLayout.EventHandlers -= DoLayout;
                if (Graph != null) Graph.UpdateLegend.EventHandlers -= DoLayout;
                Market.FirstPricesRetrieved.EventHandlers -= OnMarketChanged;
            }
            base.Dispose(disposing);
        }

        public Market Market
        {
            get { return market; }
            set
            {
                market = value;
                // Setting the market lays the rows out at once.
                DoLayout();
            }
        }

        private void OnMarketChanged(Market changed)
        {
            // FirstPricesRetrieved is raised for every market; only this panel's market triggers a
            // layout.
            if (changed == market) DoLayout();
        }

        /// <summary>
        /// A new Font on every read; each caller disposes it with using.
        /// </summary>
        private Font LegendFont => new Font(FenleVio.Controls.LayoutManager.StandardFont.FontFamily, ApplicationOptionsManager.GraphOptions.MarketOverviewLegendFontSize.Value);

        public void DoLayout()
        {
            // Events may arrive off the UI thread; the call is posted back to the control's thread
            // and this call returns.
            if (InvokeRequired)
            {
                BeginInvoke((MethodInvoker)DoLayout);
                return;
            }
            GraphOptions.MarketOverviewLegendDisplayEnum display = ApplicationOptionsManager.GraphOptions.MarketOverviewLegendDisplay.Value;
            if (Graph != null)
            {
                // With the Graph setting the chart shows its own legend and the panel hides;
                // otherwise the panel docks left for Left and right for the rest.
                Graph.GraphPane.Legend.IsVisible = display == GraphOptions.MarketOverviewLegendDisplayEnum.Graph;
                Graph.Invalidate();
            }
            Visible = display != GraphOptions.MarketOverviewLegendDisplayEnum.Graph;
            Dock = display == GraphOptions.MarketOverviewLegendDisplayEnum.Left ? DockStyle.Left : DockStyle.Right;
            BackColor = ApplicationOptionsManager.GraphOptions.marketOverviewLegendBackColour.Value;

            using (Font font = LegendFont)
            {
                // Two pixels of gap per row; e.g. a font height of 14 gives rows of 16.
                RowHeight = font.Height + 2;
                // Width is the widest row text plus room for the swatch and 8 pixels, but never
                // under 60.
                int width = 60;
                if (market != null)
                    foreach (MarketOverviewSelection item in market.MarketOverviewSelections)
                        width = Math.Max(width, (int)FenleVio.Controls.Ladders.SizingGraphics.MeasureString(RowText(item), font).Width + RowHeight + 8);
                Width = width;
            }
            Invalidate();
        }

        private static string RowText(MarketOverviewSelection item)
        {
            string ltp = item.Selection.DisplayLastTradedPrice;
            // A selection with no traded price shows " - ", e.g. "Name ( - )".
            return item.Selection.DisplayName + " (" + (ltp == "" ? " - " : ltp) + ")";
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (market == null || Graph == null) return;
            using (Font font = LegendFont)
            using (Brush text = new SolidBrush(ApplicationOptionsManager.GraphOptions.marketOverviewLegendTextColour.Value))
            {
                for (int i = 0; i < market.MarketOverviewSelections.Count; i++)
                {
                    MarketOverviewSelection item = market.MarketOverviewSelections[i];
                    // Rows start 2 pixels down, the same offset RowAt subtracts.
                    int top = 2 + i * RowHeight;
                    Rectangle swatch = new Rectangle(3, top + 2, RowHeight - 4, RowHeight - 4);
                    // A hidden line leaves an empty frame; the outline is drawn either way.
                    if (item.LineItem.IsVisible)
                        using (Brush brush = new SolidBrush(item.LineItem.Color))
                            e.Graphics.FillRectangle(brush, swatch);
                    e.Graphics.DrawRectangle(Pens.DarkGray, swatch);
                    e.Graphics.DrawString(RowText(item), font, text, new Rectangle(RowHeight + 2, top, Width - RowHeight - 2, RowHeight), FenleVio.Controls.MainInfoPanel.InfoControl.StringFormat_Left_Center);
                }
            }
        }

        private MarketOverviewSelection RowAt(Point location)
        {
            if (market == null) return null;
            // With rows of 16, a click at Y 35 gives (35 - 2) / 16 = 2, the third row; indexes
            // past the list give null.
            int index = (location.Y - 2) / RowHeight;
            return index >= 0 && index < market.MarketOverviewSelections.Count ? market.MarketOverviewSelections[index] : null;
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            // Only a left click toggles; the right button is left to the context menu.
            MarketOverviewSelection item = e.Button == MouseButtons.Left ? RowAt(e.Location) : null;
            if (item == null || Graph == null) return;
            MarketGraphOptionsBase.LineItemOptions options = Graph.GetSelectionOptions(item.Selection.DisplayName);
            // Flips the Enabled option found by the selection's display name, then repaints the
            // panel.
            options.Enabled = !options.Enabled;
            Invalidate();
        }

        /// <summary>
        /// One entry per selection, its line's colour, thickness and visibility.
        /// </summary>
        private void ContextMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Old entries are dropped so the menu matches the current selections; with no market
            // or graph it stays empty.
            ContextMenuStrip.Items.Clear();
            if (market == null || Graph == null) return;
            foreach (MarketOverviewSelection item in market.MarketOverviewSelections)
                ContextMenuStrip.Items.Add(Graph.GetSelectionOptions(item.Selection.DisplayName).ContextMenu(RowText(item), Graph.options));
            // Lets the menu open with the entries just added.
            e.Cancel = false;
        }
    }
}
