using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BetfairAPI;
using BetfairAPI.ApiNg_Proxy;
using BetfairAPI.Betfair.Sports.Global;
using BetfairAPI.DataTypes;
using BetfairAPIImplementations;
using FenleVio.Controls;
using FenleVio.CoreDataTypes;
using Xunit;
using EventType = BetfairAPI.Betfair.Sports.Global.EventType;

namespace FenleVio.Tests
{
    /// <summary>
    /// Jobs J4, J5, J6, J23 and J26 against the exchange stand-in: the navigator, opening a market,
    /// its grid and ladder, coupons and My Markets; then the rules they rest on.
    /// </summary>
    public class MarketViewTests : IClassFixture<StandInFixture>
    {
        private static Control Ui;

        /// <summary>
        /// Runs on the tests' one UI thread, which pumps its messages as the program's does, so the
        /// price thread's updates of controls made there never wait on a busy test thread.
        /// </summary>
        private static void OnUi(Action action)
        {
            if (Ui == null)
            {
                using (ManualResetEvent ready = new ManualResetEvent(false))
                {
                    // A timer keeps the loop waking, as Mono's X11 loop may sleep through an invoke from another thread.
                    Thread thread = new Thread(() => { Ui = new Control(); Ui.CreateControl(); new System.Windows.Forms.Timer { Interval = 50, Enabled = true }; ready.Set(); Application.Run(); }) { IsBackground = true };
                    thread.SetApartmentState(ApartmentState.STA);
                    thread.Start();
                    ready.WaitOne();
                }
                // Finalized when the test domain unloads, the trees made there would invoke their disposing onto that thread, which by then has stopped.
                AppDomain.CurrentDomain.DomainUnload += (s, e) => { Unfinalize(MainInfoPanel.Instance?.NavigatorControl); Unfinalize(MyMarketsTreeView.Instance); };
            }
            Ui.Invoke(action);
        }

        private static void Unfinalize(Control control)
        {
            if (control == null) return;
            if (control is EventsTreeview) GC.SuppressFinalize(control);
            foreach (Control child in control.Controls) Unfinalize(child);
        }

