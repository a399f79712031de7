/*
 * Fetches a single currency by id. The id given to the constructor is stored read-only and becomes
 * part of the path, so each instance targets exactly one currency. The reply is read into
 * Currency.
 */
using Newtonsoft.Json;
using System.Web;

namespace MatchbookAPI
{
    public class GetCurrency : MatchbookApiClient.MatchbookReadAPICall<GetCurrency.Currency>
    {
        readonly long CurrencyID;

        protected override string FunctionURL
        {
            // Example: an id of 8 gives "lookups/currencies/8", and Url then prefixes SessionUrl
            // to it.
            get { return "lookups/currencies/" + CurrencyID.ToString() ; }
        }

        protected override string Url
        {
            get { return MatchbookApiClient.SessionUrl + FunctionURL; }
        }

        public GetCurrency(long currencyID)
        {
            CurrencyID = currencyID;
        }

        public class Currency : MatchbookApiClient.MatchbookAPICall<GetAccount.Account>.ResponseData
        {
            [JsonProperty(PropertyName = "currency-id", NullValueHandling = NullValueHandling.Ignore)]
            public long Id { get; set; }
            [JsonProperty(PropertyName = "short-name", NullValueHandling = NullValueHandling.Ignore)]
            public string Code { get; set; }
            [JsonProperty(PropertyName = "long-name", NullValueHandling = NullValueHandling.Ignore)]
            public string Description { get; set; }
        }
    }
}
