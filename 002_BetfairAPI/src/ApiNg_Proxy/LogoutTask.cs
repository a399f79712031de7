/*
 * Ends the session by sending an empty POST to the identity logout URL for the selected endpoint,
 * using the shared app key and session token, and then clears ApiNgService.
 */
namespace BetfairAPI.ApiNg_Proxy {
    using BetfairAPI.DataTypes;
    using System;
    using System.Net;
    public class LogoutTask {
        public void execute() {
            try {
                var newClient = new DecompressWebClient(6000, false);
                newClient.Headers.Add("Accept", "application/json");
                newClient.Headers.Add("X-Application", WebClientDelegate.AppKey);
                newClient.Headers.Add("X-Authentication", WebClientDelegate.SSOID);

                newClient.UploadString(getUrl(), "POST", "");

                // This runs only if the POST returns without an exception. Every exception is
                // swallowed, so a failed logout leaves the service state as it was.
                ApiNgService.Instance.Clear();

            } catch (Exception) {
            }
        }

        /// <summary>
        /// Uses the same endpoint-to-host mapping as KeepAliveTask, with the logout path.
        /// </summary>
        private String getUrl() {
            if (BetfairExchangeManager.EndPoint == BetfairEndPoint.NewZealand) {
                return "https://identitysso.betfair.com.au/api/logout";
            }

            if (BetfairExchangeManager.EndPoint == BetfairEndPoint.Brasil) {
                return "https://identitysso.betfair.bet.br/api/logout";
            }

            if (BetfairExchangeManager.EndPoint == BetfairEndPoint.Romanian) {
                return "https://identitysso.betfair.ro/api/logout";
            }

            if (BetfairExchangeManager.EndPoint == BetfairEndPoint.Sweden) {
                return "https://identitysso.betfair.se/api/logout";
            }

            return "https://identitysso.betfair.com/api/logout";
        }
    }
}
