/*
 * Describes the account request and the shape of its reply. The call supplies the relative path
 * "account" and joins it to the client's BaseUrl. Account, the generic argument of the base read
 * call, is the result type. Account holds Address (with its Country), Name and
 * UserSecurityQuestion (with its Question) as nested JSON objects. Each property is bound to a
 * hyphenated JSON key and ignores JSON nulls. A null or missing key therefore leaves the CLR
 * default: 0, false, null, or DateTime.MinValue for dates.
 */
using Newtonsoft.Json;
using System;
using System.Web;

namespace MatchbookAPI
{
    /// <summary>
    /// Has no fields, so every instance requests the same path and the parameterless constructor
    /// needs no setup.
    /// </summary>
    public class GetAccount : MatchbookApiClient.MatchbookReadAPICall<GetAccount.Account>
    {
        /// <summary>
        /// Only the relative part of the address; Url below joins it by plain concatenation and
        /// inserts no separator. With a BaseUrl ending in "/", the result is that root followed by
        /// "account".
        /// </summary>
        protected override string FunctionURL
        {
            get { return "account"; }
        }

        /// <summary>
        /// Uses BaseUrl, whereas the lookup calls in GetCurrencies and GetCurrency prefix
        /// SessionUrl instead, so the two groups can resolve against different roots.
        /// </summary>
        protected override string Url
        {
            get { return MatchbookApiClient.BaseUrl + FunctionURL; }
        }

        public GetAccount()
        {
        }

        /// <summary>
        /// Read from the "country" key inside Address; ID is a long, so a null id in the reply
        /// leaves 0 instead of failing.
        /// </summary>
        public class Country
        {
            [JsonProperty(PropertyName = "country-id", NullValueHandling = NullValueHandling.Ignore)]
            public long ID { get; set; }
            [JsonProperty(PropertyName = "name", NullValueHandling = NullValueHandling.Ignore)]
            public string Name { get; set; }
            [JsonProperty(PropertyName = "country-code", NullValueHandling = NullValueHandling.Ignore)]
            public string Code { get; set; }
        }

        /// <summary>
        /// Reply fragment under the account's "address" key. Optional parts such as Line2 or
        /// RegionName stay null when the reply omits them or sends null.
        /// </summary>
        public class Address
        {
            [JsonProperty(PropertyName = "address-id", NullValueHandling = NullValueHandling.Ignore)]
            public long ID { get; set; }
            [JsonProperty(PropertyName = "address-line-1", NullValueHandling = NullValueHandling.Ignore)]
            public string Line1 { get; set; }
            [JsonProperty(PropertyName = "address-line-2", NullValueHandling = NullValueHandling.Ignore)]
            public string Line2 { get; set; }
            [JsonProperty(PropertyName = "country", NullValueHandling = NullValueHandling.Ignore)]
            public GetAccount.Country Country { get; set; }
            [JsonProperty(PropertyName = "region-name", NullValueHandling = NullValueHandling.Ignore)]
            public string RegionName { get; set; }
            [JsonProperty(PropertyName = "post-code", NullValueHandling = NullValueHandling.Ignore)]
            public string PostCode { get; set; }
        }

        /// <summary>
        /// Referred to as GetAccount.Name inside Account, where a property of the same name also
        /// exists, so the qualified form keeps the type and the property apart.
        /// </summary>
        public class Name
        {
            [JsonProperty(PropertyName = "title", NullValueHandling = NullValueHandling.Ignore)]
            public string Title { get; set; }
            [JsonProperty(PropertyName = "first", NullValueHandling = NullValueHandling.Ignore)]
            public string First { get; set; }
            [JsonProperty(PropertyName = "last", NullValueHandling = NullValueHandling.Ignore)]
            public string Last { get; set; }
            [JsonProperty(PropertyName = "title-id", NullValueHandling = NullValueHandling.Ignore)]
            public string TitleID { get; set; }
        }

        /// <summary>
        /// Pairs a nested Question with the stored Answer; both identifiers in this pair are kept
        /// as strings.
        /// </summary>
        public class UserSecurityQuestion
        {
            [JsonProperty(PropertyName = "user-security-question-id", NullValueHandling = NullValueHandling.Ignore)]
            public string UserSecurityQuestionId { get; set; }
            [JsonProperty(PropertyName = "question", NullValueHandling = NullValueHandling.Ignore)]
            public GetAccount.Question Question { get; set; }
            [JsonProperty(PropertyName = "answer", NullValueHandling = NullValueHandling.Ignore)]
            public string Answer { get; set; }
        }

        /// <summary>
        /// The question text itself, read from the "question" object inside UserSecurityQuestion.
        /// </summary>
        public class Question
        {
            [JsonProperty(PropertyName = "security-question-id", NullValueHandling = NullValueHandling.Ignore)]
            public string SecurityQuestionId { get; set; }
            [JsonProperty(PropertyName = "security-question", NullValueHandling = NullValueHandling.Ignore)]
            public string SecurityQuestion { get; set; }
        }

