/*
 * Records, per price, snapshots over time of a selection's total matched amount, and reports how
 * much of that total was added within a recent time window. Update copies the selection's current
 * totals into the per-price snapshots, and AmountAtPriceForLastSeconds reads them back. Both
 * methods share the snapshot dictionary, so Update must run first for readings to be non-zero.
 */
using FenleVio.CoreDataTypes;
using FenleVio.Options;
using static BetfairAPI.DataTypes.MarketTradedVolumeInfo.SelectionTradedVolumeInfo;
using System;
using System.Collections.Generic;

namespace FenleVio.Graphs.History
{
    public class TradedAmountAtPriceHistoryManager
    {
        readonly Selection Selection;


        /// <summary>
        /// Keyed by exact odds value, so a lookup only matches a price stored with the same double.
        /// </summary>
        Dictionary<double, TradedAmountSnap> tradedAmountSnaps = new Dictionary<double, TradedAmountSnap>();

        public TradedAmountAtPriceHistoryManager(Selection selection)
        {
            Selection = selection;
        }

        public void Update()
        {
            // Snapshots are skipped when the traded bar timespan is non-positive or the display
            // mode is shading.
            if (ApplicationOptionsManager.LadderOptions.TradedBarTimespan.Value <= 0)
                return;

            if (ApplicationOptionsManager.LadderOptions.TradedVolumeDisplay.Value == LadderOptions.TradedVolumeDisplayEnum.Shading)
                return;

            try
            {
                // The first batch is stamped DateTime.MinValue so it falls before any window and
                // acts as the baseline total.
                DateTime timeNow = tradedAmountSnaps.Count == 0 ? DateTime.MinValue : DateTime.Now;

                foreach (OddsTradedVolumeInfo oddsTradedVolumeInfo in Selection.TradedVolumeInfo.Values)
                {
                    if (tradedAmountSnaps.ContainsKey(oddsTradedVolumeInfo.Odds))
                        tradedAmountSnaps[oddsTradedVolumeInfo.Odds] = tradedAmountSnaps[oddsTradedVolumeInfo.Odds].Add(timeNow, oddsTradedVolumeInfo.TotalMatchedAmount);
                    else
                        tradedAmountSnaps.Add(oddsTradedVolumeInfo.Odds, new TradedAmountSnap(timeNow, oddsTradedVolumeInfo.TotalMatchedAmount));
                }
            }
            catch (Exception ept)
            {
                ErrorManager.LogException("TradedAmountAtPriceHistoryManager", "Update()", ept);
            }
        }

        /// <summary>
        /// Returns 0 when seconds is non-positive, when the price was never recorded, or on an
        /// exception; the window length comes from TradedBarTimespan.
        /// </summary>
        public double AmountAtPriceForLastSeconds(double price, int seconds)
        {
            if (seconds <= 0) return 0;

            double amount = 0;
            double oldestAmountRecorded = 0;

            try
            {
                DateTime dateTime = DateTime.Now;
                dateTime = dateTime.AddSeconds(-(ApplicationOptionsManager.LadderOptions.TradedBarTimespan.Value));
                long oldestTime = dateTime.Ticks;

                if (tradedAmountSnaps.ContainsKey(price))
                    foreach (KeyValuePair<long, double> kvp in tradedAmountSnaps[price].timeAmounts)
                    {
                        // Snapshots older than the window give the highest baseline; newer ones
                        // are measured against it, negatives clamped to 0.
                        if (kvp.Key < oldestTime)
                            oldestAmountRecorded = (oldestAmountRecorded > kvp.Value) ? oldestAmountRecorded : kvp.Value;
                        else
                        {
                            double usefulAmount = kvp.Value - oldestAmountRecorded;
                            if (usefulAmount < 0)
                                usefulAmount = 0;

                            // For example, a baseline of 100 with in-window totals of 150 and 180
                            // gives max(50, 80) = 80.
                            amount = (usefulAmount > amount) ? usefulAmount : amount;
                        }
                    }

                return amount;
            }
            catch (Exception ept) { ErrorManager.LogException("TradedAmountAtPriceHistoryManager", "AmountAtPriceForLastSeconds()", ept); }

            return 0;
        }
    }
}
