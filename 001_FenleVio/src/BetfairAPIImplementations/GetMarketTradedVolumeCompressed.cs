/*
 * Fetches compressed traded volume for a market and passes the decompressed data to that Market on
 * success; NewTask repeats the request for the same market and priority.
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
    public class GetMarketTradedVolumeCompressed : GetMarketTradedVolumeCompressedTask
    {
        private Market Market;

        public GetMarketTradedVolumeCompressed(Market market, APITaskPriorityEnum priority)
            : base(market.MarketKey, priority)
        {
            Market = market;
        }

        public override BetfairAPITask NewTask
        {
            get
            {
                return new GetMarketTradedVolumeCompressed(Market, Priority);
            }
        }

        #region Event Handlers

        protected override void OnSuccess()
        {
            base.OnSuccess();
            // DecompressedData is read after base.OnSuccess and cleared right after, so the task
            // stops holding the data once the market has it.
            Market.SetMarketTradedVolume(DecompressedData);
            DecompressedData = null;

            MarkFinished();
        }
        #endregion
    }
}
