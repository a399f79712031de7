using System.Linq;
using BetfairAPI.ApiNg_Proxy;
using BetfairAPI.Betfair.Sports.Exchange;
using FenleVio.Controls;
using FenleVio.CoreDataTypes;
using FenleVio.Options;
using Newtonsoft.Json.Linq;
using Xunit;
using Market = FenleVio.CoreDataTypes.Market;
using PlaceBetSource = BetfairAPIImplementations.PlaceBetSource;

namespace FenleVio.Tests
{
    /// <summary>
    /// The bet tools (J14), pending bets (J15), the Multi Bet Tool (J16) and the matched-betting
    /// calculator (J17) against the stand-in, and the rules they rest on.
    /// </summary>
    public class BetToolsTests : IClassFixture<StandInFixture>, System.IDisposable
    {
        private readonly StandInFixture Fixture;

        public BetToolsTests(StandInFixture fixture)
        {
            Fixture = fixture;
        }

        public void Dispose()
        {
            ControlsTests.CloseMarkets();
        }

        /// <summary>The stand-in's listed orders of the market, once the condition holds (at most 40 s: the bets are read again within 10 s when none waits).</summary>
        private JArray WaitForOrders(long marketId, System.Func<JArray, bool> condition)
        {
            System.Func<JArray> orders = () => (JArray)((JObject)Fixture.Server.Exchange.Call("betting", "SportsAPING/v1.0/listCurrentOrders", new JObject { ["marketIds"] = new JArray("1." + marketId) }, WebClientDelegate.SSOID))["currentOrders"];
            for (int i = 0; i < 400 && !condition(orders()); i++)
            {
                System.Windows.Forms.Application.DoEvents();
                System.Threading.Thread.Sleep(100);
            }
            Assert.True(condition(orders()), orders().ToString());
            return orders();
        }

        [Fact]
        public void TheStakingToolsKillAnUnmatchedBetAndOffsetAMatchedOne()
        {
            Market market = ControlsTests.OpenMarket(240000001);
            Selection first = market.Selections[0];
            BetToolsOptions tools = ApplicationOptionsManager.BetToolsOptions;
            try
            {
                // As ticked in the Staking & Tools panel: fill or kill after a second, then a tick offset of 3 ticks.
                tools.FillOrKillOptions.Active.Value = true;
                tools.FillOrKillOptions.seconds.Value = 1;
                BetfairAPIImplementations.PlaceBet waiting = Ladder.SubmitBet(1.5, 4, BetTypeEnum.L, true, false, false, first, false, PlaceBetSource.LADDER_BET_COLUMN_CLICK);
                ControlsTests.WaitFor(() => waiting.BetId != 0);
                // The stand-in lists the waiting bet until the kill cancels it whole.
                WaitForOrders(240000001, o => !o.Any(b => (long)b["betId"] == waiting.BetId));

                tools.FillOrKillOptions.Active.Value = false;
                tools.TickOffsetOptions.Active.Value = true;
                tools.TickOffsetOptions.ticks.Value = 3;
                Ladder.SubmitBet(first.BestBackPrice, 10, BetTypeEnum.B, true, false, false, first, false, PlaceBetSource.LADDER_BET_COLUMN_CLICK);
                WaitForOrders(240000001, o => o.Any(b => (string)b["side"] == "LAY" && (double)b["priceSize"]["price"] == 2.22 && (double)b["priceSize"]["size"] == 10));
            }
            finally
            {
                tools.FillOrKillOptions.Active.Value = false;
                tools.TickOffsetOptions.Active.Value = false;
            }
        }

        [Fact]
        public void PendingBetsFireOnTheirTimeOrConditionAndNotOnceCancelled()
        {
            Market market = ControlsTests.OpenMarket(240000001);
            Selection draw = market.Selections.First(s => s.Name == "The Draw");
            Controls.PendingBets.PendingBetsControlObjects.PendingBetsControl pending = MainInfoPanel.Instance.PendingBetsControl;
            // A timed bet a second from now, a stop entry when the last traded price is at or under 100, and one at or over 900, cancelled.
            Controls.PendingBets.TimedBets.TimedBet timed = new Controls.PendingBets.TimedBets.TimedBet(1, 0, Controls.PendingBets.PendingBetTypeEnum.TODAY_TIME, 1.5, 3, BetTypeEnum.L, false, false, draw);
            timed.Today = System.DateTime.Now.AddSeconds(1);
            pending.AddTimedBet(timed);
            pending.AddConditionalBet(new Controls.PendingBets.StopEntry.ConditionalBet(1, 0, Controls.PendingBets.PendingBetTypeEnum.LESS_THAN_OR_EQUAL_CONDITION, true, true, 100, 1.6, 4, BetTypeEnum.L, false, false, draw));
            Controls.PendingBets.StopEntry.ConditionalBet cancelled = new Controls.PendingBets.StopEntry.ConditionalBet(1, 0, Controls.PendingBets.PendingBetTypeEnum.GREATER_THAN_OR_EQUAL_CONDITION, true, true, 900, 1.7, 5, BetTypeEnum.L, false, false, draw);
            pending.AddConditionalBet(cancelled);
            cancelled.CancelBet();

            JArray orders = WaitForOrders(240000001, o => o.Any(b => (double)b["priceSize"]["price"] == 1.5 && (double)b["priceSize"]["size"] == 3) && o.Any(b => (double)b["priceSize"]["price"] == 1.6 && (double)b["priceSize"]["size"] == 4));
            Assert.DoesNotContain(orders, b => (double)b["priceSize"]["price"] == 1.7);
        }

        [Fact]
        public void MultiBetStakesProfitsAndTicksAcrossBands()
        {
            Market market = ControlsTests.OpenMarket(240000001);
            // A book of 80 %: 30 % of it takes 10 * 30 / 80 of the stake, and 3.75 needs a total of 10.
            Assert.Equal(3.75, Controls.Dutching.MultiBetCalculator.calculateStake_Dutch(30, 80, 10));
            Assert.Equal(10, Controls.Dutching.MultiBetCalculator.calculateTotalStake_Dutch(30, 80, 3.75), 6);
            // Profit 5 from an 80 % book needs 20 staked; 20 staked gives 5; none from an empty book.
            Assert.Equal(20, Controls.Dutching.MultiBetCalculator.calculateRequiredStake(5, 80));
            Assert.Equal(5, Controls.Dutching.MultiBetCalculator.calculateTotalProfit(80, 20));
            Assert.Equal(0, Controls.Dutching.MultiBetCalculator.calculateTotalProfit(0, 20));
            Assert.Equal(2.5, Controls.Dutching.MultiBetCalculator.calculateStake_Lay(3, 5));
            // Ticks across the bands (0.01 under 2, 0.02 to 3, 0.05 to 4), stopping at the ends of the ladder.
            Assert.Equal(1.98, Controls.Dutching.MultiBetCalculator.calculateNextOdds(2.02, -3, market));
            Assert.Equal(3.05, Controls.Dutching.MultiBetCalculator.calculateNextOdds(2.96, 3, market));
            Assert.Equal(market.OddsManager.HighestOdds, Controls.Dutching.MultiBetCalculator.calculateNextOdds(market.OddsManager.HighestOdds, 2, market));
            Assert.Equal(market.OddsManager.LowestOdds, Controls.Dutching.MultiBetCalculator.calculateNextOdds(1.02, -3, market));
        }
    }
}
