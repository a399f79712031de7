using System.Linq;
using System.Windows.Forms;
using BetfairAPI;
using BetfairAPI.ApiNg_Proxy;
using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.Betfair.Sports.Global;
using BetfairAPI.DataTypes;
using FenleVio.Controls;
using FenleVio.Graphs;
using Xunit;
using FenleVio.CoreDataTypes;
using Market = FenleVio.CoreDataTypes.Market;

namespace FenleVio.Tests
{
    /// <summary>
    /// The main window's parts and charts.
    /// </summary>
    public class ControlsTests : IClassFixture<StandInFixture>, System.IDisposable
    {
        /// <summary>
        /// Closes the markets a test opened, as the program closes them, so that their polling
        /// stops with the test.
        /// </summary>
        public void Dispose()
        {
            CloseMarkets();
        }

        public static void CloseMarkets()
        {
            foreach (Market market in MarketManager.AllOpenMarkets()) MarketManager.CloseMarket(market);
        }

        /// <summary>
        /// A market of the stand-in opened as the navigator opens it (MarketManager.OpenMarket),
        /// once the program's own polling has brought its prices.
        /// </summary>
        public static Market OpenMarket(long marketId)
        {
            MainPanel();
            Assert.Equal(LoginErrorEnum.OK, new LoginTask("app-key").execute(new LoginReq { username = "tester", password = "tester-pass" }).errorCode);
            MarketKey key = new MarketKey(BettingExchangeType.UK, marketId);
            Market market = null;
            VoidEventWithParam<Market>.DataChangedDelegate<Market> onShow = m => { if (m.MarketKey.Equals(key)) market = m; };
            MarketManager.GridShow.EventHandlers += onShow;
            MarketManager.OpenMarket(new MarketManager.OpenMarketInfo(key, MarketManager.OpenMarketViewEnum.Grid, MarketManager.OpenMarketSourceEnum.Navigator));
            WaitFor(() => market != null);
            MarketManager.GridShow.EventHandlers -= onShow;
            WaitFor(() => market.Selections.All(s => s.BestBackPrice > 0));
            return market;
        }

        /// <summary>
        /// Waits as the program's window thread does, running its messages: tasks queued from it
        /// end on it.
        /// </summary>
        public static void WaitFor(System.Func<bool> condition)
        {
            for (int i = 0; i < 150 && !condition(); i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(100);
            }
            Assert.True(condition());
        }

        /// <summary>
        /// A bet on the stand-in as the bet tasks place it.
        /// </summary>
        public static void PlaceBet(long marketId, long selectionId, BetTypeEnum side, double price, double size)
        {
            BetfairAPI.SportsExchangeTasks.PlaceBetsTask bet = new BetfairAPI.SportsExchangeTasks.PlaceBetsTask(BettingExchangeType.UK, new PlaceBets { marketId = marketId, selectionId = selectionId, betType = side, price = price, size = size, betCategoryType = BetCategoryTypeEnum.E, betPersistenceType = BetPersistenceTypeEnum.NONE });
            bet.ExecuteTask();
            Assert.True(bet.Response.betResults[0].success);
        }

        [Fact]
        public void ThePagersLinksFollowTheWidthItsHostGivesIt()
        {
            using (FenleVio.Controls.MatchedBetting.BBAPager pager = new FenleVio.Controls.MatchedBetting.BBAPager())
            {
                pager.Size = new System.Drawing.Size(300, 19);
                pager.RecordCount = 5;
                pager.MaximumNumberofLinks = 3;
                // Three page links, ">" and ">>" in 16 px slots, right-aligned: 300 - 6 * 16.
                Assert.Equal(204, pager.Controls[0].Controls[0].Left);
            }
        }

