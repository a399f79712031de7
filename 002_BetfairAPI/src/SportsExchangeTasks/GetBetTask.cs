using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.Betfair_Simulator;
using BetfairAPI.DataTypes;
using BetfairAPI.TaskBase;

namespace BetfairAPI.SportsExchangeTasks
{
    /// <summary>
    /// Reads one bet of a market, with its matches. The Betfair API-NG proxy answers it; in
    /// simulation mode the simulator does.
    /// </summary>
    public class GetBetTask : SportsExchangeMarketWeightedTask
    {
        private GetBetReq Request { get { return base.Request as GetBetReq; } }

        public GetBetResp Response
        {
            get { return base.Response as GetBetResp; }
        }

        protected sealed override int FreeAPIAllowedCallsPerMinute
        {
            get { return 60; }
        }

        public GetBetTask(MarketKey key, long betId, APITaskPriorityEnum priority)
            : base(key, new GetBetReq { betId = betId }, priority, BetfairAPITask.BetdaqFlag.Value)
        {
        }

        protected sealed override object MakeAPICall()
        {
            return new ApiNg_Proxy.GetBetTask(this.BetfairExchangeType, this.MarketKey.MarketId).Execute(Request);
        }

        protected override object MakeSimulationModeAPICall()
        {
            return BetfairSimulator.GetExchange(BetfairExchangeType).GetBet(Request);
        }

        protected override bool ResponseDataError()
        {
            return !Response.errorCode.Equals(GetBetErrorEnum.OK);
        }

        protected override void LogResponseDataError()
        {
            LogResponseDataError(Response.errorCode.ToString(), "");
        }

        /// <summary>Logs a failure of the program's own, not of the exchange's answer.</summary>
        protected void LogApplicationError(string errorMessage, string minorErrorMessage)
        {
            LogResponseDataError(errorMessage, minorErrorMessage);
        }
    }
}
