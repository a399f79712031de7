/*
 * Submits new bets on a market, turning each local Bet into a request entry with GetPlaceBet. On
 * success it only finishes the task, so results aren't applied to the Bet objects here. Response
 * errors are logged by the base and then raised through APIErrorHandler with the major and minor
 * messages joined.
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
using Market = FenleVio.CoreDataTypes.Market;
using Bet = FenleVio.CoreDataTypes.Bet;


namespace BetfairAPIImplementations
{
    public class PlaceBets : PlaceBetsTask
    {
        List<Bet> Bets;

        public PlaceBets(Market market, List<Bet> bets)
            : base(market.MarketKey.Exchange, GetPlaceBets(bets))
        {
            Bets = bets;
        }

        #region Event Handlers

        protected override void OnSuccess()
        {
            MarkFinished();
        }

        protected override void LogResponseDataError()
        {
            base.LogResponseDataError();
            APIErrorHandler.TriggerEvent(APILogEntry.ErrorMessage + " -- " + APILogEntry.MinorErrorMessage);
        }
        #endregion

        /// <summary>
        /// Static because it is called in the base constructor argument list; entries keep the
        /// order of the input bets.
        /// </summary>
        private static List<BetfairAPI.Betfair.Sports.Exchange.PlaceBets> GetPlaceBets(List<Bet> bets)
        {
            List<BetfairAPI.Betfair.Sports.Exchange.PlaceBets> requestBets = new List<BetfairAPI.Betfair.Sports.Exchange.PlaceBets>();
            
            foreach(Bet bet in bets)
                requestBets.Add(bet.GetPlaceBet());

            return requestBets;
        }
    }
}
