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
    }
}
