/*
 * Ladder column for lay bets: it passes the lay bet type to BetColumn and takes its dynamics from
 * Ladders.
 */
using BetfairAPI.Betfair.Sports.Exchange;
using System.Windows.Forms;
using FenleVio.Options;

namespace FenleVio.Controls
{
    public class LayBetColumn : BetColumn
    {
        public LayBetColumn(Ladder ladder)
            : base(ladder, BetTypeEnum.L)
        {
        }

        public override ColumnDynamics ColumnDynamics
        {
            get
            {
                return Ladders.LayBetColumnDynamics;
            }
        }
    }
}