        public MarketViewTests()
        {
            OnUi(() =>
            {
                if (MainInfoPanel.Instance == null)
                {
                    // The program's main panel, which markets ask for the primary market, with the
                    // images beside the test assembly as they are beside FenleVio.exe.
                    typeof(frmMain).GetField("ImageDir").SetValue(null, AppDomain.CurrentDomain.BaseDirectory + @"\Resources\Images\");
                    typeof(frmMain).GetField("IconsDir").SetValue(null, AppDomain.CurrentDomain.BaseDirectory + @"\Resources\Icons\");
                    new MainInfoPanel();
                }
            });
        }

        private static void LogIn()
        {
            Assert.Equal(LoginErrorEnum.OK, new LoginTask("app-key").execute(new LoginReq { username = "tester", password = "tester-pass" }).errorCode);
        }

        /// <summary>Expands a node as the tree does: GetEvents for it (with a coupons node's filters), whose answer becomes its children.</summary>
        private static TreeNode Expand(EventsTreeNode node, string child, List<CouponFilter> couponFilters = null)
        {
            new GetEvents(node, null, couponFilters).ExecuteTask();
            return node.Nodes.Cast<TreeNode>().First(n => n.Text.EndsWith(child));
        }

        /// <summary>Opens the market as the navigator does and waits for its view to be shown with the first prices.</summary>
        private static Market Open(long marketId, MarketManager.OpenMarketViewEnum view)
        {
            Market opened = null;
            VoidEventWithParam<Market>.DataChangedDelegate<Market> onShow = m => { if (m.MarketKey.MarketId == marketId) opened = m; };
            MarketManager.GridShow.EventHandlers += onShow;
            MarketManager.OpenMarket(new MarketManager.OpenMarketInfo(new MarketKey(BettingExchangeType.UK, marketId), view, MarketManager.OpenMarketSourceEnum.Navigator));
            for (int i = 0; i < 200 && (opened == null || opened.Selections.Any(s => s.BestBackPrice == 0)); i++) Thread.Sleep(50);
            MarketManager.GridShow.EventHandlers -= onShow;
            Assert.NotNull(opened);
            return opened;
        }

        [Fact]
        public void NavigatorShowsTheStandInsSportsEventsAndMarkets()
        {
            LogIn();
            new GetEventTypes(BetfairAPI.SportsGolbalTasks.GetEventTypesTask.EventTypesEnum.AllSports, null).ExecuteTask();
            EventType[] types = GetEventTypes.LastCall;
            Assert.Contains(types, t => t.name == "Soccer");
            Assert.Contains(types, t => t.id == 13 && t.name == "Horse Racing - Todays Card");

            TreeNode match = Expand((EventsTreeNode)Expand(new EventTypeNode(types.First(t => t.name == "Soccer")), "Stand-in Premier League"), "Northbridge v Eastham");
            TreeNode market = Expand((EventsTreeNode)match, "Match Odds");
            Assert.Equal(240000001, ((MarketSummary)market.Tag).marketId);

            RacingCardNode card = new RacingCardNode(types.First(t => t.id == 13));
            Assert.Contains(Expand(card, "Millbrook").Parent.Nodes.Cast<TreeNode>(), n => ((MarketSummary)n.Tag).marketId == 230000001);
        }

        [Fact]
        public void OpenMarketGivesTheStandInsRunnersAndPrices()
        {
            LogIn();
            Market market = Open(240000002, MarketManager.OpenMarketViewEnum.Grid);
            Assert.Equal(new[] { "Westford", "Southvale", "The Draw" }, market.Selections.Select(s => s.Name));
            Assert.Equal(new[] { 1.84, 5.5, 3.85 }, market.Selections.Select(s => s.BestBackPrice));
            Assert.Equal(new[] { 1.86, 5.7, 3.95 }, market.Selections.Select(s => s.BestLayPrice));
            // The book percentages: 100/price summed over the best prices, to one place.
            Assert.Equal(98.5, market.BookBack);
            Assert.Equal(96.6, market.BookLay);
        }

        [Fact]
        public void GridAndLadderShowTheRunnersAndPrices()
        {
            LogIn();
            Market market = Open(240000001, MarketManager.OpenMarketViewEnum.Grid);
            // The first price update takes the best back as the last traded price; the next brings the exchange's.
            for (int i = 0; i < 100 && market.Selections[0].LastPriceMatched != 2.3; i++) Thread.Sleep(50);
            List<string> prices = new List<string>();
            Dictionary<string, double> traded = null;
            OnUi(() =>
            {
                void Walk(Control c) { if (c is FenleVio.Controls.SelectionLabels.PriceLabel) prices.Add(c.Text); foreach (Control k in c.Controls) Walk(k); }
                Walk(MarketControlManager.GetGridControl(market));
                traded = MarketControlManager.GetLadderControl(market).AllLadders().ToDictionary(l => l.Selection.Name, l => l.LastTradedPrice);
            });
            Assert.Contains("2.28", prices);
            Assert.Contains("2.3", prices);
            Assert.Contains("3.55", prices);
            Assert.Equal(new Dictionary<string, double> { ["Northbridge"] = 2.3, ["Eastham"] = 3.35, ["The Draw"] = 3.6 }, traded);
        }

        [Fact]
        public void CouponNodeOpensTheCouponWithItsMatches()
        {
            LogIn();
            // The coupon a new user has (a saved settings folder may hold others).
            FenleVio.Options.ApplicationOptionsManager.CouponOptions.CouponFilters.RemoveAll(f => f.CouponName == "Soccer Matches");
            FenleVio.Options.ApplicationOptionsManager.CouponOptions.CouponFilters.Add(new CouponFilter { CouponId = 1, CouponName = "Soccer Matches", ukExchange = true, EventTypeIds = new List<string> { "1" } });
            new GetEventTypes(BetfairAPI.SportsGolbalTasks.GetEventTypesTask.EventTypesEnum.AllSports, null).ExecuteTask();
            EventTypeNode soccer = new EventTypeNode(GetEventTypes.LastCall.First(t => t.name == "Soccer"));
            TreeNode coupons = Expand(soccer, "Coupons");
            CouponNode node = (CouponNode)Expand((EventsTreeNode)coupons, "Soccer Matches", FenleVio.Options.ApplicationOptionsManager.CouponOptions.GetFilters(1, true));

            Coupon coupon = Coupon.LoadCoupon((CouponLinkX)node.Tag);
            Assert.Equal(new[] { "Northbridge v Eastham", "Westford v Southvale" }, coupon.CouponMarkets.Select(m => m.Name));
            Assert.Equal(new[] { "Northbridge", "The Draw", "Eastham" }, coupon.CouponMarkets.First(m => m.ID == 240000001).CouponSelections.Select(r => r.Name));
        }

        [Fact]
        public void MyMarketsAddsAndRemovesAMarket()
        {
            LogIn();
            Market market = Open(240000001, MarketManager.OpenMarketViewEnum.Grid);
            new GetEventTypes(BetfairAPI.SportsGolbalTasks.GetEventTypesTask.EventTypesEnum.AllSports, null).ExecuteTask();
            OnUi(() =>
            {
                MyMarketsTreeView tree = new MyMarketsTreeView(null);
                tree.PopulateLoadedData(GetEventTypes.LastCall.Select(t => new EventTypeNode(t)).ToArray());
                new MyMarketsTreeView.AddMarketMenu(MarketControlManager.GetGridControl(market)).PerformClick();
                TreeNode saved = tree.Nodes.Cast<TreeNode>().Single(n => n.Text == "Soccer").Nodes.Cast<TreeNode>().Single();
                Assert.Equal(240000001, ((MarketSummary)saved.Tag).marketId);

                ((EventsContextMenu)tree.ContextMenuStrip).SetMenu(saved);
                tree.ContextMenuStrip.Items.OfType<RemoveMyMarketMenu>().Single().PerformClick();
                Assert.DoesNotContain(FenleVio.Options.ApplicationOptionsManager.ApplicationOptions.MyMarkets, m => m.MarketId == 240000001);
                Assert.DoesNotContain(tree.Nodes.Cast<TreeNode>(), n => n.Text == "Soccer");
            });
        }

        [Fact]
        public void MarketHierarchyGroupsTheMatchesAndFiltersThem()
        {
            LogIn();
            MarketHierarchy all = new MarketHierarchy();
            using (ManualResetEvent loaded = new ManualResetEvent(false))
            {
                all.DataLoaded.EventHandlers += () => loaded.Set();
                all.LoadAllMarketsData(DateTime.Now, 1);
                Assert.True(loaded.WaitOne(20000));
            }
            string[] Matches(MarketHierarchy.MatchTypeEnum type, string text) =>
                all.SoccerFixtures(DateTime.Now, type, 1, text).GetTreeNodes().Single(n => n.Text == "Stand-in Premier League").Nodes.Cast<TreeNode>()
                    .Select(n => n.Text.Substring(7) + ": " + string.Join(",", n.Nodes.Cast<TreeNode>().Select(m => m.Text))).OrderBy(t => t).ToArray();

            Assert.Equal(new[] { "Northbridge v Eastham: Match Odds", "Westford v Southvale: Match Odds" }, Matches(MarketHierarchy.MatchTypeEnum.All, null));
            Assert.Equal(new[] { "Westford v Southvale: Match Odds" }, Matches(MarketHierarchy.MatchTypeEnum.All, "westford"));
            Assert.Equal(new[] { "Westford v Southvale: Match Odds" }, Matches(MarketHierarchy.MatchTypeEnum.OnNow, null));
        }
    }
}
