/*
 * Fetches the orders on one market through the API-NG listMarketBook call and reshapes them into
 * the GetMUBetsResp form of matched and unmatched bets. Execute builds the request with
 * convertRequest, sends it through ApiNg.MakeCall and hands the result to convertResponse.
 * convertResponse sets the error codes, then walks each runner's orders and matches, using the
 * three create methods to build one MUBet per record. Web failures and null results come back as
 * API_ERROR responses instead of being thrown. The matchedSince field is state shared between
 * request and response conversion, so convertRequest must run before convertResponse on the same
 * instance.
 */
namespace BetfairAPI.ApiNg_Proxy
{
    using BetfairAPI.Betfair.Sports.Exchange;
    using BetfairAPI.TaskBase;
    using System;
    using System.Collections.Generic;
    using System.Net;

    public class MatchedAndUnmatchedBetsTask2 : ApiNgTask
    {
        /// <summary>
        /// Picks the market id prefix that convertRequest puts in front of the numeric market id.
        /// </summary>
        private BettingExchangeType Exchange;
        /// <summary>
        /// Set by convertRequest only when the request carries a value and never cleared, so a
        /// later request without one keeps the earlier value.
        /// </summary>
        private DateTime? matchedSince;

        public MatchedAndUnmatchedBetsTask2(BettingExchangeType Exchange)
        {
            this.Exchange = Exchange;
        }

        /// <summary>
        /// A null result becomes an INVALID_JSON_RESPONSE error and a WebException becomes an error
        /// named by its status. Any other exception reaches the caller.
        /// </summary>
        public GetMUBetsResp Execute(GetMUBetsReq request)
        {
            ListMarketBookRequest request3 = this.convertRequest(request);
            try
            {
                ListMarketBookResult listMarketBookResult = ApiNg.MakeCall<ListMarketBookResult>(request3);
                if (listMarketBookResult == null)
                {
                    return this.BetFairJsonError();
                }
                return this.convertResponse(listMarketBookResult);
            }
            catch (WebException we)
            {
                return this.BetFairWebException(we);
            }
        }

        /// <summary>
        /// Builds a request for exactly one market, so convertResponse can read only the first book
        /// of the result.
        /// </summary>
        private ListMarketBookRequest convertRequest(GetMUBetsReq Request)
        {
            ListMarketBook param = new ListMarketBook {
                MarketIds = new List<string>()
            };
            // The numeric id is formatted with BetfairAPITask.DecompressionCulture, so the text
            // does not depend on the machine's current culture.
            param.MarketIds.Add(IdConverter.getMarketPrefix(this.Exchange) + Request.marketId.ToString(BetfairAPITask.DecompressionCulture));
            // ALL returns both executable and completed orders. NO_ROLLUP asks for each fill
            // separately rather than merged by price, which lets createMatched emit one record per
            // fill.
            param.OrderProjection = OrderProjection.ALL;
            param.MatchProjection = MatchProjection.NO_ROLLUP;
            ListMarketBookRequest request = new ListMarketBookRequest {
                Params = param
            };
            if (Request.matchedSince.HasValue)
            {
                this.matchedSince = new DateTime?(Request.matchedSince.Value);
            }
            return request;
        }

        private void debugOutput(ListMarketBookResult listMarketBookResult)
        {
        }

