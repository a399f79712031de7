/*
 * Holds the JSON-mapped types for getApplicationSubscriptionHistory:
 * ApplicationSubscriptionHistory is the parameter object that
 * ApplicationSubscriptionHistoryRequest.Params carries, and SubscriptionHistory is one entry of
 * the list in ApplicationSubscriptionHistoryResult.Result. Json.NET maps each property to its
 * camelCase name. Optional fields are left out when null, but the parameter's VendorClientId is
 * always written, as null if it was never set. The dates are nullable and go through
 * IsoDateTimeConverter, so a timestamp missing from the response stays null rather than becoming
 * DateTime.MinValue.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace BetfairAPI.ApiNg_Proxy
{
    /// <summary>Parameters of getApplicationSubscriptionHistory</summary>
    public class ApplicationSubscriptionHistory
    {
        /// <summary>Vendor Client Id</summary>
        [JsonProperty(PropertyName = "vendorClientId")]
        public string VendorClientId { get; set; }

        /// <summary>Application Key</summary>
        [JsonProperty(PropertyName = "applicationKey", NullValueHandling = NullValueHandling.Ignore)]
        public string ApplicationKey { get; set; }
    }

    /// <summary>SubscriptionHistory object</summary>
    public class SubscriptionHistory
    {
        /// <summary>Subscription token</summary>
        [JsonProperty(PropertyName = "subscriptionToken", NullValueHandling = NullValueHandling.Ignore)]
        public string SubscriptionToken { get; set; }

        /// <summary>Expiry DateTime</summary>
        [JsonProperty(PropertyName = "expiryDateTime", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(IsoDateTimeConverter))]
        public DateTime? ExpiryDateTime { get; set; }

        /// <summary>Expired DateTime</summary>
        [JsonProperty(PropertyName = "expiredDateTime", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(IsoDateTimeConverter))]
        public DateTime? ExpiredDateTime { get; set; }

        /// <summary>Created DateTime</summary>
        [JsonProperty(PropertyName = "createdDateTime", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(IsoDateTimeConverter))]
        public DateTime? CreatedDateTime { get; set; }

        /// <summary>Activation DateTime</summary>
        [JsonProperty(PropertyName = "activationDateTime", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(IsoDateTimeConverter))]
        public DateTime? ActivationDateTime { get; set; }

        /// <summary>Cancellation DateTime</summary>
        [JsonProperty(PropertyName = "cancellationDateTime", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(IsoDateTimeConverter))]
        public DateTime? CancellationDateTime { get; set; }

        /// <summary>Subscription Status</summary>
        [JsonProperty(PropertyName = "subscriptionStatus", NullValueHandling = NullValueHandling.Ignore)]
        public SubscriptionStatus? SubscriptionStatus { get; set; }

        /// <summary>Client Reference</summary>
        [JsonProperty(PropertyName = "clientReference", NullValueHandling = NullValueHandling.Ignore)]
        public string ClientReference { get; set; }

        /// <summary>Vendor Client Id</summary>
        [JsonProperty(PropertyName = "vendorClientId", NullValueHandling = NullValueHandling.Ignore)]
        public string VendorClientId { get; set; }

        /// <summary>Serialize Json</summary>
        public string SerializeObject()
        {
            // Uses the same attributes as deserialization, so null properties are omitted and the
            // dates are written in ISO 8601 form.
            return JsonConvert.SerializeObject(this);
        }
    }
}
