/*
 * Logs a user in to the sportsbook service and keeps the returned session token. The constructor
 * stores the app key, and a successful execute stores the token, each in static fields on
 * WebClientSportsBookDelegate chosen by the paddyPower flag. These values are process-wide: each
 * new LoginTask, or each successful login, overwrites the value held for its flag.
 */
using System;

using BetfairAPI.Betfair.Sports.Global;

namespace BetfairAPI.SportsBook
{
    #region LoginTask

    public class LoginTask
    {

        #region Constructor

        private bool paddyPower;

        //Constructor needed here to store the appKey.
        public LoginTask(string AppKey, bool PaddyPower)
        {
            paddyPower = PaddyPower;

            if (paddyPower)
                WebClientSportsBookDelegate.PaddyPowerAppKey = AppKey;
            else
                WebClientSportsBookDelegate.BetfairAppKey = AppKey;
        }
        #endregion

        /// <summary>
        /// Always returns a response rather than throwing. A non-SUCCESS status copies the status
        /// and error text into ngErrorCode and minorErrorCode. An exception puts its message in
        /// ngErrorCode, with a fixed minor code.
        /// </summary>
        public Betfair.Sports.Global.LoginResp execute(Betfair.Sports.Global.LoginReq request)
        {
            string ngErrorCode = null;
            string minorErrorCode = null;

            Betfair.Sports.Global.LoginErrorEnum loginErrorCode = Betfair.Sports.Global.LoginErrorEnum.OK;
            // The header gets a session token only on success; on failure it is returned with its
            // default values.
            Betfair.Sports.Global.APIResponseHeader header = new Betfair.Sports.Global.APIResponseHeader();

            try
            {
                LoginSportRequest loginRequest = new LoginSportRequest(paddyPower);

                loginRequest.username = request.username;
                loginRequest.password = request.password;

                LoginResponse loginResponse = SportsBookService.Instance.MakeCall<LoginResponse>(loginRequest);

                if (loginResponse.Status != "SUCCESS")
                {
                    loginErrorCode = Betfair.Sports.Global.LoginErrorEnum.API_ERROR;
                    ngErrorCode = loginResponse.Status;
                    minorErrorCode =  loginResponse.Error;
                }

                else
                {
                    loginErrorCode = Betfair.Sports.Global.LoginErrorEnum.OK;
                    // The token is returned in the header and is also kept on the delegate in the
                    // static field for this flag.
                    header.sessionToken = loginResponse.Token;

                    if (paddyPower)
                        WebClientSportsBookDelegate.PaddyPowerSSOID = loginResponse.Token;
                    else
                        WebClientSportsBookDelegate.BetfairSSOID = loginResponse.Token;
                }
            }
            catch (Exception ex)
            {
                loginErrorCode = Betfair.Sports.Global.LoginErrorEnum.API_ERROR;
                ngErrorCode = ex.Message;
                minorErrorCode = "LoginTask-execute-exception";
            }

            return new Betfair.Sports.Global.LoginResp()
            {
                errorCode = loginErrorCode,
                header = header,
                ngErrorCode = ngErrorCode,
                minorErrorCode = minorErrorCode
            };
        }
    }

    #endregion
}
