using BetfairAPI.DataTypes;
using Newtonsoft.Json;

namespace BetfairAPI.ApiNg_Proxy
{
    /// <summary>
    /// Base request for the Accounts API, URL depends on the selected end point
    /// </summary>
    public abstract class AccountsApiRequest : BetFairRequest
    {
        /// <summary>
        /// The URL of the Accounts API
        /// </summary>
        [JsonIgnore]
        public override string Url
        {
            get
            {
                // The URL is computed on every read from the current end point, so changing the
                // end point affects requests that already exist.
                switch (BetfairExchangeManager.EndPoint)
                {
                    case BetfairEndPoint.NewZealand:
                        return "https://api.betfair.com.au/exchange/account/json-rpc/v1";
                    case BetfairEndPoint.Brasil:
                        return "https://api.betfair.bet.br/exchange/account/json-rpc/v1";
                    default:
                        // Any end point other than NewZealand or Brasil uses the .com host.
                        return "https://api.betfair.com/exchange/account/json-rpc/v1";
                }
            }
            // The setter ignores the value it is given, so the URL cannot be overridden.
            set
            {
            }
        }
    }
}
