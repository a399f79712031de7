/*
 * Fills a tick-offset pending-bet view from its bet wrapper and handles its cancel button. SetData
 * picks the background colour from the wrapper's BetType and copies the selection, price, stake
 * and a translated condition text that includes the tick count. CancelButtonClicked switches the
 * offset off and then raises the pending-bets changed event. Both methods log any exception
 * through ErrorManager instead of letting it propagate.
 */
using System;

namespace FenleVio.Controls.PendingBets.TickOffset
{
    public class PendingTickOffsetCommands
    {
        /// <summary>
        /// Sets the Data to the Fields of the View
        /// </summary>
        /// <param name="view"></param>
        public void SetData(PendingTickOffsetView view)
        {
            if (view.Bet == null) //it should never be
                return;

            try
            {
                // Palette colours are looked up by name. Only L selects the lay colour, and any
                // other type gets the back colour.
                if(view.Bet.BetType == BetfairAPI.Betfair.Sports.Exchange.BetTypeEnum.L)
                    view.BackColor = Options.Palette.Colour("Lay Detail");
                else
                    view.BackColor = Options.Palette.Colour("Back Detail");

                view.SelectionLabel = view.Bet.SelectionLabel;

                view.OddsLabel = view.Bet.PriceLabel;
                view.StakeLabel = view.Bet.StakeLabel;

                // Example: with Ticks 3 the text is a space, the translated "Tick Offset", a
                // space, then "3".
                view.ConditionLabel = " " + CoreDataTypes.TranslationManager.Translate("Pending Bets", "Tick Offset") + " " + view.Bet.Ticks.ToString();
            }
            catch (Exception ex)
            {
                ErrorManager.LogException(this, "SetData()", ex);
            }
        }

        /// <summary>
        /// Handles the Cancel Button Being Clicked
        /// </summary>
        /// <param name="view"></param>
        public void CancelButtonClicked(PendingTickOffsetView view)
        {
            try
            {
                view.Bet.ClearBetToolsOptions();
                // The event is raised after the flag is cleared, so handlers read this bet as
                // cancelled.
                Controls.PendingBets.PendingBetsControlObjects.PendingBetsControl.PendingBetsChanged.TriggerEvent();
            }
            catch (Exception ex)
            {
                ErrorManager.LogException(this, "CancelButtonClicked()", ex);
            }
        }
    }
}
