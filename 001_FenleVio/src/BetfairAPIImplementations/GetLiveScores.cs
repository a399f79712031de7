/*
 * Fetches live scores for one market's parent event and stores the returned value on that Market
 * once the base success handling has run.
 */
using System.Windows.Forms;

using FenleVio.CoreDataTypes;
using FenleVio.CoreDataTypes.Managers;

using BetfairAPI;
using BetfairAPI.DataTypes;
using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.SportsExchangeTasks;
using BetfairAPI.TaskBase;
using Market = FenleVio.CoreDataTypes.Market;


namespace BetfairAPIImplementations
{
    public class GetLiveScores : GetLiveScoresTask
    {
        private Market Market;

        public GetLiveScores(Market market, APITaskPriorityEnum priority)
            : base(market.MarketKey, priority, market.ParentEventId)
        {
            Market = market;
        }

        /// <summary>
        /// Returns a new task for the same market and priority, so a repeat of this request doesn't
        /// reuse this instance.
        /// </summary>
        public override BetfairAPITask NewTask
        {
            get
            {
                return new GetLiveScores(Market, Priority);
            }
        }

        #region Event Handlers

        protected override void OnSuccess()
        {
            base.OnSuccess();

            // Scores are applied only after base.OnSuccess and before MarkFinished.
            Market.setLiveScores(Response.retval);

            MarkFinished();
        }
        #endregion
    }
}
