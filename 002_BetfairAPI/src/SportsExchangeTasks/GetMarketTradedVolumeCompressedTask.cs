using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.Betfair_Simulator;
using BetfairAPI.DataTypes;
using BetfairAPI.TaskBase;

namespace BetfairAPI.SportsExchangeTasks
{
    /// <summary>
    /// Reads what has been matched at each price of a market as compressed text and decompresses
    /// it into DecompressedData. BetdaqFlag picks Betdaq or Betfair, where the stream's snapshot
    /// answers and polling stands in without one. The volume comes from the server in simulation
    /// mode too, and is handed to the simulator, which matches bets by it.
    /// </summary>
    public abstract class GetMarketTradedVolumeCompressedTask : SportsExchangeMarketWeightedRecursiveTask
    {
        /// <summary>The traded volume of the last successful call.</summary>
        protected MarketTradedVolumeInfo DecompressedData;

        private GetMarketTradedVolumeCompressedReq Request { get { return base.Request as GetMarketTradedVolumeCompressedReq; } }

        public GetMarketTradedVolumeCompressedResp Response
        {
            get { return base.Response as GetMarketTradedVolumeCompressedResp; }
        }

        protected sealed override int FreeAPIAllowedCallsPerMinute
        {
            get { return 60; }
        }

        protected GetMarketTradedVolumeCompressedTask(MarketKey key, APITaskPriorityEnum priority)
            : base(key, new GetMarketTradedVolumeCompressedReq { marketId = key.MarketId }, priority, BetfairAPITask.BetdaqFlag.Value)
        {
        }

        protected sealed override object MakeAPICall()
        {
            if (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq)
            {
                return Betdaq.Proxy.Tasks.MarketTradedVolumeTask.Instance.MarketTradedVolume(Request.marketId);
            }
            else
            {
                return new Esa.Processors.MarketTradedVolume(this.BetfairExchangeType).Execute(Request);
            }
        }

        protected override bool ResponseDataError()
        {
            return !Response.errorCode.Equals(GetMarketTradedVolumeCompressedErrorEnum.OK);
        }

        protected override void LogResponseDataError()
        {
            LogResponseDataError(Response.errorCode.ToString(), "");
        }

        protected override void OnSuccess()
        {
            DecompressedData = new MarketTradedVolumeInfo(MarketKey, Response.tradedVolume, Response.header.timestamp);
            if (BetfairAPITask.TrainingMode.Value)
            {
                BetfairSimulator.GetExchange(BetfairExchangeType).ProcessTradedVolume(DecompressedData);
            }
        }
    }
}
