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
    /// The bet tools, pending bets, the Multi Bet Tool and the matched-betting calculator
    /// against the stand-in, and the rules they rest on.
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
        public void StopLossLaysOffABackedPositionWhenThePriceDriftsPastIt()
        {
            Market market = ControlsTests.OpenMarket(250000001);
            Selection kestrel = market.Selections.First(s => s.Name == "B Kestrel");
            BetToolsOptions tools = ApplicationOptionsManager.BetToolsOptions;
            StopLossOptions stopLoss = tools.StopLossOptions;
            try
            {
                // As ticked in the Staking & Tools panel: only a stop loss, 2 ticks from the matched price (the saved settings may hold others).
                tools.TickOffsetOptions.Active.Value = false;
                tools.FillOrKillOptions.Active.Value = false;
                stopLoss.Active.Value = true;
                stopLoss.StopLossTicks.Value = 2;
                // Backed at 3.15, the best offer, so the stop stands 2 ticks out at 3.25, where the payout 31.5 is hedged: 31.5 / 3.25.
                Ladder.SubmitBet(3.15, 10, BetTypeEnum.B, true, false, false, kestrel, false, PlaceBetSource.LADDER_BET_COLUMN_CLICK);
                WaitForOrders(250000001, o => o.Any(b => (string)b["side"] == "BACK" && (double)b["sizeMatched"] == 10));
                ControlsTests.WaitFor(() => kestrel.BetManager.MatchedStopLossBets.Count == 1);
                Assert.DoesNotContain(WaitForOrders(250000001, o => true), b => (string)b["side"] == "LAY");

                // Another punter lays 200 at 3.25: the last traded price drifts to the stop.
                string other = (string)Fixture.Server.Exchange.Login("eurotester", "euro-pass", "app-key")["token"];
                Fixture.Server.Exchange.Call("betting", "SportsAPING/v1.0/placeOrders", JObject.Parse("{ marketId: '1.250000001', instructions: [ { selectionId: " + kestrel.SelectionKey.SelectionId + ", side: 'LAY', orderType: 'LIMIT', limitOrder: { price: 3.25, size: 200, persistenceType: 'LAPSE' } } ] }"), other);
                WaitForOrders(250000001, o => o.Any(b => (string)b["side"] == "LAY" && (double)b["priceSize"]["price"] == 3.25 && (double)b["priceSize"]["size"] == System.Math.Round(31.5 / 3.25, 2)));
            }
            finally
            {
                stopLoss.Active.Value = false;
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
        public void ATimedBetSetTwiceWaitsForTheLaterTime()
        {
            Market market = ControlsTests.OpenMarket(240000001);
            Selection draw = market.Selections.First(s => s.Name == "The Draw");
            // Set for a second from now, then moved a minute on: the first time passes with the bet still waiting.
            Controls.PendingBets.TimedBets.TimedBet timed = new Controls.PendingBets.TimedBets.TimedBet(1, 0, Controls.PendingBets.PendingBetTypeEnum.TODAY_TIME, 1.45, 2, BetTypeEnum.L, false, false, draw);
            timed.Today = System.DateTime.Now.AddSeconds(1);
            timed.Today = System.DateTime.Now.AddMinutes(1);
            System.DateTime passed = System.DateTime.Now.AddSeconds(2);
            ControlsTests.WaitFor(() => System.DateTime.Now > passed);
            try
            {
                Assert.False(timed.Expired);
            }
            finally
            {
                timed.CancelBet();
            }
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
        [Fact]
        public void MultiBetToolPlacesTheDutchStakesAtTheStandIn()
        {
            Market market = ControlsTests.OpenMarket(240000002);
            Controls.Dutching.FloatingDutchingForm.FloatingDutchingOptions options = ApplicationOptionsManager.FloatingDutchingOptions;
            // Shown from the main menu's Show / Hide: a dutch book of 10 backed now on Westford and the draw.
            options.Stake.Value = 10;
            options.HideMe.Value = false;
            Controls.Dutching.DutchingPanel panel = MainInfoPanel.Instance.FloatingDutchingForm.ControlContainer.Controls.OfType<Controls.Dutching.DutchingPanel>().Single();
            Assert.Same(market, panel.Market);
            Controls.Dutching.DutchingControl[] rows = panel.Controls.OfType<Controls.Dutching.DutchingControl>().ToArray();
            foreach (string name in new[] { "Westford", "The Draw" })
            {
                ((System.Windows.Forms.CheckBox)rows.Single(r => r.Selection.Name == name).Controls["backBox"]).Checked = true;
            }
            // 100 / 1.84 and 100 / 3.85 of a book of both, each share of the 10.
            double book = 100 / 1.84 + 100 / 3.85;
            ApplicationOptionsManager.ApplicationOptions.Confirm_Bets.Value = ApplicationOptions.ConfirmBetsEnum.Off;
            try
            {
                panel.placeBets();
            }
            finally
            {
                ApplicationOptionsManager.ApplicationOptions.Confirm_Bets.Value = ApplicationOptions.ConfirmBetsEnum.On;
                options.HideMe.Value = true;
            }
            WaitForOrders(240000002, o => o.Any(b => (string)b["side"] == "BACK" && (double)b["priceSize"]["price"] == 1.84 && (double)b["priceSize"]["size"] == System.Math.Round(10 * 100 / 1.84 / book, 2))
                && o.Any(b => (string)b["side"] == "BACK" && (double)b["priceSize"]["price"] == 3.85 && (double)b["priceSize"]["size"] == System.Math.Round(10 * 100 / 3.85 / book, 2)));
        }

        [Fact]
        public void MultiBetToolsProfitTargetStakeAllowsForTheCommissionThePLPanelTakes()
        {
            ControlsTests.OpenMarket(240000001);
            Controls.Dutching.FloatingDutchingForm.FloatingDutchingOptions options = ApplicationOptionsManager.FloatingDutchingOptions;
            options.Odds.Value = 2.28;
            options.Profit.Value = 2;
            options.HideMe.Value = false;
            Controls.Dutching.DutchingPanel panel = MainInfoPanel.Instance.FloatingDutchingForm.ControlContainer.Controls.OfType<Controls.Dutching.DutchingPanel>().Single();
            // Multi Bet by Total Liability (a profit target): 2 backing Northbridge at 2.28 on its manual box, with the default P&L display.
            System.Windows.Forms.ComboBox[] modeAndStaking = panel.DutchStakingMethodControl.Controls.OfType<System.Windows.Forms.ComboBox>().Take(2).ToArray();
            modeAndStaking[0].SelectedIndex = (int)Controls.Dutching.MultiBetModeEnum.MULTI_BET;
            modeAndStaking[1].SelectedIndex = (int)Controls.Dutching.MultiBetStakingEnum.TOTAL_LIABILITY;
            ApplicationOptionsManager.ApplicationOptions.Confirm_Bets.Value = ApplicationOptions.ConfirmBetsEnum.Off;
            try
            {
                ((System.Windows.Forms.CheckBox)panel.Controls.OfType<Controls.Dutching.DutchingControl>().Single(r => r.Selection.Name == "Northbridge").Controls["manualBox"]).Checked = true;
                panel.placeBets();
            }
            finally
            {
                ApplicationOptionsManager.ApplicationOptions.Confirm_Bets.Value = ApplicationOptions.ConfirmBetsEnum.On;
                modeAndStaking[0].SelectedIndex = (int)Controls.Dutching.MultiBetModeEnum.DUTCH_BOOK;
                modeAndStaking[1].SelectedIndex = (int)Controls.Dutching.MultiBetStakingEnum.TOTAL_STAKE;
                options.HideMe.Value = true;
                options.Odds.Value = 2;
            }
            // 2 before the stand-in's 5 % commission is 2 / 0.95, from 1.28 a unit: 1.64 (1.56 would leave commission out).
            WaitForOrders(240000001, o => o.Any(b => (string)b["side"] == "BACK" && (double)b["priceSize"]["price"] == 2.28 && (double)b["priceSize"]["size"] == 1.64));
        }

            /// <summary>The main panel's Matched Betting control for the clicked runner, shown in a form as the panel shows it, with a bookmaker back bet of 10 at 3.0 and no commission.</summary>
        private MatchedBettingControl ShowMatchedBetting(Selection selection, System.Windows.Forms.Form form)
        {
            MainInfoPanel.Instance.OnControlSelectionNameClicked(selection);
            MatchedBettingControl control = new MatchedBettingControl(MainInfoPanel.Instance.LayoutManager, MainInfoPanel.Instance.MatchedBettingInfoControl.DisplayOptions);
            form.Controls.Add(control);
            form.Show();
            ((System.Windows.Forms.NumericUpDown)control.Controls["txtBookieStake"]).Value = 10;
            ((System.Windows.Forms.NumericUpDown)control.Controls["txtBookieOdds"]).Value = 3;
            ((System.Windows.Forms.NumericUpDown)control.Controls["txtLayComm"]).Value = 0;
            ((System.Windows.Forms.NumericUpDown)control.Controls["txtBookieComm"]).Value = 0;
            control.SetData();
            control.DoLayout();
            return control;
        }

        [Fact]
        public void MatchedBettingLaysTheQualifyingStakeAtTheStandIn()
        {
            Market market = ControlsTests.OpenMarket(240000001);
            Selection first = market.Selections[0];
            using (System.Windows.Forms.Form form = new System.Windows.Forms.Form())
            {
                MatchedBettingControl control = ShowMatchedBetting(first, form);
                // Odds locked to the best lay price: (3 - 1) * 10 + 10 covered at those odds.
                double stake = System.Math.Round(30 / first.BestLayPrice, 2);
                // Bets confirmed in a dialog by default; the Confirm Bets menu turned off.
                ApplicationOptionsManager.ApplicationOptions.Confirm_Bets.Value = ApplicationOptions.ConfirmBetsEnum.Off;
                try
                {
                    ((System.Windows.Forms.Button)control.Controls["betButton"]).PerformClick();
                }
                finally
                {
                    ApplicationOptionsManager.ApplicationOptions.Confirm_Bets.Value = ApplicationOptions.ConfirmBetsEnum.On;
                }
                WaitForOrders(240000001, o => o.Any(b => (string)b["side"] == "LAY" && (long)b["selectionId"] == first.SelectionKey.SelectionId && (double)b["priceSize"]["price"] == first.BestLayPrice && (double)b["priceSize"]["size"] == stake));
            }
        }

        [Fact]
        public void MatchedBettingLayStakesForQualifyingAndFreeBets()
        {
            Market market = ControlsTests.OpenMarket(240000002);
            MatchedBettingInfoControl.MatchedBettingInfoControlDisplayOptions options = MainInfoPanel.Instance.MatchedBettingInfoControl.DisplayOptions;
            using (System.Windows.Forms.Form form = new System.Windows.Forms.Form())
            {
                // Southvale, laid at its best lay price 5.7, the bookmaker taking 5 % of the winnings.
                MatchedBettingControl control = ShowMatchedBetting(market.Selections.First(s => s.Name == "Southvale"), form);
                ((System.Windows.Forms.NumericUpDown)control.Controls["txtBookieComm"]).Value = 5;
                System.Func<string, decimal[]> figures = type =>
                {
                    options.matchedBettingType.Value = (MatchedBettingInfoControl.MatchedBettingType)System.Enum.Parse(typeof(MatchedBettingInfoControl.MatchedBettingType), type);
                    return new[] { "standardLay", "standardLiability", "standardBookieWin", "standardExchangeWin" }.Select(n => decimal.Parse(control.Controls[n].Text.Split(' ').Last())).ToArray();
                };
                try
                {
                    // Qualifying: (2 * 10 * 0.95 + 10) / 5.7 = 5.09, liability 5.09 * 4.7, both outcomes a small loss.
                    Assert.Equal(new[] { 5.09m, 23.92m, -4.92m, -4.91m }, figures("NORMAL"));
                    // Free bet, stake returned: the same lay, the stake not counted as an outlay.
                    Assert.Equal(new[] { 5.09m, 23.92m, 5.08m, 5.09m }, figures("FREE_BET_STAKE_RETURNED"));
                    // Free bet, stake not returned: only the winnings 19 are covered, 19 / 5.7 = 3.33.
                    Assert.Equal(new[] { 3.33m, 15.65m, 3.35m, 3.33m }, figures("FREE_BET_STAKE_NOT_RETURNED"));
                }
                finally
                {
                    options.matchedBettingType.Value = MatchedBettingInfoControl.MatchedBettingType.NORMAL;
                }
            }
        }
    }
}
