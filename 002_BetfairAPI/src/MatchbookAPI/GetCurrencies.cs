/*
 * Fetches the currency lookup list by appending "lookups/currencies" to SessionUrl. The reply is
 * read into Currencies, a wrapper whose single list holds one Currency entry per currency the
 * service returns.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Web;

namespace MatchbookAPI
{
    public class GetCurrencies : MatchbookApiClient.MatchbookReadAPICall<GetCurrencies.Currencies>
    {
        protected override string FunctionURL
        {
            get { return "lookups/currencies"; }
        }

        protected override string Url
        {
            get { return MatchbookApiClient.SessionUrl + FunctionURL; }
        }

        public GetCurrencies()
        {
        }

        public class Currency
        {
            [JsonProperty(PropertyName = "currency-id", NullValueHandling = NullValueHandling.Ignore)]
            public long Id { get; set; }
            [JsonProperty(PropertyName = "short-name", NullValueHandling = NullValueHandling.Ignore)]
            public string Code { get; set; }
            [JsonProperty(PropertyName = "long-name", NullValueHandling = NullValueHandling.Ignore)]
            public string Description { get; set; }
        }
        /// <summary>
        /// The entries arrive under the "currencies" key. If that key is null or missing,
        /// CurrencytList stays null rather than empty, so callers need a null check before
        /// iterating.
        /// </summary>
        public class Currencies
        {
            [JsonProperty(PropertyName = "currencies", NullValueHandling = NullValueHandling.Ignore)]
            public List<GetCurrencies.Currency> CurrencytList { get; set; }
        }
    }
}
