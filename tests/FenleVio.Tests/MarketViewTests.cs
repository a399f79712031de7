using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BetfairAPI;
using BetfairAPI.ApiNg_Proxy;
using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.Betfair.Sports.Global;
using BetfairAPI.DataTypes;
using BetfairAPIImplementations;
using FenleVio.Controls;
using FenleVio.CoreDataTypes;
using Xunit;
using EventType = BetfairAPI.Betfair.Sports.Global.EventType;
using Market = FenleVio.CoreDataTypes.Market;

namespace FenleVio.Tests
{
    /// <summary>
    /// Against the exchange stand-in: the navigator, opening a market,
    /// the grid and ladder, coupons and My Markets; then the market hierarchy the match trees rest on.
    /// </summary>
    public class MarketViewTests : IClassFixture<StandInFixture>, IDisposable
    {
        public void Dispose()
        {
            ControlsTests.CloseMarkets();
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
        public void CouponNodeOpensTheCouponWithItsMatches()
        {
            LogIn();
            // The coupon a new user has (a saved settings folder may hold others).
            FenleVio.Options.ApplicationOptionsManager.CouponOptions.CouponFilters.RemoveAll(f => f.CouponName == "Soccer Matches");
            FenleVio.Options.ApplicationOptionsManager.CouponOptions.CouponFilters.Add(FenleVio.Options.CouponOptions.Load().CouponFilters.Single(f => f.CouponName == "Soccer Matches"));
            new GetEventTypes(BetfairAPI.SportsGolbalTasks.GetEventTypesTask.EventTypesEnum.AllSports, null).ExecuteTask();
            EventTypeNode soccer = new EventTypeNode(GetEventTypes.LastCall.First(t => t.name == "Soccer"));
            TreeNode coupons = Expand(soccer, "Coupons");
            CouponNode node = (CouponNode)Expand((EventsTreeNode)coupons, "Soccer Matches", FenleVio.Options.ApplicationOptionsManager.CouponOptions.GetFilters(1, true));

            Coupon coupon = Coupon.LoadCoupon((CouponLinkX)node.Tag);
            // Its match odds only: the coupon's rows are drawn with the draw between the teams.
            Assert.Equal(new[] { "Northbridge v Eastham", "Westford v Southvale" }, coupon.CouponMarkets.Select(m => m.Name));
            Assert.Equal(new[] { "Northbridge", "The Draw", "Eastham" }, coupon.CouponMarkets.First(m => m.ID == 240000001).CouponSelections.Select(r => r.Name));
        }

        [Fact]
        public void CouponPricesComeByTheStreamAndFollowABetThatTakesAnOffer()
        {
            LogIn();
            FenleVio.Options.ApplicationOptionsManager.CouponOptions.CouponFilters.RemoveAll(f => f.CouponName == "Soccer Matches");
            FenleVio.Options.ApplicationOptionsManager.CouponOptions.CouponFilters.Add(FenleVio.Options.CouponOptions.Load().CouponFilters.Single(f => f.CouponName == "Soccer Matches"));
            // The soccer node made here, not loaded: the event types' load starts the racing trees' loads, whose
            // ends (on this thread, as WaitFor runs them) need the main window, which the tests' panel lacks.
            TreeNode coupons = Expand(new EventTypeNode(new EventType { id = 1, name = "Soccer" }), "Coupons");
            CouponLinkX link = (CouponLinkX)Expand((EventsTreeNode)coupons, "Soccer Matches", FenleVio.Options.ApplicationOptionsManager.CouponOptions.GetFilters(1, true)).Tag;
            Coupon coupon = Coupon.LoadCoupon(link);
            try
            {
                // Southvale's best offer to back (two levels), in the coupon's first back box (from the stream) and at the stand-in (polled).
                double Streamed() { coupon.Update(); return coupon.CouponMarkets.First(m => m.ID == 240000002).CouponSelections.First(r => r.ID == 46000012).BackPriceData[0].Price; }
                MarketPricesInfo.SelectionPricesInfo.OddsAvailablePriceInfo Polled()
                {
                    GetMarketPricesCompressedResp answer = new BetfairAPI.ApiNg_Proxy.GetMarketPricesCompressedTask(BettingExchangeType.UK, false).Execute(new GetMarketPricesCompressedReq { marketId = 240000002 });
                    return new MarketPricesInfo(new MarketKey(BettingExchangeType.UK, 240000002), answer.marketPrices, MarketPricesInfo.UpdateTypeEnum.Updated, answer.header.timestamp, false)
                        .SelectionPrices.First(r => r.SelectionKey.SelectionId == 46000012).BestPricesToBack(1, false)[0];
                }
                MarketPricesInfo.SelectionPricesInfo.OddsAvailablePriceInfo before = Polled();
                ControlsTests.WaitFor(() => Streamed() == before.Odds);

                ControlsTests.PlaceBet(240000002, 46000012, BetTypeEnum.B, before.Odds, before.BackAmountAvailable);
                double after = Polled().Odds;
                Assert.True(after < before.Odds);
                ControlsTests.WaitFor(() => Streamed() == after);
            }
            finally
            {
                Coupon.Unsubscribe(link.CouponData);
            }
        }

        [Fact]
        public void OpenMarketGivesTheStandInsRunnersAndPrices()
        {
            Market market = ControlsTests.OpenMarket(240000002);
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
            Market market = ControlsTests.OpenMarket(240000001);
            ControlsTests.WaitFor(() => market.Selections[0].LastPriceMatched != 0);
            List<string> prices = new List<string>();
            void Walk(Control c) { if (c is FenleVio.Controls.SelectionLabels.PriceLabel) prices.Add(c.Text); foreach (Control k in c.Controls) Walk(k); }
            ControlsTests.WaitFor(() => { prices.Clear(); Walk(MarketControlManager.GetGridControl(market)); return prices.Contains("2.28"); });
            Assert.Contains("2.3", prices);
            Assert.Contains("3.55", prices);
            Dictionary<string, double> expected = new Dictionary<string, double> { ["Northbridge"] = 2.3, ["Eastham"] = 3.35, ["The Draw"] = 3.6 };
            ControlsTests.WaitFor(() => MarketControlManager.GetLadderControl(market).AllLadders().All(l => expected[l.Selection.Name] == l.LastTradedPrice));
        }

        [Fact]
        public void GridModeMovesAnOpenGridIntoTheStackThenTheTabs()
        {
            MarketControl grid = MarketControlManager.GetGridControl(ControlsTests.OpenMarket(240000001));
            FenleVio.Options.ApplicationOptions options = FenleVio.Options.ApplicationOptionsManager.ApplicationOptions;
            try
            {
                // A loaded profile changes the mode as here; every open grid follows it.
                options.GridOperationMode.Value = FenleVio.Options.ApplicationOptions.GridOperationModeEnum.Stacked;
                Assert.True(MainInfoPanel.Instance.StackedGridForm.MyControl.HasControl(grid));
                Assert.True(MainInfoPanel.Instance.StackedGridForm.Visible);
                // The column takes the width of the grid as laid out in it: the whole grid shows.
                Control column = MainInfoPanel.Instance.StackedGridForm.MyControl.Controls[0];
                Assert.Equal(new[] { 0, grid.Width + 2 }, new[] { column.Left, column.Width });
                options.GridOperationMode.Value = FenleVio.Options.ApplicationOptions.GridOperationModeEnum.Tabbed;
                Assert.False(MainInfoPanel.Instance.StackedGridForm.MyControl.HasControl(grid));
                Assert.True(MainInfoPanel.Instance.TabbedGridForm.MyControl.HasGrid(grid));
                Assert.True(MainInfoPanel.Instance.TabbedGridForm.Visible && grid.Visible);
            }
            finally
            {
                options.GridOperationMode.Value = FenleVio.Options.ApplicationOptions.GridOperationModeEnum.Floating;
            }
        }

        /// <summary>
        /// The main panel shown in a form as frmMain shows it, away from the screen's corner, its navigator
        /// shown on All Markets; then the tree of type T chosen in the navigator's selector, as a click chooses it.
        /// </summary>
        private static T ChooseNavigatorTree<T>(Form form) where T : EventsTreeview
        {
            MainInfoPanel panel = ControlsTests.MainPanel();
            NavigatorSelector.NavigatorSelectorComboBox selector = null;
            void Find(Control c) { selector = selector ?? c as NavigatorSelector.NavigatorSelectorComboBox; foreach (Control k in c.Controls) Find(k); }
            Find(panel.NavigatorControl);
            selector.SelectedIndex = 0;
            if (!form.Visible)
            {
                form.StartPosition = FormStartPosition.Manual;
                form.Bounds = new System.Drawing.Rectangle(400, 200, 300, 700);
                form.Controls.Add(panel);
                // Its height as frmMain gives it, which the docked navigator fills.
                panel.Height = FenleVio.Options.ApplicationOptionsManager.ApplicationOptions.FloatingMaxHeight;
                form.Show();
                panel.NavigatorControl.ControlContainer.Visible = panel.NavigatorControl.Visible = true;
            }
            selector.SelectedIndex = Array.FindIndex(selector.Items, t => t is T);
            return (T)selector.SelectedItem;
        }

        /// <summary>
        /// The tree shows in the navigator: its window lies where the navigator places it, not in Mono's hidden
        /// parking window at the screen's corner. The navigator is shown as the panel's refresh shows it to a
        /// logged-in user (InfoControl.Refresh; the test sets no frmMain.LoggedIn, whose loads need frmMain).
        /// </summary>
        private static void AssertShownInNavigator(EventsTreeview tree)
        {
            MainInfoPanel.Instance.NavigatorControl.ControlContainer.Visible = true;
            Assert.True(tree.Visible);
            ControlsTests.WaitFor(() => tree.Parent.RectangleToScreen(tree.Bounds).Contains(tree.PointToScreen(System.Drawing.Point.Empty)));
        }

        /// <summary>Puts the navigator back on All Markets (a saved option) and takes the main panel out of the test's form.</summary>
        private static void CloseNavigatorForm(Form form)
        {
            ChooseNavigatorTree<AllMarketsTreeView>(form);
            form.Controls.Remove(MainInfoPanel.Instance);
        }

        [Fact]
        public void SoccerMatchesTreeListsTheMatchesInTheNavigator()
        {
            LogIn();
            using (Form form = new Form())
            {
                try
                {
                    SoccerMatchesTreeview tree = ChooseNavigatorTree<SoccerMatchesTreeview>(form);
                    ControlsTests.WaitFor(() => tree.Nodes.Cast<TreeNode>().Any(n => n.Text == "Stand-in Premier League"));
                    Assert.Contains(tree.Nodes.Cast<TreeNode>().Single(n => n.Text == "Stand-in Premier League").Nodes.Cast<TreeNode>(), n => n.Text.EndsWith("Northbridge v Eastham"));
                    AssertShownInNavigator(tree);
                }
                finally
                {
                    CloseNavigatorForm(form);
                }
            }
        }

        [Fact]
        public void ALoadedProfilesGridModeMovesTheOpenGridsIntoItsWindow()
        {
            MarketControl grid = MarketControlManager.GetGridControl(ControlsTests.OpenMarket(240000001));
            // A profile saved with the grid floating, its grid mode then made Stacked by hand.
            FenleVio.Options.ProfileSchemeManager.SaveScheme("Stacked Layout");
            string file = frmMain.SettingsDir + "Stacked Layout\\ApplicationOptions.xml";
            System.IO.File.WriteAllText(file, System.Text.RegularExpressions.Regex.Replace(System.IO.File.ReadAllText(file), @"(<GridOperationMode>\s*<Value>)Floating", "${1}Stacked"));
            try
            {
                FenleVio.Options.ProfileSchemeManager.LoadScheme("Stacked Layout");

                Assert.Equal(FenleVio.Options.ApplicationOptions.GridOperationModeEnum.Stacked, FenleVio.Options.ApplicationOptionsManager.ApplicationOptions.GridOperationMode.Value);
                Assert.True(MainInfoPanel.Instance.StackedGridForm.MyControl.HasControl(grid));
                Assert.True(MainInfoPanel.Instance.StackedGridForm.Visible);
                // The same profile made Tabbed moves the grid into a tab, its window in the tab's, not in Mono's
                // hidden parking window at the screen's corner (a blank tab).
                System.IO.File.WriteAllText(file, System.IO.File.ReadAllText(file).Replace("Stacked<", "Tabbed<"));
                FenleVio.Options.ProfileSchemeManager.LoadScheme("Stacked Layout");
                Assert.True(MainInfoPanel.Instance.TabbedGridForm.MyControl.HasGrid(grid));
                ControlsTests.WaitFor(() => grid.Parent.RectangleToScreen(grid.Bounds).Contains(grid.PointToScreen(System.Drawing.Point.Empty)));
            }
            finally
            {
                FenleVio.Options.ProfileSchemeManager.DeleteScheme("Stacked Layout");
                FenleVio.Options.ApplicationOptionsManager.ApplicationOptions.GridOperationMode.Value = FenleVio.Options.ApplicationOptions.GridOperationModeEnum.Floating;
            }
        }

        [Fact]
        public void MyMarketsTreeInTheNavigatorListsAndRemovesAMarket()
        {
            Market market = ControlsTests.OpenMarket(240000001);
            new MyMarketsTreeView.AddMarketMenu(MarketControlManager.GetGridControl(market)).PerformClick();
            // Closed before the panel is shown: the panel's refresh at a market change needs frmMain.
            ControlsTests.CloseMarkets();
            using (Form form = new Form())
            {
                try
                {
                    MyMarketsTreeView tree = ChooseNavigatorTree<MyMarketsTreeView>(form);
                    // The sports it groups them under come as the navigator's event types load.
                    new GetEventTypes(BetfairAPI.SportsGolbalTasks.GetEventTypesTask.EventTypesEnum.AllSports, null).ExecuteTask();
                    ControlsTests.WaitFor(() => tree.Nodes.Cast<TreeNode>().Any(n => n.Text == "Soccer"));
                    TreeNode saved = tree.Nodes.Cast<TreeNode>().Single(n => n.Text == "Soccer").Nodes.Cast<TreeNode>().Single();
                    Assert.Equal(240000001, ((MarketSummary)saved.Tag).marketId);
                    AssertShownInNavigator(tree);

                    ((EventsContextMenu)tree.ContextMenuStrip).SetMenu(saved);
                    tree.ContextMenuStrip.Items.OfType<RemoveMyMarketMenu>().Single().PerformClick();
                    Assert.DoesNotContain(FenleVio.Options.ApplicationOptionsManager.ApplicationOptions.MyMarkets, m => m.MarketId == 240000001);
                    Assert.DoesNotContain(tree.Nodes.Cast<TreeNode>(), n => n.Text == "Soccer");
                }
                finally
                {
                    CloseNavigatorForm(form);
                }
            }
        }

        [Fact]
        public void GridSelectionsMenuListsTheRunnersAndHidesOne()
        {
            Market market = ControlsTests.OpenMarket(240000001);
            MarketControl grid = MarketControlManager.GetGridControl(market);
            // The grid's menu entry, whose drop-down its toolbar copy shares.
            ToolStripMenuItem selections = grid.ParentMenu.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == "Selections");
            selections.ShowDropDown();
            ToolStripItem eastham = selections.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text.Trim() == "Eastham");
            Assert.Contains(selections.DropDownItems.Cast<ToolStripItem>(), i => i.Text.Trim() == "Northbridge");
            eastham.PerformClick();
            selections.HideDropDown();
            List<string> rows = new List<string>();
            void Walk(Control c) { if (c is SelectionControl && ((SelectionControl)c).Selection != null) rows.Add(((SelectionControl)c).Selection.Name); foreach (Control k in c.Controls) Walk(k); }
            Walk(grid);
            Assert.Equal(new[] { "Northbridge", "The Draw" }, rows.OrderBy(r => r));
        }

