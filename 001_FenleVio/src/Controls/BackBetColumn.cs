/*
 * Ladder column for back bets: it passes the back bet type to BetColumn, takes its dynamics from
 * Ladders, and shows itself only in dual-column bet display.
 */
using BetfairAPI.Betfair.Sports.Exchange;
using System.Windows.Forms;
using FenleVio.Options;
using FenleVio.Properties;
using FenleVio.Forms;
using FenleVio.Forms.Floating_Controls;

namespace FenleVio.Controls
{
    public class BackBetColumn : BetColumn
    {
        public BackBetColumn(Ladder ladder)
            : base(ladder, BetTypeEnum.B)
        {
        }

        public override void DoLayout()
        {
            // Parent is shown only in Dual_Column mode and the wrapper is hidden in every other
            // mode; both flags are set before base.DoLayout so the base layout sees them.
            Wrapper.HideMe = !(Parent.Visible = (Ladder.Options.BetDisplay.Value == LadderOptions.BetDisplayEnum.Dual_Column));
            base.DoLayout();
        }

        public override ColumnDynamics ColumnDynamics
        {
            get
            {
                return Ladders.BackBetColumnDynamics;
            }
        }
    }
}
