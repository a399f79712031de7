/*
 * Loads a market, records the clock offset to the exchange, builds a Market from the response and
 * refreshes every toolbar.
 */
using System;
using System.Windows.Forms;

using FenleVio.CoreDataTypes;
using FenleVio.CoreDataTypes.Managers;
using static FenleVio.Controls.Toolbar;

using BetfairAPI;
using BetfairAPI.DataTypes;
using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.SportsExchangeTasks;
using Market = FenleVio.CoreDataTypes.Market;

namespace BetfairAPIImplementations
{
    public class GetMarket : GetMarketTask
    {
        public GetMarket(MarketKey Key, ProductExchange exchange)
            : base(Key, exchange)
        {
        }

        #region Event Handlers

        protected override void OnSuccess()
        {
            base.OnSuccess();

            // Local now minus server time in local zone: server 12:00:00 and local 12:00:03 give
            // +3 seconds.
            BetfairTimeDifference = DateTime.Now - Response.header.timestamp.ToLocalTime();

            // The new Market isn't stored here; the response is consumed by its constructor.
            new Market(Response, BetfairExchangeType);

            RefreshAllToolbars.TriggerEvent();

            MarkFinished();
        }

        #endregion
    }
}
