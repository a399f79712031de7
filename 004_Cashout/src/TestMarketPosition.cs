/*
 * Scenario tests for the single-winner market cashout calculation. Each method builds runner ids,
 * a list of placed bets and a MarketAvailableAmounts holding a back and a lay ladder per runner.
 * It then calls GetCashoutPositionSingleWinnerMarket and passes the result to TestRunnerPosition's
 * validators with the expected status, figure and cashout bets. Within a method the same
 * availability objects are changed between calls, so each expectation depends on every change made
 * above it. Later cases also place earlier expected cashout bets as real bets to check the
 * CashedOut status.
 */
using System.Collections.Generic;
using Cashout;

namespace Cashout
{
    /// <summary>
    /// Static test harness with no fields; each scenario builds its own runners, bets and
    /// availability.
    /// </summary>
    public class TestMarketPosition
    {


        /// <summary>
        /// Entry point that runs the TestIxratraSpec scenario.
        /// </summary>
        public static void ExecuteUnitTests()
        {
            TestIxratraSpec();
        }

        /// <summary>
        /// Three-runner scenarios run in order against one shared availability set: a single back,
        /// backs on two runners, partial fills capped by the 500 on offer, unavailable cashout, and
        /// cashed-out positions.
        /// </summary>
        public static void Test3Runner()
        {
            long runnerId1001 = 1001;
            long runnerId1002 = 1002;
            long runnerId1003  = 1003;

            List<long> runnerIds = new List<long>() { runnerId1001, runnerId1002, runnerId1003};

            List<CashoutBet> bets = new List<CashoutBet>();
            bets.Add(new CashoutBet(BetTypeEnum.Back, 10, 3,runnerId1001, 1));

            // The bets list passed here is cleared and refilled further down, and a fresh
            // MarketPosition is built after each such change.
            MarketPosition position = new MarketPosition(runnerIds, bets, 1, (1+1));
            MarketAvailableAmounts availableAmounts = new MarketAvailableAmounts();

            // Every runner starts with one level of 500 on each side; 1002 is priced at 3.0 / 2 =
            // 1.5, while 1001 and 1003 are priced at 3.
            RunnerAvailableAmounts runnerAvailableAmounts = new RunnerAvailableAmounts(runnerId1001);
            runnerAvailableAmounts.orderedBestPricesToBack.Add(new AvailableAmount(3, 500));
            runnerAvailableAmounts.orderedBestPricesToLay.Add(new AvailableAmount(3, 500));
            availableAmounts.runnerAvailableAmounts.Add(runnerAvailableAmounts);


            RunnerAvailableAmounts runnerAvailableAmounts1002 = new RunnerAvailableAmounts(runnerId1002);
            runnerAvailableAmounts1002.orderedBestPricesToBack.Add(new AvailableAmount(3.0 /2, 500));
            runnerAvailableAmounts1002.orderedBestPricesToLay.Add(new AvailableAmount(3.0 /2, 500));
            availableAmounts.runnerAvailableAmounts.Add(runnerAvailableAmounts1002);


            RunnerAvailableAmounts runnerAvailableAmounts1003 = new RunnerAvailableAmounts(runnerId1003);
            runnerAvailableAmounts1003.orderedBestPricesToBack.Add(new AvailableAmount(3, 500));
            runnerAvailableAmounts1003.orderedBestPricesToLay.Add(new AvailableAmount(3, 500));
            availableAmounts.runnerAvailableAmounts.Add(runnerAvailableAmounts1003);

            // 1 Bet on selection 1 , no cashout on other runners, expected cashout [10-(10/2/3)+(10/3-10)]=9.96

            CashoutPosition cashout = position.GetCashoutPositionSingleWinnerMarket(availableAmounts);

            // The last argument matches the number of ValidateCashoutBet checks that follow, here
            // one at index 0.
            TestRunnerPosition.ValidateCashoutPosition("Test3Runner1PositionStandard1", cashout, CashoutPosition.CashoutStatusEnum.CashoutAvailable, -0.230, 1);
            TestRunnerPosition.ValidateCashoutBet("Test3Runner1PositionStandard1", cashout.getBets(), 0, BetTypeEnum.Lay, 1, 3, 1001, 9.966666666666667);

            // remove runner 1 lay availability -> cashout unavailable
            runnerAvailableAmounts.orderedBestPricesToLay.Clear();
            // With 1001's lay ladder empty, the lay on 1001 expected above can no longer be built,
            // so the status becomes CashoutUnvailable with no bets.
            cashout = position.GetCashoutPositionSingleWinnerMarket(availableAmounts);
            TestRunnerPosition.ValidateCashoutPosition("Test3RunnerCashoutWorseThanCurrentPosition", cashout, CashoutPosition.CashoutStatusEnum.CashoutUnvailable, -10.1, 0);

            // set price back
            runnerAvailableAmounts1002.orderedBestPricesToBack[0] = new AvailableAmount(3, 500);
            runnerAvailableAmounts1002.orderedBestPricesToLay[0] = new AvailableAmount(3, 500);
            
            // 1 Bet on selection 1 , cashout by backing the other runners, expected cashout -0.4

            cashout = position.GetCashoutPositionSingleWinnerMarket(availableAmounts);

            TestRunnerPosition.ValidateCashoutPosition("Test3Runner1PositionStandard2", cashout, CashoutPosition.CashoutStatusEnum.CashoutAvailable, -0.4, 2);
            TestRunnerPosition.ValidateCashoutBet("Test3Runner1PositionStandard2", cashout.getBets(), 0, BetTypeEnum.Back, 1, 3, 1002, 10);
            TestRunnerPosition.ValidateCashoutBet("Test3Runner1PositionStandard2", cashout.getBets(), 1, BetTypeEnum.Back, 1, 3, 1003, 10);


            // add bet on 2nd runner
            bets.Add(new CashoutBet(BetTypeEnum.Back, 10, 3, runnerId1002, 1));
            // Adds a back of 10 on 1002 to the same list, leaving 1003 as the only runner without
            // a bet; the expected cashout is a single back of 10 on it.
            MarketPosition position2Runners = new MarketPosition(runnerIds, bets, 1, (1 + 1));

            cashout = position2Runners.GetCashoutPositionSingleWinnerMarket(availableAmounts);

            TestRunnerPosition.ValidateCashoutPosition("TestStandard3Runner2PositionStandard1", cashout, CashoutPosition.CashoutStatusEnum.CashoutAvailable, -0.4, 1);
            TestRunnerPosition.ValidateCashoutBet("TestStandard3Runner2PositionStandard1", cashout.getBets(), 0, BetTypeEnum.Back, 1, 3, 1003, 10);

            // remove availability on cashout on last runner
            runnerAvailableAmounts1003.orderedBestPricesToBack.Clear();
            // add cashout availability on other runners
            runnerAvailableAmounts.orderedBestPricesToLay.Add(new AvailableAmount(3, 500));

            // 1003 now has no back level and 1001 has its lay level again, so the expected cashout
            // moves to lays of 9.966666666666667 on both backed runners, the same size as in the
            // single-bet lay case.
            cashout = position2Runners.GetCashoutPositionSingleWinnerMarket(availableAmounts);
            TestRunnerPosition.ValidateCashoutPosition("Test3Runner1PositionStandard2", cashout, CashoutPosition.CashoutStatusEnum.CashoutAvailable, -0.47, 2);
            TestRunnerPosition.ValidateCashoutBet("Test3Runner1PositionStandard2", cashout.getBets(), 0, BetTypeEnum.Lay, 1, 3, 1001, 9.966666666666667);
            TestRunnerPosition.ValidateCashoutBet("Test3Runner1PositionStandard2", cashout.getBets(), 1, BetTypeEnum.Lay,1, 3, 1002, 9.966666666666667);


            // add availability on cashout on last runner
            runnerAvailableAmounts1003.orderedBestPricesToBack.Add(new AvailableAmount(3, 500));

            // 2 bets, on selection1 and 2 , no cashout on othyer runners, expected cashout [10+5-5/3-10/3+5]=4.98
            // cashout bets ( lay 1 cashout on runner 1 due to price movement of runner 2)
            bets.Clear();
            bets.Add(new CashoutBet(BetTypeEnum.Back, 10, 3, runnerId1001, 1));
            bets.Add(new CashoutBet(BetTypeEnum.Back, 5, 3, runnerId1002, 1));

            MarketPosition position2Back = new MarketPosition(runnerIds, bets, 1, (1 + 1));

            // Unequal stakes of 10 on 1001 and 5 on 1002 give an expected cashout of a lay of
            // 4.983333333333333 on 1001 plus a back of 5 on 1003.
            cashout = position2Back.GetCashoutPositionSingleWinnerMarket(availableAmounts);

            TestRunnerPosition.ValidateCashoutPosition("TestStandard3Runner2PositionStandard3", cashout, CashoutPosition.CashoutStatusEnum.CashoutAvailable, -0.32, 2);
            TestRunnerPosition.ValidateCashoutBet("TestStandard3Runner2PositionStandard3", cashout.getBets(), 0, BetTypeEnum.Lay, 1, 3, 1001, 4.983333333333333);
            TestRunnerPosition.ValidateCashoutBet("TestStandard3Runner2PositionStandard3", cashout.getBets(), 1, BetTypeEnum.Back, 1, 3, 1003, 5);

            // test partial cashout
            bets.Clear();
            bets.Add(new CashoutBet(BetTypeEnum.Back, 1000, 3, runnerId1001, 1));
            bets.Add(new CashoutBet(BetTypeEnum.Back, 2000, 3, runnerId1002, 1));


            MarketPosition position2BackBigger = new MarketPosition(runnerIds, bets, 1, (1 + 1));

            // move cashout by much
            cashout = position2BackBigger.GetCashoutPositionSingleWinnerMarket(availableAmounts);
            // Stakes of 1000 and 2000 need more than the 500 offered at each level, so both
            // expected cashout bets are capped at exactly 500 and the status is
            // PartialCashoutAvailable.
            TestRunnerPosition.ValidateCashoutPosition("TestStandard3Runner2PositionPartial1", cashout, CashoutPosition.CashoutStatusEnum.PartialCashoutAvailable, -1545, 2);
            TestRunnerPosition.ValidateCashoutBet("TestStandard3Runner2PositionPartial1", cashout.getBets(), 0, BetTypeEnum.Lay, 1, 3, 1002, 500);
            TestRunnerPosition.ValidateCashoutBet("TestStandard3Runner2PositionPartial1", cashout.getBets(), 1, BetTypeEnum.Back, 1, 3, 1003, 500);

            runnerAvailableAmounts1003.orderedBestPricesToBack.Clear();
            // cashout unvailable, cashout is worse than current exposure
            runnerAvailableAmounts.orderedBestPricesToLay.Clear();
            runnerAvailableAmounts1002.orderedBestPricesToLay.Clear();
            // Only the back levels on 1001 and 1002 remain: none on 1003 and no lay level
            // anywhere. The expected result is CashoutUnvailable with zero bets.
            cashout = position2BackBigger.GetCashoutPositionSingleWinnerMarket(availableAmounts);
            TestRunnerPosition.ValidateCashoutPosition("TestCashoutUnavailable", cashout, CashoutPosition.CashoutStatusEnum.CashoutUnvailable, -3030, 0);


            // cashed out no bets
            bets.Clear();
            MarketPosition position2BackEmpty = new MarketPosition(runnerIds, bets, 1, (1 + 1));
            cashout = position2BackEmpty.GetCashoutPositionSingleWinnerMarket(availableAmounts);
            // An empty bet list is expected as CashedOut, with a zero figure and no cashout bets.
            TestRunnerPosition.ValidateCashoutPosition("TestCashedOutNoBets", cashout, CashoutPosition.CashoutStatusEnum.CashedOut, 0, 0);

            // cashed out all bets
            bets.Clear();
            bets.Add(new CashoutBet(BetTypeEnum.Back, 10, 3, runnerId1001, 1)); // Back 10 on runner1 3.00
            bets.Add(new CashoutBet(BetTypeEnum.Back, 5, 3, runnerId1002, 1));  // Back 5 on runner2 3.00
            bets.Add(new CashoutBet(BetTypeEnum.Lay, 4.983333333333333, 3, runnerId1001, 1)); // Lay 4.98333333 = cashout 4.98333333 on runner1 3.00
            bets.Add(new CashoutBet(BetTypeEnum.Back, 5, 3, runnerId1003, 1)); // Back 5 on runner 3 3.00

            // The lay of 4.983333333333333 on 1001 and the back of 5 on 1003 are the two cashout
            // bets expected in the 10 and 5 case above, now placed as bets. The position is then
            // expected as CashedOut with the same -0.32 figure.
            MarketPosition position2BackWithCashout = new MarketPosition(runnerIds, bets, 1, (1 + 1));
            cashout = position2BackWithCashout.GetCashoutPositionSingleWinnerMarket(availableAmounts);
            TestRunnerPosition.ValidateCashoutPosition("TestCashedOutWithBets", cashout, CashoutPosition.CashoutStatusEnum.CashedOut, -0.32, 0);

        }


