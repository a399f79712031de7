using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.DataTypes;
using BetfairAPI.TaskBase;

namespace BetfairAPI.SportsExchangeTasks
{
    /// <summary>
    /// Reads a market's best prices (three levels a side) and state as compressed text and
    /// decompresses them into DecompressedData. BetdaqFlag picks Matchbook or Betfair, where the
    /// stream's snapshot answers and polling stands in without one. Prices come from the server
    /// in simulation mode too; the market's selections hand them to the simulator.
    /// </summary>
    public abstract class GetMarketPricesCompressedTask : SportsExchangeMarketWeightedRecursiveTask
    {
        private readonly bool showVirtual;

        /// <summary>The prices of the last successful call.</summary>
        protected MarketPricesInfo DecompressedData;

        private GetMarketPricesCompressedReq Request { get { return base.Request as GetMarketPricesCompressedReq; } }

        public GetMarketPricesCompressedResp Response
        {
            get { return base.Response as GetMarketPricesCompressedResp; }
        }

        protected sealed override int FreeAPIAllowedCallsPerMinute
        {
            get { return 60; }
        }

        /// <param name="showVirtual">with the virtual (cross matched) offers</param>
        protected GetMarketPricesCompressedTask(MarketKey key, ProductExchange exchange, APITaskPriorityEnum priority, bool showVirtual)
            : base(key, new GetMarketPricesCompressedReq { marketId = key.MarketId }, priority, exchange)
        {
            this.showVirtual = showVirtual;
        }

        protected sealed override object MakeAPICall()
        {
            if (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Matchbook)
            {
                return MatchbookAPI.MarketPrices.GetMarketPricesCompressed(Request);
            }
            else
            {
                return new Esa.Processors.MarketPrices(this.BetfairExchangeType, showVirtual).Execute(Request);
            }
        }

        protected override bool ResponseDataError()
        {
            return !Response.errorCode.Equals(GetMarketPricesErrorEnum.OK);
        }

        protected override void LogResponseDataError()
        {
            LogResponseDataError(Response.errorCode.ToString(), Response.minorErrorCode);
        }

        protected override void OnSuccess()
        {
            DecompressedData = new MarketPricesInfo(MarketKey, Response.marketPrices, MarketPricesInfo.UpdateTypeEnum.Updated, Response.header.timestamp, Response.crossMatching);
        }
    }
}
