/*
 * Row view for a timed bet that adds the bet, selection, odds, stake, type and time labels and
 * background colour to the common bet row contract.
 */
using System.Drawing;

namespace FenleVio.Controls.PendingBets.TimedBets
{
    public interface TimedBetView : BetControlView
    {
        TimedBet Bet { get; set; }
        string SelectionLabel { get; set; }
        string OddsLabel { get; set; }
        string StakeLabel { get; set; }
        string TypeLabel { get; set; }
        string TimeLabel { get; set; }
        Color BackColor { get; set; }
    }
}
