/*
 * Shows a tree of market graphs in nested split panels that follows a tree of GraphSplitterNode
 * objects. MultiGraphSplitContainer.DoLayout turns a splitter node into two child containers and a
 * leaf node into one GraphHolder, and it runs again when its own node or its parent's node raises
 * Changed. GraphHolder asks the root container for the graph named by its node and forwards mouse
 * enter and leave. A selection set on the root is pushed down through each container and holder.
 * Splitter positions are kept on the nodes as percentages, and the nested menu classes change a
 * leaf's graph or its splits by writing to the nodes.
 */
namespace FenleVio.Graphs {
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using FenleVio.Options;
    using CoreDataTypes;

    /// <summary>
    /// The label's Text holds the name of the graph now shown, and SetChart compares it with the
    /// node's GraphName.
    /// </summary>
    public class GraphHolder : System.Windows.Forms.Label {
        public GraphHolder(MultiGraphSplitContainer parentContainer) {
            this.ParentContainer    = parentContainer;

                TextAlign       = System.Drawing.ContentAlignment.MiddleCenter;
                this.BackColor  = System.Drawing.Color.Red;
                this.Dock       = System.Windows.Forms.DockStyle.Fill;
                this.DoubleBuffered = true;
    
            // The first graph is loaded before subscribing, so the holder has content as soon as
            // it is built.
            SetChart();

            if (this.ParentContainer != null) {
                // Each handler added here must be removed in Dispose under the same null checks,
                // or a disposed holder keeps being called.
                this.ParentContainer.SplitterNode.Changed.EventHandlers           += SetChart;
                if (this.ParentContainer.ParentContainer != null) this.ParentContainer.ParentContainer.SplitterNode.Changed.EventHandlers += SetChart;
            }
        }


        protected override void Dispose(bool disposing) {
            // Clearing the back-reference stops the graph from pointing at this holder once it is
            // disposed.
            if (this.MarketGraph != null) this.MarketGraph.GraphHolder = null;

            // ControlCollection.Clear removes the graph control without disposing it.
            this.Controls.Clear();

            if (this.ParentContainer != null) this.ParentContainer.SplitterNode.Changed.EventHandlers -= SetChart;

            if (this.ParentContainer != null && this.ParentContainer.ParentContainer != null) {
                this.ParentContainer.ParentContainer.SplitterNode.Changed.EventHandlers    -= SetChart;
            }


            base.Dispose(disposing);
        }


        /// <summary>
        /// The getter reads from the container, which hands the question up to the root. The setter
        /// stores nothing and only passes the value to the graph.
        /// </summary>
        public FenleVio.CoreDataTypes.Selection Selection {
            get { return this.ParentContainer == null ? null : this.ParentContainer.Selection; }
            set {
                if ( this.MarketGraph != null) this.MarketGraph.BFSelection = value;
            }
        }

        /// <summary>
        /// Reads give null and writes are ignored while no graph is hosted.
        /// </summary>
        public FenleVio.CoreDataTypes.Market Market {
            get { return this.MarketGraph == null ? null : this.MarketGraph.BFMarket; }
            set {
                if (this.MarketGraph != null) this.MarketGraph.BFMarket = value;
            }
        }


        public readonly MultiGraphSplitContainer ParentContainer;

        /// <summary>
        /// Null until SetChart finds a graph, and it stays null when the lookup returns nothing.
        /// </summary>
        private IMarketGraph MarketGraph;


