using System;
using BetfairAPI.ApiNg_Proxy;
using BetfairAPI.Betfair.Sports.Global;

namespace BetfairAPI.DataTypes
{
    /// <summary>
    /// A market: its wallet (UK or Australian exchange) and its number. Two keys with the same
    /// exchange and number are equal, so a key can index dictionaries and be compared with ==.
    /// </summary>
    public class MarketKey : IComparable<MarketKey>
    {
        public readonly BettingExchangeType Exchange;
        public readonly long MarketId;

        public MarketKey(BettingExchangeType exchange, long marketId)
        {
            Exchange = exchange;
            MarketId = marketId;
        }

        public MarketKey(MarketSummary summary)
            : this((BettingExchangeType)summary.exchangeId, summary.marketId)
        {
        }

        /// <summary>The market's id on the stream, e.g. "1.234".</summary>
        public string EsaKey
        {
            get { return IdConverter.getMarketPrefix(Exchange) + MarketId; }
        }

        public int CompareTo(MarketKey other)
        {
            if (other is null) return 1;
            int result = Exchange.CompareTo(other.Exchange);
            return result != 0 ? result : MarketId.CompareTo(other.MarketId);
        }

        public override bool Equals(object obj)
        {
            return obj is MarketKey other && CompareTo(other) == 0;
        }

        public override int GetHashCode()
        {
            return MarketId.GetHashCode() ^ (int)Exchange;
        }

        public static bool operator ==(MarketKey a, MarketKey b)
        {
            return a is null ? b is null : a.Equals(b);
        }

        public static bool operator !=(MarketKey a, MarketKey b)
        {
            return !(a == b);
        }

        public override string ToString()
        {
            return EsaKey;
        }
    }
}
