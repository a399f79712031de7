using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.DataTypes;
using BetfairAPI.TaskBase;

namespace BetfairAPI.SportsExchangeTasks
{
    /// <summary>
    /// Reads every price of a market as compressed text and decompresses it into
    /// DecompressedData. The text carries no market state: the answer's error code does (closed,
    /// inactive, suspended), so only API_ERROR fails the call and the state goes into
    /// DecompressedData. BetdaqFlag picks Matchbook or Betfair as for the best prices.
    /// </summary>
    public abstract class GetCompleteMarketPricesCompressedTask : SportsExchangeMarketWeightedRecursiveTask
    {
        private readonly bool showVirtual;

        /// <summary>The prices of the last successful call.</summary>
        protected MarketPricesInfo DecompressedData;

        private GetCompleteMarketPricesCompressedReq Request { get { return base.Request as GetCompleteMarketPricesCompressedReq; } }

        public GetCompleteMarketPricesCompressedResp Response
        {
            get { return base.Response as GetCompleteMarketPricesCompressedResp; }
        }

        protected sealed override int FreeAPIAllowedCallsPerMinute
        {
            get { return 60; }
        }

        /// <param name="showVirtual">with the virtual (cross matched) offers</param>
        protected GetCompleteMarketPricesCompressedTask(MarketKey key, ProductExchange exchange, APITaskPriorityEnum priority, bool showVirtual)
            : base(key, new GetCompleteMarketPricesCompressedReq { marketId = key.MarketId }, priority, exchange)
        {
            this.showVirtual = showVirtual;
        }

        protected sealed override object MakeAPICall()
        {
            if (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Matchbook)
            {
                return MatchbookAPI.MarketPrices.GetCompleteMarketPricesCompressed(Request);
            }
            else
            {
                return new Esa.Processors.MarketPricesComplete(this.BetfairExchangeType, showVirtual).Execute(Request);
            }
        }

        protected override bool ResponseDataError()
        {
            return Response.errorCode.Equals(GetCompleteMarketPricesErrorEnum.API_ERROR);
        }

        protected override void LogResponseDataError()
        {
            LogResponseDataError(Response.errorCode.ToString(), Response.minorErrorCode);
        }

        protected override void OnSuccess()
        {
            DecompressedData = new MarketPricesInfo(MarketKey, Response.completeMarketPrices, MarketPricesInfo.UpdateTypeEnum.Complete, Response.header.timestamp, Response.crossMatching);
            switch (Response.errorCode)
            {
                case GetCompleteMarketPricesErrorEnum.EVENT_CLOSED:
                    DecompressedData.MarketStatus = MarketStatusEnum.CLOSED;
                    break;
                case GetCompleteMarketPricesErrorEnum.EVENT_INACTIVE:
                    DecompressedData.MarketStatus = MarketStatusEnum.INACTIVE;
                    break;
                case GetCompleteMarketPricesErrorEnum.EVENT_SUSPENDED:
                    DecompressedData.MarketStatus = MarketStatusEnum.SUSPENDED;
                    break;
            }
        }
    }
}
