using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using BetfairAPI;
using BetfairAPI.Betdaq.DataModels;
using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.TaskBase;
using MatchbookAPI;
using Newtonsoft.Json.Linq;
using CancelBetsTask = BetfairAPI.SportsExchangeTasks.CancelBetsTask;
using PlaceBetsTask = BetfairAPI.SportsExchangeTasks.PlaceBetsTask;
using Xunit;

namespace FenleVio.Tests
{
    /// <summary>
    /// The Betdaq and Matchbook paths of the bet tasks, as they run with the exchange flag set to them: what the
    /// program's own tasks send, and how the replies come back as the program's bet results.
    /// </summary>
    public class BetdaqMatchbookTests
    {
        /// <summary>
        /// A local server for one test: answers its requests in turn with the given bodies, and keeps each request
        /// as "METHOD path session-token" then its body.
        /// </summary>
        private sealed class Wire : IDisposable
        {
            public readonly List<string> Sent = new List<string>();
            public readonly string Url;
            private readonly HttpListener listener = new HttpListener();

            public Wire(params string[] answers)
            {
                Url = "http://127.0.0.1:" + StandInFixture.FreePort() + "/";
                listener.Prefixes.Add(Url);
                listener.Start();
                Task.Run(() =>
                {
                    foreach (string answer in answers)
                    {
                        HttpListenerContext call = listener.GetContext();
                        using (StreamReader body = new StreamReader(call.Request.InputStream))
                            Sent.Add(call.Request.HttpMethod + " " + call.Request.Url.AbsolutePath + " " + call.Request.Headers["session-token"] + "\n" + body.ReadToEnd());
                        byte[] data = Encoding.UTF8.GetBytes(answer);
                        call.Response.ContentType = answer.StartsWith("<") ? "text/xml; charset=utf-8" : "application/json";
                        call.Response.OutputStream.Write(data, 0, data.Length);
                        call.Response.Close();
                    }
                });
            }

            public void Dispose()
            {
                listener.Close();
            }
        }

        private static readonly XNamespace Betdaq = "http://www.GlobalBettingExchange.com/ExternalAPI/";

        private static string SoapReply(string method, string orders)
        {
            return "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><" + method + "Response xmlns=\"" + Betdaq + "\"><"
                + method + "Result><ReturnStatus Code=\"0\" /><Orders>" + orders + "</Orders></" + method + "Result></" + method + "Response></soap:Body></soap:Envelope>";
        }

        [Fact]
        public void BetdaqPlacesAndCancelsThroughItsSoapService()
        {
            BetdaqService betdaq = BetdaqService.Instance;
            string secureUrl = betdaq.Secure.Url;
            using (Wire wire = new Wire(SoapReply("PlaceOrdersWithReceipt", "<Order OrderHandle=\"555\" MatchedStake=\"4\" MatchedPrice=\"2.5\" />"),
                SoapReply("CancelOrders", "<Order OrderHandle=\"555\" cancelledForSideStake=\"6\" />")))
            {
                try
                {
                    BetfairAPITask.BetdaqFlag.Value = BetfairAPITask.ProductExchange.Betdaq;
                    betdaq.Secure.Url = wire.Url;
                    // What loading the market leaves for the bets on it: withdrawal sequence, reset counts, in-running.
                    betdaq.Withdrawals[9001] = new KeyValuePair<int, DateTime>(3, DateTime.Now);
                    betdaq.SelectionResetCounts[9001] = new Dictionary<long, int> { { 77, 1 } };
                    betdaq.InRunningMarkets[9001] = false;

                    PlaceBetsTask place = new PlaceBetsTask(BettingExchangeType.UK, new PlaceBets { marketId = 9001, selectionId = 77, betType = BetTypeEnum.L, price = 2.5, size = 10, betCategoryType = BetCategoryTypeEnum.E, betPersistenceType = BetPersistenceTypeEnum.NONE });
                    place.ExecuteTask();
                    CancelBetsTask cancel = new CancelBetsTask(BettingExchangeType.UK, 555, 9001);
                    cancel.ExecuteTask();

                    // A lay is polarity 2; a bet that lapses goes with both cancel flags set, fill-and-kill, at the
                    // market's withdrawal sequence and the selection's reset count.
                    XElement order = XElement.Parse(wire.Sent[0].Split(new[] { '\n' }, 2)[1]).Descendants(Betdaq + "Order").Single();
                    Assert.Equal(new[] { "77", "10", "2.5", "2", "1", "3", "4", "true", "true" },
                        new[] { "SelectionId", "Stake", "Price", "Polarity", "ExpectedSelectionResetCount", "ExpectedWithdrawalSequenceNumber", "KillType", "CancelOnInRunning", "CancelIfSelectionReset" }
                            .Select(name => (string)order.Attribute(name)));
                    Assert.Equal(new[] { "555" }, XElement.Parse(wire.Sent[1].Split(new[] { '\n' }, 2)[1]).Descendants(Betdaq + "OrderHandle").Select(h => h.Value));

                    Assert.Equal(PlaceBetsErrorEnum.OK, place.Response.errorCode);
                    Assert.Equal(555, place.Response.betResults[0].betId);
                    Assert.Equal(4, place.Response.betResults[0].sizeMatched);
                    Assert.Equal(2.5, place.Response.betResults[0].averagePriceMatched);
                    Assert.Equal(6, cancel.Response.betResults[0].sizeCancelled);
                }
                finally
                {
                    BetfairAPITask.BetdaqFlag.Value = BetfairAPITask.ProductExchange.Betfair;
                    betdaq.Secure.Url = secureUrl;
                }
            }
        }

