/*
 * Fetches one bet by market key and bet id at medium priority and applies the reply to the local
 * Bet. A status of C under either product flag stamps the bet as cancelled and stops. Otherwise,
 * unless the market is refreshing all its bets, the reply is merged and mapped. Data errors are
 * ignored while such a refresh runs.
 */
using System;
using FenleVio.CoreDataTypes;
using System.Windows.Forms;
using BetfairAPI.TaskBase;

namespace BetfairAPIImplementations
{
    public class GetBet : BetfairAPI.SportsExchangeTasks.GetBetTask
    {

        private readonly Bet Bet;

        /// <summary>
        /// The base call reads bet.Selection.Market, so a bet without a selection or market fails
        /// before the body runs.
        /// </summary>
        public GetBet(Bet bet) 
            : base(bet.Selection.Market.MarketKey, bet.BetId, BetfairAPITask.APITaskPriorityEnum.Medium)
        {
            this.Bet = bet;
        }

        protected override void OnSuccess()
        {
            if (BetdaqFlag.Value == ProductExchange.Betdaq || BetdaqFlag.Value == ProductExchange.Betfair)
            {
                // This path skips both the refresh check and UpdateExchangeBet.
                if (this.Response.bet.betStatus == BetfairAPI.Betfair.Sports.Exchange.BetStatusEnum.C)
                {
                    this.Bet.m_cancelledDate = DateTime.Now;
                    Market.BetsChanged.TriggerEvent(this.Bet.Selection.Market);
                    this.MarkFinished();
                    return;
                }
            }

            // During a market-wide refresh the reply is dropped, but the task is still marked
            // finished below.
            if (this.Bet.Selection.Market.BetsRefreshInProgress == false)
            {
                // A positive return means the merge changed something. Only then is profit/loss
                // recomputed and the event raised.
                if (this.Bet.Selection.BetManager.UpdateExchangeBet(this.Response.bet, false) > 0)
                {
                    this.Bet.Selection.Market.SetProfitLoss();
                    Market.BetsChanged.TriggerEvent(this.Bet.Selection.Market);                  
                }
                // Mapping happens whether or not the merge changed anything.
                this.Bet.Selection.Market.MapBet(this.Bet.BetId, this.Bet.Selection);
            }
            this.MarkFinished(); 
        }

        protected override bool ResponseDataError()
        {
            // The base error counts only with no refresh in progress. For example, an error during
            // a refresh returns false.
            return base.ResponseDataError() && this.Bet.Selection.Market.BetsRefreshInProgress == false;
        }

        protected override void LogResponseDataError()
        {
            // A NO_RESULTS reply is not passed to the base logger.
            if (this.Response.errorCode != BetfairAPI.Betfair.Sports.Exchange.GetBetErrorEnum.NO_RESULTS)
            {               
                base.LogResponseDataError();
            }
            if (this.Bet.Selection.Market.BetsRefreshInProgress == false)
            {
                this.LogApplicationError("Could not update.", "Bet Refresh in progress.");
            }
        }

    }

}
