/*
 * Row view for a pending tick offset bet that adds the bet, its labels, width and background
 * colour to the common bet row contract.
 */
using System.Drawing;

namespace FenleVio.Controls.PendingBets.TickOffset
{
    public interface PendingTickOffsetView : BetControlView
    {
        string SelectionLabel { get; set; }
        string OddsLabel { get; set; }
        string StakeLabel { get; set; }
        string ConditionLabel { get; set; }
        int Width { get; set; }
        Color BackColor { get; set; }
        PendingTickOffsetBet Bet { get; set; }
    }
}
