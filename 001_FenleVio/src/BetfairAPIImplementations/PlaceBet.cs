/*
 * Wraps one Bet in an exchange place-bets task. The constructor sends the bet's request to its
 * market's exchange and stamps the market's LastBet time. OnSuccess copies the first result back
 * into the Bet and logs it on Betfair, while the error overrides flag and log failed results. The
 * read-only properties pass through the wrapped Bet's state, and ConfirmBet is a standalone check,
 * driven by the Confirm Bets option and menu timing, that decides whether a dialog must approve a
 * bet.
 */
using System;
using System.Windows.Forms;
using BetfairAPI.Betfair.Sports.Exchange;

namespace BetfairAPIImplementations
{
    public class PlaceBet : BetfairAPI.SportsExchangeTasks.PlaceBetsTask
    {
        private FenleVio.CoreDataTypes.Bet Bet;
        public long BetId
        {
            get { return Bet.BetId; }
        }
        public bool FullyMatched
        {
            get { return Bet.FullyMatched; }
        }
        public bool Unmatched
        {
            get { return Bet.Unmatched; }
        }
        public bool Lapsed
        {
            get { return Bet.Lapsed; }
        }
        public bool Cancelled
        {
            get { return Bet.Cancelled; }
        }
        public bool Voided
        {
            get { return Bet.Voided; }
        }
        private PlaceBetSource Source;
        public BetTypeEnum BetType
        {
            get { return Bet.BetType; }
        }
        public double RemainingSize
        {
            get { return Bet.RemainingSize; }
        }

        public PlaceBet(FenleVio.CoreDataTypes.Bet bet, PlaceBetSource source)
            : base(bet.Selection.Market.MarketKey.Exchange, bet.GetPlaceBet())
        {
            Bet = bet;
            Source = source;
            // LastBet is stamped when the task is created, before any response arrives.
            bet.Selection.Market.LastBet = DateTime.Now;
        }

        protected override void OnSuccess()
        {
            if (BetdaqFlag.Value == ProductExchange.Betfair)
            {
                BetLogger.LogBet(Response.header.requestTime, Response.header.responseTime, Response.header.BetFairTimeSpan, Response.header.timestamp, "PlaceBet", "SUCCESS", Response.betResults[0].betId, Source.ToString(), Response.header.rawResponse);
            }
            // Only betResults[0] is read, since the request comes from a single Bet.
            Bet.SetFromPlaceBetResult(Response.betResults[0]);
            Bet.Selection.Market.SetBetRetrievalInterval();
            MarkFinished();
        }
        protected override bool ResponseDataError()
        {
            // Because || short-circuits, betResults[0] is inspected only when the base check found
            // no error.
            return base.ResponseDataError() || (!Response.betResults[0].success);
        }
        protected override void LogResponseDataError()
        {
            if (BetdaqFlag.Value == ProductExchange.Betfair)
            {
                // With exactly one non-null result, its ngResultCode is logged and the bet is
                // recorded as "ERROR-" plus that code, with bet id 0. Otherwise the generic base
                // message and a plain "ERROR" are used.
                if (Response.betResults != null && Response.betResults.Length == 1 && Response.betResults[0] != null)
                {
                    LogResponseDataError(Response.betResults[0].ngResultCode, string.Empty);
                    BetLogger.LogBet(Response.header.requestTime, Response.header.responseTime, Response.header.BetFairTimeSpan, Response.header.timestamp, "PlaceBet", "ERROR-" + Response.betResults[0].ngResultCode, 0, Source.ToString(), Response.header.rawResponse);
                }
                else
                {
                    base.LogResponseDataError();
                    BetLogger.LogBet(Response.header.requestTime, Response.header.responseTime, Response.header.BetFairTimeSpan, Response.header.timestamp, "PlaceBet", "ERROR", 0, Source.ToString(), Response.header.rawResponse);
                }
            }
            else
            {
                // Other exchanges log resultCode as text and write nothing to BetLogger.
                if (Response.betResults != null && Response.betResults[0] != null)
                {
                    LogResponseDataError(Response.betResults[0].resultCode.ToString(), string.Empty);
                }
                else
                {
                    base.LogResponseDataError();
                }
            }
            // Every error path ends here, raising the status control's API error event with the
            // log entry's major and minor messages joined.
            FenleVio.Controls.MarketStauusControl.APIErrorHandler.TriggerEvent(APILogEntry.ErrorMessage + " -- " + APILogEntry.MinorErrorMessage);
        }

        /// <summary>
        /// Returns true without asking when Confirm Bets is Off, or in the cases below. Otherwise
        /// it shows a Yes/No dialog and returns true only on Yes.
        /// </summary>
        public static bool ConfirmBet(double price, double amount, BetTypeEnum BetType, FenleVio.CoreDataTypes.Selection Selection, bool IsSp, bool menuBet)
        {
            if (FenleVio.Options.ApplicationOptionsManager.ApplicationOptions.Confirm_Bets.Value == FenleVio.Options.ApplicationOptions.ConfirmBetsEnum.Off)
            {
                return true;
            }
            // "On" always asks. "Safety" asks only for non-menu bets placed while a menu is open
            // (LastMenuOpened later than LastMenuClosed) or within 500 ms of one closing; for
            // example, a non-menu bet 200 ms after a close is confirmed. Any other setting skips
            // the dialog.
            if ((!(FenleVio.Options.ApplicationOptionsManager.ApplicationOptions.Confirm_Bets.Value == FenleVio.Options.ApplicationOptions.ConfirmBetsEnum.On) && (!(FenleVio.Options.ApplicationOptionsManager.ApplicationOptions.Confirm_Bets.Value == FenleVio.Options.ApplicationOptions.ConfirmBetsEnum.Safety) || (menuBet || (!(FenleVio.CoreDataTypes.MenuSafety.LastMenuOpened > FenleVio.CoreDataTypes.MenuSafety.LastMenuClosed) && !((DateTime.Now - FenleVio.CoreDataTypes.MenuSafety.LastMenuClosed).TotalMilliseconds < 500))))))
            {
                return true;
            }

            string message = FenleVio.CoreDataTypes.TranslationManager.Translate("Misc Controls", BetType == BetTypeEnum.B ? "Back" : "Lay") + " " + Selection.Name + "  ";
            message += FenleVio.CoreDataTypes.TranslationManager.CurrencyDisplay(amount) + " @ " + (IsSp ? FenleVio.CoreDataTypes.TranslationManager.Translate("Misc Controls", "SP") : price.ToString()) + "   ";
            message += FenleVio.CoreDataTypes.TranslationManager.Translate("Misc Controls", "Potential " + (BetType == BetTypeEnum.B ? "Profit" : "Liability")) + " ";
            // The potential amount shown is (price − 1) × amount for both back and lay. For
            // example, price 3.0 and amount 10 give 20.
            message += FenleVio.CoreDataTypes.TranslationManager.CurrencyDisplay((price - 1) * amount);

            FenleVio.Forms.YesNoMessageBox box = new FenleVio.Forms.YesNoMessageBox(FenleVio.CoreDataTypes.TranslationManager.Translate("Misc Controls", "Confirm Bet"), message, string.Empty, string.Empty);
            return box.ShowDialog() == DialogResult.Yes;
        }
    }
}
