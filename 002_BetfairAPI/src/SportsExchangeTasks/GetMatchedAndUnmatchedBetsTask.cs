using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.Betfair_Simulator;
using BetfairAPI.DataTypes;
using BetfairAPI.TaskBase;
using System;

namespace BetfairAPI.SportsExchangeTasks
{
    /// <summary>
    /// Reads the matched and unmatched bets of a market: those of one status, or those matched
    /// within MatchedAge. A repeat (the copy constructor) asks again for the bets matched within
    /// MatchedAge as it stands then. The Betfair API-NG proxy answers it; in simulation mode the
    /// simulator does.
    /// </summary>
    public abstract class GetMatchedAndUnmatchedBetsTask : SportsExchangeMarketWeightedRecursiveTask
    {
        /// <summary>How far back the bets matched are asked for; zero asks for all of them.</summary>
        public TimeSpan MatchedAge;

        protected GetMUBetsReq Request { get { return base.Request as GetMUBetsReq; } }

        public GetMUBetsResp Response
        {
            get { return base.Response as GetMUBetsResp; }
        }

        protected sealed override int FreeAPIAllowedCallsPerMinute
        {
            get { return 60; }
        }

        /// <summary>Bets of the given status.</summary>
        protected GetMatchedAndUnmatchedBetsTask(MarketKey key, BetStatusEnum betStatus, APITaskPriorityEnum priority)
            : base(key, new GetMUBetsReq { marketId = key.MarketId, betStatus = betStatus }, priority, BetfairAPITask.BetdaqFlag.Value)
        {
        }

        /// <summary>Matched and unmatched bets, those matched within matchedAge.</summary>
        protected GetMatchedAndUnmatchedBetsTask(MarketKey key, TimeSpan matchedAge, APITaskPriorityEnum priority)
            : base(key, new GetMUBetsReq { marketId = key.MarketId, betStatus = BetStatusEnum.MU, matchedSince = DateTime.Now - matchedAge }, priority, BetfairAPITask.BetdaqFlag.Value)
        {
            MatchedAge = matchedAge;
        }

        /// <summary>The same request again, with matchedSince moved to now less MatchedAge.</summary>
        protected GetMatchedAndUnmatchedBetsTask(GetMatchedAndUnmatchedBetsTask task)
            : base(task, new GetMUBetsReq
            {
                marketId = task.Request.marketId,
                betStatus = task.Request.betStatus,
                orderBy = task.Request.orderBy,
                sortOrder = task.Request.sortOrder,
                startRecord = task.Request.startRecord,
                recordCount = task.Request.recordCount,
                matchedSince = task.MatchedAge > TimeSpan.Zero ? DateTime.Now - task.MatchedAge : (DateTime?)null
            }, BetfairAPITask.BetdaqFlag.Value)
        {
            MatchedAge = task.MatchedAge;
        }

        protected sealed override object MakeAPICall()
        {
            return new ApiNg_Proxy.MatchedAndUnmatchedBetsTask2(this.BetfairExchangeType).Execute(Request);
        }

        protected override object MakeSimulationModeAPICall()
        {
            return BetfairSimulator.GetExchange(BetfairExchangeType).GetMUBets(Request);
        }

        /// <summary>
        /// NO_RESULTS is an answer (the market holds no bets of the account), so only API_ERROR is
        /// an error.
        /// </summary>
        protected override bool ResponseDataError()
        {
            return Response.errorCode.Equals(GetMUBetsErrorEnum.API_ERROR);
        }

        protected override void LogResponseDataError()
        {
            LogResponseDataError(Response.ngErrorCode, Response.minorErrorCode);
        }
    }
}
