/*
 * Keeps the latest account-funds response for the UK and AU exchanges in static fields and raises
 * an event when a fetch changes the available balance. GetAccountFunds starts an asynchronous task
 * with OnGotAccountFunds subscribed to its success notification. The handler reads the stored
 * balance before replacing the response, so it can compare the old and new values. Any exchange
 * other than UK is read and written as AU.
 */
using BetfairAPI;
using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.SportsExchangeTasks;
using BetfairAPI.TaskBase;

namespace BetfairAPIImplementations
{
    public class AccountFunds
    {
        /// <summary>
        /// Both fields start as new responses, so AvailableBalance has an object to read before any
        /// fetch completes.
        /// </summary>
        private static GetAccountFundsResp UK_funds = new GetAccountFundsResp();
        private static GetAccountFundsResp AU_funds = new GetAccountFundsResp();

        public readonly static VoidEvent AvailableBalanceChanged = new VoidEvent();            

        public static GetAccountFundsResp UK_Funds
        {
            get { return UK_funds; }
        }

        public static GetAccountFundsResp AU_Funds
        {
            get { return AU_funds; }
        }
        
        public static void GetAccountFunds(BettingExchangeType exchange)
        {           
            BetfairAPITask task = new GetAccountFunds(exchange);
            // Each call builds its own task and subscribes the handler to it alone.
            task.NotifySuccess.EventHandlers += new VoidEventWithParam<BetfairAPITask>.DataChangedDelegate<BetfairAPITask>(OnGotAccountFunds);
            task.ExecuteTaskAsync();
        }        

        private static void OnGotAccountFunds(BetfairAPITask task)
        {
            GetAccountFunds gaf = task as GetAccountFunds;

            // This must run before the stored response is replaced. For example, 100.0 stored and
            // 80.0 received fires the event, while 100.0 received does not.
            double availableBalance = AvailableBalance(gaf.BetfairExchangeType);

            if (gaf.BetfairExchangeType == BettingExchangeType.UK)
            {
                UK_funds = gaf.AccountFunds;
            }
            else
            {
                AU_funds = gaf.AccountFunds;
            }

            // This is an exact double comparison, so any difference at all counts as a change.
            if( availableBalance != AvailableBalance(gaf.BetfairExchangeType))
            {
                AvailableBalanceChanged.TriggerEvent();                    
            }	

        }
        public static double AvailableBalance(BettingExchangeType exchange)
        {
            if (exchange == BettingExchangeType.UK)
            {
                return UK_funds.availBalance;
            }
            else
            {
                return AU_funds.availBalance;
            }
        }

    }

}
