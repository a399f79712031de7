/*
 * Shows position in queue as a ladder column of its own, visible only when the ladder option puts
 * it in its own column. Cells that the shared queue helper leaves unset are blanked on a white
 * background.
 */
using System.Windows.Forms;
using System.Drawing;
using BetfairAPI.TaskBase;
using FenleVio;

namespace FenleVio.Controls
{
    public class PositionInQueueColumn : PositionInQueueBaseColumn
    {
        public PositionInQueueColumn(Ladder ladder) : base(ladder)
        {
            
        }
        
        public override Color CellBackgroundColor(TextLadderCell cell)
        {
            return Color.White;
        }

        public override Options.ColumnDynamics ColumnDynamics
        {
            get
            {
                return Ladders.PIQColumnDynamics;
            }
        }

        public override Color ColumnDefaultBackColor
        {
            get
            {
                return Options.Palette.Colour("Ladder P && L Background");
            }
        }

        public override void DoLayout()
        {
            // Visible takes the option test and HideMe takes its negation, so the two flags never
            // agree.
            Wrapper.HideMe = !(Wrapper.Visible = Ladder.Options.PIQColumnDisplay.Value == Options.LadderOptions.PIQColumnDisplayEnum.Own_Column);
            base.DoLayout();
        }
        
        public override void SetTextCellAttributes(double price, TextLadderCell cell)
        {
            // A false return means the helper set nothing for this price, so any old text is
            // cleared.
            if (!SetPositionInQueueCellAttributes(price, cell))
            {
                cell.MyValue = "";
                    cell.BackColor = CellBackgroundColor(cell);
            }
        }
    }
}
