/*
 * Turns one update-bets request into API-NG order calls and maps the API-NG results back into an
 * update-bets response. UpdatesBetsTask compares the old and new price, persistence and size of
 * the request's first bet, then hands the whole request to one task: a cancel-then-place task when
 * more than one of these changed, or a task for the single change otherwise. The two task classes
 * defined here fill the inherited newSize, newPrice and oldBetId from that first bet before
 * calling API-NG, and convertResponse copies those same values into every result row. A null
 * API-NG result or a WebException becomes an error response instead of an exception.
 */
using BetfairAPI.DataTypes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Xml.Serialization;

namespace BetfairAPI.ApiNg_Proxy
{
    using Betfair.Sports.Exchange;
    using BetfairAPI.TaskBase;
    using System.Windows.Forms;
    using UpdateBets = Betfair.Sports.Exchange.UpdateBets;
    using UpdateBetsErrorEnum = Betfair.Sports.Exchange.UpdateBetsErrorEnum;
    using UpdateBetsRequest = Betfair.Sports.Exchange.UpdateBetsReq;
    using UpdateBetsResp = Betfair.Sports.Exchange.UpdateBetsResp;
    using UpdateBetsResult = Betfair.Sports.Exchange.UpdateBetsResult;

    /// <summary>
    /// Handles updates that change two or more of price, persistence and size: it cancels the
    /// existing bet, then places a new LIMIT order carrying the new values.
    /// </summary>
    public class UpdatesBetsCancelPlaceTask : UpdateBetsBase
    {
        public UpdatesBetsCancelPlaceTask(BettingExchangeType Exchange, string marketId, BetTypeEnum betType, long selectionId, double handicap) : base(Exchange, marketId, betType, selectionId, handicap)
        {
        }

        /// <summary>
        /// The two calls run in order, and placing starts only if the cancel result passes
        /// checkCancelOrdersResult; a null or failed cancel returns early, so no new order is
        /// placed.
        /// </summary>
        public UpdateBetsResp Execute(UpdateBetsRequest Request)
        {
            UpdateBetsResp resp = null;

            // An empty bets array throws IndexOutOfRangeException here, outside the try. Only the
            // first bet feeds the response fields, although both request builders loop over every
            // bet.
            var bet = Request.bets[0];
            this.newSize = bet.newSize;
            // A null newPrice falls back to oldPrice, so the reported price is the one the new
            // order actually uses; if both are null, .Value throws InvalidOperationException.
            this.newPrice = bet.newPrice == null ? bet.oldPrice.Value : bet.newPrice.Value;
            this.oldBetId = bet.betId;

            try
            {
                var cancelOrdersReq = convertToCancelOrdersRequest(Request);
                var cancelOrdersResult = ApiNg.MakeCall<CancelOrdersResult>(cancelOrdersReq);
                // A null result means the reply could not be read as CancelOrdersResult, and the
                // caller gets the JSON error response.
                if (cancelOrdersResult == null)
                {
                    return BetFairJsonError();
                }
                // A non-null response here is a failure report; null means the cancel succeeded
                // and placing may go ahead.
                resp = checkCancelOrdersResult(cancelOrdersResult);
                if (resp != null)
                {
                    return resp;
                }

                var placeOrdersReq = convertToPlaceOrdersRequest(Request);
                var placeOrdersResult = ApiNg.MakeCall<PlaceOrdersResult>(placeOrdersReq);
                if (placeOrdersResult == null)
                {
                    return BetFairJsonError();
                }
                // On this path the response comes only from the place result; the cancel result is
                // used only to decide whether to continue.
                resp = convertResponse(placeOrdersResult);
                return resp;
            }
            catch (WebException WExp)
            {
                return BetFairWebException(WExp);
            }
        }

