/*
 * Checks the cashout calculation in RunnerPosition.CurrentCashoutPosition against fixed betting
 * scenarios, all on one runner with ID 69. Each test builds a list of existing CashoutBet objects,
 * wraps them in a RunnerPosition with a commission rate and a minimum stake, and fills a
 * RunnerAvailableAmounts with price levels on the back and lay sides. It then compares the
 * returned CashoutPosition's status, value, bet count and each bet's fields with hard-coded
 * expectations. The scenarios cover hedges forced up to the minimum stake, zero commission,
 * missing liquidity, several price levels, partial fills and positions that are already flat. A
 * mismatch throws, which ends the whole run.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Json;
using System.Runtime.Remoting;

namespace Cashout
{
    /// <summary>
    /// Static test runner with no state of its own. Each scenario creates fresh objects, so no test
    /// depends on data left by another.
    /// </summary>
    public class TestRunnerPosition
    {

        #region Public Methods

        /// <summary>
        /// Entry point for the suite. It runs every scenario in the order written and reports
        /// nothing on success. The first failed check throws out of here, so the tests listed after
        /// it never run.
        /// </summary>
        public static void ExecuteUnitTests()
        {
            TestMinimumBetBackOver2();
            TestMinimumBetBackUnder2();
            TestMinimumBetLayOver2();
            TestMinimumBetLayUnder2();

            TestZeroCommissionBack();
            TestZeroCommissionLay();

            TestCashoutUnavailableBack();
            TestCashoutUnavailableLay();

            TestMultiBetMergeBack();
            TestMultiBetMergeLay();
            TestMultiBetMinimumMergeBack();
            TestMultiBetMinimumMergeLay();

            TestCashoutUnavailableMultiBelowMinimumBack();
            TestCashoutUnavailableMultiBelowMinimumLay();

            TestPartialCashoutSingleBack();
            TestPartialCashoutSingleLay();
            TestPartialCashoutMultiLay();
            TestPartialCashoutMultiBack();

            TestCashedOutNoBets();
            TestCashedOutWithBets();
        }

        #endregion

        #region Minimum Bet Cases

        /// <summary>
        /// A lay of 1.0 at 50 would be hedged by a back of about 1.0 × 50 / 49 ≈ 1.02. That is
        /// below the 2.0 minimum, so the expected result is two bets. One is a lay at exactly the
        /// minimum of 2.0, and the other is a larger back at 49 that covers both the original lay
        /// and the added lay.
        /// </summary>
        private static void TestMinimumBetBackOver2()
        {
            // The same rate goes to the existing bet and to the position, and each expected result
            // bet carries it back as its commissionRate.
            double marketBaseRate = 1.15;
            double minimumBetValue = 2.0;
            long runnerID = 69;

            List<CashoutBet> cashoutBets = new List<CashoutBet>();
            // Argument order, as used in every test here: type, stake, price, runner ID,
            // commission rate.
            cashoutBets.Add(new CashoutBet(BetTypeEnum.Lay, 1.0, 50.0, 69, marketBaseRate));

            // The runner ID is taken from the first bet, so the position and its bets always
            // agree. Indexing [0] needs the list to hold at least one bet.
            RunnerPosition position = new RunnerPosition(cashoutBets, marketBaseRate, cashoutBets[0].runnerID, minimumBetValue);
            RunnerAvailableAmounts availableAmounts = new RunnerAvailableAmounts(runnerID);
            // With a single level per side, the best lay price (50) sits one tick above the best
            // back price (49), as a real spread would.
            availableAmounts.orderedBestPricesToLay.Add(new AvailableAmount(50, 50));
            availableAmounts.orderedBestPricesToBack.Add(new AvailableAmount(49, 50));

            CashoutPosition result = RunnerPosition.CurrentCashoutPosition(position, availableAmounts);
            // Bet count 2 is the sign that the minimum-stake path was taken; a plain hedge would
            // give one bet.
            ValidateCashoutPosition("TestMinimumBetBackOver2", result, CashoutPosition.CashoutStatusEnum.CashoutAvailable, -0.16546503265614665, 2);

            // Result bets are checked by index, with the back bet first and the lay bet second, so
            // the order in which the calculator adds them matters.
            ValidateCashoutBet("TestMinimumBetBackOver2", result.getBets(), 0, BetTypeEnum.Back, 1.15, 49, 69, 3.0953682972378997);
            ValidateCashoutBet("TestMinimumBetBackOver2", result.getBets(), 1, BetTypeEnum.Lay, 1.15, 50, 69, 2.0);
        }

        /// <summary>
        /// The mirror of the previous case. An existing back of 1.0 at 50 needs a lay hedge below
        /// the minimum. The expected result is a back of exactly 2.0 at 49 plus a lay of 2.92734 at
        /// 50, again with the back bet listed first.
        /// </summary>
        private static void TestMinimumBetLayOver2()
        {
            double marketBaseRate = 1.15;
            double minimumBetValue = 2.0;
            long runnerID = 69;

            List<CashoutBet> cashoutBets = new List<CashoutBet>();
            cashoutBets.Add(new CashoutBet(BetTypeEnum.Back, 1.0, 50.0, 69, marketBaseRate));

            RunnerPosition position = new RunnerPosition(cashoutBets, marketBaseRate, cashoutBets[0].runnerID, minimumBetValue);
            RunnerAvailableAmounts availableAmounts = new RunnerAvailableAmounts(runnerID);
            availableAmounts.orderedBestPricesToLay.Add(new AvailableAmount(50, 50));
            availableAmounts.orderedBestPricesToBack.Add(new AvailableAmount(49, 50));

            CashoutPosition result = RunnerPosition.CurrentCashoutPosition(position, availableAmounts);
            // The value differs from the back case (−0.1655 there, −0.1408 here), so the two
            // directions are not treated as symmetric in value.
            ValidateCashoutPosition("TestMinimumBetLayOver2", result, CashoutPosition.CashoutStatusEnum.CashoutAvailable, -0.14082441000000334, 2);

            ValidateCashoutBet("TestMinimumBetLayOver2", result.getBets(), 0, BetTypeEnum.Back, 1.15, 49, 69, 2.0);
            ValidateCashoutBet("TestMinimumBetLayOver2", result.getBets(), 1, BetTypeEnum.Lay, 1.15, 50, 69, 2.92734);
        }

        /// <summary>
        /// Same minimum-stake situation at low prices. A lay of 1.0 at 1.50 would be hedged by
        /// about 1.5 / 1.49 ≈ 1.007, which is under 2.0. The result again pairs a lay of exactly
        /// 2.0 at 1.50 with a larger back at 1.49.
        /// </summary>
        private static void TestMinimumBetBackUnder2()
        {
            double marketBaseRate = 1.0;
            double minimumBetValue = 2.0;
            long runnerID = 69;

            List<CashoutBet> cashoutBets = new List<CashoutBet>();
            cashoutBets.Add(new CashoutBet(BetTypeEnum.Lay, 1.0, 1.50, 69, marketBaseRate));

            RunnerPosition position = new RunnerPosition(cashoutBets, marketBaseRate, cashoutBets[0].runnerID, minimumBetValue);
            RunnerAvailableAmounts availableAmounts = new RunnerAvailableAmounts(runnerID);
            availableAmounts.orderedBestPricesToLay.Add(new AvailableAmount(1.50, 50));
            availableAmounts.orderedBestPricesToBack.Add(new AvailableAmount(1.49, 50));

            CashoutPosition result = RunnerPosition.CurrentCashoutPosition(position, availableAmounts);
            ValidateCashoutPosition("TestMinimumBetBackUnder2", result, CashoutPosition.CashoutStatusEnum.CashoutAvailable, -0.054816442953020406, 2);

            ValidateCashoutBet("TestMinimumBetBackUnder2", result.getBets(), 0, BetTypeEnum.Back, 1.0, 1.49, 69, 3.0100671140939594);
            ValidateCashoutBet("TestMinimumBetBackUnder2", result.getBets(), 1, BetTypeEnum.Lay, 1.0, 1.50, 69, 2);
        }

        /// <summary>
        /// Low-price mirror: an existing back of 1.0 at 1.50. The expected result is a back at the
        /// minimum of 2.0 plus a lay of about 2.9967 at 1.50.
        /// </summary>
        private static void TestMinimumBetLayUnder2()
        {
            double marketBaseRate = 1.0;
            double minimumBetValue = 2.0;
            long runnerID = 69;

            List<CashoutBet> cashoutBets = new List<CashoutBet>();
            cashoutBets.Add(new CashoutBet(BetTypeEnum.Back, 1.0, 1.50, 69, marketBaseRate));

            RunnerPosition position = new RunnerPosition(cashoutBets, marketBaseRate, cashoutBets[0].runnerID, minimumBetValue);
            RunnerAvailableAmounts availableAmounts = new RunnerAvailableAmounts(runnerID);
            availableAmounts.orderedBestPricesToLay.Add(new AvailableAmount(1.50, 50));
            availableAmounts.orderedBestPricesToBack.Add(new AvailableAmount(1.49, 50));

            CashoutPosition result = RunnerPosition.CurrentCashoutPosition(position, availableAmounts);
            ValidateCashoutPosition("TestMinimumBetLayUnder2", result, CashoutPosition.CashoutStatusEnum.CashoutAvailable, -0.04811103678929787, 2);

            ValidateCashoutBet("TestMinimumBetLayUnder2", result.getBets(), 0, BetTypeEnum.Back, 1.0, 1.49, 69, 2);
            ValidateCashoutBet("TestMinimumBetLayUnder2", result.getBets(), 1, BetTypeEnum.Lay, 1.0, 1.50, 69, 2.9966555183946486);
        }

        #endregion

        #region Simple Cases

        /// <summary>
        /// With no commission the hedge is the textbook equal-outcome stake, 10 × 1.50 / 1.49 ≈
        /// 10.0671. Traced through both outcomes: if the runner wins, the lay loses 5 and the back
        /// wins 10.0671 × 0.49 ≈ 4.933. If it loses, the lay wins 10 and the back loses 10.0671.
        /// Either way the net is about −0.0671, the expected value. The stake is above the minimum,
        /// so only one bet comes back.
        /// </summary>
        private static void TestZeroCommissionBack()
        {
            double marketBaseRate = 0.0;
            double minimumBetValue = 2.0;
            long runnerID = 69;

            List<CashoutBet> cashoutBets = new List<CashoutBet>();
            cashoutBets.Add(new CashoutBet(BetTypeEnum.Lay, 10.0, 1.50, 69, marketBaseRate));

            RunnerPosition position = new RunnerPosition(cashoutBets, marketBaseRate, cashoutBets[0].runnerID, minimumBetValue);
            RunnerAvailableAmounts availableAmounts = new RunnerAvailableAmounts(runnerID);
            availableAmounts.orderedBestPricesToLay.Add(new AvailableAmount(1.50, 50));
            availableAmounts.orderedBestPricesToBack.Add(new AvailableAmount(1.49, 50));

            CashoutPosition result = RunnerPosition.CurrentCashoutPosition(position, availableAmounts);
            ValidateCashoutPosition("TestZeroCommissionBack", result, CashoutPosition.CashoutStatusEnum.CashoutAvailable, -0.06711409395973167, 1);

            ValidateCashoutBet("TestZeroCommissionBack", result.getBets(), 0, BetTypeEnum.Back, 0.0, 1.49, 69, 10.06711409395973);
        }

        /// <summary>
        /// The hedge price equals the original price (1.50 both ways), so a lay of 10 exactly
        /// cancels a back of 10. The expected value is exactly 0.0, and the single lay has stake
        /// exactly 10.
        /// </summary>
        private static void TestZeroCommissionLay()
        {
            double marketBaseRate = 0.0;
            double minimumBetValue = 2.0;
            long runnerID = 69;

            List<CashoutBet> cashoutBets = new List<CashoutBet>();
            cashoutBets.Add(new CashoutBet(BetTypeEnum.Back, 10.0, 1.50, 69, marketBaseRate));

            RunnerPosition position = new RunnerPosition(cashoutBets, marketBaseRate, cashoutBets[0].runnerID, minimumBetValue);
            RunnerAvailableAmounts availableAmounts = new RunnerAvailableAmounts(runnerID);
            availableAmounts.orderedBestPricesToLay.Add(new AvailableAmount(1.50, 50));
            availableAmounts.orderedBestPricesToBack.Add(new AvailableAmount(1.49, 50));

            CashoutPosition result = RunnerPosition.CurrentCashoutPosition(position, availableAmounts);
            ValidateCashoutPosition("TestZeroCommissionLay", result, CashoutPosition.CashoutStatusEnum.CashoutAvailable, 0.0, 1);

            ValidateCashoutBet("TestZeroCommissionLay", result.getBets(), 0, BetTypeEnum.Lay, 0.0, 1.50, 69, 10);
        }

        #endregion

        #region Cashout Unavailable Cases

        /// <summary>
        /// Only the lay side has prices, but closing a lay needs a back, so cashout is expected to
        /// be unavailable with no bets. The position still reports a value, −5.05, rather than
        /// zero.
        /// </summary>
        private static void TestCashoutUnavailableBack()
        {
            double marketBaseRate = 1.0;
            double minimumBetValue = 2.0;
            long runnerID = 69;

            // Status name CashoutUnvailable is used as declared by CashoutPosition.
            List<CashoutBet> cashoutBets = new List<CashoutBet>();
            cashoutBets.Add(new CashoutBet(BetTypeEnum.Lay, 10.0, 1.50, 69, marketBaseRate));

            RunnerPosition position = new RunnerPosition(cashoutBets, marketBaseRate, cashoutBets[0].runnerID, minimumBetValue);
            RunnerAvailableAmounts availableAmounts = new RunnerAvailableAmounts(runnerID);
            // The back side is deliberately left empty; this is what makes the status unavailable.
            availableAmounts.orderedBestPricesToLay.Add(new AvailableAmount(1.50, 50));

            CashoutPosition result = RunnerPosition.CurrentCashoutPosition(position, availableAmounts);
            ValidateCashoutPosition("TestCashoutUnavailableBack", result, CashoutPosition.CashoutStatusEnum.CashoutUnvailable, -5.05, 0);
        }

        /// <summary>
        /// Mirror case: an existing back needs a lay, and only back-side prices are supplied. The
        /// expected result is unavailable with value −10.05 and no bets.
        /// </summary>
        private static void TestCashoutUnavailableLay()
        {
            double marketBaseRate = 1.0;
            double minimumBetValue = 2.0;
            long runnerID = 69;

            List<CashoutBet> cashoutBets = new List<CashoutBet>();
            cashoutBets.Add(new CashoutBet(BetTypeEnum.Back, 10.0, 1.50, 69, marketBaseRate));

            RunnerPosition position = new RunnerPosition(cashoutBets, marketBaseRate, cashoutBets[0].runnerID, minimumBetValue);
            RunnerAvailableAmounts availableAmounts = new RunnerAvailableAmounts(runnerID);
            // The lay side is left empty, so there is nothing to hedge this back against.
            availableAmounts.orderedBestPricesToBack.Add(new AvailableAmount(1.49, 50));

            CashoutPosition result = RunnerPosition.CurrentCashoutPosition(position, availableAmounts);
            ValidateCashoutPosition("TestCashoutUnavailableLay", result, CashoutPosition.CashoutStatusEnum.CashoutUnvailable, -10.05, 0);
        }

        #endregion

        #region Multi Bet Tests

        /// <summary>
        /// Two back levels of 50 each, 100 in all, are enough for a lay of 80 at 1.50, and both
        /// levels are expected to be used. The result is still a single back bet at the second,
        /// worse level (1.49) with stake ≈ 79.93. So fills across levels are merged into one bet
        /// priced at the last level reached.
        /// </summary>
        private static void TestMultiBetMergeBack()
        {
            double marketBaseRate = 1.0;
            double minimumBetValue = 2.0;
            long runnerID = 69;

            List<CashoutBet> cashoutBets = new List<CashoutBet>();
            cashoutBets.Add(new CashoutBet(BetTypeEnum.Lay, 80.0, 1.50, 69, marketBaseRate));

            RunnerPosition position = new RunnerPosition(cashoutBets, marketBaseRate, cashoutBets[0].runnerID, minimumBetValue);
            RunnerAvailableAmounts availableAmounts = new RunnerAvailableAmounts(runnerID);
            // Back levels are listed best first, 1.50 then 1.49, so 1.49 is the deeper level.
            availableAmounts.orderedBestPricesToBack.Add(new AvailableAmount(1.50, 50));
            availableAmounts.orderedBestPricesToBack.Add(new AvailableAmount(1.49, 50));

            CashoutPosition result = RunnerPosition.CurrentCashoutPosition(position, availableAmounts);
            ValidateCashoutPosition("TestMultiBetMergeBack", result, CashoutPosition.CashoutStatusEnum.CashoutAvailable, -1.1295570469798666, 1);

            ValidateCashoutBet("TestMultiBetMergeBack", result.getBets(), 0, BetTypeEnum.Back, 1.0, 1.49, 69, 79.93288590604027);
        }

        /// <summary>
        /// Lay-side mirror of the merge case. The levels are listed 1.49 then 1.50, best lay price
        /// first. The merged single lay is expected at 1.50, the last level reached, with stake ≈
        /// 80.605.
        /// </summary>
        private static void TestMultiBetMergeLay()
        {
            double marketBaseRate = 1.0;
            double minimumBetValue = 2.0;
            long runnerID = 69;

            List<CashoutBet> cashoutBets = new List<CashoutBet>();
            cashoutBets.Add(new CashoutBet(BetTypeEnum.Back, 80.0, 1.50, 69, marketBaseRate));

            RunnerPosition position = new RunnerPosition(cashoutBets, marketBaseRate, cashoutBets[0].runnerID, minimumBetValue);
            RunnerAvailableAmounts availableAmounts = new RunnerAvailableAmounts(runnerID);
            availableAmounts.orderedBestPricesToLay.Add(new AvailableAmount(1.49, 50));
            availableAmounts.orderedBestPricesToLay.Add(new AvailableAmount(1.50, 50));

            CashoutPosition result = RunnerPosition.CurrentCashoutPosition(position, availableAmounts);
            ValidateCashoutPosition("TestMultiBetMergeLay", result, CashoutPosition.CashoutStatusEnum.CashoutAvailable, -0.6007023411371268, 1);

            ValidateCashoutBet("TestMultiBetMergeLay", result.getBets(), 0, BetTypeEnum.Lay, 1.0, 1.50, 69, 80.60535117056857);
        }

        /// <summary>
        /// Combines merging with the minimum stake. The first back level holds only 0.5 at 1.50,
        /// too little on its own, so the back fill reaches 1.49. The result is a back of ≈ 3.0203
        /// at 1.49 plus the minimum lay of 2.0 at 1.51, which needs the lay side to hold at least
        /// 2.
        /// </summary>
        private static void TestMultiBetMinimumMergeBack()
        {
            double marketBaseRate = 1.0;
            double minimumBetValue = 2.0;
            long runnerID = 69;

            List<CashoutBet> cashoutBets = new List<CashoutBet>();
            cashoutBets.Add(new CashoutBet(BetTypeEnum.Lay, 1.0, 1.50, 69, marketBaseRate));

            RunnerPosition position = new RunnerPosition(cashoutBets, marketBaseRate, cashoutBets[0].runnerID, minimumBetValue);
            RunnerAvailableAmounts availableAmounts = new RunnerAvailableAmounts(runnerID);
            // Exactly 2 is available at 1.51, matching the minimum lay stake the expected result
            // uses.
            availableAmounts.orderedBestPricesToLay.Add(new AvailableAmount(1.51, 2));
            availableAmounts.orderedBestPricesToBack.Add(new AvailableAmount(1.50, 0.5));
            availableAmounts.orderedBestPricesToBack.Add(new AvailableAmount(1.49, 5));

            CashoutPosition result = RunnerPosition.CurrentCashoutPosition(position, availableAmounts);
            ValidateCashoutPosition("TestMultiBetMinimumMergeBack", result, CashoutPosition.CashoutStatusEnum.CashoutAvailable, -0.06511777181208069, 2);

            ValidateCashoutBet("TestMultiBetMinimumMergeBack", result.getBets(), 0, BetTypeEnum.Back, 1.0, 1.49, 69, 3.020268456375839);
            ValidateCashoutBet("TestMultiBetMinimumMergeBack", result.getBets(), 1, BetTypeEnum.Lay, 1.0, 1.51, 69, 2);
        }

        /// <summary>
        /// Mirror of the previous case. The first lay level, 1.51 with 5, is listed ahead of 1.50
        /// with 0.5, and the expected lay of ≈ 2.9765 is priced at 1.51. The added minimum bet is a
        /// back of 2.0 at 1.49.
        /// </summary>
        private static void TestMultiBetMinimumMergeLay()
        {
            double marketBaseRate = 1.0;
            double minimumBetValue = 2.0;
            long runnerID = 69;

            List<CashoutBet> cashoutBets = new List<CashoutBet>();
            cashoutBets.Add(new CashoutBet(BetTypeEnum.Back, 1.0, 1.50, 69, marketBaseRate));

            RunnerPosition position = new RunnerPosition(cashoutBets, marketBaseRate, cashoutBets[0].runnerID, minimumBetValue);
            RunnerAvailableAmounts availableAmounts = new RunnerAvailableAmounts(runnerID);
            availableAmounts.orderedBestPricesToLay.Add(new AvailableAmount(1.51, 5));
            availableAmounts.orderedBestPricesToLay.Add(new AvailableAmount(1.50, 0.5));
            availableAmounts.orderedBestPricesToBack.Add(new AvailableAmount(1.49, 5));

            CashoutPosition result = RunnerPosition.CurrentCashoutPosition(position, availableAmounts);
            ValidateCashoutPosition("TestMultiBetMinimumMergeLay", result, CashoutPosition.CashoutStatusEnum.CashoutAvailable, -0.0680190552122785, 2);

            ValidateCashoutBet("TestMultiBetMinimumMergeLay", result.getBets(), 0, BetTypeEnum.Back, 1.0, 1.49, 69, 2.0);
            ValidateCashoutBet("TestMultiBetMinimumMergeLay", result.getBets(), 1, BetTypeEnum.Lay, 1.0, 1.51, 69, 2.9765464088764864);
        }

        /// <summary>
        /// Same set-up as the minimum merge back case, but the back side holds only 0.5 + 1 = 1.5
        /// in total. That is not enough for the roughly 3.02 back the hedge needs, so the expected
        /// result is unavailable with no bets rather than a partial fill. The value is −0.505.
        /// </summary>
        private static void TestCashoutUnavailableMultiBelowMinimumBack()
        {
            double marketBaseRate = 1.0;
            double minimumBetValue = 2.0;
            long runnerID = 69;

            List<CashoutBet> cashoutBets = new List<CashoutBet>();
            cashoutBets.Add(new CashoutBet(BetTypeEnum.Lay, 1.0, 1.50, 69, marketBaseRate));

            RunnerPosition position = new RunnerPosition(cashoutBets, marketBaseRate, cashoutBets[0].runnerID, minimumBetValue);
            RunnerAvailableAmounts availableAmounts = new RunnerAvailableAmounts(runnerID);
            availableAmounts.orderedBestPricesToLay.Add(new AvailableAmount(1.51, 2));
            availableAmounts.orderedBestPricesToBack.Add(new AvailableAmount(1.50, 0.5));
            // Reducing this level from 5 to 1 is the only change from the minimum merge back case,
            // and it turns that case's available result into unavailable.
            availableAmounts.orderedBestPricesToBack.Add(new AvailableAmount(1.49, 1));

            CashoutPosition result = RunnerPosition.CurrentCashoutPosition(position, availableAmounts);
            ValidateCashoutPosition("TestCashoutUnavailableMultiBelowMinimumBack", result, CashoutPosition.CashoutStatusEnum.CashoutUnvailable, -0.505, 0);
        }

        /// <summary>
        /// Lay-side counterpart. The levels 1.50 (0.5) and 1.51 (1) total 1.5, below what the
        /// required lay of about 2.98 needs. The expected result is unavailable with value −1.005
        /// and no bets.
        /// </summary>
        private static void TestCashoutUnavailableMultiBelowMinimumLay()
        {
            double marketBaseRate = 1.0;
            double minimumBetValue = 2.0;
            long runnerID = 69;

            List<CashoutBet> cashoutBets = new List<CashoutBet>();
            cashoutBets.Add(new CashoutBet(BetTypeEnum.Back, 1.0, 1.50, 69, marketBaseRate));

            RunnerPosition position = new RunnerPosition(cashoutBets, marketBaseRate, cashoutBets[0].runnerID, minimumBetValue);
            RunnerAvailableAmounts availableAmounts = new RunnerAvailableAmounts(runnerID);
            availableAmounts.orderedBestPricesToLay.Add(new AvailableAmount(1.50, 0.5));
            availableAmounts.orderedBestPricesToLay.Add(new AvailableAmount(1.51, 1));
            availableAmounts.orderedBestPricesToBack.Add(new AvailableAmount(1.49, 5));

            CashoutPosition result = RunnerPosition.CurrentCashoutPosition(position, availableAmounts);
            ValidateCashoutPosition("TestCashoutUnavailableMultiBelowMinimumLay", result, CashoutPosition.CashoutStatusEnum.CashoutUnvailable, -1.0050, 0);
        }


        #endregion

        #region Partial Cashout Tests

        /// <summary>
        /// A lay of 80 at 5.0 would need a back of about 80 at 5.0, but only 20 is offered. The
        /// expected status is PartialCashoutAvailable, with one back bet taking the whole 20 at 5.0
        /// and a value of −241.6.
        /// </summary>
        private static void TestPartialCashoutSingleBack()
        {
            double marketBaseRate = 1.0;
            double minimumBetValue = 2.0;
            long runnerID = 69;

            List<CashoutBet> cashoutBets = new List<CashoutBet>();
            cashoutBets.Add(new CashoutBet(BetTypeEnum.Lay, 80.0, 5.0, 69, marketBaseRate));

            RunnerPosition position = new RunnerPosition(cashoutBets, marketBaseRate, cashoutBets[0].runnerID, minimumBetValue);
            RunnerAvailableAmounts availableAmounts = new RunnerAvailableAmounts(runnerID);
            // The only back level; its full amount of 20 becomes the partial stake.
            availableAmounts.orderedBestPricesToBack.Add(new AvailableAmount(5.0, 20));

            CashoutPosition result = RunnerPosition.CurrentCashoutPosition(position, availableAmounts);
            ValidateCashoutPosition("TestPartialCashoutSingleBack", result, CashoutPosition.CashoutStatusEnum.PartialCashoutAvailable, -241.6, 1);

            ValidateCashoutBet("TestPartialCashoutSingleBack", result.getBets(), 0, BetTypeEnum.Back, 1.0, 5.0, 69, 20);
        }

        /// <summary>
        /// Mirror: a back of 80 at 5.0 against a single lay level of 20. A partial lay of the full
        /// 20 at 5.0 is expected, with value −61.
        /// </summary>
        private static void TestPartialCashoutSingleLay()
        {
            double marketBaseRate = 1.0;
            double minimumBetValue = 2.0;
            long runnerID = 69;

            List<CashoutBet> cashoutBets = new List<CashoutBet>();
            cashoutBets.Add(new CashoutBet(BetTypeEnum.Back, 80.0, 5.0, 69, marketBaseRate));

            RunnerPosition position = new RunnerPosition(cashoutBets, marketBaseRate, cashoutBets[0].runnerID, minimumBetValue);
            RunnerAvailableAmounts availableAmounts = new RunnerAvailableAmounts(runnerID);
            availableAmounts.orderedBestPricesToLay.Add(new AvailableAmount(5.0, 20));

            CashoutPosition result = RunnerPosition.CurrentCashoutPosition(position, availableAmounts);
            ValidateCashoutPosition("TestPartialCashoutSingleLay", result, CashoutPosition.CashoutStatusEnum.PartialCashoutAvailable, -61, 1);

            ValidateCashoutBet("TestPartialCashoutSingleLay", result.getBets(), 0, BetTypeEnum.Lay, 1.0, 5.0, 69, 20);
        }

        /// <summary>
        /// Partial fill across two lay levels. The 20 at 5.0 and the 50 at 5.1 add up to 70, all of
        /// which is used, and they are merged into one lay of 70 at 5.1. The hedge would need
        /// roughly 80 × 5.0 / 5.1 ≈ 78.4, so even both levels fall short and the status stays
        /// partial.
        /// </summary>
        private static void TestPartialCashoutMultiLay()
        {
            double marketBaseRate = 1.0;
            double minimumBetValue = 2.0;
            long runnerID = 69;

            List<CashoutBet> cashoutBets = new List<CashoutBet>();
            cashoutBets.Add(new CashoutBet(BetTypeEnum.Back, 80.0, 5.0, 69, marketBaseRate));

            RunnerPosition position = new RunnerPosition(cashoutBets, marketBaseRate, cashoutBets[0].runnerID, minimumBetValue);
            RunnerAvailableAmounts availableAmounts = new RunnerAvailableAmounts(runnerID);
            availableAmounts.orderedBestPricesToLay.Add(new AvailableAmount(5.0, 20));
            availableAmounts.orderedBestPricesToLay.Add(new AvailableAmount(5.1, 50));

            CashoutPosition result = RunnerPosition.CurrentCashoutPosition(position, availableAmounts);
            ValidateCashoutPosition("TestPartialCashoutMultiLay", result, CashoutPosition.CashoutStatusEnum.PartialCashoutAvailable, -11.5, 1);

            ValidateCashoutBet("TestPartialCashoutMultiLay", result.getBets(), 0, BetTypeEnum.Lay, 1.0, 5.1, 69, 70);
        }

        /// <summary>
        /// Back-side mirror. The levels 5.1 (50) and 5.0 (20) are both used up and merged into one
        /// back of 70 at 5.0, the deeper level, with value −38.65.
        /// </summary>
        private static void TestPartialCashoutMultiBack()
        {
            double marketBaseRate = 1.0;
            double minimumBetValue = 2.0;
            long runnerID = 69;

            List<CashoutBet> cashoutBets = new List<CashoutBet>();
            cashoutBets.Add(new CashoutBet(BetTypeEnum.Lay, 80.0, 5.0, 69, marketBaseRate));

            RunnerPosition position = new RunnerPosition(cashoutBets, marketBaseRate, cashoutBets[0].runnerID, minimumBetValue);
            RunnerAvailableAmounts availableAmounts = new RunnerAvailableAmounts(runnerID);
            availableAmounts.orderedBestPricesToBack.Add(new AvailableAmount(5.1, 50));
            availableAmounts.orderedBestPricesToBack.Add(new AvailableAmount(5.0, 20));

            CashoutPosition result = RunnerPosition.CurrentCashoutPosition(position, availableAmounts);
            ValidateCashoutPosition("TestPartialCashoutMultiBack", result, CashoutPosition.CashoutStatusEnum.PartialCashoutAvailable, -38.65, 1);

            ValidateCashoutBet("TestPartialCashoutMultiBack", result.getBets(), 0, BetTypeEnum.Back, 1.0, 5.0, 69, 70);
        }

        #endregion

        #region Cashed Out Cases
        /// <summary>
        /// An empty bet list gives a CashedOut status with value 0 and no bets, even though no
        /// prices are supplied. The runner ID is passed directly because there is no first bet to
        /// read it from.
        /// </summary>
        private static void TestCashedOutNoBets()
        {
            double marketBaseRate = 1.0;
            double minimumBetValue = 2.0;
            long runnerID = 69;

            // An empty list is a valid input to RunnerPosition.
            RunnerPosition position = new RunnerPosition(new List<CashoutBet>(), marketBaseRate, 69, minimumBetValue);
            RunnerAvailableAmounts availableAmounts = new RunnerAvailableAmounts(runnerID);

            CashoutPosition result = RunnerPosition.CurrentCashoutPosition(position, availableAmounts);
            ValidateCashoutPosition("TestCashedOutNoBets", result, CashoutPosition.CashoutStatusEnum.CashedOut, 0, 0);
        }

        /// <summary>
        /// A back of 10 at 3.0 and a lay of 20 at 1.50 already offset each other. If the runner
        /// wins, +20 − 10 = +10; if it loses, −10 + 20 = +10. The position is flat, so the expected
        /// status is CashedOut with no new bets and no prices needed. The expected value is 9.7.
        /// </summary>
        private static void TestCashedOutWithBets()
        {
            double marketBaseRate = 1.0;
            double minimumBetValue = 2.0;
            long runnerID = 69;

            List<CashoutBet> cashoutBets = new List<CashoutBet>();
            cashoutBets.Add(new CashoutBet(BetTypeEnum.Back, 10.0, 3.0, 69, marketBaseRate));
            cashoutBets.Add(new CashoutBet(BetTypeEnum.Lay, 20.0, 1.50, 69, marketBaseRate));

            RunnerPosition position = new RunnerPosition(cashoutBets, marketBaseRate, 69, minimumBetValue);
            // No price levels are added, so a CashedOut result cannot depend on market liquidity.
            RunnerAvailableAmounts availableAmounts = new RunnerAvailableAmounts(runnerID);

            CashoutPosition result = RunnerPosition.CurrentCashoutPosition(position, availableAmounts);
            ValidateCashoutPosition("TestCashedOutNoBets", result, CashoutPosition.CashoutStatusEnum.CashedOut, 9.7, 0);
        }


        #endregion
       

        #region Validation Utility

        /// <summary>
        /// Shared check for the whole position. It compares the status first, then the value, then
        /// the bet count, and throws at the first mismatch with the test name in the message. The
        /// value is compared with exact double equality, so expected values are written to full
        /// precision. Any change in the order of the calculator's arithmetic can therefore fail
        /// these tests even when the result is correct to many digits.
        /// </summary>
        public static void ValidateCashoutPosition(string testName, CashoutPosition cashoutPosition, CashoutPosition.CashoutStatusEnum cashoutStatus, double cashoutValue, int cashOutBetsCount)
        {
            if (cashoutPosition.getStatus() != cashoutStatus)
            {
                throw new Exception(testName + " - CashoutPosition.cashoutStatus Error");
            }

            if (cashoutPosition.getValue() != cashoutValue)
            {
                throw new Exception(testName + " - CashoutPosition.cashoutValue Error");
            }

            // Tests call this before ValidateCashoutBet, so a wrong count is reported here rather
            // than as an index out of range there.
            if (cashoutPosition.getBets().Count != cashOutBetsCount)
            {
                throw new Exception(testName + " - CashoutPosition.cashoutBets.Count Error");
            }
        }

        /// <summary>
        /// Checks one returned bet field by field: type, stake, price, runner ID, then commission
        /// rate. The first difference throws. The doubles are compared exactly, like the position
        /// value. The runner ID is passed as int and compared against the bet's field, and every
        /// test uses 69. betIndex must be less than the list's count, or the indexer throws before
        /// any check runs.
        /// </summary>
        public static void ValidateCashoutBet(string testName, List<CashoutBet> bets, int betIndex, BetTypeEnum betType, double commissionRate, double price, int runnerID, double stake)
        {
            if (bets[betIndex].betType != betType)
            {
                throw new Exception(testName + " - Bet " + betIndex.ToString() + " - CashoutBet.betIndex Error");
            }

            // The stake is checked before the price, so a case where both are wrong reports only
            // the stake.
            if (bets[betIndex].stake != stake)
            {
                throw new Exception(testName + " - Bet " + betIndex.ToString() + " - CashoutBet.stake Error");
            }

            if (bets[betIndex].price != price)
            {
                throw new Exception(testName + " - Bet " + betIndex.ToString() + " - CashoutBet.price Error");
            }

            if (bets[betIndex].runnerID != runnerID)
            {
                throw new Exception(testName + " - Bet " + betIndex.ToString() + " - CashoutBet.runnerID Error");
            }

            // The commission rate of each result bet is expected to equal the market base rate
            // given to the position.
            if (bets[betIndex].commissionRate != commissionRate)
            {
                throw new Exception(testName + " - Bet " + betIndex.ToString() + " - CashoutBet.commissionRate Error");
            }

        }

        #endregion
    }
}