        /// <summary>
        /// Two-runner scenarios with 1001 at 3 and 1002 at 1.5, checking which runner's cashout bet
        /// is chosen as prices and sizes change, then partial, unavailable and cashed-out cases.
        /// </summary>
        public static void Test2Runner()
        {
            long runnerId1001 = 1001;
            long runnerId1002 = 1002;

            List<long> runnerIds = new List<long>() { runnerId1001, runnerId1002 };

            List<CashoutBet> bets = new List<CashoutBet>();
            bets.Add(new CashoutBet(BetTypeEnum.Back, 10, 3,runnerId1001, 1));

            MarketPosition position = new MarketPosition(runnerIds, bets, 1, (1+1));
            // Same one-level layout of 500 per side as in Test3Runner, without a third runner.
            MarketAvailableAmounts availableAmounts = new MarketAvailableAmounts();

            RunnerAvailableAmounts runnerAvailableAmounts = new RunnerAvailableAmounts(runnerId1001);
            runnerAvailableAmounts.orderedBestPricesToBack.Add(new AvailableAmount(3, 500));
            runnerAvailableAmounts.orderedBestPricesToLay.Add(new AvailableAmount(3, 500));


            RunnerAvailableAmounts runnerAvailableAmounts1002 = new RunnerAvailableAmounts(runnerId1002);
            runnerAvailableAmounts1002.orderedBestPricesToBack.Add(new AvailableAmount(3.0 /2, 500));
            runnerAvailableAmounts1002.orderedBestPricesToLay.Add(new AvailableAmount(3.0 /2, 500));

            availableAmounts.runnerAvailableAmounts.Add(runnerAvailableAmounts);
            availableAmounts.runnerAvailableAmounts.Add(runnerAvailableAmounts1002);

            // 1 Bet on selection 1 , no cashout on other runners, expected cashout [10-(10/2/3)+(10/3-10)]=9.96
            CashoutPosition cashout = position.GetCashoutPositionSingleWinnerMarket(availableAmounts);
            TestRunnerPosition.ValidateCashoutPosition("Test2RunnerStandard1", cashout, CashoutPosition.CashoutStatusEnum.CashoutAvailable, -0.230, 1);
            // The expected back of 19.933333333333334 on 1002 is exactly twice the lay of
            // 9.966666666666667 on 1001 expected in the next case, and both share the -0.230
            // figure.
            TestRunnerPosition.ValidateCashoutBet("Test2RunnerStandard1", cashout.getBets(), 0, BetTypeEnum.Back, 1, 3.0 / 2, 1002, 19.933333333333334);

            // test change cashout on 1002 runner, should not affect 1001

            runnerAvailableAmounts1002.orderedBestPricesToBack.Clear();
            // Lowering 1002's back price by 0.001 to 1.499 flips the expected choice to the lay on
            // 1001 at 3, while the figure stays -0.230.
            runnerAvailableAmounts1002.orderedBestPricesToBack.Add(new AvailableAmount(3.0/2-0.001, 500));
            cashout = position.GetCashoutPositionSingleWinnerMarket(availableAmounts);
            TestRunnerPosition.ValidateCashoutPosition("Test2RunnerStandard2", cashout, CashoutPosition.CashoutStatusEnum.CashoutAvailable, -0.230, 1);
            TestRunnerPosition.ValidateCashoutBet("Test2RunnerStandard2", cashout.getBets(), 0, BetTypeEnum.Lay, 1, 3, 1001, 9.966666666666667);

            // check handling of partial size back

            // set low availability on 1002 odds, cashout should be available @ PartialMatchLevels

            runnerAvailableAmounts1002.orderedBestPricesToBack.Clear();
            // Only 10 is offered at 1.5, under the 19.93 a full back on 1002 would need, so the
            // full lay on 1001 is still expected.
            runnerAvailableAmounts1002.orderedBestPricesToBack.Add(new AvailableAmount(3.0 / 2, 10));

            cashout = position.GetCashoutPositionSingleWinnerMarket(availableAmounts);
            TestRunnerPosition.ValidateCashoutPosition("TestStandard2RunnerPartial1", cashout, CashoutPosition.CashoutStatusEnum.CashoutAvailable, -0.230, 1);
            TestRunnerPosition.ValidateCashoutBet("TestStandard2RunnerPartial1", cashout.getBets(), 0, BetTypeEnum.Lay, 1, 3, 1001, 9.966666666666667);

            // check when handling of partial size for lay equals back, partial cashout should now be the preferred cashout

            cashout = position.GetCashoutPositionSingleWinnerMarket(availableAmounts);
            // With 1001's lay ladder empty, only the 10 at 1.5 on 1002 is left. The expected bet
            // is capped at that 10, and the status turns PartialCashoutAvailable with -5.15.
            runnerAvailableAmounts.orderedBestPricesToLay.Clear();
            
            cashout = position.GetCashoutPositionSingleWinnerMarket(availableAmounts);
            TestRunnerPosition.ValidateCashoutPosition("TestStandard2RunnerPartial2", cashout, CashoutPosition.CashoutStatusEnum.PartialCashoutAvailable, -5.15, 1);
            TestRunnerPosition.ValidateCashoutBet("TestStandard2RunnerPartial2", cashout.getBets(), 0, BetTypeEnum.Back, 1, 3.0 / 2, 1002, 10);

            // check for back
            runnerAvailableAmounts.orderedBestPricesToLay.Add(new AvailableAmount(3, 5.1));

            // Once 5.1 at 3 is offered to lay on 1001, the expected partial cashout switches to
            // that lay, capped at 5.1. Its -5.05 figure is above the -5.15 of the back on 1002.
            cashout = position.GetCashoutPositionSingleWinnerMarket(availableAmounts);
            TestRunnerPosition.ValidateCashoutPosition("TestStandard2RunnerPartial2", cashout, CashoutPosition.CashoutStatusEnum.PartialCashoutAvailable, -5.05, 1);
            TestRunnerPosition.ValidateCashoutBet("TestStandard2RunnerPartial2", cashout.getBets(), 0, BetTypeEnum.Lay, 1, 3, 1001, 5.1);


            // check for no cashout
            runnerAvailableAmounts.orderedBestPricesToLay.Clear();
            // Empties 1001's lay side and 1002's back side, the two sides this back position's
            // cashouts used above, so no cashout is expected and the figure is -10.1.
            runnerAvailableAmounts1002.orderedBestPricesToBack.Clear();

            cashout = position.GetCashoutPositionSingleWinnerMarket(availableAmounts);
            TestRunnerPosition.ValidateCashoutPosition("TestStandard2RunnerPartial2", cashout, CashoutPosition.CashoutStatusEnum.CashoutUnvailable, -10.1, 0);


            bets.Clear();

            // check for no cashout
            bets.Add(new CashoutBet(BetTypeEnum.Lay, 10, 3, runnerId1001, 1));
            // A lay of 10 at 3 on 1001. position2 is built before the ladders below change, and
            // its result is computed only after them.
            MarketPosition position2 = new MarketPosition(runnerIds, bets, 1, (1 + 1));
            runnerAvailableAmounts1002.orderedBestPricesToLay.Clear();

            runnerAvailableAmounts.orderedBestPricesToBack.Clear(); // no cashout on 1001
           
            runnerAvailableAmounts.orderedBestPricesToLay.Add(new AvailableAmount(3, 5.1)); 
            runnerAvailableAmounts1002.orderedBestPricesToBack.Add(new AvailableAmount(3, 5.1));


            // 1001 has no back level and 1002 has no lay level, and no cashout is expected. The
            // -20.1 is 10 below the earlier -10.1, matching a lay of 10 at 3 risking 10 × (3 − 1)
            // = 20 instead of the 10 staked on a back.
            cashout = position2.GetCashoutPositionSingleWinnerMarket(availableAmounts);
            TestRunnerPosition.ValidateCashoutPosition("TestStandard2RunnerPartial2", cashout, CashoutPosition.CashoutStatusEnum.CashoutUnvailable, -20.1, 0);



            //cashed out - no bets
            bets.Clear();
            // An empty bet list is again expected as CashedOut with a zero figure.
            MarketPosition position2Empty = new MarketPosition(runnerIds, bets, 1, (1 + 1));
            cashout = position2Empty.GetCashoutPositionSingleWinnerMarket(availableAmounts);
            TestRunnerPosition.ValidateCashoutPosition("TestStandard2RunnerPartial2", cashout, CashoutPosition.CashoutStatusEnum.CashedOut, 0, 0);


            //cashed out - with bets
            bets.Add(new CashoutBet(BetTypeEnum.Back, 10, 3, runnerId1001, 1)); // back 10 on runner 1 @ 3.00

            bets.Add(new CashoutBet(BetTypeEnum.Back, 19.9333333333333, 3.0 / 2, runnerId1002, 1));// back 19.93333333 on runner 2 @1.50
            // The list was empty, so only these two bets count. The back of 19.9333333333333 at
            // 1.5 on 1002 is the cashout bet expected in this method's first case, so the position
            // is expected as CashedOut at the same -0.230.
            MarketPosition position2Full = new MarketPosition(runnerIds, bets, 1, (1 + 1));
            cashout = position2Full.GetCashoutPositionSingleWinnerMarket(availableAmounts);
            var value = cashout.getValue();
            var betsof = cashout.getBets();
            var status = cashout.getStatus();
            TestRunnerPosition.ValidateCashoutPosition("TestStandard2RunnerPartial2", cashout, CashoutPosition.CashoutStatusEnum.CashedOut, -0.230, 0);
        }



