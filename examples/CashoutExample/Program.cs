using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Cashout;

namespace CashoutExample
{
    /// <summary>
    /// Reads a market (runners with their best prices, and the bets matched on it) from a small
    /// text file or from the command line, one line an argument, and prints its cash-out.
    /// </summary>
    internal static class Program
    {
        private static double Number(string text) { return double.Parse(text, CultureInfo.InvariantCulture); }

        private static int Main(string[] args)
        {
            string[] lines = args.Length == 1 && File.Exists(args[0]) ? File.ReadAllLines(args[0])
                : args.Length > 0 ? args : File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "market.txt"));
            bool singleWinner = true;
            double commission = 0, minimumStake = 2;
            List<long> runners = new List<long>();
            List<CashoutBet> bets = new List<CashoutBet>();
            MarketAvailableAmounts available = new MarketAvailableAmounts();
            foreach (string line in lines)
            {
                string[] f = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (f.Length == 0 || f[0].StartsWith("#")) continue;
                switch (f[0])
                {
                    case "market":
                        singleWinner = f[1] == "single";
                        commission = Number(f[2]);
                        minimumStake = Number(f[3]);
                        break;
                    case "runner":
                        RunnerAvailableAmounts prices = new RunnerAvailableAmounts(long.Parse(f[1]));
                        prices.orderedBestPricesToBack.Add(new AvailableAmount(Number(f[2]), Number(f[4])));
                        prices.orderedBestPricesToLay.Add(new AvailableAmount(Number(f[3]), Number(f[4])));
                        runners.Add(prices.getRunnerID());
                        available.runnerAvailableAmounts.Add(prices);
                        break;
                    case "bet":
                        bets.Add(new CashoutBet(f[1] == "lay" ? BetTypeEnum.Lay : BetTypeEnum.Back, Number(f[3]), Number(f[4]), long.Parse(f[2]), commission));
                        break;
                    default:
                        Console.Error.WriteLine("unknown line: " + line);
                        return 1;
                }
            }
            MarketPosition position = new MarketPosition(runners, bets, commission, minimumStake);
            CashoutPosition cashout = singleWinner ? position.GetCashoutPositionSingleWinnerMarket(available) : position.GetCashoutPositionMultiWinnerMarket(available);
            foreach (CashoutBet bet in cashout.getBets())
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} {1} on runner {2} at {3}", bet.betType, Math.Round(bet.stake, 2), bet.runnerID, bet.price));
            Console.WriteLine("status: " + cashout.getStatus());
            Console.WriteLine("value: " + Math.Round(cashout.getValue(), 2).ToString(CultureInfo.InvariantCulture));
            return 0;
        }
    }
}
