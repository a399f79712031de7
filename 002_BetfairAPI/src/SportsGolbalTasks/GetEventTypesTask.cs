using BetfairAPI.Betfair.Sports.Global;
using BetfairAPI.TaskBase;

namespace BetfairAPI.SportsGolbalTasks
{
    /// <summary>
    /// Lists the event types (sports) at the top of the event tree. BetdaqFlag picks Matchbook or
    /// the Betfair API-NG proxy, which answers from the navigation menu.
    /// </summary>
    public class GetEventTypesTask : SportsGlobalTask<GetEventTypesTask>
    {
        /// <summary>Which event types to list.</summary>
        public enum EventTypesEnum
        {
            /// <summary>Every sport of the menu.</summary>
            AllSports
        }

        private GetEventTypesReq Request { get { return base.Request as GetEventTypesReq; } }

        public GetEventTypesResp Response
        {
            get { return base.Response as GetEventTypesResp; }
        }

        protected sealed override int FreeAPIAllowedCallsPerMinute
        {
            get { return 6000; }
        }

        public GetEventTypesTask(EventTypesEnum taskType)
            : base(new GetEventTypesReq(), BetfairAPITask.BetdaqFlag.Value)
        {
        }

        protected sealed override object MakeAPICall()
        {
            if (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Matchbook)
            {
                return MatchbookAPI.MarketHierarcy.NavigationTree.GetEventTypes(Request);
            }
            else
            {
                return new ApiNg_Proxy.EventTypesTask(false).Execute(Request);
            }
        }

        protected override bool ResponseDataError()
        {
            return !Response.errorCode.Equals(GetEventsErrorEnum.OK);
        }

        protected override void LogResponseDataError()
        {
            LogResponseDataError(Response.errorCode.ToString(), Response.minorErrorCode);
        }
    }
}
