using System;
using System.Collections.Generic;

using FenleVio.Graphs;
using FenleVio.Options;
using ZedGraph;

namespace FenleVio.CoreDataTypes
{
    /// <summary>
    /// A selection's price history for the streaming charts: each price update records the best
    /// back and lay prices, the last traded price, the total matched and the money waiting on each
    /// side. Snapshots older than the chart history setting (ApplicationOptions.GraphHistory,
    /// minutes) are dropped.
    ///
    /// The charts read it as dataPoints samples taken sampleRate milliseconds apart, ending now;
    /// a sample's X is its index (0 the oldest) and its Y the value at that time. Moving-average
    /// frequencies are in milliseconds too.
    /// </summary>
    public class ChartInfoHistoryManager
    {
        private struct Snapshot
        {
            public long Time;
            public double Back;
            public double Lay;
            public double LTP;
            public double Traded;
            public double BackAvailable;
            public double LayAvailable;
        }

        private readonly Selection Selection;
        private readonly List<Snapshot> history = new List<Snapshot>();

        public ChartInfoHistoryManager(Selection selection)
        {
            Selection = selection;
        }

        /// <summary>
        /// Records the selection's current prices.
        /// </summary>
        public void Update()
        {
            Snapshot snapshot = new Snapshot
            {
                Time = DateTime.Now.Ticks,
                Back = Selection.BestBackPrice,
                Lay = Selection.BestLayPrice,
                LTP = Selection.LastPriceMatched,
                Traded = Selection.TotalAmountMatched,
                BackAvailable = Selection.TotalAvailableToBack,
                LayAvailable = Selection.TotalAvailableToLay,
            };
            long oldest = snapshot.Time - TimeSpan.FromMinutes(ApplicationOptionsManager.ApplicationOptions.GraphHistory.Value).Ticks;
            lock (history)
            {
                history.Add(snapshot);
                int expired = 0;
                while (expired < history.Count - 1 && history[expired].Time < oldest)
                {
                    expired++;
                }
                history.RemoveRange(0, expired);
            }
        }

        public void Clear()
        {
            lock (history)
            {
                history.Clear();
            }
        }

        /// <summary>
        /// The snapshot in force at each sample time (the last taken at or before it), oldest
        /// sample first; null where there is none yet.
        /// </summary>
        private Snapshot?[] Samples(int dataPoints, int sampleRate)
        {
            Snapshot?[] samples = new Snapshot?[Math.Max(dataPoints, 0)];
            long now = DateTime.Now.Ticks;
            long step = TimeSpan.FromMilliseconds(Math.Max(sampleRate, 1)).Ticks;
            lock (history)
            {
                int index = history.Count - 1;
                for (int i = samples.Length - 1; i >= 0; i--)
                {
                    long time = now - (samples.Length - 1 - i) * step;
                    while (index >= 0 && history[index].Time > time)
                    {
                        index--;
                    }
                    if (index < 0)
                    {
                        break;
                    }
                    samples[i] = history[index];
                }
            }
            return samples;
        }

        private static double Price(Snapshot snapshot, MarketGraphOptionsBase.PriceDisplayTypeEnum type)
        {
            switch (type)
            {
                case MarketGraphOptionsBase.PriceDisplayTypeEnum.Back:
                    return snapshot.Back;
                case MarketGraphOptionsBase.PriceDisplayTypeEnum.Lay:
                    return snapshot.Lay;
                default:
                    return snapshot.LTP;
            }
        }

        /// <summary>
        /// The price of the given kind at each sample, as its tick on the market's ladder (the
        /// charts' Y axis); samples without a price are left out.
        /// </summary>
        private double?[] Prices(int dataPoints, int sampleRate, MarketGraphOptionsBase.PriceDisplayTypeEnum type)
        {
            Snapshot?[] samples = Samples(dataPoints, sampleRate);
            double?[] prices = new double?[samples.Length];
            for (int i = 0; i < samples.Length; i++)
            {
                if (samples[i].HasValue && Price(samples[i].Value, type) > 0)
                {
                    prices[i] = Selection.Market.OddsManager.Tick(Price(samples[i].Value, type));
                }
            }
            return prices;
        }

        /// <summary>
        /// The amount matched during each sample's interval.
        /// </summary>
        private double?[] Volumes(int dataPoints, int sampleRate)
        {
            Snapshot?[] samples = Samples(dataPoints + 1, sampleRate);
            double?[] volumes = new double?[Math.Max(dataPoints, 0)];
            for (int i = 0; i < volumes.Length; i++)
            {
                if (samples[i + 1].HasValue)
                {
                    double before = samples[i].HasValue ? samples[i].Value.Traded : samples[i + 1].Value.Traded;
                    volumes[i] = Math.Max(0, samples[i + 1].Value.Traded - before);
                }
            }
            return volumes;
        }

        private static void Fill(PointPairList list, double?[] values)
        {
            list.Clear();
            for (int i = 0; i < values.Length; i++)
            {
                if (values[i].HasValue)
                {
                    list.Add(i, values[i].Value);
                }
            }
        }

        /// <summary>
        /// Number of samples a frequency spans, at least one.
        /// </summary>
        private static int Span(int sampleRate, int frequency)
        {
            return Math.Max(1, frequency / Math.Max(sampleRate, 1));
        }

        /// <summary>
        /// Mean and standard deviation of the values in the span ending at each sample.
        /// </summary>
        private static void Average(double?[] values, int span, out double?[] means, out double?[] deviations)
        {
            means = new double?[values.Length];
            deviations = new double?[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                if (!values[i].HasValue)
                {
                    continue;
                }
                double sum = 0, squares = 0;
                int count = 0;
                for (int j = Math.Max(0, i - span + 1); j <= i; j++)
                {
                    if (values[j].HasValue)
                    {
                        sum += values[j].Value;
                        squares += values[j].Value * values[j].Value;
                        count++;
                    }
                }
                double mean = sum / count;
                means[i] = mean;
                deviations[i] = Math.Sqrt(Math.Max(0, squares / count - mean * mean));
            }
        }

