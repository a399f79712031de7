/*
 * A market-listing task that, on success, passes the returned market data to a MarketHierarchy
 * supplied by the caller. The constructors differ only in the date, date range or event-type
 * arguments they forward to the base task. Each one stores the same hierarchy for use when the
 * response arrives.
 */
using System;
using FenleVio.CoreDataTypes;
using BetfairAPI;
using BetfairAPI.Betfair.Sports.Exchange;
using System.Windows.Forms;

namespace BetfairAPIImplementations
{
    public class GetAllMarkets : BetfairAPI.SportsExchangeTasks.GetAllMarketsTask
    {
        protected MarketHierarchy MarketHierarchy;

        public GetAllMarkets(BettingExchangeType exchange, MarketHierarchy marketHierarchy) : base(exchange)
        {
            this.MarketHierarchy = marketHierarchy;
        }

        public GetAllMarkets(BettingExchangeType exchange, MarketHierarchy marketHierarchy, DateTime date) : base(exchange, date)
        {
            this.MarketHierarchy = marketHierarchy;
        }

        public GetAllMarkets(BettingExchangeType exchange, MarketHierarchy marketHierarchy, long eventType) : base(exchange, eventType)
        {
            this.MarketHierarchy = marketHierarchy;
        }

        public GetAllMarkets(BettingExchangeType exchange, MarketHierarchy marketHierarchy, DateTime date, long eventType) : base(exchange, date, eventType)
        {
            this.MarketHierarchy = marketHierarchy;
        }

        public GetAllMarkets(BettingExchangeType exchange, MarketHierarchy marketHierarchy, DateTime dateFrom, DateTime dateTo, long eventType) : base(exchange, dateFrom, dateTo, eventType)
        {
            this.MarketHierarchy = marketHierarchy;
        }

        /// <summary>
        /// Passes the raw marketData, the exchange and the task itself to the hierarchy.
        /// </summary>
        protected override void OnSuccess()
        {
            this.MarketHierarchy.OnGotMarketData(this.Response.marketData, this.BetfairExchangeType, this);

            // This runs only after OnGotMarketData returns, so an exception there leaves the task
            // unfinished.
            this.MarkFinished();
        }
    }
}
