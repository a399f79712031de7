/*
 * Exposes the pending bets panel to code that holds only the view.
 */
namespace FenleVio.Controls.PendingBets.PendingBetsControlObjects
{
    public interface PendingBetsControlView
    {
        PendingBetsPanel PendingBetsPanel { get; }
    }
}
