/*
 * Requests account funds for one exchange; on success it only marks the task finished, so nothing
 * here reads or stores the funds response.
 */
using System.Windows.Forms;

using FenleVio.CoreDataTypes;
using FenleVio.CoreDataTypes.Managers;

using BetfairAPI;
using BetfairAPI.DataTypes;
using BetfairAPI.SportsExchangeTasks;
using BetfairAPI.Betfair.Sports.Exchange;

namespace BetfairAPIImplementations
{
    public class GetAccountFunds : GetAccountFundsTask
    {
        public GetAccountFunds(BettingExchangeType exchange)
            : base(exchange)
        {

        }

        protected override void OnSuccess()
        {
            MarkFinished();
        }
    }
}
