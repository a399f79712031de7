/*
 * When a new subscription token is present, sends it to the API in an activation request through
 * the shared ApiNgService. A failed call throws an exception, in Portuguese when the language code
 * is "pt". A successful call stores the token as the client token that SportsGlobalTask uses.
 */
namespace FenleVio.Forms.LoginCommands
{
    using FenleVio.CoreDataTypes;
    using BetfairAPI;
    using BetfairAPI.ApiNg_Proxy;
    using BetfairAPI.TaskBase;
    using System;
    
    public class ActivateApplicationSubscriptionProcessor : BaseLoginProcessor
    {
        protected override void doExecute(ILoginData data)
        {
            // A null token skips the call and leaves the stored client token as it was.
            if (data.NewSubscriptionToken != null)
            {
                ActivateApplicationSubscriptionRequest request = new ActivateApplicationSubscriptionRequest();
                ActivateApplicationSubscription param = new ActivateApplicationSubscription();

                param.SubscriptionToken = data.NewSubscriptionToken;
                request.Params = param;

                ActivateApplicationSubscriptionResult result = ApiNgService.Instance.MakeCall<ActivateApplicationSubscriptionResult>(request);

                // A missing result and any error both count as failure, and the exception stops
                // the token being stored below.
                if (result.Result == null || result.Error != null)
                {
                    String message = "The application could not activate your token. API response was " + result.Error;
					if (TranslationManager.LanguageCode == "pt")
					{
						message = "O aplicativo não conseguiu ativar seu token. A resposta da API foi " + result.Error;
					}

					throw new Exception(message);
                }

                SportsGlobalTask<object>.ClientToken = data.NewSubscriptionToken;
            }
        }
    }
}
