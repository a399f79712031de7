/*
 * Turns an old-style cancel-bets request into one API-NG cancelOrders call for a single market and
 * maps the reply back. Execute builds one instruction per bet, makes the call and returns an
 * API_ERROR response when the reply is empty or the web call fails. convertResponse builds the
 * per-bet results and the overall error code from the reply.
 */
using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.TaskBase;
using System;
using System.Collections.Generic;
using System.Net;

namespace BetfairAPI.ApiNg_Proxy
{
    /// <summary>
    /// Cancels whole bets of one market through one cancel-orders call and maps the reply to the
    /// older cancel-bets response, one result per instruction report.
    /// </summary>
    public class CancelBetsTask : ApiNgTask
    {
        /// <summary>
        /// Exchange chooses the market id prefix; marketId is the number without it.
        /// </summary>
        private BettingExchangeType exchange;
        private long marketId;

        public CancelBetsTask(BettingExchangeType Exchange, long marketId)
        {
            this.exchange = Exchange;
            this.marketId = marketId;
        }

        public CancelBetsResp Execute(CancelBetsReq Request)
        {
            // The market id sent is the exchange's prefix followed by the number, formatted with
            // the shared culture.
            CancelOrders cancelOrders = new CancelOrders
            {
                MarketId = IdConverter.getMarketPrefix(exchange) + marketId.ToString(BetfairAPITask.DecompressionCulture),
                Instructions = new List<CancelInstruction>()
            };
            foreach (CancelBets bet in Request.bets)
            {
                // No size reduction: the whole remaining stake is cancelled.
                cancelOrders.Instructions.Add(new CancelInstruction { BetId = bet.betId.ToString(BetfairAPITask.DecompressionCulture) });
            }
            try
            {
                CancelOrdersResult cancelOrdersResult = ApiNg.MakeCall<CancelOrdersResult>(new CancelOrdersRequest { Params = cancelOrders });
                // A null result means the reply could not be read; it is reported as
                // INVALID_JSON_RESPONSE with a generic exchange header.
                if (cancelOrdersResult == null)
                {
                    return new CancelBetsResp { errorCode = CancelBetsErrorEnum.API_ERROR, minorErrorCode = "INVALID_JSON_RESPONSE", header = GetExchangeError() };
                }
                return convertResponse(cancelOrdersResult);
            }
            catch (WebException we)
            {
                // A failed web call reports the WebException status name, e.g. "Timeout", as the
                // minor code.
                return new CancelBetsResp { errorCode = CancelBetsErrorEnum.API_ERROR, minorErrorCode = we.Status.ToString(), header = GetExchangeError() };
            }
        }

        /// <summary>
        /// OK only for a SUCCESS report; otherwise API_ERROR with the exchange's code or message in
        /// minorErrorCode. A report without error code counts as a cancelled bet.
        /// </summary>
        private CancelBetsResp convertResponse(CancelOrdersResult cancelOrdersResult)
        {
            List<CancelBetsResult> results = new List<CancelBetsResult>();
            // No result or no reports leaves betResults empty.
            if (cancelOrdersResult.Result != null && cancelOrdersResult.Result.InstructionReports != null)
            {
                foreach (CancelInstructionReport report in cancelOrdersResult.Result.InstructionReports)
                {
                    // resultCode is OK for every report; only success shows whether that bet
                    // failed, and a missing cancelled size reads as 0.
                    results.Add(new CancelBetsResult
                    {
                        betId = IdConverter.ToBetfairBetId(report.Instruction.BetId),
                        resultCode = CancelBetsResultEnum.OK,
                        sizeCancelled = report.SizeCancelled ?? 0.0,
                        success = report.ErrorCode == null
                    });
                }
            }

            CancelBetsErrorEnum errorCode = CancelBetsErrorEnum.OK;
            string minorErrorCode = null;
            // The overall code is worked out apart from the reports, so a non-SUCCESS status still
            // comes with the per-bet results built above.
            if (cancelOrdersResult.Result == null)
            {
                errorCode = CancelBetsErrorEnum.API_ERROR;
                // With no result the call's error message is passed on, or "API_ERROR" when there
                // is none.
                minorErrorCode = cancelOrdersResult.Error == null ? "API_ERROR" : cancelOrdersResult.Error.Message;
            }
            else if (cancelOrdersResult.Result.Status != ExecutionReportStatus.SUCCESS)
            {
                errorCode = CancelBetsErrorEnum.API_ERROR;
                minorErrorCode = cancelOrdersResult.Result.ErrorCode == null ? "API_ERROR" : cancelOrdersResult.Result.ErrorCode.ToString();
            }

            return new CancelBetsResp
            {
                errorCode = errorCode,
                minorErrorCode = minorErrorCode,
                header = ExchangeHeader(cancelOrdersResult),
                betResults = results.ToArray()
            };
        }
    }
}
