using System.Windows.Forms;
using System.Xml.Serialization;

namespace FenleVio.Graphs
{
    /// <summary>
    /// One node of a chart layout, saved with the graph options: a leaf shows the chart named
    /// GraphName, a splitter holds two nodes side by side (Orientation) split at
    /// SplitterPercentage. Clearing the name of a leaf splits it into two leaves showing that
    /// chart; naming a splitter makes it a leaf again.
    /// </summary>
    public class GraphSplitterNode
    {
        [XmlIgnore]
        public readonly VoidEvent Changed = new VoidEvent();

        [XmlIgnore]
        public readonly EnhancedType<Orientation> orientation = new EnhancedType<Orientation>(Orientation.Vertical);

        private string graphName;
        private GraphSplitterNode node1;
        private GraphSplitterNode node2;
        private double splitterPercentage = 50;

        public GraphSplitterNode()
        {
            orientation.OnChanged.EventHandlers += Changed.TriggerEvent;
        }

        public string GraphName
        {
            get { return graphName; }
            set
            {
                if (value == null)
                {
                    if (IsSplitter) return;
                    node1 = new GraphSplitterNode { GraphName = graphName };
                    node2 = new GraphSplitterNode { GraphName = graphName };
                }
                else
                {
                    node1 = node2 = null;
                }
                graphName = value;
                Changed.TriggerEvent();
            }
        }

        public GraphSplitterNode Node1
        {
            get { return node1; }
            set { node1 = value; }
        }

        public GraphSplitterNode Node2
        {
            get { return node2; }
            set { node2 = value; }
        }

        public Orientation Orientation
        {
            get { return orientation.Value; }
            set { orientation.Value = value; }
        }

        /// <summary>
        /// Where the splitter sits, in percent of the container; stored as the user drags it.
        /// </summary>
        public double SplitterPercentage
        {
            get { return splitterPercentage; }
            set { splitterPercentage = value; }
        }

        [XmlIgnore]
        public bool IsSplitter => node1 != null && node2 != null;
    }
}