        [Fact]
        public void MatchbookPostsOffersAndReadsTheirMatches()
        {
            string baseUrl = MatchbookApiClient.BaseUrl;
            using (Wire wire = new Wire("{\"offers\":[{\"id\":901,\"market-id\":3001,\"runner-id\":77,\"odds\":3.0,\"stake\":10,\"status\":\"matched\","
                + "\"matched-bets\":[{\"id\":1,\"odds\":3.0,\"stake\":4},{\"id\":2,\"odds\":3.5,\"stake\":6}]}]}"))
            {
                try
                {
                    BetfairAPITask.BetdaqFlag.Value = BetfairAPITask.ProductExchange.Matchbook;
                    MatchbookApiClient.BaseUrl = wire.Url;
                    MatchbookApiClient.SessionToken = "mb-session";

                    PlaceBetsTask place = new PlaceBetsTask(BettingExchangeType.UK, new PlaceBets { marketId = 3001, selectionId = 77, betType = BetTypeEnum.B, price = 3.0, size = 10, betCategoryType = BetCategoryTypeEnum.E, betPersistenceType = BetPersistenceTypeEnum.IP });
                    place.ExecuteTask();

                    string[] sent = wire.Sent[0].Split(new[] { '\n' }, 2);
                    Assert.Equal("POST /v2/offers mb-session", sent[0]);
                    JObject body = JObject.Parse(sent[1]);
                    Assert.Equal("DECIMAL", (string)body["odds-type"]);
                    Assert.Equal("back-lay", (string)body["exchange-type"]);
                    Assert.True(JToken.DeepEquals(JObject.Parse("{\"odds\":3.0,\"stake\":10.0,\"side\":\"back\",\"runner-id\":77,\"keep-in-play\":true,\"temp-id\":0}"), body["offers"].Single()));

                    // Matched 4 at 3.0 and 6 at 3.5: 10 matched at (12 + 21) / 10 = 3.3.
                    Assert.Equal(PlaceBetsErrorEnum.OK, place.Response.errorCode);
                    Assert.Equal(901, place.Response.betResults[0].betId);
                    Assert.Equal(10, place.Response.betResults[0].sizeMatched);
                    Assert.Equal(3.3, place.Response.betResults[0].averagePriceMatched, 6);
                }
                finally
                {
                    BetfairAPITask.BetdaqFlag.Value = BetfairAPITask.ProductExchange.Betfair;
                    MatchbookApiClient.BaseUrl = baseUrl;
                    MatchbookApiClient.SessionToken = null;
                }
            }
        }
    }
}
