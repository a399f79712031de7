using System;
using System.Collections.Generic;
using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.Betfair.Sports.Global;

namespace BetfairAPI.DataTypes
{
    /// <summary>
    /// The prices a market can be bet at, lowest first: the exchange's odds ladder for odds
    /// markets, or the market's own units (minimum to maximum by its interval) for line and range
    /// markets. A tick is a price's place in that list.
    /// </summary>
    public class OddsManager
    {
        /// <summary>Where the ladder's increment changes: up to 2 by 0.01, up to 3 by 0.02, ...</summary>
        private static readonly double[,] OddsLadder =
        {
            { 2, 0.01 }, { 3, 0.02 }, { 4, 0.05 }, { 6, 0.1 }, { 10, 0.2 }, { 20, 0.5 }, { 30, 1 }, { 50, 2 }, { 100, 5 }, { 1000, 10 }
        };

        private static readonly Dictionary<string, OddsManager> Managers = new Dictionary<string, OddsManager>();

        private readonly List<double> odds = new List<double>();
        private readonly bool oddsLadder;

        private OddsManager(double lowest, double highest, double interval)
        {
            for (int step = 0; lowest + step * interval <= highest + interval / 2; step++)
            {
                odds.Add(Math.Round(lowest + step * interval, 4));
            }
        }

        private OddsManager()
        {
            oddsLadder = true;
            double lower = 1;
            for (int band = 0; band < OddsLadder.GetLength(0); band++)
            {
                for (double price = Math.Round(lower + OddsLadder[band, 1], 2); price < OddsLadder[band, 0] + 0.0001; price = Math.Round(price + OddsLadder[band, 1], 2))
                {
                    odds.Add(price);
                }
                lower = OddsLadder[band, 0];
            }
        }

        public static OddsManager GetOddsRangeManager(long eventTypeId, MarketTypeEnum marketType, double minUnitValue, double maxUnitValue, double interval)
        {
            bool units = (marketType == MarketTypeEnum.L || marketType == MarketTypeEnum.R) && interval > 0 && maxUnitValue > minUnitValue;
            string key = units ? minUnitValue + "|" + maxUnitValue + "|" + interval : "odds";
            lock (Managers)
            {
                if (!Managers.ContainsKey(key))
                {
                    Managers[key] = units ? new OddsManager(minUnitValue, maxUnitValue, interval) : new OddsManager();
                }
                return Managers[key];
            }
        }

        public double LowestOdds
        {
            get { return odds[0]; }
        }

        public double HighestOdds
        {
            get { return odds[odds.Count - 1]; }
        }

        public int Ticks
        {
            get { return odds.Count; }
        }

        /// <summary>Every price, with its tick.</summary>
        public SortedList<double, double> AllOdds()
        {
            SortedList<double, double> all = new SortedList<double, double>(odds.Count);
            for (int tick = 0; tick < odds.Count; tick++)
            {
                all.Add(odds[tick], tick);
            }
            return all;
        }

        /// <summary>Up to count prices either side of the given one, within minimum and maximum.</summary>
        public SortedList<double, double> GetOddsRange(double price, int count, double minimum, double maximum)
        {
            SortedList<double, double> range = new SortedList<double, double>();
            int centre = Tick(price);
            for (int tick = Math.Max(0, centre - count); tick <= Math.Min(odds.Count - 1, centre + count); tick++)
            {
                if (odds[tick] >= minimum && odds[tick] <= maximum)
                {
                    range.Add(odds[tick], tick);
                }
            }
            return range;
        }

        /// <summary>The tick of the price, or of the nearest price on the list.</summary>
        public int Tick(double price)
        {
            int tick = odds.BinarySearch(price);
            if (tick >= 0) return tick;
            tick = ~tick;
            if (tick == 0) return 0;
            if (tick == odds.Count) return odds.Count - 1;
            return price - odds[tick - 1] <= odds[tick] - price ? tick - 1 : tick;
        }

        public double Price(double tick)
        {
            return odds[Math.Max(0, Math.Min(odds.Count - 1, (int)Math.Round(tick)))];
        }

        public double NearestOdds(double price)
        {
            return odds[Tick(price)];
        }

        public double NearestPrice(double price)
        {
            return NearestOdds(price);
        }

        public double NextIncrement(double price)
        {
            int tick = odds.BinarySearch(price);
            tick = tick >= 0 ? tick + 1 : ~tick;
            return odds[Math.Min(tick, odds.Count - 1)];
        }

        public double PreviousIncrement(double price)
        {
            int tick = odds.BinarySearch(price);
            tick = tick >= 0 ? tick - 1 : ~tick - 1;
            return odds[Math.Max(tick, 0)];
        }

        /// <summary>
        /// The price a stop loss works from: the price itself when it is on the list, otherwise
        /// the next price against the bet (higher for a back bet, lower for a lay), or the other
        /// way when against is false.
        /// </summary>
        public double StopLossNearestPrice(double price, BetTypeEnum betType, bool against)
        {
            if (odds.BinarySearch(price) >= 0) return price;
            return (betType == BetTypeEnum.B) == against ? NextIncrement(price) : PreviousIncrement(price);
        }

        /// <summary>True when the text is a price on the list.</summary>
        public bool ValidOdds(string text)
        {
            double price;
            return double.TryParse(text, out price) && odds.BinarySearch(Math.Round(price, 4)) >= 0;
        }

        /// <summary>Ticks between the best back and best lay price; 0 when either is missing.</summary>
        public int SpreadTicks(double backPrice, double layPrice)
        {
            return backPrice == 0 || layPrice == 0 ? 0 : Tick(layPrice) - Tick(backPrice);
        }

        public bool IsLowestOdds(double price)
        {
            return price <= LowestOdds;
        }

        public bool IsHighestOdds(double price)
        {
            return price >= HighestOdds;
        }

        /// <summary>True at a price where the ladder's increment changes (2, 3, 4, 6, 10, ...).</summary>
        public bool IsCrossoverOdds(double price)
        {
            if (!oddsLadder) return false;
            for (int band = 0; band < OddsLadder.GetLength(0) - 1; band++)
            {
                if (OddsLadder[band, 0] == price) return true;
            }
            return false;
        }

        /// <summary>The most characters a price on the list takes.</summary>
        public int MaxPriceLength()
        {
            int length = 0;
            foreach (double price in odds)
            {
                length = Math.Max(length, price.ToString().Length);
            }
            return length;
        }
    }
}
