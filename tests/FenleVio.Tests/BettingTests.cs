using System;
using System.Linq;
using System.Threading;
using BetfairAPI;
using BetfairAPI.ApiNg_Proxy;
using BetfairAPI.DataTypes;
using BetfairAPI.Betfair.Sports.Global;
using BetfairAPI.TaskBase;
using BetfairAPIImplementations;
using FenleVio.Controls;
using FenleVio.CoreDataTypes;
using FenleVio.Options;
using Newtonsoft.Json.Linq;
using Xunit;
using BetTypeEnum = BetfairAPI.Betfair.Sports.Exchange.BetTypeEnum;
using Market = FenleVio.CoreDataTypes.Market;

namespace FenleVio.Tests
{
    /// <summary>
    /// Placing, cancelling, amending and hedging bets through the program's own classes against the exchange stand-in.
    /// </summary>
    public class BettingTests : IClassFixture<StandInFixture>, IDisposable
    {
        private readonly StandInFixture StandIn;

        public BettingTests(StandInFixture standIn)
        {
            StandIn = standIn;
            ControlsTests.MainPanel();
            ApplicationOptionsManager.ApplicationOptions.Confirm_Bets.Value = ApplicationOptions.ConfirmBetsEnum.Off;
            Assert.Equal(LoginErrorEnum.OK, new LoginTask("app-key").execute(new LoginReq { username = "tester", password = "tester-pass" }).errorCode);
        }

        private readonly System.Collections.Generic.List<Market> Opened = new System.Collections.Generic.List<Market>();

        /// <summary>The markets close as the program closes them, which ends their price and bet polling.</summary>
        public void Dispose()
        {
            Opened.ForEach(MarketManager.CloseMarket);
        }

        /// <summary>Opens the market as the navigator does and waits for it and its first prices.</summary>
        private Market Open(long marketId)
        {
            ControlsTests.MainPanel();
            MarketKey key = new MarketKey(BettingExchangeType.UK, marketId);
            Market opened = null;
            VoidEventWithParam<Market>.DataChangedDelegate<Market> handler = m => { if (m.MarketKey.Equals(key)) opened = m; };
            Market.MarketOpened.EventHandlers += handler;
            MarketManager.OpenMarket(new MarketManager.OpenMarketInfo(key, MarketManager.OpenMarketViewEnum.None, MarketManager.OpenMarketSourceEnum.Navigator));
            Until(() => opened != null);
            Until(() => opened.Selections.Any(s => s.BestBackPrice != 0) && opened.BetsRefreshInProgress == false);
            Market.MarketOpened.EventHandlers -= handler;
            Opened.Add(opened);
            return opened;
        }

        private static void Until(System.Func<bool> done)
        {
            ControlsTests.WaitFor(done);
        }

        /// <summary>The account's orders on the market as the stand-in holds them.</summary>
        private JArray Orders(Market market)
        {
            string token = (string)StandIn.Server.Exchange.Login("tester", "tester-pass", "app-key")["token"];
            return (JArray)StandIn.Server.Exchange.Call("betting", "SportsAPING/v1.0/listCurrentOrders", new JObject { ["marketIds"] = new JArray("1." + market.MarketKey.MarketId) }, token)["currentOrders"];
        }

        private JToken Order(Market market, long betId)
        {
            return Orders(market).SingleOrDefault(o => (string)o["betId"] == betId.ToString());
        }

        private static PlaceBet Place(Selection selection, double price, double stake, BetTypeEnum type)
        {
            PlaceBet bet = Ladder.SubmitBet(price, stake, type, false, false, false, selection, false, PlaceBetSource.LADDER_BET_COLUMN_CLICK);
            Until(() => bet.Finished);
            return bet;
        }

        [Fact]
        public void AGridPriceClickPlacesTheDefaultStake()
        {
            Market market = Open(240000002);
            Selection draw = market.Selections[2];
            int before = Orders(market).Count;
            using (SelectionControl row = new SelectionControl())
            {
                row.SetSelection(market.selectionDisplayManager, draw);
                row.SubmitOneClickBet(new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, 0, 0, 0), BetTypeEnum.L, 0);
            }

