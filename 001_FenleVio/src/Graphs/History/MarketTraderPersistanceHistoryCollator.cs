/*
 * Turns a market selection's prices into chart points. ChartInfoItem takes a snapshot of a
 * selection's best back, best lay and last matched price, a traded amount and a weight-of-money
 * percentage. ChartInfoItemMovingAverage holds averages and standard deviations that were computed
 * elsewhere for a given timestamp. Both inherit a timestamp from ChartInfoItemBase, which uses it
 * to sort points into fixed millisecond bands. Readers pick a series with PriceDisplayTypeEnum:
 * Back, Lay, or any other value for last matched.
 */
using System;
using FenleVio;
using FenleVio.CoreDataTypes;
using BetfairAPI.TaskBase;
using BetfairAPI;
using DB_To_XML_Converter;

namespace FenleVio.Graphs.History
{
    public class ChartInfoItem : ChartInfoItemBase
    {
        /// <summary>
        /// The three prices are rounded to BetfairAPITask.OddsRounding decimal places when the item
        /// is built, so later changes to the Selection do not affect this snapshot.
        /// </summary>
        public readonly double BestBack; 
        public readonly double BestLay;
        public readonly double LTP;
        public readonly double Traded;
        /// <summary>
        /// Weight of money is the back side's share of all available money, as a percentage with
        /// two decimals. It is NaN when there is nothing to show.
        /// </summary>
        public readonly double WOM;
        public readonly BetfairAPI.MarketStatusEnum MarketStatus;
        
        public ChartInfoItem(Selection Selection, double traded)
        {
            this.BestBack = Math.Round(Selection.BestBackPrice, BetfairAPITask.OddsRounding);
            this.BestLay = Math.Round(Selection.BestLayPrice, BetfairAPITask.OddsRounding);
            this.LTP = Math.Round(Selection.LastPriceMatched, BetfairAPITask.OddsRounding);
            // Math.Round with no digits argument rounds to a whole number and sends midpoints to
            // the even neighbour, so 2.5 becomes 2.
            this.Traded = Math.Round(traded);
            MarketStatus = Selection.Market.MarketStatus;

            // This test must come first: when both sides are empty, the one-sided branches below
            // would give 0 where NaN is wanted. A closed or inactive market also gives NaN,
            // whatever money is still listed.
            if ((Selection.TotalAvailableToBack == 0 && Selection.TotalAvailableToLay == 0) || Selection.Market.MarketStatus == MarketStatusEnum.CLOSED || Selection.Market.MarketStatus == MarketStatusEnum.INACTIVE)
            {
                this.WOM = double.NaN;
            }
            else if (Selection.TotalAvailableToBack == 0)
            {
                this.WOM = 0;
            }
            else if (Selection.TotalAvailableToLay == 0)
            {
                this.WOM = 100;
            }
            else
            {
                // Example: back 300 and lay 100 give 400 / 300 = 1.333, and 100 / 1.333 gives 75.
                this.WOM = 100 / (((Selection.TotalAvailableToBack + Selection.TotalAvailableToLay) / Selection.TotalAvailableToBack));
            }
            // Rounding leaves NaN as NaN, so the no-data marker survives.
            this.WOM = Math.Round(this.WOM, 2);
           
        }
        /// <summary>
        /// Back and Lay return their best prices. Any other display type falls through to the last
        /// matched price.
        /// </summary>
        public double Price(MarketGraphOptionsBase.PriceDisplayTypeEnum PriceDisplayType)
        {
            if (PriceDisplayType == MarketGraphOptionsBase.PriceDisplayTypeEnum.Back)
            {
                return BestBack;
            }
            else
            {
                if (PriceDisplayType == MarketGraphOptionsBase.PriceDisplayTypeEnum.Lay)
                {
                    return BestLay;
                }
                else
                {
                    return LTP;
                }
            }
        }
    }

    public class ChartInfoItemBase
    {
        /// <summary>
        /// Set to the moment of creation. The protected constructor that takes a timestamp replaces
        /// this value.
        /// </summary>
        public readonly DateTime TimeStamp = DateTime.Now;

        public int Band(DateTime baseTimestamp, int PointRange)
        {
            // The cast to int happens before the division, so integer division truncates toward
            // zero. Example: 2500 ms with a PointRange of 1000 gives band 2, and -1500 ms gives
            // -1. A PointRange of zero throws DivideByZeroException.
            return (int)(this.TimeStamp - baseTimestamp).TotalMilliseconds / PointRange;
        }

