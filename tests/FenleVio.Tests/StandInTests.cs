using System;
using System.Net;
using System.Net.Sockets;
using BetfairAPI;
using BetfairAPI.ApiNg_Proxy;
using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.Betfair.Sports.Global;
using BetfairAPI.DataTypes;
using CancelBetsTask = BetfairAPI.SportsExchangeTasks.CancelBetsTask;
using GetAccountFundsTask = BetfairAPI.SportsExchangeTasks.GetAccountFundsTask;
using PlaceBetsTask = BetfairAPI.SportsExchangeTasks.PlaceBetsTask;
using Xunit;

namespace FenleVio.Tests
{
    /// <summary>
    /// The exchange stand-in, started for the tests, with the program's https calls and its stream
    /// pointed at it as their settings do it.
    /// </summary>
    public class StandInFixture : IDisposable
    {
        /// <summary>
        /// Shared by every test through the fixture; tests reach it only through the addresses set
        /// in the constructor, never directly.
        /// </summary>
        public readonly ExchangeServer.StandIn Server;

        /// <summary>The tests' build folder, with the program's resources and the stand-in's data (the tests run in the test host's own domain).</summary>
        public static readonly string TestFolder = System.IO.Path.GetDirectoryName(typeof(StandInFixture).Assembly.Location) + System.IO.Path.DirectorySeparatorChar;

        /// <summary>A loopback port free at the time of asking.</summary>
        public static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public StandInFixture()
        {
            int port = FreePort();
            // The update server's files: a release level above this build's (309).
            string files = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName()) + System.IO.Path.DirectorySeparatorChar;
            System.IO.Directory.CreateDirectory(files);
            DB_To_XML_Converter.VersionsFile versions = new DB_To_XML_Converter.VersionsFile();
            // Level 310 is one above this build's 309;
            // TheUpdateReadsTheReleaseLevelThatStopsTheStart expects to read exactly this value
            // back through the update dialog.
            versions.versionsTable.Rows.Add(new DB_To_XML_Converter.VersionsData("BetfairCompatabilityLevel", 310));
            versions.Save(files);
            int streamPort = FreePort();
            // Takes the https port, the update files folder, the exchange.json data copied into
            // the build folder, and a second separately probed port for the stream.
            Server = new ExchangeServer.StandIn(port, files, System.IO.Path.Combine(StandInFixture.TestFolder, "exchange.json"), streamPort);
            Server.Start();
            ServerAddress.Use("http://127.0.0.1:" + port + "/");
            BetfairAPI.Esa.Client.Client.Use("tcp://127.0.0.1:" + streamPort + "/");
        }

