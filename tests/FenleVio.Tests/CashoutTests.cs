/*
 * Checks the Cashout library's hedge calculations on small positions built by hand. Prices gives a
 * runner one best back level and one best lay level, MarketPosition holds the runners and the
 * bets, and the two cashout methods return a status, a value and the hedging bets. It also runs
 * the library's own built-in checks.
 */
using System.Collections.Generic;
using Cashout;
using Xunit;

namespace FenleVio.Tests
{
    public class CashoutTests
    {
        /// <summary>
        /// Both sides get the same amount, so each runner has exactly one level to back at and one
        /// to lay at.
        /// </summary>
        private static RunnerAvailableAmounts Prices(long runnerId, double back, double lay, double amount)
        {
            RunnerAvailableAmounts prices = new RunnerAvailableAmounts(runnerId);
            prices.orderedBestPricesToBack.Add(new AvailableAmount(back, amount));
            prices.orderedBestPricesToLay.Add(new AvailableAmount(lay, amount));
            return prices;
        }

        [Fact]
        public void SingleWinnerMarketCashoutBacksTheOtherRunner()
        {
            List<CashoutBet> bets = new List<CashoutBet> { new CashoutBet(BetTypeEnum.Back, 10, 3, 1001, 1) };
            MarketPosition position = new MarketPosition(new List<long> { 1001, 1002 }, bets, 1, 2);
            MarketAvailableAmounts available = new MarketAvailableAmounts();
            available.runnerAvailableAmounts.Add(Prices(1001, 3, 3, 500));
            available.runnerAvailableAmounts.Add(Prices(1002, 1.5, 1.5, 500));

            // The single-winner method closes the back on 1001 by backing the other runner at 1.5;
            // the value and stake are compared to 2 decimal places.
            CashoutPosition cashout = position.GetCashoutPositionSingleWinnerMarket(available);

            Assert.Equal(CashoutPosition.CashoutStatusEnum.CashoutAvailable, cashout.getStatus());
            Assert.Equal(-0.23, cashout.getValue(), 2);
            CashoutBet bet = Assert.Single(cashout.getBets());
            Assert.Equal(BetTypeEnum.Back, bet.betType);
            Assert.Equal(1002, bet.runnerID);
            Assert.Equal(1.5, bet.price);
            Assert.Equal(19.93, bet.stake, 2);
        }

        [Fact]
        public void LibraryOwnRunnerChecksPass()
        {
            // The test passes as long as neither set of built-in checks throws.
            TestRunnerPosition.ExecuteUnitTests();
            TestMarketPosition.ExecuteUnitTests();
        }

        [Fact]
        public void MultiWinnerMarketHedgesEachRunnerOnItsOwn()
        {
            List<CashoutBet> bets = new List<CashoutBet>
            {
                new CashoutBet(BetTypeEnum.Back, 10, 3, 1001, 0),
                new CashoutBet(BetTypeEnum.Lay, 10, 2, 1002, 0)
            };
            MarketPosition position = new MarketPosition(new List<long> { 1001, 1002, 1003 }, bets, 0, 2);
            MarketAvailableAmounts available = new MarketAvailableAmounts();
            available.runnerAvailableAmounts.Add(Prices(1001, 2, 2, 500));
            available.runnerAvailableAmounts.Add(Prices(1002, 2, 2, 500));

            // Runner 1001: backed 10 at 3, laid 10 × 3 / 2 = 15 at 2, so +5 either way (20 − 15 if
            // it wins, −10 + 15 if it loses). Runner 1002: laid 10 at 2, backed 10 × 2 / 2 = 10 at
            // 2, so 0 either way. The value is 5 + 0 = 5.
            CashoutPosition cashout = position.GetCashoutPositionMultiWinnerMarket(available);

            // Runner 1003 has no prices and so adds nothing; the other two are closed one by one.
            Assert.Equal(CashoutPosition.CashoutStatusEnum.CashoutAvailable, cashout.getStatus());
            List<CashoutBet> hedges = cashout.getBets();
            Assert.Equal(2, hedges.Count);
            Assert.Equal(BetTypeEnum.Lay, hedges[0].betType);
            Assert.Equal(1001, hedges[0].runnerID);
            Assert.Equal(15, hedges[0].stake, 2);
            Assert.Equal(BetTypeEnum.Back, hedges[1].betType);
            Assert.Equal(1002, hedges[1].runnerID);
            Assert.Equal(10, hedges[1].stake, 2);
            Assert.Equal(5, cashout.getValue(), 2);
        }
    }
}
