using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;
using ZedGraph;
using FenleVio.Controls;
using Selection = FenleVio.CoreDataTypes.Selection;

namespace FenleVio.Graphs
{
    /// <summary>
    /// The exchange's own price chart of the selection, an image the market's graph timer
    /// fetches (Market.UpdateGraphs asks the shown charts through GetActiveBetfairGraphs) and
    /// this chart stretches over its area.
    /// </summary>
    public class BetfairMarketGraph : MarketGraph
    {
        protected new BetfairMarketGraphOptions Options => base.Options as BetfairMarketGraphOptions;

        protected override PointPair GetLastPointPair => new PointPair();

        private BetfairMarketGraph(BetfairMarketGraphOptions options) : base(options)
        {
            GraphPane.CurveList.Remove(LineItemStatus);
            GraphPane.XAxis.IsVisible = false;
            GraphPane.YAxis.IsVisible = false;
            Market.GetActiveBetfairGraphs.EventHandlers += OnGetActiveBetfairGraphs;
            FenleVio.CoreDataTypes.Selection.ChartLoaded.EventHandlers += OnChartLoaded;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Market.GetActiveBetfairGraphs.EventHandlers -= OnGetActiveBetfairGraphs;
                FenleVio.CoreDataTypes.Selection.ChartLoaded.EventHandlers -= OnChartLoaded;
            }
            base.Dispose(disposing);
        }

        protected override void PostBaseMenuItems()
        {
            ContextMenuStrip.Items.Add(new EnhancedTypeBoolMenuItem(Options.Inverse, TranslationManager.Translate("Misc Controls", "Inverse Axis")));
        }

        private void OnGetActiveBetfairGraphs(List<Market.GraphUpdater> graphUpdaters)
        {
            if (Visible && BFSelection != null && !Market.GraphUpdater.Contains(graphUpdaters, BFSelection, Options.Inverse.Value, ""))
                graphUpdaters.Add(new Market.GraphUpdater(BFSelection, Options.Inverse.Value, ""));
        }

        /// <summary>
        /// Charts arrive on a worker thread; the repaint is passed to the window's thread.
        /// </summary>
        private void OnChartLoaded(Selection selection)
        {
            if (selection != BFSelection || IsDisposed || !IsHandleCreated) return;
            BeginInvoke((MethodInvoker)Invalidate);
        }

        protected override void GetData()
        {
            if (BFSelection != null) BFSelection.GetInitialGraph(Options.Inverse.Value, "");
        }

        protected override bool SetYAxis()
        {
            return false;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Image chart = BFSelection == null ? SelectionGraphControl.BlankGraph : BFSelection.GetCurrentGraph(Options.Inverse.Value, "").Chart ?? SelectionGraphControl.BlankGraph;
            e.Graphics.DrawImage(chart, ClientRectangle);
        }

        public class BetfairMarketGraphOptions : MarketGraphOptions
        {
            public readonly BOOL Inverse = new BOOL(false);

            public BetfairMarketGraphOptions()
            {
                Inverse.OnChanged.EventHandlers += OnChanged.TriggerEvent;
            }

            public BetfairMarketGraphOptions(string name) : this()
            {
                Name = name;
            }

            public bool InverseAxis { get { return Inverse.Value; } set { Inverse.Value = value; } }

            protected override void SetObject(object obj)
            {
                InverseAxis = (obj as BetfairMarketGraphOptions).InverseAxis;
                base.SetObject(obj);
            }

            protected override MarketGraphOptionsBase NewObjectOptions()
            {
                return new BetfairMarketGraphOptions();
            }

            public override IMarketGraph CreateGraph()
            {
                return new BetfairMarketGraph(this);
            }
        }
    }
}
