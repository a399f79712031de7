/*
 * Row view for a conditional stop-entry bet that adds the bet, display labels and background
 * colour to the common bet row contract.
 */
using System.Drawing;

namespace FenleVio.Controls.PendingBets.StopEntry
{
    public interface ConditionalBetView : BetControlView
    {
        ConditionalBet Bet { get; set; }
        string SelectionLabel { get; set; }
        string OddsLabel { get; set; }
        string StakeLabel { get; set; }
        string ConditionalLabel { get; set; }
        Color BackColor { get; set; }
    }
}
