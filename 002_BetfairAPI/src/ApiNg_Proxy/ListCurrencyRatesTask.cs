/*
 * Fetches all rates for fromCurrency through ApiNg.MakeCall and picks the one whose code equals
 * toCurrency locally, since only the source currency goes into the request.
 */
using System;
using System.Web;

namespace BetfairAPI.ApiNg_Proxy {
    public class ListCurrencyRatesTask : ApiNgTask {
        public double Execute(string fromCurrency, string toCurrency) {
            // Stays 1 if the call throws, the result is null or no code matches, so a failure
            // looks the same as a real rate of 1.
            double d = 1d;
            try {
                ListCurrencyRatesRequest l = new ListCurrencyRatesRequest();
                l.Params = new ListCurrencyRates();
                l.Params.FromCurrency = fromCurrency;
                ListCurrencyRatesResult r = ApiNg.MakeCall<ListCurrencyRatesResult>(l);
                if (r != null && r.Result != null) {
                    CurrencyRate rate = r.Result.Find(delegate(CurrencyRate p) {
                        return p.CurrencyCode == toCurrency;
                    });
                    if (rate != null) {
                        d = rate.Rate;
                    }
                }
            } catch (Exception) {
            }
            return d;
        }
    }
}