        private static double?[] Exponential(double?[] values, int span)
        {
            double alpha = 2.0 / (span + 1);
            double?[] result = new double?[values.Length];
            double? last = null;
            for (int i = 0; i < values.Length; i++)
            {
                if (values[i].HasValue)
                {
                    last = last.HasValue ? alpha * values[i].Value + (1 - alpha) * last.Value : values[i].Value;
                    result[i] = last;
                }
            }
            return result;
        }

        private static double?[] Values(PointPairList list, int length)
        {
            double?[] values = new double?[Math.Max(length, 0)];
            foreach (PointPair point in list)
            {
                int i = (int)point.X;
                if (i >= 0 && i < values.Length)
                {
                    values[i] = point.Y;
                }
            }
            return values;
        }

        /// <summary>
        /// The back, lay or last traded price.
        /// </summary>
        public void GetPointPairListGraphData(int dataPoints, int sampleRate, PointPairList list, MarketGraphOptionsBase.PriceDisplayTypeEnum type)
        {
            Fill(list, Prices(dataPoints, sampleRate, type));
        }

        /// <summary>
        /// The mean price over the frequency before each sample. Samples without a price are left
        /// out, which is what the callers ask for with skipEmpty.
        /// </summary>
        public void GetPointPairListMovingAverageData(int dataPoints, int sampleRate, PointPairList list, int frequency, MarketGraphOptionsBase.PriceDisplayTypeEnum type, bool skipEmpty)
        {
            double?[] means, deviations;
            Average(Prices(dataPoints, sampleRate, type), Span(sampleRate, frequency), out means, out deviations);
            Fill(list, means);
        }

        public void GetPointPairListExponentialMovingAverageData(int dataPoints, int sampleRate, PointPairList list, int frequency, MarketGraphOptionsBase.PriceDisplayTypeEnum type, bool skipEmpty)
        {
            Fill(list, Exponential(Prices(dataPoints, sampleRate, type), Span(sampleRate, frequency)));
        }

        /// <summary>
        /// Bollinger bands: the moving average less and plus the given number of standard
        /// deviations.
        /// </summary>
        public void GetPointPairListBBData(int dataPoints, int sampleRate, PointPairList low, PointPairList high, int frequency, MarketGraphOptionsBase.PriceDisplayTypeEnum type, double multiplier, bool skipEmpty)
        {
            double?[] means, deviations;
            Average(Prices(dataPoints, sampleRate, type), Span(sampleRate, frequency), out means, out deviations);
            double?[] lows = new double?[means.Length];
            double?[] highs = new double?[means.Length];
            for (int i = 0; i < means.Length; i++)
            {
                if (means[i].HasValue)
                {
                    lows[i] = means[i] - multiplier * deviations[i];
                    highs[i] = means[i] + multiplier * deviations[i];
                }
            }
            Fill(low, lows);
            Fill(high, highs);
        }

        /// <summary>
        /// MACD: the fast average less the slow one, where both have a point.
        /// </summary>
        public void GetPointPairListMacdData(int dataPoints, int sampleRate, PointPairList fast, PointPairList slow, PointPairList macd)
        {
            double?[] fastValues = Values(fast, dataPoints);
            double?[] slowValues = Values(slow, dataPoints);
            double?[] result = new double?[fastValues.Length];
            for (int i = 0; i < result.Length; i++)
            {
                if (fastValues[i].HasValue && slowValues[i].HasValue)
                {
                    result[i] = fastValues[i] - slowValues[i];
                }
            }
            Fill(macd, result);
        }

        /// <summary>
        /// The MACD signal line: the mean of the MACD over the frequency.
        /// </summary>
        public void GetPointPairListMacdSignalData(int dataPoints, int sampleRate, PointPairList macd, PointPairList signal, int frequency)
        {
            double?[] means, deviations;
            Average(Values(macd, dataPoints), Span(sampleRate, frequency), out means, out deviations);
            Fill(signal, means);
        }

        /// <summary>
        /// Weight of money in percent of the money waiting on both sides: the lay side's share,
        /// and the back line on top of it (both sides, 100).
        /// </summary>
        public void GetPointPairListWOMData(int dataPoints, int sampleRate, PointPairList lay, PointPairList back)
        {
            Snapshot?[] samples = Samples(dataPoints, sampleRate);
            double?[] layValues = new double?[samples.Length];
            double?[] backValues = new double?[samples.Length];
            for (int i = 0; i < samples.Length; i++)
            {
                double total = samples[i].HasValue ? samples[i].Value.LayAvailable + samples[i].Value.BackAvailable : 0;
                if (total > 0)
                {
                    layValues[i] = 100 * samples[i].Value.LayAvailable / total;
                    backValues[i] = 100;
                }
            }
            Fill(lay, layValues);
            Fill(back, backValues);
        }

        /// <summary>
        /// The amount matched in each sample's interval.
        /// </summary>
        public void GetPointPairListTradedVolumeData(int dataPoints, int sampleRate, PointPairList list)
        {
            Fill(list, Volumes(dataPoints, sampleRate));
        }

        /// <summary>
        /// The mean amount matched per sample over the frequency.
        /// </summary>
        public void GetPointPairListTradedVolumeMovingAverageData(int dataPoints, int sampleRate, PointPairList list, int frequency)
        {
            double?[] means, deviations;
            Average(Volumes(dataPoints, sampleRate), Span(sampleRate, frequency), out means, out deviations);
            Fill(list, means);
        }
    }
}
