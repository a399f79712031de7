/*
 * Keeps the current login session alive. It sends an empty POST to the identity keep-alive URL for
 * the selected endpoint, with the app key and session token set by LoginTask as headers. Failures
 * are logged through ApiLogger and never thrown to the caller.
 */
namespace BetfairAPI.ApiNg_Proxy {
    using BetfairAPI.Betfair.Sports.Global;
    using BetfairAPI.DataTypes;
    using System;
    using System.Net;

    public class KeepAliveTask {

        public void execute() {
            try {
                var newClient = new DecompressWebClient(2000, false);
                newClient.Headers.Add("Accept", "application/json");
                newClient.Headers.Add("X-Application", WebClientDelegate.AppKey);
                newClient.Headers.Add("X-Authentication", WebClientDelegate.SSOID);

                // The request body is empty; the session is identified only by the headers.
                newClient.UploadString(getUrl(), "POST", "");
            } catch (WebException e) {

                // Network failures log the WebException status; every other exception logs its
                // source.
                ApiLogger.LogApiError("KeepAliveTask", e.Status.ToString(), e.Message);

            } catch (Exception e) {

                ApiLogger.LogApiError("KeepAliveTask", e.Source, e.Message);

            }
        }

        /// <summary>
        /// Each listed endpoint has its own host, and any other endpoint uses the .com host.
        /// </summary>
        private String getUrl() {
            if (BetfairExchangeManager.EndPoint == BetfairEndPoint.NewZealand) {
                return "https://identitysso.betfair.com.au/api/keepAlive";
            }

            if (BetfairExchangeManager.EndPoint == BetfairEndPoint.Brasil) {
                return "https://identitysso.betfair.bet.br/api/keepAlive";
            }

            if (BetfairExchangeManager.EndPoint == BetfairEndPoint.Romanian) {
                return "https://identitysso.betfair.ro/api/keepAlive";
            }

            if (BetfairExchangeManager.EndPoint == BetfairEndPoint.Sweden) {
                return "https://identitysso.betfair.se/api/keepAlive";
            }

            return "https://identitysso.betfair.com/api/keepAlive";
        }
    }
}