        [Fact]
        public void MatchesTreeSorterPutsPriorityMarketTypesFirstThenSortsByText()
        {
            SoccerMatchesTreeview tree = new SoccerMatchesTreeview(null);
            // Priority (the node menu) moves a type to the top: Over/Under, then Match Odds.
            tree.DisplayOptions.MarketSort.Add("OVER_UNDER_25");
            tree.DisplayOptions.MarketSort.Add("MATCH_ODDS");
            tree.DisplayOptions.MarketSort.Add("OVER_UNDER_25");
            Assert.Equal(new[] { "OVER_UNDER_25:1", "MATCH_ODDS:2" }, tree.DisplayOptions.MarketSort.MarketTypes.Select(t => t.Type + ":" + t.Order));

            TreeNode Market(string name, string type) => new MarketSummaryNode(new MarketSummary { marketName = name, marketTypeNg = type });
            string[] Sorted(params TreeNode[] nodes) { Array.Sort(nodes, tree.TreeViewNodeSorter); return nodes.Select(n => n.Text).ToArray(); }
            // Listed types by their order, unlisted ones after them by name; event nodes by name.
            Assert.Equal(new[] { "Over/Under 2.5 Goals", "Match Odds", "Asian Handicap", "Correct Score" }, Sorted(Market("Correct Score", "CORRECT_SCORE"),
                Market("Match Odds", "MATCH_ODDS"), Market("Asian Handicap", "ASIAN_HANDICAP"), Market("Over/Under 2.5 Goals", "OVER_UNDER_25")));
            Assert.Equal(new[] { "Northbridge v Eastham", "Westford v Southvale" }, Sorted(new TreeNode("Westford v Southvale"), new TreeNode("Northbridge v Eastham")));
            // A pair it cannot read counts as equal.
            Assert.Equal(0, tree.TreeViewNodeSorter.Compare(null, new TreeNode("Westford v Southvale")));
            System.GC.SuppressFinalize(tree);
        }

