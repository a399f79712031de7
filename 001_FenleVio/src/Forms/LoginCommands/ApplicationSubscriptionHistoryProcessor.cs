/*
 * Asks the API for the subscription history of the vendor client and application key in the login
 * data. It writes the returned list back onto that data, then throws if the API reported an error.
 */
namespace FenleVio.Forms.LoginCommands
{
    using FenleVio.CoreDataTypes;
    using BetfairAPI.ApiNg_Proxy;
    using System;

    public class ApplicationSubscriptionHistoryProcessor : BaseLoginProcessor
    {

        protected override void doExecute(ILoginData data)
        {

            ApplicationSubscriptionHistoryRequest request = new ApplicationSubscriptionHistoryRequest();
            ApplicationSubscriptionHistory param = new ApplicationSubscriptionHistory();

            param.VendorClientId = data.VendorCustom;
            param.ApplicationKey = data.AppKey;
            request.Params = param;

            ApplicationSubscriptionHistoryResult result = ApiNgService.Instance.MakeCall<ApplicationSubscriptionHistoryResult>(request);
            // Assigned before the error check, so the data holds whatever Result came back even
            // when the exception follows.
            data.SubscriptionHistoryList = result.Result;

            if (result.Error != null)
            {
                // The English text with the API error appended is passed to Translate as one whole
                // string.
                throw new System.Exception(TranslationManager.Translate("Login Form", "The application could not retrieve your subscription history.  API response was\r\n" + result.Error));
            }
        }
    }
}