        /// <summary>
        /// Root object of the account reply, and the type GetAccount's base class is parameterised
        /// with.
        /// </summary>
        public class Account : MatchbookApiClient.MatchbookAPICall<GetAccount.Account>.ResponseData
        {
            [JsonProperty(PropertyName = "id", NullValueHandling = NullValueHandling.Ignore)]
            public int Id { get; set; }
            [JsonProperty(PropertyName = "email", NullValueHandling = NullValueHandling.Ignore)]
            public string eMail { get; set; }
            [JsonProperty(PropertyName = "username", NullValueHandling = NullValueHandling.Ignore)]
            public string UserName { get; set; }
            /// <summary>
            /// Money amounts are read as double, so fractional values carry binary rounding. A null
            /// amount leaves 0, which cannot be told apart from a real zero balance.
            /// </summary>
            [JsonProperty(PropertyName = "balance", NullValueHandling = NullValueHandling.Ignore)]
            public double Balance { get; set; }
            [JsonProperty(PropertyName = "exposure", NullValueHandling = NullValueHandling.Ignore)]
            public double Exposure { get; set; }
            [JsonProperty(PropertyName = "free-funds", NullValueHandling = NullValueHandling.Ignore)]
            public double FreeFunds { get; set; }
            [JsonProperty(PropertyName = "commission-credit", NullValueHandling = NullValueHandling.Ignore)]
            public double CommissionCredit { get; set; }
            [JsonProperty(PropertyName = "Language", NullValueHandling = NullValueHandling.Ignore)]
            public string Language { get; set; }
            [JsonProperty(PropertyName = "currency", NullValueHandling = NullValueHandling.Ignore)]
            public string Currency { get; set; }
            [JsonProperty(PropertyName = "address", NullValueHandling = NullValueHandling.Ignore)]
            public GetAccount.Address Address { get; set; }
            [JsonProperty(PropertyName = "name", NullValueHandling = NullValueHandling.Ignore)]
            public GetAccount.Name Name { get; set; }
            /// <summary>
            /// Parsed from the reply's date value by the serializer. Because nulls are ignored, a
            /// null or absent date leaves DateTime.MinValue rather than throwing.
            /// </summary>
            [JsonProperty(PropertyName = "date-of-birth", NullValueHandling = NullValueHandling.Ignore)]
            public DateTime DateOfBrith { get; set; }
            [JsonProperty(PropertyName = "phone-number", NullValueHandling = NullValueHandling.Ignore)]
            public string PhoneNumber { get; set; }
            [JsonProperty(PropertyName = "language-id", NullValueHandling = NullValueHandling.Ignore)]
            public int LanguageID { get; set; }
            [JsonProperty(PropertyName = "currency-id", NullValueHandling = NullValueHandling.Ignore)]
            public int CurrencyID { get; set; }
            [JsonProperty(PropertyName = "default-homepage", NullValueHandling = NullValueHandling.Ignore)]
            public string DefaultHomepage { get; set; }
            [JsonProperty(PropertyName = "default-homepage-id", NullValueHandling = NullValueHandling.Ignore)]
            public int DefaultHomepageID { get; set; }
            [JsonProperty(PropertyName = "odds-type-id", NullValueHandling = NullValueHandling.Ignore)]
            public string OddsTypeID { get; set; }
            [JsonProperty(PropertyName = "odds-type", NullValueHandling = NullValueHandling.Ignore)]
            public string OddsType { get; set; }
            [JsonProperty(PropertyName = "timezone", NullValueHandling = NullValueHandling.Ignore)]
            public string Timezone { get; set; }
            [JsonProperty(PropertyName = "timezone-id", NullValueHandling = NullValueHandling.Ignore)]
            public int TimezoneID { get; set; }
            /// <summary>
            /// Flags read false whenever the key is absent or null, the same as an explicit false.
            /// </summary>
            [JsonProperty(PropertyName = "bet-confirmation", NullValueHandling = NullValueHandling.Ignore)]
            public bool BetConfirmation { get; set; }
            [JsonProperty(PropertyName = "display-p-and-l", NullValueHandling = NullValueHandling.Ignore)]
            public bool DisplayProfitandLoss { get; set; }
            [JsonProperty(PropertyName = "exchange-type-id", NullValueHandling = NullValueHandling.Ignore)]
            public string ExchangeTypeID { get; set; }
            [JsonProperty(PropertyName = "exchange-type", NullValueHandling = NullValueHandling.Ignore)]
            public string ExchangeType { get; set; }
            [JsonProperty(PropertyName = "odds-rounding", NullValueHandling = NullValueHandling.Ignore)]
            public bool OddsRounding { get; set; }
            /// <summary>
            /// Same date handling as date-of-birth: DateTime.MinValue when the reply has no login
            /// time.
            /// </summary>
            [JsonProperty(PropertyName = "last-login", NullValueHandling = NullValueHandling.Ignore)]
            public DateTime LastLogin { get; set; }
            [JsonProperty(PropertyName = "user-security-question", NullValueHandling = NullValueHandling.Ignore)]
            public GetAccount.UserSecurityQuestion UserSecurityQuestion { get; set; }
        }
    }
}