        /// <summary>
        /// Rebuilds only when there is no graph yet or the node's GraphName differs from Text. For
        /// example, if Text is "A" and the node now says "B", graph A is detached and the root is
        /// asked for "B". A holder with no container creates the overview graph from the options
        /// instead. A null result leaves the holder empty, so the next call tries again.
        /// </summary>
        void SetChart() {
            if (this.MarketGraph == null || (this.ParentContainer != null && this.Text != this.ParentContainer.SplitterNode.GraphName)) {

                // The old graph's handlers are removed before it is replaced, so it no longer
                // raises events through this holder.
                if (this.MarketGraph != null) this.MarketGraph.MouseEnter -= MarketGraph_MouseEnter;
                if (this.MarketGraph != null) this.MarketGraph.MouseLeave -= MarketGraph_MouseLeave;

                if (this.MarketGraph != null) this.MarketGraph.GraphHolder = null;

                this.Controls.Clear();

                if (this.ParentContainer == null) this.MarketGraph = ApplicationOptionsManager.GraphOptions.MarketOverviewGraphOptions.CreateGraph() as MarketOverviewGraph;
                else {
                     
                    this.Text   = this.ParentContainer.SplitterNode.GraphName;
                    this.MarketGraph = this.ParentContainer.Root().GetGraph(this.Text);
                }
                

                if (this.MarketGraph != null) {

                    this.MarketGraph.GraphHolder = this;
                    this.Controls.Add(this.MarketGraph as System.Windows.Forms.Control);
                    
                    // A newly fetched graph gets the current selection right away instead of
                    // waiting for the next Selection set.
                    this.MarketGraph.BFSelection = this.Selection;

                    // The graph fills the label, so its mouse events are raised again as the
                    // holder's own for the containers above.
                    this.MarketGraph.MouseEnter += MarketGraph_MouseEnter;
                    this.MarketGraph.MouseLeave += MarketGraph_MouseLeave;
                }
            }
        }

        void MarketGraph_MouseLeave(object sender, EventArgs e) { OnMouseLeave(e); }
        void MarketGraph_MouseEnter(object sender, EventArgs e) { OnMouseEnter(e); }



        /// <summary>
        /// Lists the options in StandardFloatingGraphs1. The entry equal to MenuObject, which is
        /// the current graph's options, is checked and disabled.
        /// </summary>
        public class GraphSwitcherSubMenu : FenleVio.CoreDataTypes.FenleVioToolStripMenuItem<MarketGraphOptionsBase> {
            private readonly IMarketGraph IMarketGraph;

            public GraphSwitcherSubMenu(MarketGraphOptionsBase MarketGraphOptions, IMarketGraph MarketGraph)
                : base(MarketGraphOptions, TranslationManager.Translate("Graphs", "This Chart Is..")) {
                this.IMarketGraph   = MarketGraph;
                this.Image  = IconManager.m_ImageList.Images["273"];

                SetMenu();
            }

            /// <summary>
            /// The items are cleared first, so calling SetMenu again rebuilds the list instead of
            /// adding a second copy.
            /// </summary>
            override public void SetMenu() {
                this.DropDownItems.Clear();

                foreach (MarketGraphOptionsBase item in ApplicationOptionsManager.GraphOptions.StandardFloatingGraphs1) {
                    this.DropDownItems.Add(new GraphSwitcherSubMenuItem(item, this.IMarketGraph, MenuObject));
                }
            }

            private class GraphSwitcherSubMenuItem : FenleVio.CoreDataTypes.FenleVioToolStripMenuItem<MarketGraphOptionsBase> {
                private readonly MarketGraphOptionsBase CurrentOptions;

                private readonly IMarketGraph IMarketGraph;


                public GraphSwitcherSubMenuItem(MarketGraphOptionsBase MyOptions, IMarketGraph MarketGraph, MarketGraphOptionsBase currentOptions)
                    : base(MyOptions, TranslationManager.Translate("Graphs", MyOptions.Name)) {

                    this.CurrentOptions = currentOptions;
                    // The current option is compared with == and shown as checked but cannot be
                    // clicked.
                    this.Checked        = MyOptions == CurrentOptions;
                    this.Enabled        = !this.Checked;

                    this.IMarketGraph = MarketGraph;
                }

                override protected void OnClick(EventArgs e) {
                    // Writes the chosen option's Name into the leaf node, where
                    // GraphHolder.SetChart looks for it. This needs the graph to sit in a holder
                    // that has a container.
                    this.IMarketGraph.GraphHolder.ParentContainer.SplitterNode.GraphName = this.MenuObject.Name;
                }
            }
        }


        /// <summary>
        /// Builds the layout actions for the split that holds the given graph.
        /// </summary>
        public class GraphLayoutSubMenu : FenleVio.CoreDataTypes.FenleVioToolStripMenuItem<IMarketGraph> {
            public GraphLayoutSubMenu(IMarketGraph IMarketGraph)
                : base(IMarketGraph, TranslationManager.Translate("Graphs", "Layout")) {
                this.ImageKey = "162"; 

                this.DropDownItems.Add(new ToolStripSeparator());

                SetMenu();
            }

