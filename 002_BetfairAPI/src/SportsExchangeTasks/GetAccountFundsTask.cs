/*
 * Fetches account funds from the exchange product that BetdaqFlag.Value selects, or from the
 * simulator in simulation mode. The constructor starts with an empty request. The result is read
 * back through Response, and AccountFunds is an alias for it. ResponseDataError and
 * LogResponseDataError both read that same object, so they expect a GetAccountFundsResp to have
 * come back.
 */
using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.Betfair_Simulator;
using BetfairAPI.Betdaq.Proxy;
using BetfairAPI.Betdaq.Proxy.Tasks;
using BetfairAPI.ApiNg_Proxy;
using BetfairAPI.TaskBase;
using System;

namespace BetfairAPI.SportsExchangeTasks
{
    public class GetAccountFundsTask : SportsExchangeTask
    {
        public GetAccountFundsResp AccountFunds { get { return this.Response; } }

        /// <summary>
        /// The as-cast yields null if the base holds a request of another type.
        /// </summary>
        private GetAccountFundsReq Request { get { return base.Request as GetAccountFundsReq; } }

        public GetAccountFundsResp Response
        {
            get { return base.Response as GetAccountFundsResp; }
        }

        protected sealed override int FreeAPIAllowedCallsPerMinute
        {
            get { return 1; }
        }

        /// <summary>
        /// The product flag is passed to the base here, and MakeAPICall and LogResponseDataError
        /// read it again when they run.
        /// </summary>
        public GetAccountFundsTask(BettingExchangeType exchange)
            : base(exchange, new GetAccountFundsReq(), BetfairAPITask.BetdaqFlag.Value)
        {
        
        }

        protected sealed override object MakeAPICall()
        {
            // Betdaq and Matchbook are matched explicitly; any other flag value, including
            // Betfair, falls through to the API-NG proxy.
            if (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq)
            {
                return new Betdaq.Proxy.Tasks.AccountFundsTask(this.BetfairExchangeType).Execute();
            }
            else if (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Matchbook)
            {
                // Only the Matchbook path uses the request object; the other two paths build their
                // own task without it.
                return MatchbookAPI.AccountFunds.GetAccountFunds(Request);
            }
            else
            {
                return new ApiNg_Proxy.AccountFundsTask(this.BetfairExchangeType).Execute();
            }
            
        }

        protected override object MakeSimulationModeAPICall()
        {
            return BetfairSimulator.GetExchange(BetfairExchangeType).GetAccountFunds(Request);
        }
        
        protected override bool ResponseDataError()
        {
            // Any errorCode other than OK counts as an error; a null Response here would throw
            // NullReferenceException.
            return !Response.errorCode.Equals(GetAccountFundsErrorEnum.OK);
        }
        
        protected override void LogResponseDataError()
        {
            // Only Betdaq logs errorCode together with minorErrorCode; Matchbook and Betfair both
            // log ngErrorCode with an empty minor code.
            if (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq)
            {
                LogResponseDataError(Response.errorCode.ToString(), Response.minorErrorCode);
            }
            else
            {
                LogResponseDataError(Response.ngErrorCode, "");
            }

        }
    }
}
