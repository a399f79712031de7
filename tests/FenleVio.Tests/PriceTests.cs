/*
 * Checks the price and odds code of the BetfairAPI layer on its own, with no market open. It
 * parses a compressed price string into per-runner ladders, and builds a cross-matched virtual
 * price from another runner's offers. It also fails a stream request on an error status message
 * and steps through the odds ladder. Every test builds its inputs inline and reads the results
 * back through the same public calls the program uses.
 */
using BetfairAPI;
using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.Betfair.Sports.Global;
using BetfairAPI.DataTypes;
using Xunit;

namespace FenleVio.Tests
{
    public class PriceTests
    {
        private static readonly MarketKey Key = new MarketKey(BettingExchangeType.UK, 123);

        [Fact]
        public void UpdatedPricesParseIntoTheLadder()
        {
            // Fields are separated by tildes, a colon comes before each runner and pipes before
            // each of its two sides. The asserts below read the first runner's first side as the
            // back ladder (2.5, then 2.48) and its second side as the lay ladder (2.52).
            string text = "123~GBP~ACTIVE~0~1~~true~5.0~1000~~N" +
                ":11~0~250.5~2.5~0.0~0.0~false~0~0~0~|2.5~100~L~1~2.48~40~L~2~|2.52~80~B~1~" +
                ":12~1~99~3.1~0.0~0.0~false~0~0~0~|3.05~10~L~1~|3.1~20~B~1~3.15~5~B~2~";

            MarketPricesInfo prices = new MarketPricesInfo(Key, text, MarketPricesInfo.UpdateTypeEnum.Updated, System.DateTime.Now, false);

            Assert.Equal("GBP", prices.CurrencyCode);
            Assert.Equal(MarketStatusEnum.ACTIVE, prices.MarketStatus);
            Assert.Equal(2, prices.SelectionPrices.Count);
            MarketPricesInfo.SelectionPricesInfo first = prices.SelectionPrices[0];
            Assert.Equal(11, first.SelectionKey.SelectionId);
            Assert.Equal(250.5, first.TotalAmountMatched);
            Assert.Equal(2.5, first.BestPricesToBack(1, true)[0].Odds);
            Assert.Equal(40, first.BestPricesToBack(2, true)[1].BackAmountAvailable);
            Assert.Equal(2.52, first.BestPricesToLay(1, true)[0].Odds);
            Assert.Equal(3, first.BestPricesToLay(3, true).Count);
            // A back at the best back price of 2.5 would match; a back at 2.52, above it, would
            // not.
            Assert.True(first.WillMatch(2.5, BetTypeEnum.B));
            Assert.False(first.WillMatch(2.52, BetTypeEnum.B));
            // The stake returned for a price is the amount standing at that level: 100 at 2.5 and
            // 80 at 2.52.
            Assert.Equal(100, first.GetStake(2.5, BetTypeEnum.L, MarketPricesInfo.UpdateTypeEnum.Complete));
            Assert.Equal(80, first.GetStake(2.52, BetTypeEnum.B, MarketPricesInfo.UpdateTypeEnum.Complete));
        }

        [Fact]
        public void CrossMatchingAddsTheOtherRunnersVirtualPrice()
        {
            MarketPricesInfo prices = new MarketPricesInfo(Key,
                "123~GBP~ACTIVE~0~1~~true~5.0~1000~~N:11~0~0~0~0~0~false~0~0~0~||:12~1~0~0~0~0~false~0~0~0~||4~100~B~1~",
                MarketPricesInfo.UpdateTypeEnum.Updated, System.DateTime.Now, true);
            OddsManager odds = OddsManager.GetOddsRangeManager(7, MarketTypeEnum.O, 0, 0, 0);

            // Built from the parsed first runner, all runners and the odds ladder, so the virtual
            // price can be drawn from the other runner's offers and placed on a ladder tick.
            MarketPricesInfo.SelectionPricesInfo first = new MarketPricesInfo.SelectionPricesInfo(prices.SelectionPrices[0], true, prices.SelectionPrices, odds, 1);

            // Backers of runner 12 at 4 leave 1 - 1/4 = 75% for runner 11: 1.33, offered on the ladder at 1.33.
            MarketPricesInfo.SelectionPricesInfo.OddsAvailablePriceInfo best = first.BestPricesToBack(1, true)[0];
            Assert.Equal(1.33, best.Odds);
            // Compared after rounding to whole units.
            Assert.Equal(300, best.BackAmountAvailable, 0);
        }

        [Fact]
        public void AStreamStatusErrorFailsTheRequest()
        {
            bool succeeded = false;
            BetfairAPI.Esa.Protocal.RequestResponse request = new BetfairAPI.Esa.Protocal.RequestResponse(1, null, r => succeeded = true);
            BetfairAPI.Esa.types.StatusMessage status = Newtonsoft.Json.JsonConvert.DeserializeObject<BetfairAPI.Esa.types.StatusMessage>(
                "{\"op\":\"status\",\"id\":1,\"statusCode\":\"FAILURE\",\"errorCode\":\"INVALID_SESSION_INFORMATION\",\"errorMessage\":\"session expired\",\"connectionClosed\":true}");

            // Feeds a failure status to request 1; the success callback given to its constructor
            // must not run.
            request.ProcesStatusMessage(status);

            Assert.False(succeeded);
            BetfairAPI.Esa.Protocal.StatusException error = new BetfairAPI.Esa.Protocal.StatusException(request.Result);
            // The wire code, written with underscores, maps to the enum name written without them.
            Assert.Equal(BetfairAPI.Esa.types.StatusMessage.ErrorCodeEnum.INVALIDSESSIONINFORMATION, error.ErrorCode);
            Assert.Equal("session expired", error.ErrorMessage);
        }

        [Fact]
        public void TheOddsLadderStepsByBand()
        {
            OddsManager odds = OddsManager.GetOddsRangeManager(7, MarketTypeEnum.O, 0, 0, 0);
            Assert.Equal(1.01, odds.LowestOdds);
            Assert.Equal(1000, odds.HighestOdds);
            Assert.Equal(350, odds.Ticks);
            // The step above 2 is 0.02 and the step below it is 0.01, as the next and previous
            // ticks from 2 show; from 3.02 the next tick is 3.05.
            Assert.Equal(2.02, odds.NextIncrement(2));
            Assert.Equal(3.05, odds.NextIncrement(3.02));
            Assert.Equal(1.99, odds.PreviousIncrement(2));
            Assert.Equal(4.1, odds.NearestOdds(4.12));
            // From 2 to 2.2 in steps of 0.02 is 0.2 / 0.02 = 10 ticks.
            Assert.Equal(10, odds.SpreadTicks(2, 2.2));
            Assert.True(odds.IsCrossoverOdds(10));

            OddsManager line = OddsManager.GetOddsRangeManager(7522, MarketTypeEnum.L, 150, 250, 0.5);
            // A line market from 150 to 250 in steps of 0.5 has (250 − 150) / 0.5 = 200 intervals,
            // which makes 201 ticks counting both ends.
            Assert.Equal(201, line.Ticks);
            Assert.Equal(150.5, line.NextIncrement(150));
        }
    }
}
