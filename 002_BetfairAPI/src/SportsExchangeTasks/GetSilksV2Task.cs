using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.TaskBase;

namespace BetfairAPI.SportsExchangeTasks
{
    /// <summary>
    /// Reads the racing silks and runner details of a market, one market a call. BetdaqFlag picks
    /// Matchbook or the Betfair API-NG proxy; the silks come from the server in simulation mode
    /// too.
    /// </summary>
    public class GetSilksV2Task : SportsExchangeMultiCallObjectTask<long?>
    {
        /// <summary>The market's event, under which Betdaq files its silks.</summary>
        protected readonly long EventId;

        private GetSilksV2Req Request { get { return base.Request as GetSilksV2Req; } }

        public GetSilksV2Resp Response
        {
            get { return base.Response as GetSilksV2Resp; }
        }

        protected sealed override int MaxRequestsPerCall
        {
            get { return 1; }
        }

        public GetSilksV2Task(BettingExchangeType exchange, long marketId, long eventId)
            : base(exchange, new GetSilksV2Req(), marketId)
        {
            EventId = eventId;
        }

        /// <summary>Replaces the request's markets; null clears them.</summary>
        protected sealed override void LoadRequestArray(long?[] items)
        {
            Request.markets = items;
        }

        protected sealed override object MakeAPICall()
        {
            if (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Matchbook)
            {
                return new MatchbookAPI.Silks(Request).Execute(Request);
            }
            else
            {
                return new ApiNg_Proxy.GetSilksV2Task(this.BetfairExchangeType).Execute(Request);
            }
        }

        protected override bool ResponseDataError()
        {
            return !Response.errorCode.Equals(GetSilksErrorEnum.OK);
        }

        protected override void LogResponseDataError()
        {
            LogResponseDataError(Response.errorCode.ToString(), "");
        }
    }
}
