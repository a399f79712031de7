using System.Linq;
using System.Windows.Forms;
using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.DataTypes;
using FenleVio.Controls;
using FenleVio.Controls.InRunning;
using FenleVio.Controls.InRunning.Strategy;
using FenleVio.CoreDataTypes;
using FenleVio.Forms.Floating_Controls;
using Xunit;
using ZedGraph;
using Market = FenleVio.CoreDataTypes.Market;
using Selection = FenleVio.CoreDataTypes.Selection;

namespace FenleVio.Tests
{
    /// <summary>
    /// The information panels, charts, live scores,
    /// head to head and the in-play window, then the rules they rest on.
    /// </summary>
    public class PanelsTests : IClassFixture<StandInFixture>, System.IDisposable
    {
        public void Dispose()
        {
            ControlsTests.CloseMarkets();
        }

        [Fact]
        public void ProfitAndLossPerOutcomeFollowsAMatchedBet()
        {
            Market market = ControlsTests.OpenMarket(240000002);
            Selection westford = market.Selections.First(s => s.Name == "Westford");
            ControlsTests.PlaceBet(240000002, westford.SelectionKey.SelectionId, BetTypeEnum.B, westford.BestBackPrice, 10);

            // The program's own bet polling brings the matched bet; each outcome's P&L follows it.
            double price = westford.BestBackPrice;
            ControlsTests.WaitFor(() => { market.PLDisplayInfo.SetProfitLoss(); return market.PLDisplayInfo.GetIfWinSelection(westford) != 0; });
            Assert.Equal(10 * (price - 1), market.PLDisplayInfo.GetIfWinSelection(westford), 2);
            Assert.All(market.Selections.Where(s => s != westford), s => Assert.Equal(-10, market.PLDisplayInfo.GetIfWinSelection(s), 2));
        }

        /// <summary>
        /// A runner of its own on an open market, so only this test feeds its prices.
        /// </summary>
        private static Selection SeriesRunner(Market market)
        {
            return new Selection(new Runner { selectionId = 99000001, name = "Series" }, market);
        }

        private static void Feed(Selection selection, double ltp, double traded, double back, double lay)
        {
            MarketPricesInfo.SelectionPricesInfo prices = new MarketPricesInfo.SelectionPricesInfo { SelectionKey = selection.SelectionKey, LastPriceMatched = ltp, TotalAmountMatched = traded };
            prices.Prices.Add(ltp - 0.02, new MarketPricesInfo.SelectionPricesInfo.OddsAvailablePriceInfo { Odds = ltp - 0.02, BackAmountAvailable = back });
            prices.Prices.Add(ltp + 0.02, new MarketPricesInfo.SelectionPricesInfo.OddsAvailablePriceInfo { Odds = ltp + 0.02, LayAmountAvailable = lay });
            System.Threading.Thread.Sleep(200);
            // As the market's own price mode brings them (standard or complete prices).
            selection.SetPrices(prices, selection.Market.PriceUpdateType == MarketPricesInfo.UpdateTypeEnum.Complete ? MarketPricesInfo.UpdateTypeEnum.Complete : MarketPricesInfo.UpdateTypeEnum.Updated);
        }

        private static double[] Y(PointPairList list)
        {
            return list.Select(point => System.Math.Round(point.Y, 6)).ToArray();
        }

        [Fact]
        public void ChartSeriesFromKnownPrices()
        {
            Market market = ControlsTests.OpenMarket(240000002);
            Selection series = SeriesRunner(market);
            int tick = market.OddsManager.Tick(2.0);
            // Last traded 2.0, 2.04, 2.08, 2.12 (two ticks apart); matched 100, 150, 150, 230;
            // back and lay money 300/100, then 100/300.
            Feed(series, 2.0, 100, 300, 100);
            Feed(series, 2.04, 150, 300, 100);
            Feed(series, 2.08, 150, 100, 300);
            Feed(series, 2.12, 230, 100, 300);
            ChartInfoHistoryManager history = series.ChartInfoHistory;
            PointPairList ltp = new PointPairList(), average = new PointPairList(), fast = new PointPairList(), slow = new PointPairList(), macd = new PointPairList(), signal = new PointPairList();
            PointPairList volume = new PointPairList(), lay = new PointPairList(), back = new PointPairList();
            history.GetPointPairListGraphData(4, 200, ltp, Graphs.MarketGraphOptionsBase.PriceDisplayTypeEnum.LTP);
            history.GetPointPairListMovingAverageData(4, 200, average, 400, Graphs.MarketGraphOptionsBase.PriceDisplayTypeEnum.LTP, true);
            history.GetPointPairListMovingAverageData(4, 200, fast, 200, Graphs.MarketGraphOptionsBase.PriceDisplayTypeEnum.LTP, true);
            history.GetPointPairListMovingAverageData(4, 200, slow, 600, Graphs.MarketGraphOptionsBase.PriceDisplayTypeEnum.LTP, true);
            history.GetPointPairListMacdData(4, 200, fast, slow, macd);
            history.GetPointPairListMacdSignalData(4, 200, macd, signal, 400);
            history.GetPointPairListTradedVolumeData(4, 200, volume);
            history.GetPointPairListWOMData(4, 200, lay, back);

            Assert.Equal(new double[] { tick, tick + 2, tick + 4, tick + 6 }, Y(ltp));
            Assert.Equal(new double[] { tick, tick + 1, tick + 3, tick + 5 }, Y(average));
            // Fast (the price) less slow (the mean of up to three): 0, 1, 2, 2; signal over two.
            Assert.Equal(new double[] { 0, 1, 2, 2 }, Y(macd));
            Assert.Equal(new double[] { 0, 0.5, 1.5, 2 }, Y(signal));
            // Matched in each interval; the first sample has nothing before it.
            Assert.Equal(new double[] { 0, 50, 0, 80 }, Y(volume));
            Assert.Equal(new double[] { 25, 25, 75, 75 }, Y(lay));
            Assert.Equal(new double[] { 100, 100, 100, 100 }, Y(back));
        }

