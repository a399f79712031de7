/*
 * Places a batch of bets on the exchange product chosen by BetdaqFlag.Value, or on the simulator
 * in simulation mode. The bets given to either constructor go to the
 * SportsExchangeMultiCallObjectTask base, and MaxRequestsPerCall gives that base a size of 40.
 * Each array the base loads through LoadRequestArray becomes Request.bets. MakeAPICall then sends
 * that request, and the response is checked against PlaceBetsErrorEnum.OK.
 */
using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.Betdaq.Proxy;
using BetfairAPI.ApiNg_Proxy;
using BetfairAPI.Betdaq.Proxy.Tasks;
using BetfairAPI.TaskBase;
using System;
using System.Collections.Generic;

namespace BetfairAPI.SportsExchangeTasks
{
    public class PlaceBetsTask : SportsExchangeMultiCallObjectTask<PlaceBets>
    {
        private PlaceBetsReq Request { get { return base.Request as PlaceBetsReq; } }

        public PlaceBetsResp Response
        {
            get { return base.Response as PlaceBetsResp; }
        }

        protected sealed override int FreeAPIAllowedCallsPerMinute
        {
            get { return 6000; }
        }

        protected sealed override int MaxRequestsPerCall
        {
            get { return 40; }
        }
        /// <summary>
        /// Returns the price of the first bet in the currently loaded request, or 0.0 when the
        /// request or its bets array is null or the array is empty; for example, bets priced 2.5
        /// then 3.0 give 2.5.
        /// </summary>
        public double FirstPrice
        {
            get
            {
                if (Request != null && Request.bets != null && Request.bets.Length > 0)
                    return Request.bets[0].price;
                else
                    return 0.0;
            }
        }
        /// <summary>
        /// Creates a new place bet task to place a batch of bets
        /// </summary>
        /// <param name="exchange">eg UK. aus, global etc</param>
        /// <param name="placeBets">Array if individual bets to place</param>
        public PlaceBetsTask(BettingExchangeType exchange, List<PlaceBets> placeBets)
            : base(exchange, new PlaceBetsReq(), placeBets) { }

        /// <summary>
        /// This single-bet overload hands the base one PlaceBets instead of a list.
        /// </summary>
        public PlaceBetsTask(BettingExchangeType exchange, PlaceBets placeBet)
            : base(exchange, new PlaceBetsReq(), placeBet) { }

        /// <summary>
        /// The array is replaced rather than appended to, so Request.bets holds only the latest
        /// batch, and FirstPrice follows it.
        /// </summary>
        protected sealed override void LoadRequestArray(PlaceBets[] items)
        {
            Request.bets = items;
        }

        protected sealed override object MakeAPICall()
        {
            if (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq)
            {
                // Betdaq placement is queued on the shared MultiPlaceBetsTask instance, and the
                // result of invoking that queued call is returned.
                return MultiPlaceBetsTask.Instance.Queue(this.Request).Invoke();
            }
            else if (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Matchbook)
            {
                return MatchbookAPI.Bets.PlaceBets(Request);
            }
            else
            {
                // Any other flag value, including Betfair, goes through a new API-NG PlaceBetsTask
                // that is given the same request.
                return new ApiNg_Proxy.PlaceBetsTask(this.BetfairExchangeType).Execute(Request);
            }
        }

        protected override object MakeSimulationModeAPICall()
        {
            return Betfair_Simulator.BetfairSimulator.GetExchange(BetfairExchangeType).PlaceBets(Request);
        }

        protected override bool ResponseDataError()
        {
            return !Response.errorCode.Equals(PlaceBetsErrorEnum.OK);
        }

        protected override void LogResponseDataError()
        {
            // Here both Betdaq and Matchbook log errorCode with minorErrorCode, and only Betfair
            // logs ngErrorCode with an empty minor code.
            if (BetfairAPITask.BetdaqFlag.Value != BetfairAPITask.ProductExchange.Betfair)
            {
                LogResponseDataError(Response.errorCode.ToString(), Response.minorErrorCode);
            }
            else
            {
                LogResponseDataError(Response.ngErrorCode, "");
            }
        }
    }
}
