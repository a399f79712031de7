/*
 * Fetches account funds by building a request for the UK wallet, sending it through ApiNg.MakeCall
 * as an AccountFundsResult and mapping that into a GetAccountFundsResp. Execute drives the
 * sequence, and convertResponse classifies the result with two helpers that apply the same test
 * (an error object present, or no result), so the enum and the error text always agree. When that
 * test fails, every amount stays 0.
 */
using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.DataTypes;
using BetfairAPI.TaskBase;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BetfairAPI.ApiNg_Proxy
{
    public class AccountFundsTask : ApiNgTask
    {
        private BettingExchangeType exchange;

        public AccountFundsTask(BettingExchangeType exchange)
        {
            this.exchange = exchange;
        }

        /// <summary>Execute a Task through API request-response by using new API-NG(JSON_RPC)</summary>
        /// <returns></returns>
        public GetAccountFundsResp Execute()
        {
            //Build Request
            AccountFundsRequest request = new AccountFundsRequest();
            request.Params = new AccountFundsParam();
            // The wallet is fixed to UK here; the exchange value passed to the constructor is not
            // used when building the request.
            request.Params.Wallet = Wallet.UK;
            AccountFundsResult accountFundsResult = ApiNg.MakeCall<AccountFundsResult>(request);

            GetAccountFundsResp res = convertResponse(accountFundsResult);

            return res;
        }

        protected GetAccountFundsResp convertResponse(AccountFundsResult accountFundsResult)
        {
            GetAccountFundsErrorEnum errorCode = getGetAccountFundsErrorEnum(accountFundsResult);
            string ngErrorCode = getNgErrorCode(accountFundsResult);

            double availBalance = 0;
            double balance = 0;
            double exposure = 0;
            double nextDiscount = 0;

            // Result is read only on OK, and OK is returned only when Result is non-null, so the
            // dereferences below cannot hit a null Result; GetValueOrDefault(0) turns any missing
            // amount into 0.
            if (errorCode == (GetAccountFundsErrorEnum.OK))
            {
                availBalance = accountFundsResult.Result.AvailableToBetBalance.GetValueOrDefault(0);
                balance = accountFundsResult.Result.AvailableToBetBalance.GetValueOrDefault(0);
                exposure = accountFundsResult.Result.Exposure.GetValueOrDefault(0);
                nextDiscount = accountFundsResult.Result.DiscountRate.GetValueOrDefault(0);
            }


            // errorCode here carries the error detected above; ngErrorCode holds the error text.
            GetAccountFundsResp accountFundsRes = new GetAccountFundsResp
            {
                errorCode = errorCode,
                ngErrorCode = ngErrorCode,
                header = ExchangeHeader(accountFundsResult),
                availBalance = availBalance,
                balance = balance,
                exposure = exposure,
                nextDiscount = nextDiscount
            };

            return accountFundsRes;
        }



		private GetAccountFundsErrorEnum getGetAccountFundsErrorEnum(AccountFundsResult accountFundsResult)
		{
			if (accountFundsResult.Error != null || accountFundsResult.Result == null) {
				return GetAccountFundsErrorEnum.API_ERROR;
			}
			else {
				return GetAccountFundsErrorEnum.OK;
			}

		}

		/// <summary>
		/// Gives the error text: the JSON-RPC error's Message when an error object came back, the
		/// literal "API_ERROR" when there was neither error nor result, and null on success.
		/// </summary>
		private string getNgErrorCode(AccountFundsResult accountFundsResult)
		{
			if (accountFundsResult.Error != null || accountFundsResult.Result == null) {
                if (accountFundsResult.Error == null)
                {
                    return "API_ERROR";
                }
                else
                {
					// Message can itself be null if the error object carried no message, so
					// callers can get null here even on failure.
					return accountFundsResult.Error.Message;

                }
			}
			else {
				// no error so return null for JSON serializer
				return null;
			}

		}
	}

}
