using System;
using BetfairAPI;
using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.Betfair.Sports.Global;
using BetfairAPI.Betfair_Simulator;
using BetfairAPI.DataTypes;
using BetfairAPI.TaskBase;
using LoginTask = BetfairAPI.ApiNg_Proxy.LoginTask;
using GetAccountFundsTask = BetfairAPI.SportsExchangeTasks.GetAccountFundsTask;
using GetMarketTask = BetfairAPI.SportsExchangeTasks.GetMarketTask;
using PlaceBetsTask = BetfairAPI.SportsExchangeTasks.PlaceBetsTask;
using Xunit;

namespace FenleVio.Tests
{
    /// <summary>
    /// The training-mode simulator's exposure calculators, one per rule, each picked by the simulator from the
    /// market the stand-in gives (market type, betting type, number of winners) and read back through the funds
    /// that training mode reports: available funds are the balance plus each market's exposure, a worst case that
    /// is a loss as it is, a gain less the market's 5% commission.
    /// </summary>
    public class SimulatorExposureTests : IClassFixture<StandInFixture>
    {
        /// <summary>
        /// Logs in, turns training mode on, registers the market with the simulator as GetMarketTask does, gives it
        /// the stand-in's prices, places the bets, and returns how far the simulator's funds moved.
        /// </summary>
        private static double FundsMoveAfter(long marketId, params PlaceBets[] bets)
        {
            Assert.Equal(LoginErrorEnum.OK, new LoginTask("app-key").execute(new LoginReq { username = "tester", password = "tester-pass" }).errorCode);
            MarketKey key = new MarketKey(BettingExchangeType.UK, marketId);
            try
            {
                BetfairAPITask.TrainingMode.Value = true;
                BetfairSimulator.SetAccountBalance(1000);
                new GetMarketTask(key, BetfairAPITask.ProductExchange.Betfair).ExecuteTask();
                GetMarketPricesCompressedResp answer = new BetfairAPI.ApiNg_Proxy.GetMarketPricesCompressedTask(BettingExchangeType.UK, false).Execute(new GetMarketPricesCompressedReq { marketId = marketId });
                foreach (MarketPricesInfo.SelectionPricesInfo runner in new MarketPricesInfo(key, answer.marketPrices, MarketPricesInfo.UpdateTypeEnum.Updated, answer.header.timestamp, false).SelectionPrices)
                {
                    BetfairSimulator.GetExchange(BettingExchangeType.UK).ProcessPrices(runner, key, MarketPricesInfo.UpdateTypeEnum.Complete, MarketStatusEnum.ACTIVE, 0, "");
                }
                double before = Funds();
                foreach (PlaceBets bet in bets)
                {
                    bet.marketId = marketId;
                    bet.betCategoryType = BetCategoryTypeEnum.E;
                    bet.betPersistenceType = BetPersistenceTypeEnum.IP;
                    PlaceBetsTask place = new PlaceBetsTask(BettingExchangeType.UK, bet);
                    place.ExecuteTask();
                    Assert.True(place.Response.betResults[0].success);
                }
                return Math.Round(Funds() - before, 2);
            }
            finally
            {
                BetfairAPITask.TrainingMode.Value = false;
            }
        }

        private static double Funds()
        {
            GetAccountFundsTask funds = new GetAccountFundsTask(BettingExchangeType.UK);
            funds.ExecuteTask();
            return funds.AccountFunds.availBalance;
        }

        private static PlaceBets Bet(long selectionId, BetTypeEnum type, double price, double size)
        {
            return new PlaceBets { selectionId = selectionId, betType = type, price = price, size = size };
        }

        [Fact]
        public void StandardMarketTakesTheWorstWinner()
        {
            // WIN, one winner: one line per runner. Lay Amber Quay 10 at 2.6 and Hollow Reed 10 at 4.0, both matched:
            // Amber Quay wins -16 + 10 = -6, Hollow Reed wins +10 - 30 = -20, Dune Piper wins +20; worst -20.
            Assert.Equal(-20, FundsMoveAfter(231000001, Bet(41100001, BetTypeEnum.L, 2.6, 10), Bet(41100002, BetTypeEnum.L, 4.0, 10)));
        }

        [Fact]
        public void PlaceMarketAddsEachRunnersWorstCase()
        {
            // PLACE, two winners: each runner places or not on its own, and the worst cases add up. Back Copper
            // Lantern 10 at 2.0 (worst: it does not place, -10), lay Quiet Harbour 10 at 3.1 (it places, -21) and
            // Northern Reel 10 at 4.2 (-32), all matched: -10 - 21 - 32 = -63.
            Assert.Equal(-63, FundsMoveAfter(231000002, Bet(41000001, BetTypeEnum.B, 2.0, 10), Bet(41000002, BetTypeEnum.L, 3.1, 10), Bet(41000003, BetTypeEnum.L, 4.2, 10)));
        }

        [Fact]
        public void LineMarketCapsTheLossAtTheStake()
        {
            // LINE 100.5..250.5: a lay at 181.5 loses its stake on every line up to 181 and wins it from 182: -10.
            Assert.Equal(-10, FundsMoveAfter(260000001, Bet(48000001, BetTypeEnum.L, 181.5, 10)));
        }

        [Fact]
        public void RangeMarketPaysByTheDistanceFromTheLine()
        {
            // RANGE 0..20: back 2 at 10 and lay 1 at 11, both matched, give 2 * (10 - v) - (11 - v) = 9 - v on line
            // v; worst at v = 20: -11.
            Assert.Equal(-11, FundsMoveAfter(241000002, Bet(48100001, BetTypeEnum.B, 10.0, 2), Bet(48100001, BetTypeEnum.L, 11.0, 1)));
        }

        [Fact]
        public void AsianDoubleLineHalvesTheQuarterBall()
        {
            // Asian double line, Northbridge -0.25 against Eastham +0.25, each backed 20 at 2.2 (wins 24), by goal
            // difference: -1 or less: -20 + 24 = 4; 0 (Northbridge half lost, Eastham half won): -10 + 12 = 2;
            // 1 or more: 24 - 20 = 4. Worst case 2 is a gain: less 5% commission, 1.90.
            Assert.Equal(1.9, FundsMoveAfter(241000001, Bet(46000001, BetTypeEnum.B, 2.2, 20), Bet(46000002, BetTypeEnum.B, 2.2, 20)));
        }
    }
}