        /// <summary>
        /// Three-runner case with a back of 10 at 10 on 1001 and ladders of one or two levels per
        /// side, listed best price first. The returned position is not validated, so this case only
        /// runs the calculation on these inputs.
        /// </summary>
        public static void TestIxratraSpec()
        {
            long runnerId1001 = 1001;
            long runnerId1002 = 1002;
            long runnerId1003 = 1003;

            List<long> runnerIds = new List<long>();
            runnerIds.Add(runnerId1001);
            runnerIds.Add(runnerId1002);
            runnerIds.Add(runnerId1003);

            List<CashoutBet> bets = new List<CashoutBet>();
            bets.Add(new CashoutBet(BetTypeEnum.Back, 10, 10, runnerId1001, 0));

            MarketPosition position = new MarketPosition(runnerIds, bets, 0.0, 0.0);
            MarketAvailableAmounts availableAmounts = new MarketAvailableAmounts();

            RunnerAvailableAmounts runnerAvailableAmounts = new RunnerAvailableAmounts(runnerId1001);
            runnerAvailableAmounts.orderedBestPricesToBack.Add(new AvailableAmount(5.6, 67));
            runnerAvailableAmounts.orderedBestPricesToLay.Add(new AvailableAmount(6.2, 43));
            availableAmounts.runnerAvailableAmounts.Add(runnerAvailableAmounts);


            RunnerAvailableAmounts runnerAvailableAmounts1002 = new RunnerAvailableAmounts(runnerId1002);
            // Two back levels on 1002, ordered from the higher price 1.73 down to 1.7; the first
            // level holds only 4 against 166 behind it.
            runnerAvailableAmounts1002.orderedBestPricesToBack.Add(new AvailableAmount(1.73, 4));
            runnerAvailableAmounts1002.orderedBestPricesToBack.Add(new AvailableAmount(1.7, 166));
            runnerAvailableAmounts1002.orderedBestPricesToLay.Add(new AvailableAmount(1.75, 11));
            availableAmounts.runnerAvailableAmounts.Add(runnerAvailableAmounts1002);


            RunnerAvailableAmounts runnerAvailableAmounts1003 = new RunnerAvailableAmounts(runnerId1003);
            // Two back levels on 1003, 3.9 with 15 ahead of 3.85 with 109, in the same best-first
            // order.
            runnerAvailableAmounts1003.orderedBestPricesToBack.Add(new AvailableAmount(3.9, 15));
            runnerAvailableAmounts1003.orderedBestPricesToBack.Add(new AvailableAmount(3.85, 109));
            runnerAvailableAmounts1003.orderedBestPricesToLay.Add(new AvailableAmount(4.10, 129));
            availableAmounts.runnerAvailableAmounts.Add(runnerAvailableAmounts1003);
            position.GetCashoutPositionSingleWinnerMarket(availableAmounts);
        }

    }
}