            override public void SetMenu() {
                this.DropDownItems.Clear();

                // The menu stays empty when the graph has no holder. Orientation and Remove are
                // added only when the holder's container has a parent, that is, when the leaf is
                // one side of a split. A root leaf can only be split.
                if (MenuObject.GraphHolder != null) {
                    if (MenuObject.GraphHolder.ParentContainer.ParentContainer != null) this.DropDownItems.Add(new EnhancedTypeEnumSubMenu<System.Windows.Forms.Orientation>(MenuObject.GraphHolder.ParentContainer.ParentContainer.SplitterNode.orientation, TranslationManager.Translate("Graphs", "Splitter Orientation"), "Graphs", "272"));

                    this.DropDownItems.Add(new AddSplitMenuItem(MenuObject.GraphHolder.ParentContainer.SplitterNode));

                    if (MenuObject.GraphHolder.ParentContainer.ParentContainer != null)  this.DropDownItems.Add(new RemoveSplitMenuItem(MenuObject.GraphHolder.ParentContainer.ParentContainer.SplitterNode));
                }
                base.SetMenu();
            }
        }

        /// <summary>
        /// Acts on the leaf node of the clicked graph.
        /// </summary>
        public class AddSplitMenuItem : FenleVio.CoreDataTypes.FenleVioToolStripMenuItem<GraphSplitterNode> {
            public AddSplitMenuItem(GraphSplitterNode GraphSplitterNode)
                : base(GraphSplitterNode, TranslationManager.Translate("Graphs", "Add Splitter")) {
                this.ImageKey = "270"; 
            }

            override protected void OnClick(EventArgs e) {
                // The node's graph name is cleared before the base click handling runs.
                MenuObject.GraphName    = null;
                base.OnClick(e);
            }
        }

        public class RemoveSplitMenuItem : FenleVio.CoreDataTypes.FenleVioToolStripMenuItem<GraphSplitterNode> {
            public RemoveSplitMenuItem(GraphSplitterNode GraphSplitterNode)
                : base(GraphSplitterNode, TranslationManager.Translate("Graphs", "Remove Splitter")) {
                this.ImageKey = "271"; 
            }

            override protected void OnClick(EventArgs e) {

                // Acts on the parent splitter. It copies the first child's graph name up, so the
                // merged area names the graph from Node1.
                MenuObject.GraphName    = this.MenuObject.Node1.GraphName;
                base.OnClick(e);
            }
        }
    }

    /// <summary>
    /// One container per GraphSplitterNode. Each panel holds at most one control, either a
    /// GraphHolder or a nested container.
    /// </summary>
    public class MultiGraphSplitContainer : System.Windows.Forms.SplitContainer {

        public GraphSplitterNode SplitterNode;
        public readonly MultiGraphSplitContainer ParentContainer;
        private Selection selection;
        /// <summary>
        /// Set for the whole of DoLayout. It stops nested calls to DoLayout, and it stops
        /// SplitterMoved from saving a percentage while the code itself moves the splitter.
        /// </summary>
        public bool IsPerformingLayout;

        public readonly ChartTypeEnum ChartType;



        /// <summary>
        /// Only the root keeps the value, and child containers read it from the root.
        /// </summary>
        public Selection Selection {
            get { return ParentContainer == null ? this.selection : ParentContainer.Selection; }
            set {
                if (this.ParentContainer == null) {
                    this.selection = value;
                }

                // Each panel's first control gets the value, and nested containers pass it on to
                // their own panels.
                if (this.Panel1.Controls.Count > 0 && this.Panel1.Controls[0] is GraphHolder) (this.Panel1.Controls[0] as GraphHolder).Selection = value;
                if (this.Panel2.Controls.Count > 0 && this.Panel2.Controls[0] is GraphHolder) (this.Panel2.Controls[0] as GraphHolder).Selection = value;

                if (this.Panel1.Controls.Count > 0 && this.Panel1.Controls[0] is MultiGraphSplitContainer) (this.Panel1.Controls[0] as MultiGraphSplitContainer).Selection = value;
                if (this.Panel2.Controls.Count > 0 && this.Panel2.Controls[0] is MultiGraphSplitContainer) (this.Panel2.Controls[0] as MultiGraphSplitContainer).Selection = value;

            }
        }

