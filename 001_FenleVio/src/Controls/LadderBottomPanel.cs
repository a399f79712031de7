/*
 * Lays out the ladder footer: the bet lists next to or above and below the price chart, with the
 * chart sized to keep its image's aspect ratio. The constructor subscribes to two static events,
 * and Dispose must remove them. The market's graph request event asks the panel for updaters, and
 * it adds its selection while the chart shows. A chart loaded on a worker thread triggers SetData
 * on the window thread. DoLayout refreshes the data, places both children and sets the panel's
 * height, hiding the panel when that height is zero.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;
using FenleVio.Options;
using BetfairAPI.TaskBase;

namespace FenleVio.Controls
{
    /// <summary>
    /// The ladder's footer: the matched and unmatched bet lists and, where the ladder options
    /// place it (left, right, above or below the lists), the exchange's price chart of the
    /// selection, which the market's graph timer keeps fetched while it shows.
    /// </summary>
    public class LadderBottomPanel : Panel
    {
        private readonly Ladder Ladder;
        private readonly LadderBetsPanel LadderBetsPanel;
        private readonly ChartPanel Chart = new ChartPanel();

        public LadderBottomPanel(Ladder ladder)
        {
            Ladder = ladder;
            DoubleBuffered = true;
            Dock = DockStyle.Bottom;
            BackColor = Color.Black;
            Controls.Add(LadderBetsPanel = new LadderBetsPanel(ladder));
            Controls.Add(Chart);
            LadderBetsPanel.Dock = DockStyle.None;
            // The children's enter and leave events are raised again on the panel, so handlers on
            // the panel see the pointer over the whole footer.
            LadderBetsPanel.MouseEnter += delegate(object sender, EventArgs e) { OnMouseEnter(e); };
            LadderBetsPanel.MouseLeave += delegate(object sender, EventArgs e) { OnMouseLeave(e); };
            Chart.MouseEnter += delegate(object sender, EventArgs e) { OnMouseEnter(e); };
            Chart.MouseLeave += delegate(object sender, EventArgs e) { OnMouseLeave(e); };
            // These events are static, so the handlers would keep the panel reachable and called
            // after disposal unless Dispose removes them.
            Market.GetActiveBetfairGraphs.EventHandlers += OnGetActiveBetfairGraphs;
            Selection.ChartLoaded.EventHandlers += OnChartLoaded;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Market.GetActiveBetfairGraphs.EventHandlers -= OnGetActiveBetfairGraphs;
                Selection.ChartLoaded.EventHandlers -= OnChartLoaded;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Any exchange other than Betfair forces the chart Off whatever the option says.
        /// </summary>
        private LadderOptions.BFGraphPositionEnum Position =>
            BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betfair ? Ladder.Options.BFGraphPosition.Value : LadderOptions.BFGraphPositionEnum.Off;

        private void OnGetActiveBetfairGraphs(List<Market.GraphUpdater> graphUpdaters)
        {
            // Only a visible chart with a selection asks for updates. The Contains check keeps the
            // same selection from being added twice.
            if (Chart.Visible && Ladder.Selection != null && !Market.GraphUpdater.Contains(graphUpdaters, Ladder.Selection, false, ""))
                graphUpdaters.Add(new Market.GraphUpdater(Ladder.Selection, false, ""));
        }

        /// <summary>
        /// Charts arrive on a worker thread; the repaint is passed to the window's thread.
        /// </summary>
        private void OnChartLoaded(Selection selection)
        {
            // Charts for other selections are ignored. Without a handle, BeginInvoke could not
            // marshal the call.
            if (selection != Ladder.Selection || IsDisposed || !IsHandleCreated) return;
            BeginInvoke((MethodInvoker)SetData);
        }

        public void SetData()
        {
            LadderBetsPanel.SetData();
            // Falls back to the blank graph when there is no selection or no chart yet.
            Chart.Image = Ladder.Selection == null ? SelectionGraphControl.BlankGraph : Ladder.Selection.GetCurrentGraph(false, "").Chart ?? SelectionGraphControl.BlankGraph;
            if (Chart.Visible && Ladder.Selection != null) Ladder.Selection.GetInitialGraph(false, "");
            Chart.Invalidate();
        }

        /// <summary>
        /// Keeps the image's aspect ratio. For example, width 300 and a 600x400 image give 200.
        /// Both the divisor and the result are held at 1 or more.
        /// </summary>
        private int ChartHeight(int width)
        {
            Image image = Chart.Image ?? SelectionGraphControl.BlankGraph;
            return Math.Max(1, width * image.Height / Math.Max(1, image.Width));
        }

        public void DoLayout()
        {
            SetData();
            LadderOptions.BFGraphPositionEnum position = Position;
            bool showBets = ApplicationOptionsManager.LadderOptions.FooterMatchedBets.Value || ApplicationOptionsManager.LadderOptions.FooterUnmatchedBets.Value;
            Chart.Visible = position != LadderOptions.BFGraphPositionEnum.Off;
            // Width available inside the ladder's padding.
            int width = Ladder.Width - Ladder.Padding.Horizontal;

            if (position == LadderOptions.BFGraphPositionEnum.Left || position == LadderOptions.BFGraphPositionEnum.Right)
            {
                // Side by side: the bets take their required width (none when neither footer list
                // is on) and the chart takes the rest, at least 1.
                int betsWidth = showBets ? LadderUnmatchedBetsPanel.RequiredWidth : 0;
                int chartWidth = Math.Max(1, width - betsWidth);
                int height = ChartHeight(chartWidth);
                // The bets panel is given the chart's height before its own layout runs.
                LadderBetsPanel.Height = height;
                LadderBetsPanel.DoLayout();
                bool left = position == LadderOptions.BFGraphPositionEnum.Left;
                // The chart goes at the left edge or to the right of the bets panel.
                Chart.SetBounds(left ? 0 : LadderBetsPanel.Width, 0, chartWidth, height);
                LadderBetsPanel.Location = new Point(left ? chartWidth : 0, 0);
                Height = height;
            }
            else
            {
                // Stacked: the bets panel takes the full width and its own layout sets its height.
                // The chart adds nothing when hidden.
                LadderBetsPanel.Width = width;
                LadderBetsPanel.DoLayout();
                int betsHeight = LadderBetsPanel.Height;
                int chartHeight = Chart.Visible ? ChartHeight(width) : 0;
                bool top = position == LadderOptions.BFGraphPositionEnum.Top;
                Chart.SetBounds(0, top ? 0 : betsHeight, width, chartHeight);
                LadderBetsPanel.Location = new Point(0, top ? chartHeight : 0);
                Height = betsHeight + chartHeight;
            }
            // The footer hides itself when neither lists nor chart take any height.
            Visible = Height > 0;
        }

        /// <summary>
        /// Stretches the chart image over its area.
        /// </summary>
        private class ChartPanel : Panel
        {
            /// <summary>
            /// Set by SetData and drawn stretched over the whole client area.
            /// </summary>
            public Image Image;

            public ChartPanel()
            {
                DoubleBuffered = true;
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                if (Image != null) e.Graphics.DrawImage(Image, ClientRectangle);
            }
        }
    }
}
