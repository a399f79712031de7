/*
 * Requests the balance summary by appending "account/balance" to BaseUrl and reading the reply
 * into AccountBalance. Its money fields mirror those of GetAccount.Account without the profile
 * data. Nulls are ignored, so any missing amount reads as 0.
 */
using Newtonsoft.Json;
using System.Web;

namespace MatchbookAPI
{
    public class GetAccountBalance : MatchbookApiClient.MatchbookReadAPICall<GetAccountBalance.AccountBalance>
    {
        protected override string FunctionURL
        {
            get { return "account/balance"; }
        }

        protected override string Url
        {
            get { return MatchbookApiClient.BaseUrl + FunctionURL; }
        }

        public GetAccountBalance()
        {
        }

        /// <summary>
        /// Id is a long here, while the full account reply types it as int; the amounts are doubles
        /// that default to 0.
        /// </summary>
        public class AccountBalance : MatchbookApiClient.MatchbookAPICall<GetAccount.Account>.ResponseData
        {
            [JsonProperty(PropertyName = "id", NullValueHandling = NullValueHandling.Ignore)]
            public long Id { get; set; }
            [JsonProperty(PropertyName = "balance", NullValueHandling = NullValueHandling.Ignore)]
            public double Balance { get; set; }
            [JsonProperty(PropertyName = "exposure", NullValueHandling = NullValueHandling.Ignore)]
            public double Exposure { get; set; }
            [JsonProperty(PropertyName = "free-funds", NullValueHandling = NullValueHandling.Ignore)]
            public double FreeFunds { get; set; }
            [JsonProperty(PropertyName = "commission-credit", NullValueHandling = NullValueHandling.Ignore)]
            public double CommissionCredit { get; set; }
        }
    }
}
