using BetfairAPI.ApiNg_Proxy;
using BetfairAPI.Betfair.Sports.Global;
using BetfairAPI.TaskBase;
using System;
using System.Collections.Generic;

namespace BetfairAPI.SportsGolbalTasks
{
    /// <summary>
    /// Lists the events, markets and coupons under a node of the event tree. BetdaqFlag picks
    /// Matchbook or the Betfair API-NG proxy, which answers from the navigation menu; a coupons
    /// node (one with coupon filters) gets the coupons whose filters find markets.
    /// </summary>
    public class GetEventsTask : SportsGlobalTask<GetEventsTask>
    {
        /// <summary>Set for a coupons node: the filters its coupons are made of.</summary>
        protected List<CouponFilter> Couponfilters;

        private GetEventsReq Request { get { return base.Request as GetEventsReq; } }

        public GetEventsResp Response
        {
            get { return base.Response as GetEventsResp; }
        }

        protected sealed override int FreeAPIAllowedCallsPerMinute
        {
            get { return 6000; }
        }

        public GetEventsTask(long eventParentId, long eventTypeId, long eventParentParentId, long eventParentParentParentId)
            : base(new GetEventsReq
            {
                eventParentId = eventParentId,
                eventTypeID = eventTypeId,
                eventParentParentID = eventParentParentId,
                eventParentParentParentID = eventParentParentParentId
            }, BetfairAPITask.BetdaqFlag.Value)
        {
        }

        /// <summary>The names come in the locale of BetfairAPITask.Locale, which every request carries.</summary>
        public GetEventsTask(long eventParentId, string locale)
            : base(new GetEventsReq { eventParentId = eventParentId }, BetfairAPITask.BetdaqFlag.Value)
        {
        }

        protected sealed override object MakeAPICall()
        {
            if (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Matchbook)
            {
                return MatchbookAPI.MarketHierarcy.NavigationTree.GetEvents(Request);
            }
            else if (Couponfilters != null)
            {
                return new GetEventsResp
                {
                    errorCode = GetEventsErrorEnum.OK,
                    header = new APIResponseHeader { errorCode = APIErrorEnum.OK, timestamp = DateTime.UtcNow },
                    eventParentId = Request.eventParentId,
                    eventItems = new BFEvent[0],
                    couponLinks = new CouponFinder().FindCoupons(Request.eventTypeID, Couponfilters).ToArray()
                };
            }
            else
            {
                return new EventsTask2().Execute(Request);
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