        /// <summary>
        /// Counting example: one EXECUTABLE order with two fills gives one unmatched record and two
        /// matched records. That makes totalRecordCount 3 while BetCount is 1, since BetCount
        /// counts orders, not records.
        /// </summary>
        protected GetMUBetsResp convertResponse(ListMarketBookResult listMarketBookResult)
        {
            GetMUBetsResp resp = new GetMUBetsResp {
                errorCode = this.getGetMUBetsErrorEnum(listMarketBookResult),
                ngErrorCode = this.getNgErrorCode(listMarketBookResult),
                header = ExchangeHeader(listMarketBookResult)
            };
            List<MUBet> list = new List<MUBet>();
            string str = null;
            // API_ERROR also covers an empty Result list, so the else branch can index Result[0]
            // without a bounds check. On error the whole result is serialized into minorErrorCode.
            if (resp.errorCode == GetMUBetsErrorEnum.API_ERROR)
            {
                str = listMarketBookResult.SerializeObject();
            }
            else
            {
                MarketBook book = listMarketBookResult.Result[0];
                long marketId = IdConverter.ToBetfairMarketID(book.marketId);
                // A missing in-play flag is treated as not in play.
                bool inplay2 = book.Inplay.GetValueOrDefault(false);
                // A null runner list is walked as empty. This is the NO_RESULTS case, which
                // returns no bets and a count of 0.
                foreach (Runner runner in book.Runners ?? new List<Runner>())
                {
                    if (runner.Orders != null)
                    {
                        resp.BetCount += runner.Orders.Count;
                        foreach (Order order in runner.Orders)
                        {
                            double num3 = order.SizeMatched.GetValueOrDefault(0.0);
                            double num4 = order.SizeRemaining.GetValueOrDefault(0.0);
                            double price = order.Price;
                            long betfairBetId = IdConverter.ToBetfairBetId(order.BetId);
                            // An executable order always yields an unmatched record for its
                            // remaining size, even when it also has fills.
                            if (order.Status == OrderStatus.EXECUTABLE)
                            {
                                if ((num4 <= 0.0) || (price <= 1.0))
                                {
                                    this.debugOutput(listMarketBookResult);
                                }
                                list.Add(this.createUnmatched(order, runner, marketId));
                            }
                            else if ((runner.Matches == null) || !runner.Matches.Exists(p => p.BetId == order.BetId))
                            {
                                if (order.Price <= 1.0)
                                {
                                    this.debugOutput(listMarketBookResult);
                                }
                                list.Add(this.createSpBet(order, runner, marketId, inplay2));
                            }
                            if (runner.Matches != null)
                            {
                                foreach (Match match in runner.Matches)
                                {
                                    // Ids are compared after conversion to Betfair numeric ids.
                                    if (betfairBetId == IdConverter.ToBetfairBetId(match.BetId))
                                    {
                                        if ((num3 <= 0.0) || ((match.Price <= 1.0) || (match.Size <= 0.0)))
                                        {
                                            this.debugOutput(listMarketBookResult);
                                        }
                                        // Older fills are not dropped: Bet.UpdateBet counts every fill of a
                                        // listed bet and clears its matches when the count differs.
                                        if (this.matchedSince.HasValue)
                                        {
                                            DateTime? matchDate = match.MatchDate;
                                            if (matchDate.HasValue)
                                            {
                                                DateTime dateTime = matchDate.Value;
                                                dateTime = dateTime.ToLocalTime();
                                                dateTime.CompareTo(this.matchedSince.Value);
                                            }
                                        }
                                        list.Add(this.createMatched(order, match, runner, marketId));
                                    }
                                }
                            }
                        }
                    }
                }
            }
            resp.bets = list.ToArray();
            resp.totalRecordCount = list.Count;
            resp.minorErrorCode = str;
            return resp;
        }

        /// <summary>
        /// Builds an unmatched-status record whose size is the BSP liability and whose
        /// transactionId is 0. For LIMIT_ON_CLOSE and MARKET_ON_CLOSE orders the placed date stands
        /// in as the matched date. Other order types leave the matched date null.
        /// </summary>
        private MUBet createSpBet(Order order, Runner runner, long marketId, bool inplay)
        {
            return new MUBet { 
                asianLineId = 0, betCategoryType = IdConverter.convertOrderType(order.OrderType), betId = IdConverter.ToBetfairBetId(order.BetId), betPersistenceType = IdConverter.convertPersistenceType(order.PersistenceType), betStatus = BetStatusEnum.U, betType = IdConverter.convertSide(order.Side), bspLiability = new double?(order.BspLiability), handicap = runner.Handicap, marketId = marketId, placedDate = order.PlacedDate, 
                matchedDate = (((order.OrderType == OrderType.LIMIT_ON_CLOSE) || (order.OrderType == OrderType.MARKET_ON_CLOSE)) ? new DateTime?(order.PlacedDate) : new DateTime?()), 
                price = order.Price, selectionId = IdConverter.ToBetfairSelectionID(runner.SelectionId), size = order.BspLiability, transactionId = 0L
             };
        }

