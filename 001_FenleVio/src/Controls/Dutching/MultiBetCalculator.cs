/*
 * Stateless helpers that do the arithmetic for multi-bet staking. They cover back and lay profit
 * on one selection, dutch stake splits by implied percentage, required stakes for a target profit,
 * and stepping odds by ladder ticks. Commission enters through GetCommission as a multiplier, for
 * example 0.95, that profits are divided by. Most results are rounded to two decimals, and the
 * profit helpers pass that rounded value through PLDisplayInfo.GetProfitLossNet.
 */
using FenleVio.CoreDataTypes;
using FenleVio.Options;
using BetfairAPIImplementations;
using System;

namespace FenleVio.Controls.Dutching
{
    public class MultiBetCalculator
    {
        //Back
        public static double calculateProfit_Back(double price, double stake, Market market)
        {
            // Gross back profit is (price − 1) × stake. For example, price 3 and stake 10 give
            // 20.00 before the net adjustment.
            return PLDisplayInfo.GetProfitLossNet(Math.Round((((price) - 1) * stake), 2), market);
        }

        public static double calculateProfit_Minus_TotalStake_Back(double price, double stake, double totalStake, Market market)
        {
            // This is the selection's win minus the stakes lost on the other selections. For
            // example, price 4, stake 5 and total 12 give 15 − 7 = 8.00.
            return PLDisplayInfo.GetProfitLossNet(Math.Round((((price - 1) * stake) - (totalStake- stake)), 2), market);
        }

        public static double calculateProfit_Lay(double price, double stake, Market market)
        {
            // The lay figure is the back profit negated. For example, price 3 and stake 10 give
            // −20.00, the liability if the selection wins.
            return PLDisplayInfo.GetProfitLossNet(Math.Round((((price) - 1) * stake) * -1, 2),
                market);
        }

        public static double calculateProfit_Minus_TotalStake_Lay(double price, double stake, double totalStake, Market market)
        {
            return PLDisplayInfo.GetProfitLossNet(Math.Round((((price - 1) * stake) - (totalStake - stake)) * -1, 2), market);
        }

        /// <summary>
        /// Estimates a stake that would result in the profit value provided once commission is taken off
        /// </summary>
        public static double calculateStake_Back(double price, double profit, Market market)
        {
            // The result is not rounded. For example, profit 10 with multiplier 0.95 at price 3
            // gives 10 / 0.95 / 2 ≈ 5.263.
            return (profit / GetCommission(profit, market)) / (price - 1);   
        }

        public static double calculateStake_Lay(double price, double profit)
        {
            return Math.Round(profit / (price - 1), 2);
        }

        public static double calculateStake_Dutch(double percent, double totalPercent, double totalStake)
        {
            // The stake is proportional to the selection's share of the summed percentages. For
            // example, 40 of 80 with a total of 10 gives 5.00.
            return Math.Round((percent / totalPercent) * totalStake, 2);
        }

        public static double calculateTotalStake_Dutch(double percent, double totalPercent, double minimumStake)
        {
            // This is the inverse of calculateStake_Dutch, sizing the total so this selection
            // reaches the minimum. For example, minimum 2 at 20 of 80 gives 8.
            return minimumStake / (percent / totalPercent);
        }

        public static double calculateRequiredProfit(double targetProfit, Market market)
        {
            return Math.Round(targetProfit/GetCommission(targetProfit, market), 2);
        }

        public static double calculateRequiredStake(double targetProfit, double totalPercent, Market market)
        {
            // The dutch return factor is 100 / totalPercent − 1. For example, a required profit of
            // 1.90 at 95% gives 1.90 / 0.0526 ≈ 36.10. A totalPercent of 100 or more makes the
            // divisor zero or negative.
            return Math.Round(calculateRequiredProfit(targetProfit, market)/((100/totalPercent) - 1), 2);
        }

        public static double calculateRequiredStake(double requiredProfit, double totalPercent)
        {
            return Math.Round(requiredProfit / ((100 / totalPercent) - 1), 2);
        }

        public static double calculateTotalProfit(double totalPercent, double totalStake)
        {
            // A totalPercent of zero or below returns 0 instead of dividing. For example, 80% with
            // a 100 stake gives (1.25 − 1) × 100 = 25.00.
            return Math.Round(totalPercent > 0 ?(100 / totalPercent - 1) * totalStake : 0, 2);
        }

        public static double GetCommission(double profit, Market Market)
        {
            // A multiplier of 1 means no commission. That applies to near-zero or negative profits
            // and whenever the display type already includes commission.
            if (profit < 0.005 || ApplicationOptionsManager.ApplicationOptions.ProfitAndLossDisplayType.Value == ApplicationOptions.ProfitLossDisplayEnum.Including_Commission) //turning off the commission             
            {
                return 1;
            }

            double discount = AccountFunds.UK_Funds.nextDiscount;
            double commission = Market.MarketBaseRate;
            // The discount scales the base rate only when it is not 100 and the market allows it.
            // For example, a 5% rate with a 20 discount becomes 5 × 80 / 100 = 4.
            if (discount != 100 && Market.DiscountAllowed)
            {
                commission *= 100 - discount;
                commission /= 100;
            }

            // This converts the percentage to a keep fraction. For example, a rate of 4 gives 0.96
            // and a rate of 5 gives 0.95.
            return Math.Round((1 - (((commission) / 100))), 2);
        }

        public static double calculateNextOdds(double odds, double count, Market market)
        {
            double tempOdds = odds;
            // A positive count steps up that many ladder increments and stops early at
            // HighestOdds. A zero count falls to the else branch, whose loop never runs, so the
            // odds come back unchanged.
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    if (tempOdds == market.OddsManager.HighestOdds)
                    {
                        break;
                    }
                    tempOdds = market.OddsManager.NextIncrement(tempOdds);                    
                }
            }
            else
            {
                // A negative count steps down one increment per unit and stops at LowestOdds. For
                // example, −2 from 3.0 yields two PreviousIncrement steps.
                for (int i = 0; i > count; i--)
                {
                    if (tempOdds == market.OddsManager.LowestOdds)
                    {
                        break;
                    }
                    tempOdds = market.OddsManager.PreviousIncrement(tempOdds);                    
                }
            }

            return tempOdds;
        }

    }
}