        /// <summary>
        /// Builds one CancelInstruction per bet, all in this task's market, each holding only the
        /// bet id, so each bet is cancelled in full.
        /// </summary>
        private CancelOrdersRequest convertToCancelOrdersRequest(UpdateBetsRequest Request)
        {
            var cancelOrdersRequest = new CancelOrdersRequest();
            var cancelOrders = new CancelOrders();
            var cancelInstr = new List<CancelInstruction>();

            cancelOrders.MarketId = this.marketId;
            foreach (var bet in Request.bets)
            {
                var betInstr = new CancelInstruction();
                // The numeric bet id is formatted with the culture held in
                // BetfairAPITask.DecompressionCulture rather than the thread's current culture.
                betInstr.BetId = (bet.betId).ToString(BetfairAPITask.DecompressionCulture);
                cancelInstr.Add(betInstr);
            }
            cancelOrders.Instructions = cancelInstr;
            cancelOrdersRequest.Params = cancelOrders;

            return cancelOrdersRequest;
        }

        /// <summary>
        /// Returns null only when Result is present with SUCCESS status; otherwise returns an
        /// API_ERROR response whose ngErrorCode is the most specific text found. For example, a
        /// FAILURE report with no report-level code starts as "API_ERROR", and each instruction
        /// report with a code then overwrites it, so the last coded instruction wins.
        /// </summary>
        private UpdateBetsResp checkCancelOrdersResult(CancelOrdersResult cancelOrdersResult)
        {
            string ngResultCode = null;
            UpdateBetsResp resp;
            if (cancelOrdersResult.Result != null)
            {
                if (cancelOrdersResult.Result.Status != ExecutionReportStatus.SUCCESS)
                {
                    if (cancelOrdersResult.Result.ErrorCode.HasValue)
                        ngResultCode = cancelOrdersResult.Result.ErrorCode.ToString();
                    else
                        ngResultCode = "API_ERROR";
                    foreach (var report in cancelOrdersResult.Result.InstructionReports)
                    {
                        if (report.ErrorCode.HasValue)
                        {
                            ngResultCode = report.ErrorCode.ToString();
                        }
                    }
                }
            }
            else if (cancelOrdersResult.Error != null)
                ngResultCode = cancelOrdersResult.Error.Message;
            else
                ngResultCode = "API_ERROR";
            // Every branch above except a successful Result sets ngResultCode, so non-null here
            // always means the cancel failed.
            if (ngResultCode != null)
            {
                // The header comes from GetExchangeError, not from the cancel result.
                resp = new UpdateBetsResp { errorCode = UpdateBetsErrorEnum.API_ERROR, ngErrorCode = ngResultCode, header = GetExchangeError() };
                return resp;
            }
            return null;
        }

        /// <summary>
        /// Builds one LIMIT PlaceInstruction per bet for this task's selection and side; price,
        /// size and persistence come from each bet through createLimitOrder.
        /// </summary>
        private PlaceOrdersRequest convertToPlaceOrdersRequest(UpdateBetsRequest Request)
        {
            var placeOrdersRequest = new PlaceOrdersRequest();
            var placeOrders = new PlaceOrders();
            var placeInstr = new List<PlaceInstruction>();

            placeOrders.MarketId = this.marketId;

            foreach (var bet in Request.bets)
            {
                var betInstr = new PlaceInstruction();
                betInstr.OrderType = OrderType.LIMIT;
                betInstr.SelectionId = this.selectionId;
                // A zero handicap leaves Handicap null; any other value, including a negative one,
                // is set.
                if (this.handicap != 0.0)
                    betInstr.Handicap = new double?(this.handicap);
                // Only B maps to BACK; every other bet type becomes LAY.
                betInstr.Side = this.betType == BetTypeEnum.B ? Side.BACK : Side.LAY;

                betInstr.LimitOrder = createLimitOrder(bet);
                placeInstr.Add(betInstr);
            }
            placeOrders.Instructions = placeInstr;
            placeOrdersRequest.Params = placeOrders;
            return placeOrdersRequest;
        }

        private LimitOrder createLimitOrder(UpdateBets bet)
        {
            var limitOrderObj = new LimitOrder();
            // Maps NONE to LAPSE and IP to PERSIST; any other persistence value becomes KEEP.
            limitOrderObj.PersistenceType = bet.newBetPersistenceType == BetPersistenceTypeEnum.NONE ? PersistenceType.LAPSE : bet.newBetPersistenceType == BetPersistenceTypeEnum.IP ? PersistenceType.PERSIST : PersistenceType.KEEP;
            limitOrderObj.Price = bet.newPrice == null ? bet.oldPrice.Value : bet.newPrice.Value;
            // The new order takes the full new size, because the old bet has already been
            // cancelled in full.
            limitOrderObj.Size = bet.newSize;
            return limitOrderObj;
        }