        [Fact]
        public void PriceChartDrawsThePricesAsLadderTicks()
        {
            Market market = OpenMarket(240000001);
            CoreDataTypes.Selection northbridge = market.Selections.First(s => s.Name == "Northbridge");
            LinePriceGraph.LinePriceGraphOptions options = new LinePriceGraph.LinePriceGraphOptions();
            options.SampleRate = 1000;
            LinePriceGraph graph = (LinePriceGraph)options.CreateGraph();
            graph.BFSelection = northbridge;
            WaitFor(() => northbridge.LastPriceMatched == 2.3);
            System.DateTime next = System.DateTime.Now.AddMilliseconds(1100);
            WaitFor(() => System.DateTime.Now >= next);
            // A back bet that takes the best offer, 2.28: the last traded price moves there.
            PlaceBet(240000001, northbridge.SelectionKey.SelectionId, BetTypeEnum.B, 2.26, 10);
            WaitFor(() => northbridge.LastPriceMatched == 2.28);
            next = System.DateTime.Now.AddMilliseconds(1100);
            WaitFor(() => System.DateTime.Now >= next);
            graph.UpdateData();

            // The market status line comes first, then the last traded price.
            ZedGraph.CurveItem ltp = graph.GraphPane.CurveList[1];
            System.Collections.Generic.IList<double> ladder = market.OddsManager.AllOdds().Keys;
            double[] drawn = Enumerable.Range(0, ltp.Points.Count).Select(i => ladder[(int)ltp.Points[i].Y]).ToArray();
            Assert.Contains(2.3, drawn);
            Assert.Equal(2.28, drawn.Last());
            Assert.True(graph.GraphPane.YAxis.Scale.Min <= ltp.Points[ltp.Points.Count - 1].Y && ltp.Points[ltp.Points.Count - 1].Y <= graph.GraphPane.YAxis.Scale.Max);
            graph.Size = new System.Drawing.Size(300, 200);
            graph.DrawToBitmap(new System.Drawing.Bitmap(300, 200), new System.Drawing.Rectangle(0, 0, 300, 200));
        }

        /// <summary>
        /// The program's main panel as frmMain makes it, its resource folders pointed from the
        /// test host's folder at the program's.
        /// </summary>
        public static MainInfoPanel MainPanel()
        {
            // The test's thread takes the window thread's context, as the program's has from its first window: the
            // tasks it queues end on it (see WaitFor), not on the task threads beside it.
            if (!(System.Threading.SynchronizationContext.Current is WindowsFormsSynchronizationContext))
            {
                System.Threading.SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            }
            // Without the removed-runner message box (its menu option), which would wait on this thread for a click.
            FenleVio.Options.ApplicationOptionsManager.ApplicationOptions.RemovedRunnerNotification.Value = false;
            foreach (System.Reflection.FieldInfo field in typeof(frmMain).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
            {
                if (field.FieldType == typeof(string) && field.Name.EndsWith("Dir") && ((string)field.GetValue(null)).StartsWith(Application.StartupPath))
                {
                    field.SetValue(null, StandInFixture.TestFolder.TrimEnd('/') + ((string)field.GetValue(null)).Substring(Application.StartupPath.Length));
                }
            }
            // The settings folder the program's start makes: windows save their options there when
            // they go, and a failed save shows a message box.
            System.IO.Directory.CreateDirectory(frmMain.SettingsDir);
            if (MainInfoPanel.Instance != null) return MainInfoPanel.Instance;
            MainInfoPanel panel = new MainInfoPanel();
            // A navigator tree left to the finalizer at exit hands its Dispose to its own thread,
            // which no longer runs messages; the program disposes them as its window closes.
            foreach (EventsTreeview tree in panel.NavigatorControl.Controls.OfType<EventsTreeview>()) System.GC.SuppressFinalize(tree);
            return panel;
        }

        [Fact]
        public void ShowHideEntriesToggleTheirPanelsAndWindows()
        {
            MainInfoPanel panel = MainPanel();
            ToolStripMenuItem showHide = panel.ContextMenuStrip.Items.OfType<MainInfoPanel.ShowHideControlsMenu>().Single();
            foreach (string entry in new[] { "Profit && Loss", "Multi Bet Tool" })
            {
                ToolStripMenuItem item = showHide.DropDownItems.OfType<ToolStripMenuItem>().First(i => i.Text == entry);
                BOOL hidden = entry == "Multi Bet Tool" ? panel.FloatingDutchingForm.DisplayOptions.HideMe : panel.ProfitLossControl.DisplayOptions.HideMe;
                bool before = hidden.Value;
                item.PerformClick();
                Assert.Equal(!before, hidden.Value);
                item.PerformClick();
                Assert.Equal(before, hidden.Value);
            }
        }
    }
}