        [Fact]
        public void MarketHierarchyGroupsTheMatchesAndFiltersThem()
        {
            LogIn();
            MarketHierarchy all = new MarketHierarchy();
            bool loaded = false;
            all.DataLoaded.EventHandlers += () => loaded = true;
            all.LoadAllMarketsData(DateTime.Now, 1);
            ControlsTests.WaitFor(() => loaded);
            string[] Matches(MarketHierarchy.MatchTypeEnum type, string text) =>
                all.SoccerFixtures(DateTime.Now, type, 1, text).GetTreeNodes().Single(n => n.Text == "Stand-in Premier League").Nodes.Cast<TreeNode>()
                    .Select(n => n.Text.Substring(7) + ": " + string.Join(",", n.Nodes.Cast<TreeNode>().Select(m => m.Text).Take(1))).OrderBy(t => t).ToArray();

            Assert.Equal(new[] { "Northbridge v Eastham: Match Odds", "Westford v Southvale: Match Odds" }, Matches(MarketHierarchy.MatchTypeEnum.All, null));
            Assert.Equal(new[] { "Westford v Southvale: Match Odds" }, Matches(MarketHierarchy.MatchTypeEnum.All, "westford"));
            Assert.Equal(new[] { "Westford v Southvale: Match Odds" }, Matches(MarketHierarchy.MatchTypeEnum.OnNow, null));
        }
    }
}
