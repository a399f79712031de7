/*
 * Parses a runner-by-runner text of matched volume into per-selection price tables, then sums them
 * to check how much has traded around a bet's price. The outer constructor splits the text on ':'
 * and gives each runner's piece to SelectionTradedVolumeInfo. That class reads the five '~' header
 * fields of the piece, then one price/amount pair from each '|' segment into a list sorted by
 * price. GetTotalTradedTo only reads the parsed tables.
 */
using System;
using System.Collections.Generic;
using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.TaskBase;

namespace BetfairAPI.DataTypes
{
    /// <summary>
    /// What has been matched at each price of each runner, from the exchange's compressed text:
    /// per runner ":selectionId~asianLineId~actualSP~bspBackMatched~bspLayMatched" then
    /// "|price~amount" for each price traded.
    /// </summary>
    public class MarketTradedVolumeInfo
    {
        public readonly MarketKey MarketKey;
        public readonly DateTime Timestamp;
        /// <summary>
        /// One entry per runner piece, in the order the pieces appear in the text.
        /// </summary>
        public readonly List<SelectionTradedVolumeInfo> TradedVolumeInfo = new List<SelectionTradedVolumeInfo>();

        public MarketTradedVolumeInfo(MarketKey marketKey, string compressedVolume, DateTime timestamp)
        {
            MarketKey = marketKey;
            Timestamp = timestamp;
            // runner is the read position shared by the NextField calls. Starting at -1 and
            // throwing away the first field skips whatever comes before the first ':'.
            int runner = -1;
            BetfairAPITask.NextField(compressedVolume, ':', ref runner);
            // Each pass reads one runner piece. The loop runs until the position reaches the final
            // character of the text.
            while (runner < compressedVolume.Length - 1)
            {
                TradedVolumeInfo.Add(new SelectionTradedVolumeInfo(BetfairAPITask.NextField(compressedVolume, ':', ref runner)));
            }
        }

        /// <summary>
        /// What has been matched at the bet's price and at the prices beyond it that a bet there
        /// stands in front of: higher for a back bet, lower for a lay bet.
        /// </summary>
        public double GetTotalTradedTo(SelectionKey selectionKey, double price, BetTypeEnum betType)
        {
            // A selection that is not in the list adds nothing, so the result is 0.
            double total = 0;
            foreach (SelectionTradedVolumeInfo selection in TradedVolumeInfo)
            {
                // The loop does not stop at the first match: every entry whose key compares equal
                // is added in.
                if (selection.SelectionKey.CompareTo(selectionKey) != 0) continue;
                foreach (SelectionTradedVolumeInfo.OddsTradedVolumeInfo traded in selection.TradedVolumeInfo.Values)
                {
                    // Example: traded 2.8:10, 3.0:20 and 3.5:5 give 25 for a back bet at 3.0 (3.0
                    // and 3.5) and 30 for a lay bet at 3.0 (2.8 and 3.0). The bet's own price
                    // counts in both cases.
                    if (betType == BetTypeEnum.B ? traded.Odds >= price : traded.Odds <= price) total += traded.TotalMatchedAmount;
                }
            }
            return total;
        }

        public class SelectionTradedVolumeInfo
        {
            public class OddsTradedVolumeInfo
            {
                public double Odds;
                public double TotalMatchedAmount;
            }

            public readonly SelectionKey SelectionKey;
            public readonly double ActualSPPrice;
            public readonly double TotalBspBackMatchedAmount;
            public readonly double TotalBspLayMatchedAmount;
            /// <summary>
            /// Keyed by price, so levels enumerate in ascending price order. A price that appears
            /// twice keeps the last amount read.
            /// </summary>
            public readonly SortedList<double, OddsTradedVolumeInfo> TradedVolumeInfo = new SortedList<double, OddsTradedVolumeInfo>();

            internal SelectionTradedVolumeInfo(string compressedRunner)
            {
                // part walks the '|' segments of this runner's piece. The first segment is the '~'
                // header, and each later segment is one traded price.
                int part = -1;
                string fields = BetfairAPITask.NextField(compressedRunner, '|', ref part);
                // field is a separate read position, local to the header string.
                int field = -1;
                // The ids go through the double parser and are then cast, so a fractional value is
                // truncated toward zero.
                long selectionId = (long)BetfairAPITask.ConvertToDouble(BetfairAPITask.NextField(fields, '~', ref field));
                int asianLineId = (int)BetfairAPITask.ConvertToDouble(BetfairAPITask.NextField(fields, '~', ref field));
                ActualSPPrice = BetfairAPITask.ConvertToDouble(BetfairAPITask.NextField(fields, '~', ref field));
                TotalBspBackMatchedAmount = BetfairAPITask.ConvertToDouble(BetfairAPITask.NextField(fields, '~', ref field));
                TotalBspLayMatchedAmount = BetfairAPITask.ConvertToDouble(BetfairAPITask.NextField(fields, '~', ref field));
                SelectionKey = new SelectionKey(selectionId, asianLineId, 0);
                // Same end test as the outer loop, applied to this runner's piece.
                while (part < compressedRunner.Length - 1)
                {
                    string level = BetfairAPITask.NextField(compressedRunner, '|', ref part);
                    // i restarts at -1 for each level string, so the two reads take its first and
                    // second '~' fields.
                    int i = -1;
                    OddsTradedVolumeInfo traded = new OddsTradedVolumeInfo { Odds = BetfairAPITask.ConvertToDouble(BetfairAPITask.NextField(level, '~', ref i)) };
                    traded.TotalMatchedAmount = BetfairAPITask.ConvertToDouble(BetfairAPITask.NextField(level, '~', ref i));
                    TradedVolumeInfo[traded.Odds] = traded;
                }
            }
        }
    }
}
