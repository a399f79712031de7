using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.Betfair_Simulator;
using BetfairAPI.TaskBase;
using System.Collections.Generic;

namespace BetfairAPI.SportsExchangeTasks
{
    /// <summary>
    /// Cancels bets of one market by bet id, in batches. BetdaqFlag picks Betdaq or the Betfair
    /// API-NG proxy; in simulation mode the simulator cancels them.
    /// </summary>
    public class CancelBetsTask : SportsExchangeMultiCallObjectTask<long>
    {
        private readonly long marketId;

        private CancelBetsReq Request { get { return base.Request as CancelBetsReq; } }

        public CancelBetsResp Response
        {
            get { return base.Response as CancelBetsResp; }
        }

        protected sealed override int FreeAPIAllowedCallsPerMinute
        {
            get { return 6000; }
        }

        protected sealed override int MaxRequestsPerCall
        {
            get { return 40; }
        }

        public CancelBetsTask(BettingExchangeType exchange, List<long> betIds, long marketId)
            : base(exchange, new CancelBetsReq(), betIds)
        {
            this.marketId = marketId;
        }

        public CancelBetsTask(BettingExchangeType exchange, long betId, long marketId)
            : base(exchange, new CancelBetsReq(), betId)
        {
            this.marketId = marketId;
        }

        protected sealed override void LoadRequestArray(long[] items)
        {
            CancelBets[] bets = new CancelBets[items.Length];
            for (int i = 0; i < items.Length; i++)
            {
                bets[i] = new CancelBets { betId = items[i] };
            }
            Request.bets = bets;
        }

        protected sealed override object MakeAPICall()
        {
            if (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq)
            {
                return new Betdaq.Proxy.Tasks.CancelBetsTask(Request).Execute();
            }
            else
            {
                return new ApiNg_Proxy.CancelBetsTask(this.BetfairExchangeType, marketId).Execute(Request);
            }
        }

        protected override object MakeSimulationModeAPICall()
        {
            return BetfairSimulator.GetExchange(BetfairExchangeType).CancelBets(Request);
        }

        protected override bool ResponseDataError()
        {
            return !Response.errorCode.Equals(CancelBetsErrorEnum.OK);
        }

        protected override void LogResponseDataError()
        {
            LogResponseDataError(Response.errorCode.ToString(), Response.minorErrorCode);
        }
    }
}
