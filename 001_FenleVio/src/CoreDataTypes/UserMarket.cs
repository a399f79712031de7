/*
 * Snapshots a market's identity and description from a Market object and compares markets by
 * exchange plus market id. When the active product is Matchbook and the id is cached, it also
 * fills sport and event ids from that cache.
 */
using System;
using BetfairAPI.Betfair.Sports.Global;
using BetfairAPI;
namespace FenleVio.CoreDataTypes
{
    public class UserMarket : IEquatable<UserMarket>
    {
        public BetfairAPI.BettingExchangeType Exchange;

        public long MarketId;
        public string MarketName;
        public long EventTypeId;
        public BetfairAPI.Betfair.Sports.Global.MarketTypeEnum MarketType;
        public bool InPlay;
        public int NumberOfWinners;
        public long EventId;
        public long?[] EventHierarchy;
        public string MenuPath;
        public long SportID;

        string Key
        {
            get
            {
                // Exchange name and id are joined with no separator, so only these two fields
                // decide equality.
                return Exchange.ToString() + MarketId.ToString();
            }
        }

        public UserMarket()
        {
            MarketName = "";
        }

        public UserMarket(Market Market)
        {
            this.Exchange = Market.MarketKey.Exchange;
            this.MarketId = Market.MarketKey.MarketId;

            MarketName = Market.DisplayMarketName;

            EventTypeId = Market.EventTypeId;

            MarketType = Market.MarketType;

            // InPlay is not copied from the source market; it always starts false.
            InPlay = false;

            NumberOfWinners = Market.NumberOfWinners;

            EventHierarchy = Market.EventHierarchy;

            MenuPath = Market.MenuPath;

            if (BetfairAPI.TaskBase.BetfairAPITask.BetdaqFlag.Value == BetfairAPI.TaskBase.BetfairAPITask.ProductExchange.Matchbook &&
                MatchbookAPI.Cache.MarketCache.ContainsKey(MarketId))
            {
                SportID = MatchbookAPI.Cache.MarketCache[MarketId].SportID;
                // The cached event id is stored negated; outside this branch EventId and SportID
                // stay 0.
                EventId = -MatchbookAPI.Cache.MarketCache[MarketId].EventID;
            }
        }

        public bool Equals(UserMarket y)
        {
            // y must not be null, since y.Key is read directly.
            return Key == y.Key;
        }
    }
}
