using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.DataTypes;
using BetfairAPI.TaskBase;

namespace BetfairAPI.SportsExchangeTasks
{
    /// <summary>
    /// Reads the live scores of a market's event from the exchange's scores service (Betfair
    /// only). Scores come from the server in simulation mode too. An answer without scores is
    /// still a success: the market decides from it whether to keep asking.
    /// </summary>
    public abstract class GetLiveScoresTask : SportsExchangeMarketWeightedRecursiveTask
    {
        private readonly long eventId;

        public ListScoresResp Response
        {
            get { return base.Response as ListScoresResp; }
        }

        protected GetLiveScoresTask(MarketKey key, APITaskPriorityEnum priority, long eventId)
            : base(key, null, priority, BetfairAPITask.BetdaqFlag.Value)
        {
            this.eventId = eventId;
        }

        protected sealed override object MakeAPICall()
        {
            return new ApiNg_Proxy.ListScoresTask(this.BetfairExchangeType, eventId.ToString(BetfairAPITask.DecompressionCulture)).Execute();
        }
    }
}
