/*
 * Abstract base for market-weighted sports exchange tasks that also take the recursive-task
 * interface: subclasses supply NewTask, and both constructors hand their arguments to
 * SportsExchangeMarketWeightedTask and then set the exchange service timeout to 2000 ms.
 */
using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.DataTypes;

namespace BetfairAPI.TaskBase
{
    /// <summary>
    /// BetfairAPI SportsExchangeMarketWeighted Recursive Task base
    /// </summary>
    public abstract class SportsExchangeMarketWeightedRecursiveTask : SportsExchangeMarketWeightedTask, BetfairAPITask.IRecursiveBetfairAPITask
    {
        #region Properties
        
        /// <summary>
        /// New Task
        /// </summary>
        public abstract BetfairAPITask NewTask { get; }

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        protected SportsExchangeMarketWeightedRecursiveTask(MarketKey key, APIRequest request, APITaskPriorityEnum priority, ProductExchange exchange)
            : base(key, request, priority, exchange)
            {
            //Timeout 2 sec
            betfairSportsExchangeService.Timeout = 2000;
        }
        /// <summary>
        /// Builds from an existing task plus a new request; like the first constructor, it sets the
        /// timeout only after the base constructor has run.
        /// </summary>
        protected SportsExchangeMarketWeightedRecursiveTask(SportsExchangeMarketWeightedRecursiveTask task,APIRequest request,ProductExchange exchange)
            : base(task,request,exchange)
            {
            //Timeout 2 sec
            betfairSportsExchangeService.Timeout = 2000;
        }
    }
}
