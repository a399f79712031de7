using System.Collections.Generic;
using System.Linq;
using BetfairAPI.ApiNg_Proxy;
using Newtonsoft.Json.Linq;
using Xunit;

namespace FenleVio.Tests
{
    /// <summary>
    /// The JSON-RPC bodies as the program sends them: BetFairRequest.SerializeObject, which is what
    /// ApiNgService.MakeCall posts.
    /// </summary>
    public class ApiNgRequestTests
    {
        private static JObject Wire(BetFairRequest request)
        {
            JObject json = JObject.Parse(request.SerializeObject());
            Assert.DoesNotContain(json.Descendants().OfType<JValue>(), v => v.Type == JTokenType.Null);
            return json;
        }

        [Fact]
        public void PlaceOrdersSendsOneLimitBackOrder()
        {
            PlaceOrdersRequest request = new PlaceOrdersRequest
            {
                Params = new PlaceOrders
                {
                    MarketId = "1.170000001",
                    Instructions = new List<PlaceInstruction>
                    {
                        new PlaceInstruction
                        {
                            OrderType = OrderType.LIMIT, SelectionId = 47972, Side = Side.BACK,
                            LimitOrder = new LimitOrder { Size = 2.5, Price = 3.05, PersistenceType = PersistenceType.LAPSE }
                        }
                    }
                }
            };

            JObject expected = JObject.Parse(@"{""jsonrpc"":""2.0"",""id"":1,""method"":""SportsAPING/v1.0/placeOrders"",
                ""params"":{""marketId"":""1.170000001"",""instructions"":[{""orderType"":""LIMIT"",""selectionId"":47972,""side"":""BACK"",
                ""limitOrder"":{""size"":2.5,""price"":3.05,""persistenceType"":""LAPSE""}}]}}");
            Assert.True(JToken.DeepEquals(expected, Wire(request)), request.SerializeObject());
            Assert.Equal(15000, request.Timeout);
        }

        [Fact]
        public void CancelOrdersNamesTheBet()
        {
            CancelOrdersRequest request = new CancelOrdersRequest
            {
                Params = new CancelOrders { MarketId = "1.170000001", Instructions = new List<CancelInstruction> { new CancelInstruction { BetId = "31242604945" } } }
            };

            JObject expected = JObject.Parse(@"{""jsonrpc"":""2.0"",""id"":1,""method"":""SportsAPING/v1.0/cancelOrders"",
                ""params"":{""marketId"":""1.170000001"",""instructions"":[{""betId"":""31242604945""}]}}");
            Assert.True(JToken.DeepEquals(expected, Wire(request)), request.SerializeObject());
        }

        [Fact]
        public void ListMarketBookAsksForBestOffers()
        {
            ListMarketBookRequest request = new ListMarketBookRequest
            {
                Params = new ListMarketBook
                {
                    MarketIds = new List<string> { "1.170000001" },
                    PriceProjection = new PriceProjection { PriceData = new List<PriceData> { PriceData.EX_BEST_OFFERS } }
                }
            };
            request.Params.Locale = "en";

            JObject expected = JObject.Parse(@"{""jsonrpc"":""2.0"",""id"":1,""method"":""SportsAPING/v1.0/listMarketBook"",
                ""params"":{""marketIds"":[""1.170000001""],""priceProjection"":{""priceData"":[""EX_BEST_OFFERS""]},""locale"":""en""}}");
            Assert.True(JToken.DeepEquals(expected, Wire(request)), request.SerializeObject());
        }
    }
}
