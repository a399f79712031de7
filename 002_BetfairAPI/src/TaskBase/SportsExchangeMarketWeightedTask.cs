/*
 * Ties a weighted exchange task to one market and fixes its weight at 1. A new task takes its
 * exchange type from the market key. A task built from another task copies that task's market key,
 * while the base copy constructor carries over its exchange type and priority.
 */
using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.DataTypes;
using static BetfairAPI.TaskBase.BetfairAPITask;

namespace BetfairAPI.TaskBase
{
    public abstract class SportsExchangeMarketWeightedTask : SportsExchangeWeightedTask
    {        
        public readonly MarketKey MarketKey;

        /// <summary>
        /// Sealed, so every market task counts as 1 whatever the subclass.
        /// </summary>
        public sealed override int Weight
        {
            get
            {
                return 1;
            }
        }

        protected SportsExchangeMarketWeightedTask
        (
            MarketKey key,
            APIRequest request,
            APITaskPriorityEnum priority,
            ProductExchange exchange
        )
        : base
        (
            key.Exchange,
            request,
            priority,
            exchange
        )
        {
            MarketKey = key;
        }

        protected SportsExchangeMarketWeightedTask
        (
            SportsExchangeMarketWeightedTask task,
            APIRequest request,
            ProductExchange exchange
        )
        : base
        (
            task,
            request,
            exchange
        )
        {
            MarketKey = task.MarketKey;
        }        
    }
}
