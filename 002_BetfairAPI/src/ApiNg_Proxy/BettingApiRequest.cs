using BetfairAPI.DataTypes;
using Newtonsoft.Json;

namespace BetfairAPI.ApiNg_Proxy
{
    /// <summary>
    /// Base request for the Betting API, URL depends on the selected end point
    /// </summary>
    public abstract class BettingApiRequest : BetFairRequest
    {
        /// <summary>
        /// The URL of the Betting API
        /// </summary>
        [JsonIgnore]
        public override string Url
        {
            get
            {
                // The URL is worked out from the end point each time it is read, the same way as
                // for the accounts API.
                switch (BetfairExchangeManager.EndPoint)
                {
                    case BetfairEndPoint.NewZealand:
                        return "https://api.betfair.com.au/exchange/betting/json-rpc/v1";
                    case BetfairEndPoint.Brasil:
                        return "https://api.betfair.bet.br/exchange/betting/json-rpc/v1";
                    default:
                        return "https://api.betfair.com/exchange/betting/json-rpc/v1";
                }
            }
            // The setter ignores any value it is given.
            set
            {
            }
        }
    }
}