        [Fact]
        public void WeightOfMoneyWeighsTheBestThreeLevelsOfEachSide()
        {
            Market market = ControlsTests.OpenMarket(240000002);
            Selection series = SeriesRunner(market);
            void Levels(double[] back, double[] lay)
            {
                // Back money at 1.99 down to 1.96 (the fourth level is not counted), lay money at 2.0 and 2.02.
                MarketPricesInfo.SelectionPricesInfo prices = new MarketPricesInfo.SelectionPricesInfo { SelectionKey = series.SelectionKey, LastPriceMatched = 2.0 };
                double[] backOdds = { 1.99, 1.98, 1.97, 1.96 }, layOdds = { 2.0, 2.02 };
                for (int i = 0; i < back.Length; i++) prices.Prices.Add(backOdds[i], new MarketPricesInfo.SelectionPricesInfo.OddsAvailablePriceInfo { Odds = backOdds[i], BackAmountAvailable = back[i] });
                for (int i = 0; i < lay.Length; i++) prices.Prices.Add(layOdds[i], new MarketPricesInfo.SelectionPricesInfo.OddsAvailablePriceInfo { Odds = layOdds[i], LayAmountAvailable = lay[i] });
                series.SetPrices(prices, market.PriceUpdateType == MarketPricesInfo.UpdateTypeEnum.Complete ? MarketPricesInfo.UpdateTypeEnum.Complete : MarketPricesInfo.UpdateTypeEnum.Updated);
            }

            Levels(new double[] { 100, 200, 300, 400 }, new double[] { 150, 50 });
            Assert.Equal(600, series.TotalAvailableToBack);
            Assert.Equal(200, series.TotalAvailableToLay);
            Assert.Equal(3, series.WeightOfMoney);
            // More lay money: the same ratio the other way, signed negative.
            Levels(new double[] { 10, 20, 30, 400 }, new double[] { 120, 60 });
            Assert.Equal(-3, series.WeightOfMoney);
            // No lay money: no weight.
            Levels(new double[] { 10, 20, 30 }, new double[0]);
            Assert.Equal(0, series.WeightOfMoney);
        }

        [Fact]
        public void LiveScoresComeFromTheStandInForATennisMarket()
        {
            Market market = ControlsTests.OpenMarket(250000001);
            ControlsTests.WaitFor(() => market.LiveScores != null && market.LiveScores.Count > 0);
            BetfairAPI.ApiNg_Proxy.Score score = market.LiveScores[0];
            Assert.Equal("6,3", score.Values["player1SetScores"]);
            Assert.Equal("A Marlow", market.FindSelection(int.Parse(score.Values["player1"])).Name);
        }

        [Fact]
        public void HeadToHeadWindowShowsNoPlayersWithoutData()
        {
            MainInfoPanel panel = ControlsTests.MainPanel();
            // As MainInfoPanel makes the window: the control's sample players are gone.
            FenleVio.Controls.HeadToHead.TennisHeadToHeadControl control = panel.FloatingHeadToHead.Controls.OfType<Control>().SelectMany(c => new[] { c }.Concat(c.Controls.OfType<Control>())).OfType<FenleVio.Controls.HeadToHead.TennisHeadToHeadControl>().Single();
            Assert.All(control.Controls.OfType<System.Windows.Forms.Label>().Where(l => l.Name.StartsWith("home") || l.Name.StartsWith("away")), l => Assert.Equal("", l.Text));
        }

