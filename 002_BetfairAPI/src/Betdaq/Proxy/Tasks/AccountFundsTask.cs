/*
 * Fetches account balances from Betdaq and reshapes them into a Betfair GetAccountFundsResp.
 * Execute either short-circuits for the Australian exchange or makes a weighted balances call.
 * Response then checks the status through IsError before copying available funds, balance and
 * exposure across as doubles.
 */
using BetfairAPI.Betfair.Sports.Global;
using BetfairAPI.Betdaq.DataModels;
using BetfairAPI.Betfair.Sports.Exchange;

namespace BetfairAPI.Betdaq.Proxy.Tasks {
    class AccountFundsTask : BetdaqTask {
        private BettingExchangeType exchange;

        public AccountFundsTask(BettingExchangeType exchange) {
            this.exchange = exchange;
        }

        public GetAccountFundsResp Execute() {
            // The AUS exchange gets an OK response without contacting Betdaq; its balance fields
            // stay at their defaults.
            if (exchange == BettingExchangeType.AUS) {
                return new GetAccountFundsResp() {
                    errorCode = GetAccountFundsErrorEnum.OK,
                    header = ExchangeHeader(null),
                };
            }

            GetAccountBalancesResponse response = Betdaq.MakeWeightedCall(() =>
                Betdaq.Secure.GetAccountBalances(new GetAccountBalancesRequest())
            );

            return Response(response);
        }

        protected GetAccountFundsResp Response(GetAccountBalancesResponse betdaq) {
            GetAccountFundsResp betfair;

            // On a non-zero status the response built by IsError is returned as is, so no balances
            // are copied.
            if (IsError(betdaq, out betfair)) return betfair;

            betfair = new GetAccountFundsResp() {
                errorCode = GetAccountFundsErrorEnum.OK,
                header = ExchangeHeader(betdaq),

                availBalance = IDConverter.ToBetfairStake(betdaq.AvailableFunds),
                balance = IDConverter.ToBetfairStake(betdaq.Balance),
                exposure = IDConverter.ToBetfairStake(betdaq.Exposure)
            };

            return betfair;
        }

        protected bool IsError(GetAccountBalancesResponse betdaq, out GetAccountFundsResp betfair) {
            betfair = new GetAccountFundsResp();

            if (betdaq.ReturnStatus.Code != 0) {
                // Every non-zero code falls to default and becomes API_ERROR, with Betdaq's
                // description kept as the minor code.
                switch (betdaq.ReturnStatus.Code) {
                default:
                    betfair.errorCode = GetAccountFundsErrorEnum.API_ERROR;
                    break;
                }

                betfair.minorErrorCode = betdaq.ReturnStatus.Description;
                return true;
            }

            return false;
        }
    }
}
