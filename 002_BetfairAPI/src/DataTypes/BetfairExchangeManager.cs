/*
 * Holds one BetfairEndPoint in a public static field, shared process-wide.
 */
using System.Net.Mime;
using BetfairAPI.Betfair.Sports.Exchange;

namespace BetfairAPI.DataTypes
{
	public class BetfairExchangeManager
    {
        public static BetfairEndPoint EndPoint;
    }
}
