using BetfairAPI.Betfair.Sports.Global;
using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.TaskBase;
using BetfairAPI.Betdaq.Proxy;
using BetfairAPI.Betdaq.Proxy.Tasks;
using System.Runtime.CompilerServices;
using BetfairAPI.TxOdds;

namespace BetfairAPI.SportsGolbalTasks
{
    /// <summary>
    /// Lists currencies from the exchange picked by BetdaqFlag: Betdaq, Matchbook, or else the
    /// Betfair global service.
    /// </summary>
    public class GetCurrenciesV2Task : SportsGlobalTask<GetEventTypesTask>
    {
        private GetCurrenciesV2Req Request { get { return base.Request as GetCurrenciesV2Req; } }

        /// <summary>
        /// Specifies which event types to return eg football, to limit the response size
        /// </summary>
        public enum EventTypesEnum
        {
            /// <summary>
            /// Return only the events which are relevant to the client. Typically, the ‘relevant to the client’ filter for willhill.com would be to return in and pay events or returns only
            /// </summary>
            ACTIVE,
            /// <summary>
            /// Return all events for a client (typically, without the in and pay or returns only filter)
            /// </summary>
            ALL
        }

        public GetCurrenciesV2Resp Response
        {
            get { return base.Response as GetCurrenciesV2Resp; }
        }

        protected sealed override int FreeAPIAllowedCallsPerMinute
        {
            get { return 0; }
        }


        /// <summary>
        /// The product is read from BetdaqFlag here and read again in MakeAPICall. If the flag
        /// changes between construction and execution, the call is routed differently from what the
        /// base was given.
        /// </summary>
        public GetCurrenciesV2Task()
            : base(new GetCurrenciesV2Req(), BetfairAPITask.BetdaqFlag.Value)
        { 
            
        }

        /// <summary>
        /// Any product other than Betdaq or Matchbook falls through to BFGlobalService.
        /// </summary>
        protected sealed override object MakeAPICall()
        {
            if (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq)
            {
                return new CurrenciesTask().Execute();
            }
            else if (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Matchbook)
            {
                return MatchbookAPI.Currencies.GetCurrencies(this.Request);
            }
            else
            {
                return BFGlobalService.getAllCurrenciesV2(this.Request);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        protected override bool ResponseDataError()
        {
            // Always false, so every response counts as a success and the empty
            // LogResponseDataError is never needed.
            return false;
        }

        protected override void LogResponseDataError()
        {
        }

        protected override void OnSuccess()
        {
            // Success marks the task finished at once.
            this.MarkFinished();
        }
    }
}