            Until(() => Orders(market).Count == before + 1);
            JToken order = Orders(market).Last();
            Assert.Equal("LAY", (string)order["side"]);
            Assert.Equal(draw.SelectionKey.SelectionId, (long)order["selectionId"]);
            Assert.Equal(ApplicationOptionsManager.DefaultStakingOptions.Stake(BetTypeEnum.L).Value, (double)order["sizeMatched"]);
        }

        [Fact]
        public void AGridPriceClickOpensItsRowInTheBetSlip()
        {
            Market market = Open(240000002);
            Selection first = market.Selections[0];
            using (SelectionControl row = new SelectionControl())
            {
                row.SetSelection(market.selectionDisplayManager, first);
                // The best back box sits at the right of the back boxes (the default Price Click: Bet Control).
                System.Drawing.Rectangle boxes = ((System.Windows.Forms.Control)typeof(SelectionControl).GetField("BackPriceBoxes", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(row)).Bounds;
                typeof(System.Windows.Forms.Control).GetMethod("OnClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .Invoke(row, new object[] { new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, boxes.Right - 10, boxes.Top + 5, 0) });
            }

            System.Collections.Generic.IEnumerable<System.Windows.Forms.Control> All(System.Windows.Forms.Control c) => c.Controls.Cast<System.Windows.Forms.Control>().SelectMany(k => All(k).Prepend(k));
            PlaceBetControl slip = All(MainInfoPanel.Instance.PlaceBetsControl).OfType<PlaceBetControl>().Single(b => b.Enabled && b.Selection == first);
            Assert.Equal(BetTypeEnum.B, slip.BetType);
            Assert.Equal(first.BestBackPrice, slip.Price);
        }

        [Fact]
        public void ALadderClickPlacesTheBetAtTheExchange()
        {
            Market market = Open(240000002);
            Selection first = market.Selections[0];

            PlaceBet bet = Place(first, first.BestBackPrice, 10, BetTypeEnum.B);

            Assert.True(bet.FullyMatched);
            Assert.Equal(10, (double)Order(market, bet.BetId)["sizeMatched"]);
        }

        [Fact]
        public void TheBetSlipPlacesItsBetAndRefusesAZeroStake()
        {
            Market market = Open(230000002);
            Selection selection = market.Selections[1];
            string refused = null;
            VoidEventWithParam<string>.DataChangedDelegate<string> report = text => refused = text;
            MarketStauusControl.APIErrorHandler.EventHandlers += report;
            using PlaceBetControl slip = new PlaceBetControl(MainInfoPanel.Instance.LayoutManager, MainInfoPanel.Instance.PlaceBetsControl.DisplayOptions);
            slip.SetData(selection, BetTypeEnum.B);
            slip.Price = selection.BestBackPrice;
            System.Reflection.MethodInfo placeBets = typeof(BetAmendmentControl).GetMethod("SubmitBet", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            int before = Orders(market).Count;

            slip.Stake = 0;
            placeBets.Invoke(slip, null);
            Assert.Equal("STAKE_TOO_SMALL", refused);

            slip.Stake = 5;
            placeBets.Invoke(slip, null);
            MarketStauusControl.APIErrorHandler.EventHandlers -= report;

            Until(() => Orders(market).Count == before + 1);
            Assert.Equal(5, (double)Orders(market).Last()["sizeMatched"]);
        }

        [Fact]
        public void ALiabilityOnABackSlipIsItsStakeFromTheDefaultsAndFromInGridStaking()
        {
            Market market = Open(240000002);
            Selection first = market.Selections[0];
            EnhancedType<StakingTypeEnum> type = ApplicationOptionsManager.DefaultStakingOptions.StakeType(BetTypeEnum.B);
            EnhancedType<double> amount = ApplicationOptionsManager.DefaultStakingOptions.Stake(BetTypeEnum.B);
            StakingTypeEnum oldType = type.Value;
            double oldAmount = amount.Value;
            type.Value = StakingTypeEnum.Liability;
            amount.Value = 12;
            try
            {
                using System.Windows.Forms.Form host = new System.Windows.Forms.Form();
                using PlaceBetControl slip = new PlaceBetControl(MainInfoPanel.Instance.LayoutManager, MainInfoPanel.Instance.PlaceBetsControl.DisplayOptions);
                slip.SetData(first, BetTypeEnum.B);
                slip.Price = 4;
                // Shown, the slip takes the default stake: a back bet risks its stake.
                host.Controls.Add(slip);
                host.Show();
                Assert.Equal(12, slip.Stake);

                slip.Stake = 1;
                using SelectionStaking row = new SelectionStaking { Selection = first };
                row.OnSetDefaultStakes(BetTypeEnum.B);
                SelectionControl.SetDefautltStake.TriggerEvent(row);
                Assert.Equal(12, slip.Stake);
            }
            finally
            {
                type.Value = oldType;
                amount.Value = oldAmount;
            }
        }

        [Fact]
        public void AParallelLadderLayOfALiabilityStakesTheLiabilityOverThePrice()
        {
            Market market = Open(231000001);
            Ladder ladder = MarketControlManager.GetLadderControl(market).AllLadders().First();
            StakeControl box = ladder.Header.StakeBox;
            StakingTypeEnum oldType = box.StakingType.Value;
            double oldStake = box.Stake;
            box.StakingType.Value = StakingTypeEnum.Liability;
            box.Stake = 10;
            try
            {
                ParallelMarketData data = new ParallelMarketData(0, 10, BetTypeEnum.L, false, false, false, null, 1, 1);
                Assert.Equal(Math.Round(10 / (data.getPrice(ladder) - 1), 2), data.getAmount(ladder));
            }
            finally
            {
                box.StakingType.Value = oldType;
                box.Stake = oldStake;
            }
        }

        [Fact]
        public void TheSPSlipSendsAMarketOnCloseBetAndKeepsTheSPStakeRule()
        {
            Market market = Open(230000002);
            Selection selection = market.Selections[2];
            using PlaceSPBetControl slip = new PlaceSPBetControl(MainInfoPanel.Instance.LayoutManager, ((PlaceSPBetsControl)MainInfoPanel.Instance.PlaceSPBetsControl).DisplayOptions);
            System.Reflection.MethodInfo placeBets = typeof(BetAmendmentControl).GetMethod("SubmitBet", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            int before = Orders(market).Count;

            // A lay at SP takes a liability of at least 10: 5 never leaves the slip.
            slip.SetData(selection, BetTypeEnum.L);
            slip.Price = selection.BestLayPrice;
            slip.Stake = 5;
            placeBets.Invoke(slip, null);
            slip.SetData(selection, BetTypeEnum.B);
            slip.Price = selection.BestBackPrice;
            slip.Stake = 2;
            placeBets.Invoke(slip, null);

            Until(() => Orders(market).Count == before + 1);
            JToken order = Orders(market).Last();
            Assert.Equal(before + 1, Orders(market).Count);
            Assert.Equal("MARKET_ON_CLOSE", (string)order["orderType"]);
            Assert.Equal("BACK", (string)order["side"]);
            Assert.Equal(2, (double)order["bspLiability"]);
        }

        [Fact]
        public void UnmatchedBetsAreAmendedKeptAndCancelled()
        {
            Market market = Open(250000001);
            Selection selection = market.Selections[0];
            PlaceBet placed = Place(selection, 1.6, 5, BetTypeEnum.B);
            Assert.True(placed.Unmatched);
            Bet bet = market.UnmatchedBets.Single(b => b.BetId == placed.BetId);

            UpdateBet amend = new UpdateBet(bet, 1.7, 8, BetfairAPI.Betfair.Sports.Exchange.BetPersistenceTypeEnum.IP, UpdateBetSource.UNMATCHED_BET_CONTROL);
            amend.ExecuteTask();

            Assert.True(amend.Succeeded());
            Bet amended = market.UnmatchedBets.Single(b => b.Price == 1.7);
            JToken order = Order(market, amended.BetId);
            Assert.Equal(8, (double)order["sizeRemaining"]);
            Assert.Equal("PERSIST", (string)order["persistenceType"]);

            Place(selection, 1.8, 4, BetTypeEnum.B);
            market.CancelAllBets(Market.CancelBetsEnum.Cancel_All_Bets, false, null);

            Assert.Empty(market.UnmatchedBets);
            Assert.DoesNotContain(Orders(market), o => (string)o["status"] == "EXECUTABLE");
        }

        [Fact]
        public void MatchedBetsShowTheAveragePrice()
        {
            Market market = Open(230000002);

            PlaceBet placed = Place(market.Selections[0], 2.08, 200, BetTypeEnum.B);
            market.ReloadBets();
            BetDisplayLine.BDL_List matched = new BetDisplayLine.BDL_List(market.selectionDisplayManager);
            Until(() => { matched.Clear(); market.GetMatchedBetDisplayItems(matched, false, null); return matched.Any(l => l.BetId == placed.BetId); });

            BetDisplayLine line = matched.Single(l => l.BetId == placed.BetId);
            Assert.Equal(200, line.Stake);
            Assert.Equal((double)Order(market, placed.BetId)["averagePriceMatched"], line.Price, 2);
            Assert.InRange(line.Price, 2.09, 2.1);
        }

        [Fact]
        public void ReducingAPartMatchedBetKeepsItsMatchedPartInTheRequestedSize()
        {
            Selection first = Open(240000002).Selections[0];
            // 4 of 10 matched and 6 waiting; the exchange then cancels 2 of the 6.
            FenleVio.CoreDataTypes.Bet bet = new FenleVio.CoreDataTypes.Bet(new BetfairAPI.Betfair.Sports.Exchange.Bet
            {
                marketId = first.Market.MarketKey.MarketId, selectionId = first.SelectionKey.SelectionId, handicap = first.SelectionKey.Handicap,
                asianLineId = first.SelectionKey.AsianLineId, betType = BetTypeEnum.B, price = 3, remainingSize = 6, matchedSize = 4, bspLiability = 0,
                matches = new[] { new BetfairAPI.Betfair.Sports.Exchange.Match { transactionId = 1, priceMatched = 3, sizeMatched = 4 } }
            }, first, false);
            Assert.Equal(10, bet.RequestedSize);

            bet.OnUpdateBet(new BetfairAPI.Betfair.Sports.Exchange.UpdateBetsResult { success = true, newPrice = 3, sizeCancelled = 2 }, bet.PersistenceType);
            Assert.Equal(4, bet.RemainingSize);
            Assert.Equal(8, bet.RequestedSize);
        }

        [Fact]
        public void HedgingTheMarketLeavesTheSameProfitOnEveryOutcome()
        {
            Market market = Open(230000001);
            Place(market.Selections[0], market.Selections[0].BestBackPrice, 20, BetTypeEnum.B);
            Place(market.Selections[2], market.Selections[2].BestLayPrice, 10, BetTypeEnum.L);
            // The matches come with the bet list's next refresh, as the P&L column shows them.
            Until(() => market.Selections[0].BetManager.IfWinTotalPayout != 0 && market.Selections[2].BetManager.IfWinTotalPayout != 0);
            int before = Orders(market).Count;

            Ladder.HedgeMarket(market, PlaceBetSource.LADDERS_HEDGE_MARKET);

            // Backed 20 at 3.45 and laid 10 at 7.2; the hedge lays 19.71 at 3.5 and backs 10.29 at 7: about -0.56 whoever wins.
            Until(() => Orders(market).Count == before + 2 && market.Selections.All(s => Math.Abs(s.IfWin - market.Selections[3].IfWin) < 0.05));
            Assert.InRange(market.Selections[3].IfWin, -0.6, -0.5);
        }

        [Fact]
        public void TheLadderFollowsTheTradeAndItsHKeyHedgesTheRunner()
        {
            Market market = Open(231000001);
            Selection runner = market.Selections[0];
            Ladder ladder = MarketControlManager.GetLadderControl(market).AllLadders().Single(l => l.Selection == runner);
            // A click on the stake box drops down the stake presets; the one chosen is every ladder's stake.
            System.Windows.Forms.ContextMenuStrip presets = ladder.Header.StakeBox.ContextMenuStrip;
            typeof(System.Windows.Forms.ToolStripDropDown).GetMethod("OnOpening", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(presets, new object[] { new System.ComponentModel.CancelEventArgs() });
            presets.Items.Cast<System.Windows.Forms.ToolStripItem>().Single(i => i.Text == "10").PerformClick();
            Assert.All(MarketControlManager.GetLadderControl(market).AllLadders(), l => Assert.Equal(10, l.Header.StakeBox.Stake));
            Place(runner, runner.BestBackPrice, 10, BetTypeEnum.B);
            Until(() => runner.BetManager.IfWinTotalPayout != 0);
            ladder.Options.KeyboardShortcuts.Value = true;
            try
            {
                // The key as the ladder's stake box hands it on while the mouse is over the ladder.
                typeof(System.Windows.Forms.Control).GetMethod("OnKeyPress", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .Invoke(ladder.Header.StakeBox, new object[] { new System.Windows.Forms.KeyPressEventArgs('h') });
            }
            finally
            {
                ladder.Options.KeyboardShortcuts.Value = false;
            }

            // Backed 10 at 2.5; the hedge lays 9.62 at 2.6: about -0.38 whoever wins. The ladder
            // redraws with the market's prices: the last trade is the hedge's.
            Until(() => Orders(market).Count == 2 && market.Selections.All(s => Math.Abs(s.IfWin - runner.IfWin) < 0.02) && ladder.LastTradedPrice == 2.6);
            Assert.Equal("LAY", (string)Orders(market).Last()["side"]);
            Assert.InRange(runner.IfWin, -0.4, -0.36);
        }

        [Fact]
        public void ARefusedBetSaysWhy()
        {
            Market market = Open(250000001);
            Selection selection = market.Selections[1];
            System.Collections.Generic.List<string> reports = new System.Collections.Generic.List<string>();
            VoidEventWithParam<string>.DataChangedDelegate<string> report = reports.Add;
            MarketStauusControl.APIErrorHandler.EventHandlers += report;
            try
            {
                // A stake whose profit rounds too far from the exact one never leaves the program.
                Assert.Null(Ladder.SubmitBet(1.01, 0.05, BetTypeEnum.B, false, false, false, selection, false, PlaceBetSource.LADDER_BET_COLUMN_CLICK));
                Assert.Equal("STAKE_TOO_SMALL", reports.Single());

                // A price between the ladder's ticks is refused by the exchange, and its code shows.
                PlaceBet offTick = Place(selection, 3.13, 5, BetTypeEnum.B);
                Assert.Equal(0, offTick.BetId);
                Assert.Contains("INVALID_ODDS", reports.Last());
            }
            finally
            {
                MarketStauusControl.APIErrorHandler.EventHandlers -= report;
            }
        }

        [Fact]
        public void TrainingModeBetsGoToTheSimulatorAndItsBank()
        {
            using OperationModeCombo mode = new OperationModeCombo();
            try
            {
                mode.SelectedItem = ApplicationOptions.OperationModeEnum.Betfair_Training_Mode;
                Assert.True(BetfairAPITask.TrainingMode.Value);
                Market market = Open(240000001);
                int before = Orders(market).Count;
                // The training bank (less what bets in the simulator already hold), not the exchange
                // account's 1000 (a live funds round started before the switch may still end after it).
                double bank = 0;
                Until(() =>
                {
                    new GetAccountFunds(BettingExchangeType.UK).ExecuteTask();
                    bank = BetfairAPIImplementations.AccountFunds.UK_Funds.availBalance;
                    return bank > ApplicationOptionsManager.ApplicationOptions.TrainingModeBank.Value - 1000;
                });

                PlaceBet bet = Place(market.Selections[1], market.Selections[1].BestBackPrice, 10, BetTypeEnum.B);

                Assert.True(bet.FullyMatched);
                Assert.Equal(before, Orders(market).Count);
                Until(() =>
                {
                    new GetAccountFunds(BettingExchangeType.UK).ExecuteTask();
                    return System.Math.Abs(bank - 10 - BetfairAPIImplementations.AccountFunds.UK_Funds.availBalance) < 0.005;
                });
            }
            finally
            {
                mode.SelectedItem = ApplicationOptions.OperationModeEnum.Betfair_Live;
            }
        }
    }
}
