/*
 * Fetches the markets now in play for an exchange and hands the returned market data, the exchange
 * type and this task to the MarketHierarchy given at construction.
 */
using System.Windows.Forms;

using FenleVio.CoreDataTypes;
using FenleVio.CoreDataTypes.Managers;

using BetfairAPI;
using BetfairAPI.DataTypes;
using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.SportsExchangeTasks;


namespace BetfairAPIImplementations
{
    public class GetInPlayMarkets : GetInPlayMarketsTask
    {
        protected MarketHierarchy MarketHierarchy;

        public GetInPlayMarkets(BettingExchangeType exchange, MarketHierarchy marketHierarchy)
            : base(exchange)
        {
            MarketHierarchy = marketHierarchy;
        }

        #region Event Handlers

        protected override void OnSuccess()
        {
            // The hierarchy is updated before MarkFinished, so the task only counts as done once
            // the data is applied.
            MarketHierarchy.OnGotMarketData(Response.marketData, BetfairExchangeType, this);
            MarkFinished();
        }

        #endregion
    }
}
