/*
 * Orders tree nodes for TreeView.Sort. Market nodes follow the user's market type ordering from
 * the owning tree's DisplayOptions, and all other nodes, as well as market ties, fall back to
 * comparing node text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;


namespace FenleVio.Controls
{
    public class MatchesTreeviewNodeSorter : IComparer
    {
        /// <summary>
        /// DisplayOptions is read on every comparison, so a changed MarketSort applies at the next
        /// Sort; the base property's cast works for the soccer, tennis and cricket options, since
        /// they derive from MatchesTreeOptions.
        /// </summary>
        private readonly MatchesTreeview TreeView;

        public MatchesTreeviewNodeSorter(MatchesTreeview tv)
        {
            TreeView = tv;
        }

        public int Compare(object x, object y)
        {
            try
            {
                TreeNode NodeX = x as TreeNode;
                TreeNode NodeY = y as TreeNode;

                if (NodeX.Tag is BetfairAPI.Betfair.Sports.Global.MarketSummary && NodeY.Tag is BetfairAPI.Betfair.Sports.Global.MarketSummary)
                {
                    List<MatchesTreeview.MatchesTreeOptions.MarketType> SortList = TreeView.DisplayOptions.MarketSort.MarketTypes;
                    string TypeX = ((BetfairAPI.Betfair.Sports.Global.MarketSummary)NodeX.Tag).marketTypeNg;
                    string TypeY = ((BetfairAPI.Betfair.Sports.Global.MarketSummary)NodeY.Tag).marketTypeNg;

                    MatchesTreeview.MatchesTreeOptions.MarketType SortX = SortList.Find(p => p.Type == TypeX);
                    MatchesTreeview.MatchesTreeOptions.MarketType SortY = SortList.Find(p => p.Type == TypeY);
                    bool ListedX = SortList.Exists(p => p.Type == TypeX);
                    bool ListedY = SortList.Exists(p => p.Type == TypeY);

                    // Listed types come before unlisted ones, and two listed types go by ascending
                    // Order; equal Order or two unlisted types fall through to text. With A:1 and
                    // B:2, an A market sorts before a B market and before any unlisted one.
                    if (ListedX && ListedY)
                    {
                        if (SortX.Order < SortY.Order)
                        {
                            return -1;
                        }

                        if (SortY.Order < SortX.Order)
                        {
                            return 1;
                        }
                    }
                    else if (ListedX)
                    {
                        return -1;
                    }
                    else if (ListedY)
                    {
                        return 1;
                    }
                }

                return string.Compare(NodeX.Text, NodeY.Text);
            }
            catch (Exception)
            {
            }

            // Reached only after an exception, for example when an argument is not a TreeNode; the
            // nodes then compare equal.
            return 0;
        }
    }
}
