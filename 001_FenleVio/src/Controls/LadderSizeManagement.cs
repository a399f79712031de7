/*
 * Sizes the ladder. RowHeight comes from the row settings shared across ladders, and SetWidth sets
 * the panel width from the widths of its visible child columns.
 */
using System.Windows.Forms;
using FenleVio.Options;
using FenleVio.CoreDataTypes;
using FenleVio.Forms;
using FenleVio.Graphs;
using BetfairAPIImplementations;
using BetfairAPI.TaskBase;
using BetfairAPI.Betfair.Sports.Exchange;
namespace FenleVio.Controls
{
	public partial class Ladder : Panel
	{
        public int RowHeight
        {
            get
            {
                return LadderRow.Ladders.RowHeight;
            }
        }

        public void SetWidth()
        {
            // Starts at 1 and adds the width of each child that is not a hidden ladder column and
            // is not a header, toolbar, label, bottom panel, stake buttons or graph container.
            // Example: visible columns 40, 60 and 40 wide give 141.
            var width = 1;

            foreach (Control c in Controls)
            {
                if (!(c is LadderColumnData.LadderColumn) || !(c as LadderColumnData.LadderColumn).HideMe)
                {
                    if (!(c is LadderHeader) && !(c is LadderToolBar) && !(c is Label) && !(c is LadderBottomPanel) && !(c is StakeButtons) && !(c is MultiGraphSplitContainer))
                    {
                        width += c.Width;
                    }
                }
            }

            Width = width;
        }
    }
}