        /// <summary>
        /// Adds one row per place instruction report. Every row gets the first bet's id as betId,
        /// the stored newSize and newPrice, and sizeCancelled 0. If Result or its reports are null,
        /// betResults is an empty array while errorCode and ngErrorCode still describe the failure.
        /// </summary>
        protected UpdateBetsResp convertResponse(PlaceOrdersResult placeOrdersResult)
        {
            UpdateBetsErrorEnum errorCode = getUpdateBetsErrorEnum(placeOrdersResult);
            string ngErrorCode = getNgErrorCode(placeOrdersResult);
            List<UpdateBetsResult> betResults = new List<UpdateBetsResult>();

            if (placeOrdersResult.Result != null && placeOrdersResult.Result.InstructionReports != null)
            foreach (var instruction in placeOrdersResult.Result.InstructionReports)
            {
                // A row counts as success only when the instruction's error code maps to OK.
                var resultCode = getUpdateBetsResultEnum(instruction.ErrorCode);
                betResults.Add(new UpdateBetsResult
                {
                    betId = this.oldBetId,
                    newBetId = IdConverter.ToBetfairBetId(instruction.BetId),
                    success = resultCode == UpdateBetsResultEnum.OK,
                    resultCode = resultCode,
                    ngResultCode = instruction.ErrorCode == null ? null : instruction.ErrorCode.ToString(),
                    sizeCancelled = 0D,
                    newSize = newSize,
                    newPrice = newPrice
                });
            }
            var result = new UpdateBetsResp { errorCode = errorCode, ngErrorCode = ngErrorCode, header = ApiNgTask.ExchangeHeader(placeOrdersResult), betResults = betResults.ToArray() };
            return result;
        }

        /// <summary>
        /// Returns null when Result exists without a report-level code, even if its status is not
        /// SUCCESS. With no Result, it returns Error.Message, or "API_ERROR" when Error is also
        /// null.
        /// </summary>
        private string getNgErrorCode(PlaceOrdersResult placeOrdersResult)
        {
            if (placeOrdersResult.Result != null)
            {
                if (placeOrdersResult.Result.ErrorCode.HasValue)
                    return placeOrdersResult.Result.ErrorCode.ToString();
                else
                    return null;
            }
            else
            {
                if (placeOrdersResult.Error != null)
                    return placeOrdersResult.Error.Message;
                else
                    return "API_ERROR";
            }
        }

        /// <summary>
        /// OK only when a Result exists and its status is SUCCESS; anything else, including a
        /// missing Result, becomes API_ERROR.
        /// </summary>
        private UpdateBetsErrorEnum getUpdateBetsErrorEnum(PlaceOrdersResult placeOrdersResult)
        {
            if (placeOrdersResult.Result == null)
                return UpdateBetsErrorEnum.API_ERROR;
            if (placeOrdersResult.Result.Status != ExecutionReportStatus.SUCCESS)
                return UpdateBetsErrorEnum.API_ERROR;
            return UpdateBetsErrorEnum.OK;
        }

    }


    /// <summary>
    /// Handles a size increase alone: the existing bet stays, and an extra bet for the difference
    /// is placed at the new price.
    /// </summary>
    public class UpdatePlaceBetsTask : UpdateBetsBase
    {
        public UpdatePlaceBetsTask(BettingExchangeType Exchange, string marketId, BetTypeEnum betType, long selectionId, double handicap) : base(Exchange, marketId, betType, selectionId, handicap)
        {
        }

