/*
 * Two size rules for small bets: a lookup from stake to a fixed price, and a check that a stake's
 * profit at a price survives rounding to two decimal places within set limits. Except on Betdaq,
 * where it passes at any size, the check passes stakes of 1.60 and above and fails stakes below
 * 0.01.
 */
using System;
using BetfairAPI.TaskBase;

namespace FenleVio.CoreDataTypes
{
    public class MinBetAbuseManager
    {
        /// <summary>
        /// Walks thresholds from high to low, e.g. 0.05 gives 1.16 and anything below 0.02 gives
        /// 1.80.
        /// </summary>
        public static double betfairOddsHack(double size)
        {
            if (size >= 1.60) return 1.01;
            if (size >= 1.25) return 1.02;
            if (size >= 0.80) return 1.01;
            if (size >= 0.63) return 1.03;
            if (size >= 0.40) return 1.02;               
            if (size >= 0.27) return 1.03;
            if (size >= 0.20) return 1.04;
            if (size >= 0.16) return 1.05;
            if (size >= 0.14) return 1.06;
            if (size >= 0.12) return 1.07;
            if (size >= 0.10) return 1.08;
            if (size >= 0.09) return 1.09;
            if (size >= 0.08) return 1.10;
            if (size >= 0.07) return 1.12;
            if (size >= 0.06) return 1.14;
            if (size >= 0.05) return 1.16;
            if (size >= 0.04) return 1.20;
            if (size >= 0.03) return 1.27;
            if (size >= 0.02) return 1.40;
            return 1.80;
        }

        public static bool ProfitRatioCorrect(double Price, double size)
        {
            //Always true for Betdaq because we get very close to the limit and min value sizing is different.
            if (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq) return true;

            if (size >= 1.60) return true;

            try
            {
                decimal PriceChangeRatio = 1.25M;
                decimal PriceChangeRatioLimit = .8M;

                decimal Price_ = Convert.ToDecimal(Price);
                decimal size_ = Convert.ToDecimal(size);
                if (size_ < .01M) return false;

                // Profit is size × (price − 1), rounded half away from zero. If rounding lowered
                // it, the rounded value must exceed 80% of it; otherwise it must not exceed 125%.
                // E.g. size 0.05 at 1.16 gives 0.008, which rounds to 0.01, exactly 125%, so the
                // check passes; at 1.10, 0.005 rounds to 0.01, above 0.00625, so it fails.
                decimal Profit_ = (size_ * Price_) - size_;
                decimal RoundedProfit = decimal.Round(Profit_, 2, MidpointRounding.AwayFromZero);
                if (Profit_ > RoundedProfit)
                {
                    decimal CheckToPriceChangeLimit = Profit_ * PriceChangeRatioLimit;
                    return (RoundedProfit > CheckToPriceChangeLimit);
                }
                else
                {
                    decimal CheckToPriceChange = Profit_ * PriceChangeRatio;
                    return (!(RoundedProfit > CheckToPriceChange)); 				
                }
            }
            catch(Exception)
            {
                // A NaN or infinite input cannot convert to decimal and fails the check here.
                return false;
            }
        }
    }
}
