/*
 * Sends a cancel request for one or more bets on a market and applies the outcome to the local Bet
 * objects. Both constructors give the base task the exchange, the market id and the bet ids, and
 * keep the Bet list. OnSuccess matches the returned results to that list by bet id, then refreshes
 * the market's profit and loss and raises BetsChanged. LogResponseDataError raises the error text
 * and writes one error log line per bet.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using FenleVio.CoreDataTypes;
using FenleVio.CoreDataTypes.Managers;
using static FenleVio.Controls.MarketStauusControl;

using BetfairAPI;
using BetfairAPI.DataTypes;
using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.SportsExchangeTasks;
using BetfairAPI.TaskBase;
using Market = FenleVio.CoreDataTypes.Market;
using Bet = FenleVio.CoreDataTypes.Bet;

namespace BetfairAPIImplementations
{
    public class CancelBets : CancelBetsTask
    {
        /// <summary>
        /// Bets in this request; results carry only ids, so this list routes each result back to
        /// its object.
        /// </summary>
        List<Bet> Bets;

        /// <summary>
        /// Cancels a list of bets on a market
        /// </summary>
        /// <param name="market">market object</param>
        /// <param name="bets">bets to cancel</param>
        public CancelBets(Market market, List<Bet> bets)
            : base(market.MarketKey.Exchange, GetBetIds(bets), market.MarketKey.MarketId)
        {
            Bets = bets;
        }

        public CancelBets(Market market, Bet bet)
            : base(market.MarketKey.Exchange, bet.BetId, market.MarketKey.MarketId)
        {
            // A single bet is wrapped in a list so OnSuccess and the error logging treat both
            // constructors alike.
            Bets = new List<Bet>();
            Bets.Add(bet);
        }

        #region Event Handlers

        protected override void OnSuccess()
        {
            // Every result is checked against every bet, e.g. 3 results and 2 bets make 6
            // comparisons; a bet whose id is in no result is left untouched.
            foreach (CancelBetsResult result in Response.betResults)
            {
                foreach (Bet bet in Bets)
                {
                    if (bet.BetId == result.betId)
                    {
                        bet.OnCancelBet(result);

                        //Record the change in the LiveTrading Log 
                        if (BetdaqFlag.Value == ProductExchange.Betfair)
                        {
                            BetLogger.LogBet(Response.header.requestTime, Response.header.responseTime, Response.header.BetFairTimeSpan, Response.header.timestamp, "CancelBets",
                            "SUCCESS", bet.BetId, "", Response.header.rawResponse);
                        }
                    }
                }
            }

            // Only the first bet's market is refreshed, which relies on all bets sharing one
            // market; an empty list skips both steps.
            if (Bets.Count > 0)
            {
                Bets[0].Selection.Market.PLDisplayInfo.SetProfitLoss();
                Market.BetsChanged.TriggerEvent(Bets[0].Selection.Market);
            }
            MarkFinished();
        }

        protected override void LogResponseDataError()
        {
            base.LogResponseDataError();
            APIErrorHandler.TriggerEvent(APILogEntry.ErrorMessage + " -- " + APILogEntry.MinorErrorMessage);
            if (BetdaqFlag.Value == ProductExchange.Betfair && Bets != null)
            {
                foreach(Bet bet in Bets)
                    BetLogger.LogBet(Response.header.requestTime, Response.header.responseTime, Response.header.BetFairTimeSpan, Response.header.timestamp, "CancelBets",
                    "ERROR", bet.BetId, "", Response.header.rawResponse);
            }

        }
        #endregion

        /// <summary>
        /// Compiles a list of Bet Ids
        /// </summary>
        /// <param name="bets">List of bet objects</param>
        /// <returns>list of Bet Ids</returns>
        private static List<long> GetBetIds(List<Bet> bets)
        {
            List<long> BetIds = new List<long>();
            foreach (Bet bet in bets)
                BetIds.Add(bet.BetId);
            return BetIds;
        }
    }

}
