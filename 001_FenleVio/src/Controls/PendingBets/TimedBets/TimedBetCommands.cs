/*
 * Fills a TimedBetView from its TimedBet and handles the view's cancel and post-off-estimate
 * actions. SetData sets colour, labels and time text by the bet's state and type. The other two
 * methods pass the action on to the bet.
 */
using System;

using BetfairAPI.Betfair.Sports.Exchange;

using FenleVio.CoreDataTypes;

using FenleVio.Controls.PendingBets.PendingBetsControlObjects;

namespace FenleVio.Controls.PendingBets.TimedBets
{
    public class TimedBetCommands
    {
        public void SetData(TimedBetView view)
        {
            // A null view or a view with no bet is left as it is.
            if (view != null && view.Bet != null)
            {
                // Bet type B gets the back colour from the palette; any other type gets the lay
                // colour.
                view.BackColor = view.Bet.BetType == BetTypeEnum.B ? Options.Palette.Colour("Back Detail") : Options.Palette.Colour("Lay Detail");
                view.SelectionLabel = view.Bet.SelectionLabel;
                view.OddsLabel = view.Bet.OddsLabel;
                view.StakeLabel = view.Bet.StakeLabel;

                // A failed bet shows an error text on a red background, and its type label is not
                // updated.
                if (view.Bet.Failed)
                {
                    view.TimeLabel = "Bet Placement Error";
                    view.BackColor = System.Drawing.Color.Red;
                }
                else
                {

                    switch (view.Bet.PendingBetType)
                    {
                        case PendingBetTypeEnum.NOW_TIME:
                            view.TypeLabel = TranslationManager.Translate("Pending Bets", "NOW");
                            view.TimeLabel = TranslationManager.Translate("Pending Bets", "Trickling");
                            break;

                        case PendingBetTypeEnum.PRE_OFF_TIME:
                            view.TypeLabel = TranslationManager.Translate("Pending Bets", "Pre OFF");
                            view.TimeLabel = view.Bet.Trickling ? TranslationManager.Translate("Pending Bets", "Trickling") : view.Bet.PreOffTimeSpan.ToString();
                            break;

                        case PendingBetTypeEnum.POST_OFF_TIME:                            
                            // Asterisks around the label mark a post-off time that was estimated
                            // from the listed start time and not from the actual in-play moment.
                            view.TypeLabel = view.Bet.EstimatedPostOff ? "*" + TranslationManager.Translate("Pending Bets", "Post OFF")+"*" : TranslationManager.Translate("Pending Bets", "Post OFF");
                            view.TimeLabel = view.Bet.Trickling ? TranslationManager.Translate("Pending Bets", "Trickling") : view.Bet.PostOffTimeSpan.ToString();
                            break;

                        case PendingBetTypeEnum.TODAY_TIME:
                            {
                                view.TypeLabel = TranslationManager.Translate("Pending Bets", "Today");
                                
                                // Only the time of day is shown and the date is dropped, so
                                // 14:30:05 on any day is shown as 14:30:05.
                                TimeSpan todayTime = new TimeSpan(view.Bet.Today.Hour, view.Bet.Today.Minute, view.Bet.Today.Second);
                                view.TimeLabel = view.Bet.Trickling ? TranslationManager.Translate("Pending Bets", "Trickling") : todayTime.ToString();
                            }
                            break;

                        // Any pending-bet type not listed above is shown with the Tomorrow label
                        // and time.
                        default:
                            {
                                view.TypeLabel = TranslationManager.Translate("Pending Bets", "Tomorrow");
                                TimeSpan tomorrowTime = new TimeSpan(view.Bet.Tomorrow.Hour, view.Bet.Tomorrow.Minute, view.Bet.Tomorrow.Second);
                                view.TimeLabel = view.Bet.Trickling ? TranslationManager.Translate("Pending Bets", "Trickling") : tomorrowTime.ToString();
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// CancelBet does not raise PendingBetsChanged, so the event is raised here to refresh the
        /// panel. Exceptions from either call are logged.
        /// </summary>
        public void CancelButtonClicked(TimedBetView view)
        {
            try
            {
                view.Bet.CancelBet();
                PendingBetsControl.PendingBetsChanged.TriggerEvent();
            }
            catch (Exception e)
            {
                ErrorManager.LogException(this, "CancelButtonClicked()", e);
            }
        }

        /// <summary>
        /// Passes the action straight to the bet. Only POST_OFF_TIME bets change; for them a
        /// rejected time shows an error dialog from the bet.
        /// </summary>
        public void PostOffTimeEstimated(TimedBetView view)
        {
            view.Bet.PostOffTimeEstimated();
        }

    }
}