        [Fact]
        public void FloatingChartsReopenFromASavedLayout()
        {
            ControlsTests.OpenMarket(240000001);
            // Opened as a runner's chart icon opens it, saved in a layout, hidden as its header's close
            // button hides it, then the layout loaded again.
            FloatingGraphForm.OpenFloatingGraphForm(0, true, Graphs.MultiGraphSplitContainer.ChartTypeEnum.Floating1);
            FloatingGraphForm form = Application.OpenForms.OfType<FloatingGraphForm>().Single();
            FloatingMarketOverviewForm overview = MainInfoPanel.Instance.FloatingMarketOverviewForm;
            overview.DisplayOptions.HideMe.Value = false;
            try
            {
                FenleVio.Options.ProfileSchemeManager.SaveScheme("PanelsTestsCharts");
                form.DisplayOptions.HideMe.Value = true;
                form.Visible = false;
                overview.DisplayOptions.HideMe.Value = true;
                FenleVio.Options.ProfileSchemeManager.LoadScheme("PanelsTestsCharts");
                Assert.True(form.Visible);
                Assert.True(overview.Visible);
            }
            finally
            {
                // Closed again, and the charts' timer stopped as the main window stops it on closing.
                FenleVio.Options.ProfileSchemeManager.DeleteScheme("PanelsTestsCharts");
                form.DisplayOptions.HideMe.Value = true;
                form.Visible = false;
                overview.DisplayOptions.HideMe.Value = true;
                Graphs.MarketGraph.GraphRefresher.Stop();
            }
        }

        [Fact]
        public void InPlayWindowHoldsABarPerRunnerOfTheOpenMarket()
        {
            Market market = ControlsTests.OpenMarket(240000001);
            // The window MainInfoPanel makes, still hidden: its runners are laid out for showing.
            InRunningForm form = MainInfoPanel.Instance.InRunningForm;
            InRunningForm.InRunningPanel panel = form.Controls.OfType<Control>().SelectMany(c => new[] { c }.Concat(c.Controls.OfType<Control>())).OfType<InRunningForm.InRunningPanel>().Single();
            InRunningSelection[] rows = panel.Controls.OfType<InRunningSelection>().ToArray();
            Assert.Equal(market.Selections.Count, rows.Length);
            Assert.All(rows, row => Assert.True(row.Width > 0 && row.Height > 0));
        }

        [Fact]
        public void InPlayStrategiesPlaceAPriceByItsChanceOrTick()
        {
            Market market = ControlsTests.OpenMarket(240000002);
            InRunningForm.InRunningFormOptions options = new InRunningForm.InRunningFormOptions();
            InRunningSelectionProgress progress = new InRunningSelectionProgress(options, market.Selections[0], null) { Height = 300, Width = 300 };

            options.GraphScaleOptions.Value = GraphScaleOptionsEnum.Win;
            Assert.Equal(150, TopStrategy.Instance.getPosition(2.0, progress));
            Assert.Equal(150, BottomStrategy.Instance.getPosition(2.0, progress));
            Assert.Equal(75, TopStrategy.Instance.getPosition(4.0, progress));
            Assert.Equal(225, BottomStrategy.Instance.getPosition(4.0, progress));

            options.GraphScaleOptions.Value = GraphScaleOptionsEnum.Tick;
            int top = TopStrategy.Instance.getPosition(2.0, progress), higher = TopStrategy.Instance.getPosition(2.02, progress);
            Assert.True(higher < top);
            Assert.Equal(300 - top, BottomStrategy.Instance.getPosition(2.0, progress));
        }

        [Fact]
        public void InPlayMatchedBetsStartAtTheTopWhenUnmatchedBetsAreOff()
        {
            Market market = ControlsTests.OpenMarket(240000002);
            InRunningForm.InRunningFormOptions options = new InRunningForm.InRunningFormOptions();
            options.FooterUnmatchedBets.Value = false;
            using (InRunningSelection row = new InRunningSelection(options, market.Selections[0], null))
            {
                InRunningBetsPanel bets = row.Controls.OfType<InRunningBetsPanel>().Single();
                InRunningMatchedBetsPanel matched = bets.Controls.OfType<InRunningMatchedBetsPanel>().Single();
                // Stacked, then side by side: the matched list fills the panel, with no gap left for the hidden one.
                foreach (FinishLineOptionsEnum finish in new[] { FinishLineOptionsEnum.Top, FinishLineOptionsEnum.Right })
                {
                    options.FinishLineOptions.Value = finish;
                    bets.DoLayout();
                    Assert.Equal(System.Drawing.Point.Empty, matched.Location);
                }
            }
        }

