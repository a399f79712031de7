/*
 * Data shared across login steps: vendor and app key, login response, language data, exchange id,
 * subscription history and token. It also holds flags for termination, the payment page and a
 * write-only expiry warning, plus a call that shows the terms.
 */
using System.Collections.Generic;

namespace FenleVio
{
    public interface ILoginData
    {
        string VendorCustom { get; set; }
        string AppKey { get; }
        BetfairAPI.Betfair.Sports.Global.LoginResp LoginResp { get; }
        DB_To_XML_Converter.LanguageData LanguageData { get; }
        int ExchangeID { get; }
        List<BetfairAPI.ApiNg_Proxy.SubscriptionHistory> SubscriptionHistoryList { get; set; }
        string NewSubscriptionToken { get; set; }
        void showTermsAndConditions();
        bool Terminate { get; set; }
        bool ShowPaymentPage { get; set; }
        bool ShowExpiryWarning { set; }
    }
}
