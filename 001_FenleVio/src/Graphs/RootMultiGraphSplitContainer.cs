/*
 * Hands out market graphs by name for a root chart container. It reuses a graph it created earlier
 * when that graph has no holder, and otherwise asks the graph options for a new one, which it then
 * remembers.
 */
using FenleVio.Options;

namespace FenleVio.Graphs
{
    public class RootMultiGraphSplitContainer : MultiGraphSplitContainer, IHelpFile
    {
        #region Implementation of IHelpFile

        /// <summary>
        /// The help topic is the same fixed string for every instance.
        /// </summary>
        public string HelpFile { get { return "Advanced Charting"; } }

        #endregion

        /// <summary>
        /// Holds every graph GetGraph has handed out, with its name. Entries are only ever added,
        /// so one name can appear more than once.
        /// </summary>
        private readonly System.Collections.Generic.List<GraphListItem> OpenedGraphs = new System.Collections.Generic.List<GraphListItem>();

        public RootMultiGraphSplitContainer(GraphSplitterNode splitterNode, ChartTypeEnum chartType):base(splitterNode, chartType, null)
        {
        }

        /// <summary>
        /// An empty name yields null. Otherwise the first remembered graph with that name and no
        /// GraphHolder is returned; failing that, a new graph comes from the graph options for this
        /// ChartType and is remembered if it is not null.
        /// </summary>
        public IMarketGraph GetGraph(string name)
        {
            if (name == "")
            {
                return null;
            }

            foreach (GraphListItem item in OpenedGraphs)
            {
                if (item.Name == name && item.Graph.GraphHolder == null)
                {
                    return item.Graph;
                }
            }

            IMarketGraph graph = ApplicationOptionsManager.GraphOptions.GetGraph(name, ChartType);
            if (graph != null)
            {
                OpenedGraphs.Add(new GraphListItem (name, graph));
            }
            
            return graph;
        }
        
        /// <summary>
        /// Pairs the requested name with the graph created for it.
        /// </summary>
        private struct GraphListItem
        {
            public readonly string Name;
            public readonly IMarketGraph Graph;
            public GraphListItem(string name, IMarketGraph graph)
            {
                Name = name;
                Graph = graph;
            }
        }



    }
}
