using BetfairAPI.Betfair.Sports.Exchange;
using System;

namespace BetfairAPI.SportsExchangeTasks
{
    /// <summary>
    /// Lists today's markets of one exchange type as the compressed all-markets text, whose last
    /// field of each market says whether it turns in play.
    /// </summary>
    public class GetInPlayMarketsTask : GetAllMarketsTask
    {
        public GetInPlayMarketsTask(BettingExchangeType exchange)
            : base(exchange, DateTime.Now)
        {
        }
    }
}
