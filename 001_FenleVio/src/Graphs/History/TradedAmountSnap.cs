using System;
using System.Collections.Generic;

namespace FenleVio.Graphs.History
{
    /// <summary>
    /// The cumulative amount matched at one price over time: time (ticks) to amount, recorded when
    /// the amount changes.
    /// </summary>
    public class TradedAmountSnap
    {
        public readonly SortedList<long, double> timeAmounts = new SortedList<long, double>();

        public TradedAmountSnap(DateTime time, double amount)
        {
            timeAmounts[time.Ticks] = amount;
        }

        /// <summary>
        /// Records the amount at the time given, unless it equals the last amount recorded.
        /// </summary>
        public TradedAmountSnap Add(DateTime time, double amount)
        {
            if (timeAmounts.Count == 0 || timeAmounts.Values[timeAmounts.Count - 1] != amount)
            {
                timeAmounts[time.Ticks] = amount;
            }
            return this;
        }
    }
}
