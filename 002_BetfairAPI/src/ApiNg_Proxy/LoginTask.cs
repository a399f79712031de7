/*
 * Logs in with a username and password and turns the result into the older LoginResp shape. The
 * constructor stores the app key, and a successful login stores the session token. KeepAliveTask
 * and LogoutTask both read these two shared static values, so they need a successful execute
 * first. Every failure is returned as API_ERROR with its details in ngErrorCode and
 * minorErrorCode, so the method does not throw.
 */
namespace BetfairAPI.ApiNg_Proxy {
    using BetfairAPI;
    using BetfairAPI.Betfair.Sports.Global;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Summary description for login.
    /// </summary>
    public class LoginTask : ApiNgTask {

        /// <summary>
        /// The app key goes into a shared static value, not into this instance, so the last
        /// LoginTask created sets it for all requests.
        /// </summary>
        public LoginTask(string AppKey) {
            WebClientDelegate.AppKey = AppKey;
        }

        public LoginResp execute(LoginReq request) {
            String ngErrorCode = null;
            String minorErrorCode = null;
            LoginErrorEnum status = LoginErrorEnum.OK;
            APIResponseHeader header = new APIResponseHeader();
            String lastLoginDate = null;

            try {
                var data = new LoginRequest();
                data.username = request.username;
                data.password = request.password;

                var results = ApiNg.MakeLoginCall(data);

                // A response with no status but a Cloudflare value is reported with "Cloudflare"
                // as the minor code. Any other status besides SUCCESS passes the status and error
                // text through.
                if(results.Status == null && results.Cloudflare != null) {
                    status = LoginErrorEnum.API_ERROR;
                    ngErrorCode = results.Cloudflare;
                    minorErrorCode = "Cloudflare";
                } else if (results.Status != "SUCCESS") {
                    status = LoginErrorEnum.API_ERROR;
                    ngErrorCode = results.Status;
                    minorErrorCode = results.Error;
                } else {
                    status = LoginErrorEnum.OK;
                    header.sessionToken = results.Token;
                    // This token becomes the X-Authentication header for later keep-alive and
                    // logout calls.
                    WebClientDelegate.SSOID = results.Token;

                     lastLoginDate = getCorrectTime(results.LastLoginDate);
                }
            } catch (Exception e) {
                // The exception is shown in a message box before it is turned into an error
                // response.
                MessageBox.Show(e.ToString());
                status = LoginErrorEnum.API_ERROR;
                ngErrorCode = e.Message;
                minorErrorCode = "LoginTask-execute-exception";
            }

            // getCorrectTime returns "" rather than null, so "Null date returned" appears only
            // when the login did not succeed.
            return new LoginResp { errorCode = status, header = header, ngErrorCode = ngErrorCode, lastLoginDate = (lastLoginDate == null)?"Null date returned": lastLoginDate, minorErrorCode = minorErrorCode};
        }

        /// <summary>
        /// Treats the supplied time as UTC by adding "Z" when it is missing, parses it with en-GB
        /// rules, and returns it as local time text. Null, empty or unparsable input gives "".
        /// </summary>
        private string getCorrectTime(string suppliedDateTime) {
            string newDateTime = "";

            try {
                if(suppliedDateTime != null && suppliedDateTime.Length > 0) {
                    if (!suppliedDateTime.Contains("Z")) {
                        suppliedDateTime += "Z";
                    }
                    var dt = DateTime.Parse(suppliedDateTime, new System.Globalization.CultureInfo("en-GB"));
                    newDateTime = dt.ToLocalTime().ToString();
                }
            } catch (Exception) {

                newDateTime = "";
            }

            return newDateTime;
        }
    }
}
