/*
 * Shape of the login reply: a session token plus product, status and error strings, all mapped by
 * name with no null handling.
 */
using Newtonsoft.Json;

namespace BetfairAPI.SportsBook
{
    public class LoginResponse
    {
        [JsonProperty(PropertyName = "token")]
        public string Token { get; set; }
        [JsonProperty(PropertyName = "product")]
        public string Product { get; set; }
        [JsonProperty(PropertyName = "status")]
        public string Status { get; set; }
        [JsonProperty(PropertyName = "error")]
        public string Error { get; set; }
    }
}
