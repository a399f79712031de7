/*
 * Fills a ConditionalBetView's colour and labels from its bet and handles the view's cancel
 * button.
 */
using System;
using FenleVio.CoreDataTypes;

namespace FenleVio.Controls.PendingBets.StopEntry
{
    public class ConditionalBetCommands
    {
        public void SetData(ConditionalBetView view)
        {
            view.BackColor = (view.Bet.BetType == BetfairAPI.Betfair.Sports.Exchange.BetTypeEnum.B) ? FenleVio.Options.Palette.Colour("Back Detail") : FenleVio.Options.Palette.Colour("Lay Detail");
            view.SelectionLabel = view.Bet.SelectionLabel;
            view.OddsLabel = view.Bet.PriceLabel;
            view.StakeLabel = view.Bet.StakeLabel;
            string tr = (view.Bet.Trickling) ? " " + TranslationManager.Translate("Pending Bets", "Trickling") : "";
            // Builds text such as " LTP <= 3.5 Trickling". The trickling suffix appears only while
            // the bet trickles.
            view.ConditionalLabel = " " + TranslationManager.Translate("Pending Bets", "LTP") + " " + view.Bet.WhenLtpEventLabel + " " + view.Bet.WhenLtpOddsLabel + tr;
        }

        public void CancelButtonClicked(ConditionalBetView view)
        {
            try
            {
                view.Bet.CancelBet();
                // Raised here because CancelBet itself does not signal PendingBetsChanged.
                FenleVio.Controls.PendingBets.PendingBetsControlObjects.PendingBetsControl.PendingBetsChanged.TriggerEvent();
            }
            catch (Exception e)
            {
                ErrorManager.LogException(this, "CancelButtonClicked()", e);
            }
        }
    }
}