        protected ChartInfoItemBase()
        {

        }

        protected ChartInfoItemBase(DateTime timestamp)
        {
            this.TimeStamp = timestamp;
        }

    }

    public class ChartInfoItemMovingAverage : ChartInfoItemBase
    {

        readonly double MovingAverageBackPrice;
        readonly double MovingAverageLayPrice;
        readonly double MovingAverageLTPPrice;
        readonly double StandardDeviationBackPrice;
        readonly double StandardDeviationLayPrice;
        readonly double StandardDeviationLTPPrice;
        readonly double MovingAverageBackTick;
        readonly double MovingAverageLayTick;
        readonly double MovingAverageLTPTick;       
        readonly double StandardDeviationBackTick;
        readonly double StandardDeviationLayTick;
        readonly double StandardDeviationLTPTick;
        readonly double MovingAverageTraded;

        /// <summary>
        /// Arguments alternate price and tick for each side, while the fields are grouped by kind,
        /// so callers must follow the parameter order exactly.
        /// </summary>
        public ChartInfoItemMovingAverage(DateTime timestamp, double movingAverageBackPrice, double movingAverageBackTick, double movingAverageLayPrice, double movingAverageLayTick, double movingAverageLTPPrice, double movingAverageLTPTick, double standardDeviationBackPrice, double standardDeviationBackTick, double standardDeviationLayPrice, double standardDeviationLayTick, double standardDeviationLTPPrice, double standardDeviationLTPTick, double movingAverageTraded)
            : base(timestamp)
        {
            this.MovingAverageBackPrice = movingAverageBackPrice;
            this.MovingAverageLayPrice = movingAverageLayPrice;
            this.MovingAverageLTPPrice = movingAverageLTPPrice;
            this.StandardDeviationBackPrice = standardDeviationBackPrice;
            this.StandardDeviationLayPrice = standardDeviationLayPrice;
            this.StandardDeviationLTPPrice = standardDeviationLTPPrice;
            this.MovingAverageBackTick = movingAverageBackTick;
            this.MovingAverageLayTick = movingAverageLayTick;
            this.MovingAverageLTPTick = movingAverageLTPTick;
            this.StandardDeviationBackTick = standardDeviationBackTick;
            this.StandardDeviationLayTick = standardDeviationLayTick;
            this.StandardDeviationLTPTick = standardDeviationLTPTick;
            this.MovingAverageTraded = movingAverageTraded;
        }
        /// <summary>
        /// When tick is true, the stored tick average is turned back into a price through the
        /// market's OddsManager. Otherwise the stored price average is returned. Back and Lay have
        /// their own fields, and anything else reads the last-matched fields.
        /// </summary>
        public double GetMovingAverage(MarketGraphOptionsBase.PriceDisplayTypeEnum PriceDisplayType, Market market, bool tick)
        {
            if (PriceDisplayType == MarketGraphOptionsBase.PriceDisplayTypeEnum.Back)
            {
                return tick ? market.OddsManager.Price(this.MovingAverageBackTick) : MovingAverageBackPrice;
            }
            else if (PriceDisplayType == MarketGraphOptionsBase.PriceDisplayTypeEnum.Lay)
            {
                return tick ? market.OddsManager.Price(this.MovingAverageLayTick) : MovingAverageLayPrice;
            }
            else
            {
                return tick ? market.OddsManager.Price(this.MovingAverageLTPTick) : MovingAverageLTPPrice;
            }
        }
        /// <summary>
        /// Unlike GetMovingAverage, the tick deviation is returned in ticks without conversion to a
        /// price, so no market is needed.
        /// </summary>
        public double GetStandardDeviation(MarketGraphOptionsBase.PriceDisplayTypeEnum PriceDisplayType, bool tick)
        {
            if (PriceDisplayType == MarketGraphOptionsBase.PriceDisplayTypeEnum.Back)
            {
                return tick? this.StandardDeviationBackTick : this.StandardDeviationBackPrice;
            }
            else if (PriceDisplayType == MarketGraphOptionsBase.PriceDisplayTypeEnum.Lay)
            {
                return tick ? this.StandardDeviationLayTick : this.StandardDeviationLayPrice;
            }
            else
            {
                return tick ? this.StandardDeviationLTPTick : this.StandardDeviationLTPPrice;
            }
        }

        public double GetTradedMovingAverage()
        {
            return this.MovingAverageTraded;
        }
    }

}
