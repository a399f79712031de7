/*
 * Looks up one bet by id in one market through a listMarketBook call and converts it to the older
 * Bet record. Execute sends the market and bet id, asking for every order and unrolled matches. It
 * walks each book's runners and orders for the first order whose id converts back to the requested
 * id, and hands that order and its runner to convertBet. Every failure, from an empty reply to a
 * missing order or a web error, comes back as NO_RESULTS.
 */
namespace BetfairAPI.ApiNg_Proxy
{
    using BetfairAPI.Betfair.Sports.Exchange;
    using BetfairAPI.TaskBase;
    using System;
    using System.Collections.Generic;
    using System.Net;

    /// <summary>
    /// Reads one bet of one market (listMarketBook with the bet's id, every order and every
    /// fill) and turns it into the older single-bet response.
    /// </summary>
    public class GetBetTask : ApiNgTask
    {
        /// <summary>
        /// Exchange chooses the market id prefix; marketId is the number without it.
        /// </summary>
        private BettingExchangeType Exchange;
        private long marketId;

        public GetBetTask(BettingExchangeType Exchange, long marketId)
        {
            this.Exchange = Exchange;
            this.marketId = marketId;
        }

        public GetBetResp Execute(GetBetReq Request)
        {
            // The reply is still searched by bet id below, so only the requested order is
            // converted.
            ListMarketBookRequest request = new ListMarketBookRequest
            {
                Params = new ListMarketBook
                {
                    MarketIds = new List<string> { IdConverter.getMarketPrefix(Exchange) + marketId.ToString(BetfairAPITask.DecompressionCulture) },
                    BetIds = new List<string> { Request.betId.ToString(BetfairAPITask.DecompressionCulture) },
                    OrderProjection = OrderProjection.ALL,
                    MatchProjection = MatchProjection.NO_ROLLUP
                }
            };
            try
            {
                ListMarketBookResult result = ApiNg.MakeCall<ListMarketBookResult>(request);
                // An unreadable reply gets a generic exchange header.
                if (result == null)
                {
                    return new GetBetResp { errorCode = GetBetErrorEnum.NO_RESULTS, header = GetExchangeError() };
                }
                // Starts as NO_RESULTS with the reply's header; only a found order changes the
                // code.
                GetBetResp resp = new GetBetResp { errorCode = GetBetErrorEnum.NO_RESULTS, header = ExchangeHeader(result) };
                if (result.Result == null)
                {
                    return resp;
                }
                foreach (MarketBook book in result.Result)
                {
                    // Books and runners with no orders are skipped rather than treated as errors.
                    if (book.Runners == null)
                    {
                        continue;
                    }
                    foreach (Runner runner in book.Runners)
                    {
                        if (runner.Orders == null)
                        {
                            continue;
                        }
                        foreach (Order order in runner.Orders)
                        {
                            // Ids are compared after conversion to the old numeric form; the first
                            // match returns at once.
                            if (IdConverter.ToBetfairBetId(order.BetId) == Request.betId)
                            {
                                resp.errorCode = GetBetErrorEnum.OK;
                                // The market id is converted from the book, not taken from the
                                // request.
                                resp.bet = convertBet(order, runner, IdConverter.ToBetfairMarketID(book.marketId));
                                return resp;
                            }
                        }
                    }
                }
                return resp;
            }
            catch (WebException)
            {
                // A web failure keeps no status detail, only NO_RESULTS and a generic header.
                return new GetBetResp { errorCode = GetBetErrorEnum.NO_RESULTS, header = GetExchangeError() };
            }
        }

        /// <summary>
        /// An order still open is unmatched (U) or part matched (MU); a finished one is matched
        /// (M) when anything was matched and cancelled (C) otherwise. Each fill is one match.
        /// </summary>
        private Bet convertBet(Order order, Runner runner, long marketId)
        {
            // A missing matched size counts as 0, which decides the status below.
            double matched = order.SizeMatched ?? 0.0;
            List<Betfair.Sports.Exchange.Match> matches = new List<Betfair.Sports.Exchange.Match>();
            // Stays MinValue when no fill has a date; otherwise the latest fill date is kept.
            DateTime matchedDate = DateTime.MinValue;
            if (runner.Matches != null)
            {
                foreach (Match match in runner.Matches)
                {
                    // The runner's matches can belong to any of its orders, so only fills of this
                    // order are taken.
                    if (match.BetId == order.BetId)
                    {
                        // Each fill becomes one M match; a fill without a date takes the order's
                        // placed date, which does not move matchedDate.
                        matches.Add(new Betfair.Sports.Exchange.Match
                        {
                            betStatus = BetStatusEnum.M,
                            matchedDate = match.MatchDate ?? order.PlacedDate,
                            priceMatched = match.Price,
                            sizeMatched = match.Size,
                            transactionId = IdConverter.ToBetfairBetId(match.MatchId)
                        });
                        if (match.MatchDate.HasValue && match.MatchDate.Value > matchedDate)
                        {
                            matchedDate = match.MatchDate.Value;
                        }
                    }
                }
            }
            BetStatusEnum status;
            // E.g. a complete order with 2.0 matched is M, a complete order with nothing matched
            // is C, and an open order with 0.5 matched is MU.
            if (order.Status == OrderStatus.EXECUTION_COMPLETE)
                status = matched > 0 ? BetStatusEnum.M : BetStatusEnum.C;
            else
                status = matched > 0 ? BetStatusEnum.MU : BetStatusEnum.U;

            // Missing sizes and average price read as 0; asianLineId is always 0.
            return new Bet
            {
                asianLineId = 0,
                avgPrice = order.AvgPriceMatched ?? 0.0,
                betCategoryType = IdConverter.convertOrderType(order.OrderType),
                betId = IdConverter.ToBetfairBetId(order.BetId),
                betPersistenceType = IdConverter.convertPersistenceType(order.PersistenceType),
                betStatus = status,
                betType = IdConverter.convertSide(order.Side),
                bspLiability = order.BspLiability,
                handicap = runner.Handicap,
                marketId = marketId,
                matchedDate = matchedDate,
                matchedSize = matched,
                matches = matches.ToArray(),
                placedDate = order.PlacedDate,
                price = order.Price,
                remainingSize = order.SizeRemaining ?? 0.0,
                requestedSize = order.Size ?? 0.0,
                selectionId = IdConverter.ToBetfairSelectionID(runner.SelectionId)
            };
        }
    }
}
