/*
 * Base type for the sportsbook requests: each subclass supplies its endpoint Url and its body,
 * while the JsonIgnore fields carry transport settings (headers, timeout, keep-alive, verb) that
 * are read by a caller but never serialized.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace BetfairAPI.SportsBook
{
    public abstract class BetFairSportRequest
    {
        [JsonIgnore]
        public bool paddyPower;
        [JsonIgnore]
        public abstract string Url { get; set; }
        [JsonIgnore]
        public string rawResponse { get; set; }

        [JsonIgnore]
        public bool sendAppKey = true;
        [JsonIgnore]
        public bool sendAccept = true;
        [JsonIgnore]
        public bool jsonContentType = true;
        [JsonIgnore]
        public int Timeout = 5000;
        [JsonIgnore]
        public bool KeepAlive = true;
        [JsonIgnore]
        public string UrlMethod = "POST";

        public BetFairSportRequest(bool PaddyPower)
        {
            paddyPower = PaddyPower;
        }

        public virtual string SerializeObject()
        {
            // Serializes the runtime subclass, so only its non-ignored members, such as Params,
            // end up in the body.
            return JsonConvert.SerializeObject(this);
        }
    }
}