        /// <summary>
        /// DoLayout runs before the node subscription is added. The root also listens for scheme
        /// loads, and a child also listens to its parent's node.
        /// </summary>
        public MultiGraphSplitContainer(GraphSplitterNode splitterNode, ChartTypeEnum chartType, MultiGraphSplitContainer parentContainer) {
            this.ChartType              = chartType;

            this.ParentContainer        = parentContainer;
            this.SplitterNode           = splitterNode;
            
            this.Dock                   = System.Windows.Forms.DockStyle.Fill;
            this.DoubleBuffered = true;

            
            this.DoLayout();    //Load MarketGraphs

            this.SplitterNode.Changed.EventHandlers += DoLayout;

            if (this.ParentContainer == null) {
                ProfileSchemeManager.SchemeLoaded1.EventHandlers    += OnSchemeLoaded;
            } else {
                this.ParentContainer.SplitterNode.Changed.EventHandlers  += DoLayout;
            }

            // Zero minimum sizes let SetSplitterFromPercentage place the splitter anywhere inside
            // the container.
            this.Panel1MinSize      = 0;
            this.Panel2MinSize      = 0;

            this.SplitterMoved    += MultiGraphSplitContainer_SplitterMoved;
            BackColor       = System.Drawing.Color.Black;
            this.SplitterWidth = 2;
        }


