/*
 * Prices and amounts on offer for each runner in a market, kept separately for backing and laying.
 * GetSingleRunnerCashoutBets reads them level by level.
 */
using System;
using System.Collections.Generic;

namespace Cashout
{
    public class MarketAvailableAmounts
    {
        public List<RunnerAvailableAmounts> runnerAvailableAmounts = new List<RunnerAvailableAmounts>();
    }

    public class RunnerAvailableAmounts
    {
        private long runnerID;
        public long getRunnerID() { return runnerID; }
        /// <summary>
        /// Index 0 is read as the best level. GetSingleRunnerCashoutBets steps to higher indices as
        /// each level's amount is used up.
        /// </summary>
        public List<AvailableAmount> orderedBestPricesToBack = new List<AvailableAmount>();
        public List<AvailableAmount> orderedBestPricesToLay = new List<AvailableAmount>();
        public RunnerAvailableAmounts(long runner)
        {
            runnerID = runner;
        }
    }

    public class AvailableAmount : IComparable
    {
        public double price, amount;

        public AvailableAmount(double availablePrice, double availableAmount)
        {
            amount = availableAmount;
            price = availablePrice;
        }

        /// <summary>
        /// Orders by price alone, ascending when used to sort; the amount plays no part.
        /// </summary>
        public int CompareTo(object obj)
        {
            return this.price.CompareTo((obj as AvailableAmount).price);
        }
    }
}
