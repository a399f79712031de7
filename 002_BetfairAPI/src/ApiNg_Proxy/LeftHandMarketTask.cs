using System;
using System.Collections.Generic;
using BetfairAPI.TaskBase;

namespace BetfairAPI.ApiNg_Proxy
{
    /// <summary>
    /// The exchange's navigation menu (menu.json): every event type, group, event, race and market,
    /// read on first use and kept until RefreshData reads it again. The markets are also filed by
    /// exchange id ("1", "2"), event type id and local start day for GetAllMarketsTask.
    /// </summary>
    public class LeftHandMarketTask : ApiNgTask
    {
        /// <summary>
        /// One market of the menu with the fields of an all-markets record. menuPath holds the
        /// names of the levels above the market ("\Soccer\English Premier League\Arsenal v
        /// Chelsea") and eventHierarchy their ids, then the market's own ("/1/10932509/28345678/234").
        /// </summary>
        public class MarketData
        {
            public string marketIdNoExchange;
            public string marketName;
            public string marketType;
            public string marketTypeNG;
            public string marketStatus;
            public DateTime marketStartTime;
            public string menuPath;
            public string eventHierarchy;
            public string exchangeId;
            public string countryCode;
            public string numberofRunners;
            public string numberofWinners;
            public string eventId;
        }

        public static readonly LeftHandMarketTask Instance = new LeftHandMarketTask();

        private readonly object refreshLock = new object();
        private LeftHandMarketNode leftHandMarketData;
        private Dictionary<string, Dictionary<string, Dictionary<DateTime, List<MarketData>>>> marketDataByExchangeEventTypeDate;

        private LeftHandMarketTask()
        {
        }

        /// <summary>The menu's root; its children are the event types.</summary>
        public LeftHandMarketNode LeftHandMarketData
        {
            get
            {
                Load();
                return leftHandMarketData;
            }
        }

        /// <summary>Markets by exchange id, event type id and local start day.</summary>
        public Dictionary<string, Dictionary<string, Dictionary<DateTime, List<MarketData>>>> MarketDataByExchangeEventTypeDate
        {
            get
            {
                Load();
                return marketDataByExchangeEventTypeDate;
            }
        }

        private void Load()
        {
            lock (refreshLock)
            {
                if (leftHandMarketData == null)
                {
                    RefreshData();
                }
            }
        }

        /// <summary>
        /// Reads the menu again. Callers run it on a background thread, so a failure is logged and
        /// leaves the data read before.
        /// </summary>
        public void RefreshData()
        {
            lock (refreshLock)
            {
                try
                {
                    LeftHandMarketNode root = ApiNg.MakeCall<LeftHandMarketNode>(new LeftHandMarketRequest(BetfairAPITask.Locale));
                    if (root == null)
                    {
                        return;
                    }
                    var markets = new Dictionary<string, Dictionary<string, Dictionary<DateTime, List<MarketData>>>>();
                    if (root.Children != null)
                    {
                        foreach (LeftHandMarketNode eventType in root.Children)
                        {
                            AddMarkets(markets, eventType, eventType.Id, "", "", null, null);
                        }
                    }
                    marketDataByExchangeEventTypeDate = markets;
                    leftHandMarketData = root;
                }
                catch (Exception e)
                {
                    ErrorManager.LogException(this, "RefreshData()", e);
                }
            }
        }

        /// <summary>
        /// Walks one node: a market is filed, any other node adds its name and id to the path of
        /// the levels below it. A race id ("28345678.1430") loses its dot to stay a number.
        /// </summary>
        private static void AddMarkets(Dictionary<string, Dictionary<string, Dictionary<DateTime, List<MarketData>>>> markets,
            LeftHandMarketNode node, string eventTypeId, string menuPath, string eventHierarchy, string eventId, string countryCode)
        {
            if (node.Type == "MARKET")
            {
                MarketData data = new MarketData
                {
                    marketIdNoExchange = node.Id.Substring(node.Id.IndexOf('.') + 1),
                    marketName = node.Name,
                    marketType = BettingTypeLetter(node.BettingType),
                    marketTypeNG = node.MarketType,
                    marketStatus = node.MarketStatus,
                    marketStartTime = node.MarketStartTime,
                    menuPath = menuPath,
                    exchangeId = node.ExchangeId ?? UK_EXCHANGE__ID,
                    countryCode = node.CountryCode ?? countryCode,
                    numberofRunners = node.NumberofRunners,
                    numberofWinners = node.NumberofWinners,
                    eventId = eventId
                };
                data.eventHierarchy = eventHierarchy + "/" + data.marketIdNoExchange;

                if (!markets.ContainsKey(data.exchangeId))
                    markets.Add(data.exchangeId, new Dictionary<string, Dictionary<DateTime, List<MarketData>>>());
                if (!markets[data.exchangeId].ContainsKey(eventTypeId))
                    markets[data.exchangeId].Add(eventTypeId, new Dictionary<DateTime, List<MarketData>>());
                DateTime day = data.marketStartTime.ToLocalTime().Date;
                if (!markets[data.exchangeId][eventTypeId].ContainsKey(day))
                    markets[data.exchangeId][eventTypeId].Add(day, new List<MarketData>());
                markets[data.exchangeId][eventTypeId][day].Add(data);
                return;
            }

            if (node.Children == null)
            {
                return;
            }
            menuPath += "\\" + node.Name;
            eventHierarchy += "/" + node.Id.Replace(".", "");
            if (node.Type == "EVENT")
            {
                eventId = node.Id;
            }
            foreach (LeftHandMarketNode child in node.Children)
            {
                AddMarkets(markets, child, eventTypeId, menuPath, eventHierarchy, eventId, node.CountryCode ?? countryCode);
            }
        }

        /// <summary>
        /// The one-letter market type of an all-markets record: O odds, L line, R range, A Asian
        /// handicap.
        /// </summary>
        private static string BettingTypeLetter(string bettingType)
        {
            switch (bettingType)
            {
                case "LINE":
                    return "L";
                case "RANGE":
                    return "R";
                case "ASIAN_HANDICAP_DOUBLE_LINE":
                case "ASIAN_HANDICAP_SINGLE_LINE":
                    return "A";
                default:
                    return "O";
            }
        }
    }
}
