using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.Betfair_Simulator;
using BetfairAPI.DataTypes;
using BetfairAPI.TaskBase;

namespace BetfairAPI.SportsExchangeTasks
{
    /// <summary>
    /// Reads one market: its details and runners. BetdaqFlag picks Matchbook or the Betfair API-NG
    /// proxy; the market comes from the server in simulation mode too, and is then handed to the
    /// simulator, which matches bets in it from then on.
    /// </summary>
    public class GetMarketTask : SportsExchangeTask
    {
        private GetMarketReq Request { get { return base.Request as GetMarketReq; } }

        public GetMarketResp Response
        {
            get { return base.Response as GetMarketResp; }
        }

        protected sealed override int FreeAPIAllowedCallsPerMinute
        {
            get { return 5; }
        }

        public GetMarketTask(MarketKey key, ProductExchange exchange)
            : base(key.Exchange, new GetMarketReq { marketId = key.MarketId }, exchange)
        {
        }

        protected sealed override object MakeAPICall()
        {
            if (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Matchbook)
            {
                return MatchbookAPI.MarketHierarcy.NavigationTree.GetMarket(Request);
            }
            else
            {
                return new ApiNg_Proxy.GetMarketTask(this.BetfairExchangeType).Execute(Request);
            }
        }

        protected override bool ResponseDataError()
        {
            return !Response.errorCode.Equals(GetMarketErrorEnum.OK);
        }

        protected override void LogResponseDataError()
        {
            LogResponseDataError(Response.errorCode.ToString(), Response.ngErrorCode);
        }

        protected override void OnSuccess()
        {
            if (BetfairAPITask.TrainingMode.Value)
            {
                BetfairSimulator.GetExchange(BetfairExchangeType).ProcessMarket(Response.market);
            }
        }
    }
}
