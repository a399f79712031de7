/*
 * Builds a legacy view-profile response from an API-NG account details call. Execute fetches the
 * details and convertResponse maps them into the old response shape, with an error code derived
 * from the result. When a result is present, a currency rate is then fetched and attached. Profile
 * fields are copied only when the error code is OK; otherwise the response carries just the error
 * codes and the header.
 */
namespace BetfairAPI.ApiNg_Proxy
{
    public class AccountDetailsTask : ApiNgTask
    {
        public AccountDetailsTask() :
            base()
        {

        }

        public Betfair.Sports.Global.ViewProfileResp Execute(Betfair.Sports.Global.ViewProfileReq Request)
        {
            AccountDetailsRequest accountDetailsRequest = new AccountDetailsRequest();
            // The request is sent with no parameters set. The result feeds both the conversion and
            // the currency code passed to the rate lookup below.
            AccountDetailsResult accountDetailsResult = ApiNg.MakeCall<AccountDetailsResult>(accountDetailsRequest);

            Betfair.Sports.Global.ViewProfileResp viewProfileResponse = convertResponse(accountDetailsResult);

            // The rate lookup runs only when a result came back, so on an API error the rate field
            // is left unset.
            if (accountDetailsResult != null && accountDetailsResult.Result != null)
            {
                ListCurrencyRatesTask listCurrencyRatesTask = new ListCurrencyRatesTask();
                // Passes GBP and the account's own currency code to the currency-rate task.
                viewProfileResponse.rate = listCurrencyRatesTask.Execute("GBP", accountDetailsResult.Result.CurrencyCode);
            }

            return viewProfileResponse;
        }

        public Betfair.Sports.Global.ViewProfileResp convertResponse(AccountDetailsResult accountDetailsResult)
        {
            Betfair.Sports.Global.ViewProfileErrorEnum errorCode = getViewProfileErrorEnum(accountDetailsResult);

            string minorErrorCode = getNgErrorCode(accountDetailsResult);

            Betfair.Sports.Global.ViewProfileResp viewProfileResp = new Betfair.Sports.Global.ViewProfileResp();
            viewProfileResp.errorCode = errorCode;
            viewProfileResp.minorErrorCode = minorErrorCode;
            viewProfileResp.header = GlobalHeader(accountDetailsResult);

            // Only an OK code guarantees that Result is non-null, so every field copy below
            // depends on this check.
            if (errorCode == Betfair.Sports.Global.ViewProfileErrorEnum.OK)
            {
                viewProfileResp.firstName = accountDetailsResult.Result.FirstName;
                viewProfileResp.surname = accountDetailsResult.Result.LastName;
                viewProfileResp.countryOfResidence = accountDetailsResult.Result.Region;
                viewProfileResp.countryOfResidence2 = accountDetailsResult.Result.CountryCode;
                viewProfileResp.currency = accountDetailsResult.Result.CurrencyCode;
                // Title, user name, address, town, post code and email get fixed values, and both
                // gamcare limits are null with DAILY frequency; none of these are read from the
                // result.
                viewProfileResp.title = Betfair.Sports.Global.TitleEnum.Dr;
                viewProfileResp.userName = "";
                viewProfileResp.address1 = "";
                viewProfileResp.townCity = "";
                viewProfileResp.postCode = "";
                viewProfileResp.emailAddress = "";
                viewProfileResp.timeZone = accountDetailsResult.Result.Timezone;
                viewProfileResp.gamcareLimit = null;
                viewProfileResp.gamcareFrequency = Betfair.Sports.Global.GamcareLimitFreqEnum.DAILY;
                viewProfileResp.gamcareLossLimit = null;
                viewProfileResp.gamcareLossLimitFrequency = Betfair.Sports.Global.GamcareLimitFreqEnum.DAILY;
            }

            return viewProfileResp;
        }

        private Betfair.Sports.Global.ViewProfileErrorEnum getViewProfileErrorEnum(AccountDetailsResult accountDetailsResult)
        {
            // An error, or a missing result even without an error, both map to API_ERROR.
            if (accountDetailsResult.Error != null || accountDetailsResult.Result == null)
            {
                return Betfair.Sports.Global.ViewProfileErrorEnum.API_ERROR;
            }

            return Betfair.Sports.Global.ViewProfileErrorEnum.OK;
        }

        private string getNgErrorCode(AccountDetailsResult accountDetailsResult)
        {
            // The error is checked first, so when there is both an error and a null result the
            // error text wins over EMPTY_RESULT; a null return means no error.
            if (accountDetailsResult.Error != null)
            {
                return accountDetailsResult.Error.ToString();
            }

            if (accountDetailsResult.Result == null)
            {
                return "EMPTY_RESULT";
            }

            return null;
        }
    }
}