        public void Dispose()
        {
            Server.Stop();
        }
    }

    public class StandInTests : IClassFixture<StandInFixture>
    {
        private static void LogIn()
        {
            // Asserting OK here makes a failed login stop the test at its first line instead of
            // surfacing later as a missing-session error.
            Assert.Equal(LoginErrorEnum.OK, new LoginTask("app-key").execute(new LoginReq { username = "tester", password = "tester-pass" }).errorCode);
        }

        [Fact]
        public void ListMarketBookGivesTheLadder()
        {
            LogIn();
            GetMarketPricesCompressedResp answer = new BetfairAPI.ApiNg_Proxy.GetMarketPricesCompressedTask(BettingExchangeType.UK, false).Execute(new GetMarketPricesCompressedReq { marketId = 240000002 });
            Assert.Equal(GetMarketPricesErrorEnum.OK, answer.errorCode);

            MarketPricesInfo prices = new MarketPricesInfo(new MarketKey(BettingExchangeType.UK, 240000002), answer.marketPrices, MarketPricesInfo.UpdateTypeEnum.Updated, answer.header.timestamp, answer.crossMatching);

            Assert.Equal(3, prices.SelectionPrices.Count);
            Assert.True(prices.SelectionPrices.TrueForAll(runner => runner.BestPricesToBack(1, false).Count == 1 && runner.BestPricesToLay(1, false).Count == 1));
            Assert.True(prices.SelectionPrices[0].BestPricesToBack(1, false)[0].Odds < prices.SelectionPrices[0].BestPricesToLay(1, false)[0].Odds);
        }

        [Fact]
        public void TrainingModeMatchesBetsInTheSimulator()
        {
            LogIn();
            MarketKey key = new MarketKey(BettingExchangeType.UK, 240000002);
            try
            {
                BetfairAPI.TaskBase.BetfairAPITask.TrainingMode.Value = true;
                // A balance of 1000 is the baseline for the funds check after the bets.
                BetfairAPI.Betfair_Simulator.BetfairSimulator.SetAccountBalance(1000);
                new BetfairAPI.SportsExchangeTasks.GetMarketTask(key, BetfairAPI.TaskBase.BetfairAPITask.ProductExchange.Betfair).ExecuteTask();
                GetMarketPricesCompressedResp answer = new BetfairAPI.ApiNg_Proxy.GetMarketPricesCompressedTask(BettingExchangeType.UK, false).Execute(new GetMarketPricesCompressedReq { marketId = key.MarketId });
                MarketPricesInfo prices = new MarketPricesInfo(key, answer.marketPrices, MarketPricesInfo.UpdateTypeEnum.Updated, answer.header.timestamp, false);
                foreach (MarketPricesInfo.SelectionPricesInfo runner in prices.SelectionPrices)
                {
                    BetfairAPI.Betfair_Simulator.BetfairSimulator.GetExchange(BettingExchangeType.UK).ProcessPrices(runner, key, MarketPricesInfo.UpdateTypeEnum.Complete, MarketStatusEnum.ACTIVE, 0, "");
                }
                MarketPricesInfo.SelectionPricesInfo first = prices.SelectionPrices[0];
                double bestBack = first.BestPricesToBack(1, false)[0].Odds;

                // A back bet at the best back price meets the offered money, so all 10 is expected
                // to match at once.
                PlaceBetsTask matched = new PlaceBetsTask(BettingExchangeType.UK, new PlaceBets { marketId = key.MarketId, selectionId = first.SelectionKey.SelectionId, betType = BetTypeEnum.B, price = bestBack, size = 10, betCategoryType = BetCategoryTypeEnum.E, betPersistenceType = BetPersistenceTypeEnum.NONE });
                matched.ExecuteTask();
                Assert.Equal(10, matched.Response.betResults[0].sizeMatched);

                // A lay at 1.2, below the best back price, meets nothing in the ladder; it is
                // accepted but left fully unmatched, which gives the cancel below something to
                // cancel.
                PlaceBetsTask waiting = new PlaceBetsTask(BettingExchangeType.UK, new PlaceBets { marketId = key.MarketId, selectionId = first.SelectionKey.SelectionId, betType = BetTypeEnum.L, price = 1.2, size = 5, betCategoryType = BetCategoryTypeEnum.E, betPersistenceType = BetPersistenceTypeEnum.NONE });
                waiting.ExecuteTask();
                Assert.True(waiting.Response.betResults[0].success);
                Assert.Equal(0, waiting.Response.betResults[0].sizeMatched);

                GetAccountFundsTask funds = new GetAccountFundsTask(BettingExchangeType.UK);
                funds.ExecuteTask();
                // The matched stake of 10 must come off the 1000; the 0.01 margin allows for
                // rounding, so 990.00 passes, and so does any lower figure from the waiting lay.
                Assert.True(funds.AccountFunds.availBalance < 1000 - 9.99);

                // The cancel uses the bet id returned when the waiting bet was placed.
                CancelBetsTask cancel = new CancelBetsTask(BettingExchangeType.UK, waiting.Response.betResults[0].betId, key.MarketId);
                cancel.ExecuteTask();
                Assert.True(cancel.Response.betResults[0].success);
            }
            finally
            {
                BetfairAPI.TaskBase.BetfairAPITask.TrainingMode.Value = false;
            }
        }

        [Fact]
        public void BetsMatchOrWaitAndFundsFollowTheExposure()
        {
            LogIn();
            GetAccountFundsTask before = new GetAccountFundsTask(BettingExchangeType.UK);
            before.ExecuteTask();

            PlaceBetsTask crossing = new PlaceBetsTask(BettingExchangeType.UK, new PlaceBets { marketId = 240000001, selectionId = 46000001, betType = BetTypeEnum.B, price = 2.2, size = 10, betCategoryType = BetCategoryTypeEnum.E, betPersistenceType = BetPersistenceTypeEnum.NONE });
            crossing.ExecuteTask();
            Assert.True(crossing.Response.betResults[0].success);
            Assert.Equal(10, crossing.Response.betResults[0].sizeMatched);
            GetAccountFundsTask after = new GetAccountFundsTask(BettingExchangeType.UK);
            after.ExecuteTask();
            // A matched back stake of 10 lowers available funds by exactly 10, checked to 2
            // decimals; for example 1000 becomes 990.
            Assert.Equal(before.AccountFunds.availBalance - 10, after.AccountFunds.availBalance, 2);

            // A lay at 1.5 is expected to wait unmatched; its IP persistence differs from the
            // first bet.
            PlaceBetsTask waiting = new PlaceBetsTask(BettingExchangeType.UK, new PlaceBets { marketId = 240000001, selectionId = 46000001, betType = BetTypeEnum.L, price = 1.5, size = 4, betCategoryType = BetCategoryTypeEnum.E, betPersistenceType = BetPersistenceTypeEnum.IP });
            waiting.ExecuteTask();
            Assert.True(waiting.Response.betResults[0].success);
            Assert.Equal(0, waiting.Response.betResults[0].sizeMatched);

            CancelBetsTask cancel = new CancelBetsTask(BettingExchangeType.UK, waiting.Response.betResults[0].betId, 240000001);
            cancel.ExecuteTask();
            // Since nothing of the waiting bet matched, cancelling it returns its whole size of 4.
            Assert.Equal(4, cancel.Response.betResults[0].sizeCancelled);
        }

        [Fact]
        public void StreamChangesBecomeTheLadder()
        {
            LogIn();
            // The first message is the full image of market 1.500: a definition with two active
            // runners, then ladders given as [level, price, size] entries plus last traded price
            // and traded volume for runner 11.
            string image = "{\"op\":\"mcm\",\"id\":2,\"clk\":\"A\",\"pt\":1700000000000,\"ct\":\"SUB_IMAGE\",\"mc\":[{\"id\":\"1.500\",\"img\":true," +
                "\"marketDefinition\":{\"status\":\"OPEN\",\"betDelay\":0,\"numberOfWinners\":1,\"bspMarket\":false,\"runners\":[{\"id\":11,\"sortPriority\":1,\"status\":\"ACTIVE\"},{\"id\":12,\"sortPriority\":2,\"status\":\"ACTIVE\"}]}," +
                "\"rc\":[{\"id\":11,\"batb\":[[0,2.5,100],[1,2.48,40]],\"batl\":[[0,2.52,80]],\"ltp\":2.5,\"tv\":250},{\"id\":12,\"batb\":[[0,3.05,10]],\"batl\":[[0,3.1,20]]}]}]}";
            // The delta zeroes level 0 (2.5) and changes level 1 to 2.48 with 60, so runner 11's
            // best back becomes 2.48 for 60; lay 2.52 and last traded 2.5 stay from the image.
            string delta = "{\"op\":\"mcm\",\"id\":2,\"clk\":\"B\",\"pt\":1700000001000,\"mc\":[{\"id\":\"1.500\",\"rc\":[{\"id\":11,\"batb\":[[0,2.5,0],[1,2.48,60]]}]}]}";
            foreach (string line in new[] { image, delta })
            {
                BetfairAPI.Esa.types.MarketChangeMessage message = Newtonsoft.Json.JsonConvert.DeserializeObject<BetfairAPI.Esa.types.MarketChangeMessage>(line);
                // Each message is turned into the cache's change type and applied in order, as the
                // stream reader would apply it; the delta only makes sense after the image.
                BetfairAPI.Esa.Client.StreamManager.Instance.MarketCache.OnMarketChange(BetfairAPI.Esa.Protocal.ChangeMessageFactory.ToChangeMessage(message));
            }

            // Market id 500 is looked up in the cache under its stream key 1.500, the same mapping
            // KeysCompareByValue checks for 1.123.
            GetMarketPricesCompressedResp answer = new BetfairAPI.Esa.Processors.MarketPrices(BettingExchangeType.UK, false).Execute(new GetMarketPricesCompressedReq { marketId = 500 });
            MarketPricesInfo prices = new MarketPricesInfo(new MarketKey(BettingExchangeType.UK, 500), answer.marketPrices, MarketPricesInfo.UpdateTypeEnum.Updated, answer.header.timestamp, false);

            MarketPricesInfo.SelectionPricesInfo first = prices.SelectionPrices[0];
            Assert.Equal(11, first.SelectionKey.SelectionId);
            Assert.Equal(2.48, first.BestPricesToBack(1, false)[0].Odds);
            Assert.Equal(60, first.BestPricesToBack(1, false)[0].BackAmountAvailable);
            Assert.Equal(2.52, first.BestPricesToLay(1, false)[0].Odds);
            // Last traded price 2.5 survives the delta because the delta never sends ltp.
            Assert.Equal(2.5, first.LastPriceMatched);
        }

        [Fact]
        public void AStreamedMarketWithoutDefinitionGivesAnApiError()
        {
            LogIn();
            // This image has ladders but no marketDefinition, so the cache holds the market
            // without its status or runner list.
            string image = "{\"op\":\"mcm\",\"id\":2,\"clk\":\"A\",\"pt\":1700000000000,\"ct\":\"SUB_IMAGE\",\"mc\":[{\"id\":\"1.501\",\"img\":true,\"rc\":[{\"id\":11,\"batb\":[[0,2.5,100]]}]}]}";
            BetfairAPI.Esa.types.MarketChangeMessage message = Newtonsoft.Json.JsonConvert.DeserializeObject<BetfairAPI.Esa.types.MarketChangeMessage>(image);
            BetfairAPI.Esa.Client.StreamManager.Instance.MarketCache.OnMarketChange(BetfairAPI.Esa.Protocal.ChangeMessageFactory.ToChangeMessage(message));

            GetCompleteMarketPricesCompressedResp answer = new BetfairAPI.Esa.Processors.MarketPricesComplete(BettingExchangeType.UK, false).Execute(new GetCompleteMarketPricesCompressedReq { marketId = 501 });
            // With no definition to build the answer from, the complete-prices processor reports
            // API_ERROR instead of returning a partial ladder.
            Assert.Equal(GetCompleteMarketPricesErrorEnum.API_ERROR, answer.errorCode);
        }

        [Fact]
        public void TheStreamRefusesASessionNoLoginGave()
        {
            LogIn();
            // The real session is saved and restored in finally, so later tests still hold a valid
            // login.
            string session = WebClientDelegate.SSOID;
            try
            {
                WebClientDelegate.SSOID = "no-such-session";
                BetfairAPI.Esa.Client.ClientCache stream = new BetfairAPI.Esa.Client.ClientCache(new BetfairAPI.Esa.Client.Client(BetfairAPI.Esa.Client.Client.Host, 443));
                BetfairAPI.Esa.Protocal.StatusException refused = Assert.Throws<BetfairAPI.Esa.Protocal.StatusException>(() => stream.SubscribeMarkets(new BetfairAPI.Esa.MarketFilter { MarketIds = new System.Collections.Generic.List<string> { "1.240000001" } }));
                Assert.Equal(BetfairAPI.Esa.types.StatusMessage.ErrorCodeEnum.INVALIDSESSIONINFORMATION, refused.ErrorCode);
            }
            finally
            {
                WebClientDelegate.SSOID = session;
            }
        }

        [Fact]
        public void TheLoginWindowLogsInThroughItsSteps()
        {
            // The forum link that the registration dialog makes once for a new account.
            new WebClient().UploadValues("https://www.toolsupport.example/app/LinkNg.php",
                new System.Collections.Specialized.NameValueCollection { { "id", frmLogin.GetDoubleMD5Hash("tester") }, { "firstname", "Test" } });

            using (frmLogin wrong = new frmLogin("tester", "wrong", "app-key"))
            {
                // Show runs the dialog's login steps, and DoEvents pumps the message queue so they
                // finish before the checks; a wrong password leaves the user logged out and no
                // subscription history read.
                wrong.Show();
                System.Windows.Forms.Application.DoEvents();
                Assert.False(frmMain.LoggedIn);
                Assert.Null(wrong.SubscriptionHistoryList);
            }
            using (frmLogin good = new frmLogin("tester", "tester-pass", "app-key"))
            {
                // With the right password the login succeeds, and the history is read as an empty
                // list rather than left null.
                good.Show();
                System.Windows.Forms.Application.DoEvents();
                Assert.True(frmMain.LoggedIn);
                // The stand-in answers unpaid: no subscription, so no token was activated.
                Assert.Empty(good.SubscriptionHistoryList);
                Assert.Null(good.NewSubscriptionToken);
                Assert.False(good.Terminate);
            }
        }

        [Fact]
        public void TheUpdateReadsTheReleaseLevelThatStopsTheStart()
        {
            // The settings folder frmMain.Main makes before the update, which downloads into it.
            ControlsTests.MainPanel();
            using (FenleVio.Forms.UpdatingData update = new FenleVio.Forms.UpdatingData())
            {
                // Waits for the dialog's update thread itself, not for the dialog's 30-second timer.
                System.Threading.Thread thread = (System.Threading.Thread)typeof(FenleVio.Forms.UpdatingData).GetField("updateThread", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(update);
                update.Show();
                // Returns once the update thread has finished downloading and reading the versions
                // file the fixture wrote.
                ControlsTests.WaitFor(() => !thread.IsAlive);
            }
            // frmMain.Main stops the start for a Betfair level above 309.
            Assert.Equal(310, frmMain.BetfairCompatabiliityLevel);
        }

        [Fact]
        public void AnExchangeErrorTakesTheFailurePath()
        {
            LogIn();
            PlaceBetsTask tooBig = new PlaceBetsTask(BettingExchangeType.UK, new PlaceBets { marketId = 240000001, selectionId = 46000002, betType = BetTypeEnum.L, price = 1.5, size = 1000000, betCategoryType = BetCategoryTypeEnum.E, betPersistenceType = BetPersistenceTypeEnum.NONE });
            int failures = 0;
            // The handler counts failure notifications, to prove an exchange-side refusal raises
            // NotifyFailure exactly once.
            tooBig.NotifyFailure.EventHandlers += task => failures++;
            tooBig.ExecuteTask();
            Assert.Equal(1, failures);
            Assert.False(tooBig.Response.betResults[0].success);
            Assert.Equal("INSUFFICIENT_FUNDS", tooBig.Response.betResults[0].ngResultCode);
        }

        [Fact]
        public void LoginTaskLogsInAndRefusesAWrongPassword()
        {
            // No LogIn helper here: this test drives LoginTask itself and checks that it stores
            // the session token in WebClientDelegate.SSOID and returns the same token in the
            // header.
            LoginResp good = new LoginTask("app-key").execute(new LoginReq { username = "tester", password = "tester-pass" });
            Assert.Equal(LoginErrorEnum.OK, good.errorCode);
            Assert.False(string.IsNullOrEmpty(WebClientDelegate.SSOID));
            Assert.Equal(WebClientDelegate.SSOID, good.header.sessionToken);

            // A wrong password maps to API_ERROR with the exchange's code FAIL kept in
            // ngErrorCode.
            LoginResp bad = new LoginTask("app-key").execute(new LoginReq { username = "tester", password = "wrong" });
            Assert.Equal(LoginErrorEnum.API_ERROR, bad.errorCode);
            Assert.Equal("FAIL", bad.ngErrorCode);
        }
    }
}
