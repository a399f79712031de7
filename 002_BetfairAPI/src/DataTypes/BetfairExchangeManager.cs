using System.Net.Mime;
using BetfairAPI.Betting_Network;
using BetfairAPI.Betting_Network.Exchange;
using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.Utils;

namespace BetfairAPI.DataTypes
{
	public class BetfairExchangeManager
    {
        public static BetfairEndPoint EndPoint;
    }
}