        public UpdateBetsResp Execute(UpdateBetsRequest Request)
        {
            var bet = Request.bets[0];
            // Rounding to two decimals removes floating-point residue from the subtraction: 2.3 −
            // 2.0 gives 0.2999999999999998 in double, which rounds to 0.3. With oldSize 10 and
            // newSize 15.5, the extra bet is 5.5.
            this.newSize = Math.Round(bet.newSize - bet.oldSize, 2);
            // Unlike the cancel-then-place path there is no fallback here; a null newPrice throws
            // InvalidOperationException before the try.
            this.newPrice = bet.newPrice.Value;
            this.oldBetId = bet.betId;

            try
            {
                // No cancel step runs, so the original bet keeps its size and betResults reports
                // only the new order's id.
                var placeOrdersRequest = convertRequest(Request);
                var placeOrdersResult = ApiNg.MakeCall<PlaceOrdersResult>(placeOrdersRequest);
                if (placeOrdersResult == null)
                    return BetFairJsonError();

                return convertResponse(placeOrdersResult);
            }
            catch (WebException WExp)
            {
                return BetFairWebException(WExp);
            }
        }

        private PlaceOrdersRequest convertRequest(UpdateBetsRequest Request)
        {
            var placeOrdersRequest = new PlaceOrdersRequest();
            var placeOrders = new PlaceOrders();
            var placeInstr = new List<PlaceInstruction>();

            placeOrders.MarketId = this.marketId;

            foreach (var bet in Request.bets)
            {
                var betInstr = new PlaceInstruction();
                betInstr.OrderType = OrderType.LIMIT;
                betInstr.SelectionId = this.selectionId;
                if (this.handicap != 0.0)
                    betInstr.Handicap = new double?(this.handicap);
                betInstr.Side = this.betType == BetTypeEnum.B ? Side.BACK : Side.LAY;

                betInstr.LimitOrder = createLimitOrder(bet);
                placeInstr.Add(betInstr);
            }
            placeOrders.Instructions = placeInstr;
            placeOrdersRequest.Params = placeOrders;
            return placeOrdersRequest;
        }

        private LimitOrder createLimitOrder(UpdateBets bet)
        {
            var limitOrderObj = new LimitOrder();
            limitOrderObj.PersistenceType = bet.newBetPersistenceType == BetPersistenceTypeEnum.NONE ? PersistenceType.LAPSE : bet.newBetPersistenceType == BetPersistenceTypeEnum.IP ? PersistenceType.PERSIST : PersistenceType.KEEP;
            limitOrderObj.Price = bet.newPrice == null ? bet.oldPrice.Value : bet.newPrice.Value;
            // Uses the rounded difference stored in newSize, not bet.newSize; if there are several
            // bets, each order gets the first bet's difference.
            limitOrderObj.Size = newSize;
            return limitOrderObj;
        }

        protected UpdateBetsResp convertResponse(PlaceOrdersResult placeOrdersResult)
        {
            var errorCode = getUpdateBetsErrorEnum(placeOrdersResult);
            string ngErrorCode = getNgErrorCode(placeOrdersResult);
            var betResults = new List<UpdateBetsResult>();

            if (placeOrdersResult.Result != null)
            {
                if (placeOrdersResult.Result.InstructionReports != null)
                {
                    foreach (var instruction in placeOrdersResult.Result.InstructionReports)
                    {
                        UpdateBetsResultEnum resultCode = getUpdateBetsResultEnum(instruction.ErrorCode);
                        string ngResultCode = null;
                        if (instruction.ErrorCode != null)
                        {
                            // When an instruction reports ERROR_IN_ORDER and the report-level code
                            // is set, the row carries the report-level code, so it names why the
                            // whole order failed.
                            if (instruction.ErrorCode.Value == InstructionReportErrorCode.ERROR_IN_ORDER && placeOrdersResult.Result.ErrorCode.HasValue)
                            {
                                ngResultCode = placeOrdersResult.Result.ErrorCode.Value.ToString();
                            }
                            else
                            {
                                // In every other case the row carries the instruction's own code;
                                // no code leaves ngResultCode null.
                                ngResultCode = instruction.ErrorCode.ToString();
                            }
                        }

                        betResults.Add(new UpdateBetsResult
                        {
                            betId = this.oldBetId,
                            newBetId = IdConverter.ToBetfairBetId(instruction.BetId),
                            success = resultCode == UpdateBetsResultEnum.OK,
                            resultCode = resultCode,
                            ngResultCode = ngResultCode,
                            sizeCancelled = 0D,
                            newSize = newSize,
                            newPrice = newPrice
                        });
                    }
                }
            }
            var result = new UpdateBetsResp { errorCode = errorCode, ngErrorCode = ngErrorCode, header = ApiNgTask.ExchangeHeader(placeOrdersResult), betResults = betResults.ToArray() };
            return result;
        }

