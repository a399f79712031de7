/*
 * Sends a bet-placement request as placeOrders calls, one per market id, and folds the execution
 * reports back into one response. Execute groups the bets, builds each call's instructions with
 * Instruction and sends them through ApiNg.MakeCall. Per-bet results pile up across calls, the
 * first failing market's code is kept, and the last answer received supplies the header.
 */
namespace BetfairAPI.ApiNg_Proxy
{
    using Betfair.Sports.Exchange;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Places the bets of a PlaceBetsReq with placeOrders: one call per market, in the order the
    /// bets come. Each bet's result reports its bet id and what was matched at once; a bet the
    /// exchange refused has success false and the exchange's reason in ngResultCode, and the
    /// answer as a whole is then an API_ERROR with the first reason in ngErrorCode.
    /// </summary>
    public class PlaceBetsTask : ApiNgTask
    {
        /// <summary>
        /// Set once in the constructor; getMarketPrefix turns it into the text put before every
        /// numeric market id.
        /// </summary>
        private readonly BettingExchangeType exchange;

        public PlaceBetsTask(BettingExchangeType exchange)
        {
            this.exchange = exchange;
        }

        public PlaceBetsResp Execute(PlaceBetsReq request)
        {
            List<PlaceBetsResult> results = new List<PlaceBetsResult>();
            PlaceOrdersResult answer = null;
            string ngErrorCode = null;
            // GroupBy keeps keys in order of first appearance and bets in their order within a
            // key. Bets on markets 7, 9, 7 make a call for 7 with bets one and three, then one for
            // 9 with bet two, so results come back as one, three, two.
            foreach (IGrouping<long, PlaceBets> market in request.bets.GroupBy(bet => bet.marketId))
            {
                PlaceOrdersRequest call = new PlaceOrdersRequest
                {
                    Params = new PlaceOrders { MarketId = IdConverter.getMarketPrefix(exchange) + market.Key, Instructions = market.Select(Instruction).ToList() }
                };
                answer = ApiNg.MakeCall<PlaceOrdersResult>(call);
                // Returning here drops the results of earlier markets, whose calls were already
                // sent. The error text is the call's error message when there is one, else the
                // literal API_ERROR.
                if (answer == null || answer.Result == null)
                {
                    return new PlaceBetsResp
                    {
                        errorCode = PlaceBetsErrorEnum.API_ERROR,
                        ngErrorCode = answer == null || answer.Error == null ? "API_ERROR" : answer.Error.Message,
                        header = answer == null ? GetExchangeError() : ExchangeHeader(answer)
                    };
                }
                // The null test keeps only the first failing market's code; later markets still
                // add their bets' results. The exchange's ErrorCode is preferred, with the status
                // name used when it is absent.
                if (answer.Result.Status != ExecutionReportStatus.SUCCESS && ngErrorCode == null)
                {
                    ngErrorCode = answer.Result.ErrorCode == null ? answer.Result.Status.ToString() : answer.Result.ErrorCode.ToString();
                }
                foreach (PlaceInstructionReport report in answer.Result.InstructionReports)
                {
                    // A bet succeeds only when neither its own report nor the market-level report
                    // has an error code; ngResultCode prefers the bet's code.
                    results.Add(new PlaceBetsResult
                    {
                        betId = IdConverter.ToBetfairBetId(report.BetId),
                        success = report.ErrorCode == null && answer.Result.ErrorCode == null,
                        resultCode = report.ErrorCode == InstructionReportErrorCode.INSUFFICIENT_FUNDS ? PlaceBetsResultEnum.EXPOSURE_OR_AVAILABLE_BALANCE_EXCEEDED : PlaceBetsResultEnum.OK,
                        ngResultCode = report.ErrorCode == null ? (answer.Result.ErrorCode == null ? null : answer.Result.ErrorCode.ToString()) : report.ErrorCode.ToString(),
                        sizeMatched = report.SizeMatched ?? 0,
                        averagePriceMatched = report.AveragePriceMatched ?? 0
                    });
                }
            }
            // With no bets the loop never runs and answer stays null, giving OK, an empty result
            // array and the header from GetExchangeError.
            return new PlaceBetsResp
            {
                errorCode = ngErrorCode == null ? PlaceBetsErrorEnum.OK : PlaceBetsErrorEnum.API_ERROR,
                ngErrorCode = ngErrorCode,
                header = answer == null ? GetExchangeError() : ExchangeHeader(answer),
                betResults = results.ToArray()
            };
        }

        /// <summary>An exchange bet is a limit order; SP bets are on-close orders with their liability.</summary>
        private static PlaceInstruction Instruction(PlaceBets bet)
        {
            // A handicap of exactly 0 is sent as null; any bet type other than B becomes LAY.
            PlaceInstruction instruction = new PlaceInstruction
            {
                SelectionId = bet.selectionId,
                Handicap = bet.handicap == 0 ? (double?)null : bet.handicap,
                Side = bet.betType == BetTypeEnum.B ? Side.BACK : Side.LAY
            };
            // Any category other than M or L becomes a plain limit order, and a missing size or
            // liability is sent as 0.
            if (bet.betCategoryType == BetCategoryTypeEnum.M)
            {
                instruction.OrderType = OrderType.MARKET_ON_CLOSE;
                instruction.MarketOnCloseOrder = new MarketOnCloseOrder { Liability = bet.bspLiability ?? 0 };
            }
            else if (bet.betCategoryType == BetCategoryTypeEnum.L)
            {
                instruction.OrderType = OrderType.LIMIT_ON_CLOSE;
                instruction.LimitOnCloseOrder = new LimitOnCloseOrder { Liability = bet.bspLiability ?? 0, Price = bet.price };
            }
            else
            {
                instruction.OrderType = OrderType.LIMIT;
                instruction.LimitOrder = new LimitOrder { Size = bet.size ?? 0, Price = bet.price, PersistenceType = IdConverter.convertPersistenceType(bet.betPersistenceType) };
            }
            return instruction;
        }
    }
}
