/*
 * Fills a GetAccountFundsResp from a balance fetched through GetAccountBalance. The parameterless
 * overload builds a request with a fresh header and hands it to the full overload, which makes one
 * balance call and copies four of its figures into the response.
 */
using System.Collections.Concurrent;
using BetfairAPI.Betfair.Sports.Exchange;

namespace MatchbookAPI
{
    public class AccountFunds : BetfairAPI6Emulator
    {
        public static GetAccountFundsResp GetAccountFunds()
        {
            GetAccountFundsReq Request = new GetAccountFundsReq();
            APIRequestHeader Header = new APIRequestHeader();
            Request.header = Header;
            return GetAccountFunds(Request);
        }

        public static GetAccountFundsResp GetAccountFunds(GetAccountFundsReq GetAccountFundsReq)
        {

            // Only the header is read from the request; every balance figure comes from this call.
            GetAccountBalance.AccountBalance AccountBalance = new GetAccountBalance().CallAPI();
            GetAccountFundsResp GetAccountFundsResp = new GetAccountFundsResp() 
            { 
                header = DefaultBetfairAPI6ResponseHeader(GetAccountFundsReq.header),
                balance = AccountBalance.Balance,
                commissionRetain = AccountBalance.CommissionCredit,
                exposure = AccountBalance.Exposure,
                availBalance = AccountBalance.FreeFunds
            };
            
            return GetAccountFundsResp;
        }
    }
}