        private string getNgErrorCode(PlaceOrdersResult placeOrdersResult)
        {
            if (placeOrdersResult.Result != null)
            {
                if (placeOrdersResult.Result.ErrorCode.HasValue)
                    return placeOrdersResult.Result.ErrorCode.ToString();
                else
                    return null;
            }
            else
            {
                if (placeOrdersResult.Error != null)
                    return placeOrdersResult.Error.Message;
                else
                    return "API_ERROR";
            }
        }

        private UpdateBetsErrorEnum getUpdateBetsErrorEnum(PlaceOrdersResult placeOrdersResult)
        {
            if (placeOrdersResult.Result == null)
                return UpdateBetsErrorEnum.API_ERROR;
            if (placeOrdersResult.Result.Status != ExecutionReportStatus.SUCCESS)
                return UpdateBetsErrorEnum.API_ERROR;
            return UpdateBetsErrorEnum.OK;
        }

    }

    /// <summary>
    /// Chooses and runs the update task that matches what changed on the request's first bet.
    /// </summary>
    public class UpdatesBetsTask
    {
        private BettingExchangeType exchange;
        private BetTypeEnum betType;
        private string marketId;
        private long selectionId;
        private double handicap;

        public UpdatesBetsTask(BettingExchangeType Exchange, string marketId, BetTypeEnum betType, SelectionKey selectionKey)
        {
            this.exchange = Exchange;
            // Replace works on every occurrence anywhere in the id: "UK123" becomes "1.123" and
            // "AUS456" becomes "2.456". The "UK" pass runs first, so its output is then scanned
            // for "AUS".
            this.marketId = marketId.Replace("UK", "1.");
            this.marketId = this.marketId.Replace("AUS", "2.");
            this.betType = betType;
            this.selectionId = selectionKey.SelectionId;
            this.handicap = selectionKey.Handicap;
        }

        public UpdateBetsResp Execute(UpdateBetsRequest Request)
        {
            // Counts how many of price, persistence and size differ between the old and new
            // values, from 0 to 3.
            int state = 0;
            UpdateBetsResp resp = null;

            var bet = Request.bets[0];
            double? newPrice = bet.newPrice;
            // Nullable comparison: a null price against a set price counts as a change, and two
            // nulls count as equal.
            if (bet.newPrice != bet.oldPrice)
                state++;
            if (bet.newBetPersistenceType != bet.oldBetPersistenceType)
                state++;
            if (bet.newSize != bet.oldSize)
                state++;

            // Checks run in this order: two or more changes, then persistence, price and size in
            // turn. For example, a new price of 2.5 and a size going from 10 to 12 give state 2,
            // which goes to cancel-then-place instead of UpdatePlaceBetsTask.
            if (state > 1)
            {
                UpdatesBetsCancelPlaceTask task = new UpdatesBetsCancelPlaceTask(this.exchange, this.marketId, this.betType, this.selectionId, this.handicap);
                resp = task.Execute(Request);
            }
            else if (bet.newBetPersistenceType != bet.oldBetPersistenceType)
            {
                var task = new UpdateUpdateBetsTask(this.exchange, this.marketId, this.betType, this.selectionId, this.handicap);
                resp = task.Execute(Request);
            }
            else if (bet.newPrice != bet.oldPrice)
            {
                var task = new UpdateReplaceBetsTask(this.exchange, this.marketId, this.betType, this.selectionId, this.handicap);
                resp = task.Execute(Request);
            }
            else if (bet.newSize < bet.oldSize)
            {
                var task = new UpdateCancelBetsTask(this.exchange, this.marketId, this.betType, this.selectionId, this.handicap);
                resp = task.Execute(Request);
            }
            else if (bet.newSize > bet.oldSize)
            {
                var task = new UpdatePlaceBetsTask(this.exchange, this.marketId, this.betType, this.selectionId, this.handicap);
                resp = task.Execute(Request);
            }
            // Null when nothing changed, since no branch runs and resp keeps its initial value.
            return resp;
        }
    }

}