        [Fact]
        public void AClosedInPlayRowNoLongerHearsBetsChanges()
        {
            Market market = ControlsTests.OpenMarket(240000002);
            InRunningSelection row = new InRunningSelection(new InRunningForm.InRunningFormOptions(), market.Selections[0], null);
            InRunningBetsPanel bets = row.Controls.OfType<InRunningBetsPanel>().Single();
            row.Dispose();
            Assert.DoesNotContain(bets, Market.BetsChanged.EventHandlers.GetInvocationList().Select(d => d.Target));
        }

        private static System.Collections.Generic.IEnumerable<object> Hearers(System.Delegate handlers)
        {
            return (handlers?.GetInvocationList() ?? new System.Delegate[0]).Select(d => d.Target);
        }

        [Fact]
        public void ADisposedLadderPanelAndBetSlipNoLongerHearTheProgramsEvents()
        {
            ControlsTests.MainPanel();
            Ladders ladders = new Ladders(new Options.LadderFormOptions());
            ladders.Dispose();
            Assert.DoesNotContain((object)ladders, Hearers(Options.Palette.PaletteChanged.EventHandlers));
            Assert.DoesNotContain((object)ladders, ((System.Collections.IEnumerable)typeof(Market).GetField("Subscribers", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Cast<object>());

            PlaceBetControl slip = new PlaceBetControl(MainInfoPanel.Instance.LayoutManager, MainInfoPanel.Instance.PlaceBetsControl.DisplayOptions);
            slip.Dispose();
            Assert.DoesNotContain((object)slip, Hearers(SelectionControl.SetDefautltStake.EventHandlers));
            Assert.DoesNotContain((object)slip, Hearers(PlaceBetControl.SetDefaultStakes.EventHandlers));
        }

        /// <summary>An information panel whose header text fails once when asked to.</summary>
        private class CountingPanel : MainInfoPanel.InfoControl
        {
            public class CountingOptions : InfoControlDisplayOptions
            {
                protected override FloatingForm.FloatingControlOptions NewObjectOptions() { return new CountingOptions(); }
            }

            public bool Fail;
            public int Reads;

            public CountingPanel(MainInfoPanel panel, InfoControlDisplayOptions options) : base(panel.LayoutManager, panel, options) { }

            public override string HelpFile { get { return ""; } }
            protected override InfoControlDisplayOptions NewOptions { get { return new CountingOptions(); } }
            protected override void SetData() { }
            protected override void SetColors() { }
            protected override void DoLayout() { }

            public override string HeaderMainText
            {
                get
                {
                    if (Fail)
                    {
                        Fail = false;
                        throw new System.InvalidOperationException();
                    }
                    Reads++;
                    return "Counting";
                }
            }
        }

        [Fact]
        public void AnInfoPanelFollowsTheOptionsItIsGivenAndRefreshesAgainAfterAFailedRefresh()
        {
            CountingPanel.CountingOptions options = new CountingPanel.CountingOptions();
            CountingPanel panel = new CountingPanel(ControlsTests.MainPanel(), options);
            // Profiles save and load only the program's own panels.
            Options.ProfileSchemeManager.SaveSettingsScheme.EventHandlers -= options.SaveCustomProfile;
            Options.ProfileSchemeManager.LoadSettingsScheme.EventHandlers -= options.LoadCustomProfile;
            Assert.Same(options, panel.DisplayOptions);
            panel.Fail = true;
            panel.Refresh();

            int reads = panel.Reads;
            options.FloatingLayout.Value = LayoutManager.BetLayoutTypeEnum.List;
            Assert.True(panel.Reads > reads);
        }

        [Fact]
        public void NonRunnersPanelNamesTheRemovedRunner()
        {
            // Opened as ControlsTests.OpenMarket opens it; the removed runner gets no prices.
            ControlsTests.MainPanel();
            new BetfairAPI.ApiNg_Proxy.LoginTask("app-key").execute(new BetfairAPI.Betfair.Sports.Global.LoginReq { username = "tester", password = "tester-pass" });
            MarketKey key = new MarketKey(BetfairAPI.BettingExchangeType.UK, 230000001);
            MarketManager.OpenMarket(new MarketManager.OpenMarketInfo(key, MarketManager.OpenMarketViewEnum.Grid, MarketManager.OpenMarketSourceEnum.Navigator));
            Market market = null;
            ControlsTests.WaitFor(() => (market = MarketManager.AllOpenMarkets().FirstOrDefault(m => m.MarketKey.Equals(key))) != null && !string.IsNullOrEmpty(market.NonRunners));
            // By name, as pending bets look their runner up in the market's non-runners.
            Assert.Equal("Broken Compass", BetfairAPI.DataTypes.RemovedRunner.RemovedRunnerList(market.NonRunners).Single().RunnerName);
        }
    }
}
