/*
 * Login request that sends form-encoded credentials instead of JSON, to the identity host chosen
 * by paddyPower.
 */
using Newtonsoft.Json;
using System.Web;

namespace BetfairAPI.SportsBook
{
    public class LoginSportRequest : BetFairSportRequest
    {
        [JsonIgnore]
        public string username;
        [JsonIgnore]
        public string password;

        public LoginSportRequest(bool PaddyPower) : base (PaddyPower)
        {
            // The body is form data, so the JSON content type flag is cleared, and the timeout
            // rises from the base 5000 to 15000 ms.
            jsonContentType = false;
            Timeout = 15000;
        }
        [JsonIgnore]
        public override string Url { 
            get
            {
                if (paddyPower != true)
                    return "https://identitysso.betfair.com/api/login";
                else
                    return "https://identitysso.paddypower.com/api/login";
            }
            set { }
                }

        public override string SerializeObject()
        {
            // Both values are URL-encoded, so a password containing & or = stays inside its own
            // field.
            return $"username={System.Web.HttpUtility.UrlEncode(username)}&password={System.Web.HttpUtility.UrlEncode(password)}";
        }
    }
}