        /// <summary>
        /// Size is the remaining unmatched amount, defaulting to 0 when absent. transactionId
        /// reuses the bet id.
        /// </summary>
        private MUBet createUnmatched(Order order, Runner runner, long marketId)
        {
            MUBet bet = new MUBet { asianLineId = 0, betCategoryType = IdConverter.convertOrderType(order.OrderType), betId = IdConverter.ToBetfairBetId(order.BetId), betPersistenceType = IdConverter.convertPersistenceType(order.PersistenceType), betStatus = BetStatusEnum.U, betType = IdConverter.convertSide(order.Side), bspLiability = new double?(order.BspLiability), handicap = runner.Handicap, marketId = marketId, placedDate = order.PlacedDate, price = order.Price, selectionId = IdConverter.ToBetfairSelectionID(runner.SelectionId), size = order.SizeRemaining ?? 0.0 };
            bet.transactionId = bet.betId;
            return bet;
        }

        /// <summary>
        /// Price, size and date come from the individual fill, and transactionId comes from the
        /// match id. MatchDate must have a value, because .Value on a null DateTime? throws
        /// InvalidOperationException.
        /// </summary>
        private MUBet createMatched(Order order, Match match, Runner runner, long marketId)
        {
            return new MUBet { asianLineId = 0, betCategoryType = IdConverter.convertOrderType(order.OrderType), betId = IdConverter.ToBetfairBetId(match.BetId), betPersistenceType = IdConverter.convertPersistenceType(order.PersistenceType), betStatus = BetStatusEnum.M, betType = IdConverter.convertSide(order.Side), bspLiability = new double?(order.BspLiability), handicap = runner.Handicap, marketId = marketId, matchedDate = match.MatchDate.Value, placedDate = order.PlacedDate, price = match.Price, selectionId = IdConverter.ToBetfairSelectionID(runner.SelectionId), size = match.Size, transactionId = IdConverter.ToBetfairBetId(match.MatchId) };
        }

        /// <summary>
        /// Example: no Error, one book, and runners present but none holding an order gives
        /// NO_RESULTS rather than API_ERROR.
        /// </summary>
        private GetMUBetsErrorEnum getGetMUBetsErrorEnum(ListMarketBookResult listMarketBookResult)
        {
            if (((listMarketBookResult.Error != null) || (listMarketBookResult.Result == null)) || (listMarketBookResult.Result.Count == 0))
            {
                return GetMUBetsErrorEnum.API_ERROR;
            }
            if (((listMarketBookResult.Result[0].Runners == null) || (listMarketBookResult.Result[0].Runners.Count == 0)) || !listMarketBookResult.Result[0].Runners.Exists(p => (p.Orders != null) && (p.Orders.Count > 0)))
            {
                return GetMUBetsErrorEnum.NO_RESULTS;
            }
            return GetMUBetsErrorEnum.OK;
        }

        /// <summary>
        /// Returns the API error message if there is one, otherwise "API_ERROR" when Result is
        /// null. An empty but non-null Result gives null here, even though the error enum reports
        /// API_ERROR.
        /// </summary>
        private string getNgErrorCode(ListMarketBookResult listMarketBookResult)
        {
            if ((listMarketBookResult.Error != null) || (listMarketBookResult.Result == null))
            {
                return ((listMarketBookResult.Error == null) ? "API_ERROR" : listMarketBookResult.Error.Message);
            }
            return null;
        }

        private GetMUBetsResp BetFairJsonError()
        {
            return new GetMUBetsResp { errorCode = GetMUBetsErrorEnum.API_ERROR, ngErrorCode = "INVALID_JSON_RESPONSE", header = base.GetExchangeError() };
        }

        private GetMUBetsResp BetFairWebException(WebException we)
        {
            // ngErrorCode carries the WebExceptionStatus name, such as Timeout.
            return new GetMUBetsResp { errorCode = GetMUBetsErrorEnum.API_ERROR, ngErrorCode = we.Status.ToString(), header = base.GetExchangeError() };
        }
    }
}
