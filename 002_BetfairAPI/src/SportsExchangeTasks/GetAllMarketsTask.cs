using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.TaskBase;
using System;

namespace BetfairAPI.SportsExchangeTasks
{
    /// <summary>
    /// Lists the markets of one exchange type as the compressed all-markets text, for a day, an
    /// event type, both, or a date range of an event type. BetdaqFlag picks Matchbook or the
    /// Betfair API-NG proxy; the markets come from the server in simulation mode too.
    /// </summary>
    public class GetAllMarketsTask : SportsExchangeTask
    {
        private GetAllMarketsReq Request { get { return base.Request as GetAllMarketsReq; } }

        public GetAllMarketsResp Response
        {
            get { return base.Response as GetAllMarketsResp; }
        }

        protected sealed override int FreeAPIAllowedCallsPerMinute
        {
            get { return 6000; }
        }

        public GetAllMarketsTask(BettingExchangeType exchange)
            : this(exchange, null, null, null)
        {
        }

        /// <summary>The markets starting on the day of date.</summary>
        public GetAllMarketsTask(BettingExchangeType exchange, DateTime date)
            : this(exchange, date.Date, date.Date.AddDays(1), null)
        {
        }

        public GetAllMarketsTask(BettingExchangeType exchange, long eventType)
            : this(exchange, null, null, eventType)
        {
        }

        public GetAllMarketsTask(BettingExchangeType exchange, DateTime date, long eventType)
            : this(exchange, date.Date, date.Date.AddDays(1), eventType)
        {
        }

        public GetAllMarketsTask(BettingExchangeType exchange, DateTime dateFrom, DateTime dateTo, long eventType)
            : this(exchange, (DateTime?)dateFrom, dateTo, eventType)
        {
        }

        private GetAllMarketsTask(BettingExchangeType exchange, DateTime? dateFrom, DateTime? dateTo, long? eventType)
            : base(exchange, new GetAllMarketsReq
            {
                fromDate = dateFrom,
                toDate = dateTo,
                eventTypeIds = eventType == null ? null : new long?[] { eventType },
                locale = BetfairAPITask.Locale
            }, BetfairAPITask.BetdaqFlag.Value)
        {
        }

        protected sealed override object MakeAPICall()
        {
            if (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Matchbook)
            {
                return MatchbookAPI.MarketHierarcy.GetAllMarkets(Request);
            }
            else
            {
                return new ApiNg_Proxy.GetAllMarketsTask(this.BetfairExchangeType).Execute(Request);
            }
        }

        protected override bool ResponseDataError()
        {
            return !Response.errorCode.Equals(GetAllMarketsErrorEnum.OK);
        }

        protected override void LogResponseDataError()
        {
            LogResponseDataError(Response.errorCode.ToString(), "");
        }
    }
}
