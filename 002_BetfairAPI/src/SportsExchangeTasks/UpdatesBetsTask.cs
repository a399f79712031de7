using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.Betfair_Simulator;
using BetfairAPI.DataTypes;
using BetfairAPI.TaskBase;
using System.Collections.Generic;

namespace BetfairAPI.SportsExchangeTasks
{
    /// <summary>
    /// Changes the price, stake or persistence of unmatched bets of one runner, in batches.
    /// BetdaqFlag picks Betdaq or the Betfair API-NG proxy; in simulation mode the simulator
    /// changes them.
    /// </summary>
    public class UpdatesBetsTask : SportsExchangeMultiCallObjectTask<UpdateBets>
    {
        private readonly MarketKey marketKey;
        private readonly BetTypeEnum betType;
        private readonly SelectionKey selectionKey;

        private UpdateBetsReq Request { get { return base.Request as UpdateBetsReq; } }

        public UpdateBetsResp Response
        {
            get { return base.Response as UpdateBetsResp; }
        }

        protected sealed override int FreeAPIAllowedCallsPerMinute
        {
            get { return 6000; }
        }

        protected sealed override int MaxRequestsPerCall
        {
            get { return 15; }
        }

        /// <summary>
        /// New price of the first bet in the current request, or 0.0 when there is no request, it
        /// holds no bets or the bet keeps its price.
        /// </summary>
        public double FirstPrice
        {
            get
            {
                if (Request != null && Request.bets != null && Request.bets.Length > 0)
                    return Request.bets[0].newPrice ?? 0.0;
                else
                    return 0.0;
            }
        }

        public UpdatesBetsTask(BettingExchangeType exchange, UpdateBets updateBet, MarketKey marketKey, BetTypeEnum betType, SelectionKey selectionKey)
            : base(exchange, new UpdateBetsReq(), updateBet)
        {
            this.marketKey = marketKey;
            this.betType = betType;
            this.selectionKey = selectionKey;
        }

        public UpdatesBetsTask(BettingExchangeType exchange, List<UpdateBets> updateBets, MarketKey marketKey, BetTypeEnum betType, SelectionKey selectionKey)
            : base(exchange, new UpdateBetsReq(), updateBets)
        {
            this.marketKey = marketKey;
            this.betType = betType;
            this.selectionKey = selectionKey;
        }

        protected sealed override void LoadRequestArray(UpdateBets[] items)
        {
            Request.bets = items;
        }

        protected sealed override object MakeAPICall()
        {
            if (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq)
            {
                return new Betdaq.Proxy.Tasks.UpdateBetsTask(Request).Execute();
            }
            else
            {
                return new ApiNg_Proxy.UpdatesBetsTask(this.BetfairExchangeType, marketKey.EsaKey, betType, selectionKey).Execute(Request);
            }
        }

        protected override object MakeSimulationModeAPICall()
        {
            return BetfairSimulator.GetExchange(BetfairExchangeType).UpdateBets(Request);
        }

        protected override bool ResponseDataError()
        {
            return !Response.errorCode.Equals(UpdateBetsErrorEnum.OK);
        }

        protected override void LogResponseDataError()
        {
            // As for placing bets: only Betfair logs ngErrorCode.
            if (BetfairAPITask.BetdaqFlag.Value != BetfairAPITask.ProductExchange.Betfair)
            {
                LogResponseDataError(Response.errorCode.ToString(), Response.minorErrorCode);
            }
            else
            {
                LogResponseDataError(Response.ngErrorCode, "");
            }
        }

        /// <summary>Logs one bet's result code, with no minor code.</summary>
        protected void LogResponseDataError(string errorMessage)
        {
            LogResponseDataError(errorMessage, "");
        }
    }
}
