using System.Collections.Generic;
using System.Web.Services.Protocols;
using BetfairAPI.Betfair.Sports.Exchange;

namespace BetfairAPI.TaskBase
{
    /// <summary>
    /// The exchange's old SOAP service; tasks keep its call settings (Timeout).
    /// </summary>
    [System.Web.Services.WebServiceBinding(Name = "BFExchangeService")]
    public class BFExchangeService : SoapHttpClientProtocol
    {
    }

    /// <summary>
    /// A call on one exchange (UK or Australian wallet). In training mode the simulator answers
    /// it where the task overrides MakeSimulationModeAPICall.
    /// </summary>
    public abstract class SportsExchangeTask : BetfairAPITask
    {
        public readonly BettingExchangeType BetfairExchangeType;
        protected readonly BFExchangeService betfairSportsExchangeService = new BFExchangeService();

        protected SportsExchangeTask(BettingExchangeType exch, APIRequest request, ProductExchange exchange)
            : base(request, exchange)
        {
            BetfairExchangeType = exch;
        }

        /// <summary>The exchanges' numeric ids, as market summaries carry them (UK 1, Australia 2).</summary>
        public static class SportsExchange
        {
            public static int ExchangeId(BettingExchangeType exchange) { return (int)exchange; }
        }

        /// <summary>
        /// The request goes out with the exchange's session token; the simulator and the Matchbook
        /// emulation echo it in the answer's header.
        /// </summary>
        protected override void PrepareHeader()
        {
            if (Request is APIRequest request)
                request.header = new APIRequestHeader { sessionToken = GetSession(productExchange) };
        }
    }

    /// <summary>
    /// A call on the exchange's global service. The account's identity is shared by all of them.
    /// </summary>
    public abstract class SportsGlobalTask<T> : BetfairAPITask
    {
        public static string UserName;
        public static string VendorClientId;
        public static string ClientToken;

        protected SportsGlobalTask(Betfair.Sports.Global.APIRequest request, ProductExchange exchange)
            : base(request, exchange)
        {
        }

        /// <summary>As SportsExchangeTask.PrepareHeader, for the global service's requests.</summary>
        protected override void PrepareHeader()
        {
            if (Request is Betfair.Sports.Global.APIRequest request)
                request.header = new Betfair.Sports.Global.APIRequestHeader { sessionToken = GetSession(productExchange) };
        }
    }

    /// <summary>
    /// A call that takes a list of items (e.g. bets); the list goes out in as many calls as
    /// MaxRequestsPerCall makes it, one after the other, stopping at the first that fails.
    /// </summary>
    public abstract class SportsExchangeMultiCallObjectTask<T> : SportsExchangeTask
    {
        private readonly List<T> items;

        protected abstract int MaxRequestsPerCall { get; }

        protected abstract void LoadRequestArray(T[] items);

        protected SportsExchangeMultiCallObjectTask(BettingExchangeType exch, APIRequest request, List<T> items)
            : base(exch, request, BetdaqFlag.Value)
        {
            this.items = items;
        }

        protected SportsExchangeMultiCallObjectTask(BettingExchangeType exch, APIRequest request, T item)
            : this(exch, request, new List<T> { item })
        {
        }

        protected override void Execute()
        {
            for (int start = 0; start < items.Count; start += MaxRequestsPerCall)
            {
                LoadRequestArray(items.GetRange(start, System.Math.Min(MaxRequestsPerCall, items.Count - start)).ToArray());
                if (!Call())
                {
                    return;
                }
            }
        }
    }
}