        protected override void Dispose(bool disposing) {
            // Undoes exactly the subscriptions the constructor made, branch for branch.
            this.SplitterNode.Changed.EventHandlers -= DoLayout;

            if (this.ParentContainer == null) {
                ProfileSchemeManager.SchemeLoaded1.EventHandlers    -= OnSchemeLoaded;
            } else {
                this.ParentContainer.SplitterNode.Changed.EventHandlers  -= DoLayout;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Goes down nested containers first, then removes the mouse forwarding and disposes the
        /// control in each panel. Once both panels are empty, DoLayout treats the container as new
        /// and rebuilds it.
        /// </summary>
        public void ReleasePanels() {
            if (this.Panel1.Controls.Count > 0)  {
                this.Panel1.Controls[0].MouseEnter  -= MarketGraph_MouseEnter;
                this.Panel1.Controls[0].MouseLeave  -= MarketGraph_MouseLeave;
                if (this.Panel1.Controls[0] is MultiGraphSplitContainer) (this.Panel1.Controls[0] as MultiGraphSplitContainer).ReleasePanels();
                this.Panel1.Controls[0].Dispose();
                this.Panel1.Controls.Clear();
            }

            if (this.Panel2.Controls.Count > 0)  {
                this.Panel2.Controls[0].MouseEnter  -= MarketGraph_MouseEnter;
                this.Panel2.Controls[0].MouseLeave  -= MarketGraph_MouseLeave;
                if (this.Panel2.Controls[0] is MultiGraphSplitContainer) (this.Panel2.Controls[0] as MultiGraphSplitContainer).ReleasePanels();
                this.Panel2.Controls[0].Dispose();
                this.Panel2.Controls.Clear();
            }
        }

        /// <summary>
        /// Child controls are replaced only when the node's kind no longer matches them, or when
        /// Panel1 is empty. Otherwise the existing children keep their place and follow this node's
        /// Changed through their own subscriptions.
        /// </summary>
        public void DoLayout() {

            if (this.IsPerformingLayout) return;

            this.IsPerformingLayout     = true;

            if (this.SplitterNode.IsSplitter) {

                if (this.Panel1.Controls.Count == 0 || this.Panel1.Controls[0] is GraphHolder) {
                    ReleasePanels();

                    // Each child is given one side of the split node and this container as its
                    // parent.
                    this.Panel1.Controls.Add(new MultiGraphSplitContainer(this.SplitterNode.Node1, ChartType, this));
                    this.Panel2.Controls.Add(new MultiGraphSplitContainer(this.SplitterNode.Node2, ChartType, this));

                    // A leaf layout collapses Panel2, so it must be opened again for the second
                    // child.
                    this.Panel2Collapsed   = false;

                    this.Panel1.Controls[0].MouseEnter  += MarketGraph_MouseEnter;
                    this.Panel1.Controls[0].MouseLeave  += MarketGraph_MouseLeave;
                    this.Panel2.Controls[0].MouseEnter  += MarketGraph_MouseEnter;
                    this.Panel2.Controls[0].MouseLeave  += MarketGraph_MouseLeave;
                }

            } else {
                if (this.Panel1.Controls.Count == 0 || this.Panel1.Controls[0] is MultiGraphSplitContainer) {
                    ReleasePanels();

                    this.Panel2Collapsed   = true;

                    // A leaf shows one holder in Panel1 alone, with Panel2 collapsed.
                    this.Panel1.Controls.Add(new GraphHolder(this));
                    this.Panel1.Controls[0].MouseEnter  += MarketGraph_MouseEnter;
                    this.Panel1.Controls[0].MouseLeave  += MarketGraph_MouseLeave;
                }

            }

            try {
                // The new orientation is applied only when the current splitter distance fits the
                // span along that orientation. Any exception is ignored, so the layout still goes
                // on to place the splitter.
                int containerSize   = this.SplitterNode.Orientation == Orientation.Vertical ? this.Width : this.Height;

                if  (this.SplitterDistance >= this.Panel1MinSize && this.SplitterDistance <= (containerSize - this.Panel2MinSize)) {
                    this.Orientation   = this.SplitterNode.Orientation;
                }

            } catch (Exception) {
            }

            // The saved percentage is applied after every layout, even when the child controls
            // were kept.
            SetSplitterFromPercentage(this, SplitterNode.SplitterPercentage);
            this.IsPerformingLayout     = false;
        }


        /// <summary>
        /// Chooses which options node OnSchemeLoaded loads into a root container.
        /// </summary>
        public enum ChartTypeEnum    { Ladder, Floating1, Floating2} 

        /// <summary>
        /// ReleasePanels empties both panels first, so the DoLayout below rebuilds everything from
        /// the new node. The Changed subscription moves from the old node to the new one.
        /// </summary>
        public void OnSchemeLoaded() {
            this.SplitterNode.Changed.EventHandlers -= DoLayout;

            ReleasePanels();

            this.SplitterNode   = this.ChartType == ChartTypeEnum.Ladder ? ApplicationOptionsManager.GraphOptions.LadderGraphs : this.ChartType == ChartTypeEnum.Floating1 ? ApplicationOptionsManager.GraphOptions.FloatingGraphs1      : ApplicationOptionsManager.GraphOptions.FloatingGraphs2;

            this.SplitterNode.Changed.EventHandlers += DoLayout;
            DoLayout();

        }

        void MultiGraphSplitContainer_SplitterMoved(object sender, SplitterEventArgs e) {
            // Only moves made by the user are saved, because DoLayout sets IsPerformingLayout
            // while it moves the splitter.
            if (!this.IsPerformingLayout) this.SplitterNode.SplitterPercentage   = SetPercentageFromtSplitter(this);
        }

        void MarketGraph_MouseLeave(object sender, EventArgs e) { OnMouseLeave(e); }
        void MarketGraph_MouseEnter(object sender, EventArgs e) { OnMouseEnter(e); }

        /// <summary>
        /// The splitter distance as a share of the span. For example, 300 on a vertical container
        /// 1200 wide gives 25.0.
        /// </summary>
        static private double SetPercentageFromtSplitter(SplitContainer s) {
            return  s.SplitterDistance * 100.0 / (s.Orientation == Orientation.Vertical ? s.Width : s.Height);
        }

        static private void SetSplitterFromPercentage(SplitContainer s, double data) {
            // A percentage below 1 or above 99 falls back to 50, so an unset or extreme value
            // centres the splitter.
            data        = data < 1 || data > 99 ? 50 : data;

            try {
                // The distance is set only when the span is larger than the target, which fails
                // when the span is zero. For example, a height of 800 at 25 gives a distance of
                // 200. Exceptions from the SplitContainer are ignored.
                if ((s.Orientation == Orientation.Vertical ? s.Width : s.Height) > (s.Orientation == Orientation.Vertical ? s.Width : s.Height) * data / 100) {
                    s.SplitterDistance  = (int) Math.Round((s.Orientation == Orientation.Vertical ? s.Width : s.Height) * data / 100);
                }
            } catch {};
        }

        /// <summary>
        /// Walks up through ParentContainer. The topmost container must be a
        /// RootMultiGraphSplitContainer, or the walk reaches a null parent.
        /// </summary>
        public RootMultiGraphSplitContainer Root() {
            return this is RootMultiGraphSplitContainer ? (RootMultiGraphSplitContainer)this : this.ParentContainer.Root();
        }
    }
}
