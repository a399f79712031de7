using BetfairAPI.DataTypes;
using Newtonsoft.Json;

namespace BetfairAPI.ApiNg_Proxy
{
    /// <summary>
    /// The identity login: a form POST of username and password, answered with JSON (LoginResponse).
    /// </summary>
    public class LoginRequest : BetFairRequest
    {
        [JsonIgnore]
        public string username;
        [JsonIgnore]
        public string password;

        /// <summary>
        /// Form body, JSON answer, and a longer timeout than the JSON-RPC calls.
        /// </summary>
        public LoginRequest()
        {
            jsonContentType = false;
            sendAccept = true;
            Timeout = 15000;
        }

        /// <summary>
        /// Same end point to host mapping as KeepAliveTask and LogoutTask; the setter ignores its
        /// value.
        /// </summary>
        [JsonIgnore]
        public override string Url
        {
            get
            {
                switch (BetfairExchangeManager.EndPoint)
                {
                    case BetfairEndPoint.NewZealand:
                        return "https://identitysso.betfair.com.au/api/login";
                    case BetfairEndPoint.Brasil:
                        return "https://identitysso.betfair.bet.br/api/login";
                    case BetfairEndPoint.Romanian:
                        return "https://identitysso.betfair.ro/api/login";
                    case BetfairEndPoint.Sweden:
                        return "https://identitysso.betfair.se/api/login";
                    default:
                        return "https://identitysso.betfair.com/api/login";
                }
            }
            set
            {
            }
        }

        /// <summary>
        /// Both values are URL-encoded so that characters such as '&amp;' or '=' cannot break the
        /// form fields.
        /// </summary>
        public override string SerializeObject()
        {
            return $"username={System.Web.HttpUtility.UrlEncode(username)}&password={System.Web.HttpUtility.UrlEncode(password)}";
        }
    }
}
