/*
 * Turns an UpdateBetsReq into an API-NG UpdateOrdersRequest, sends it through ApiNg.MakeCall, and
 * maps the UpdateOrdersResult back into an UpdateBetsResp. Execute first copies the size, price
 * and bet id of the first bet into inherited fields. convertResponse later stamps that size and
 * price onto every result row. The market id comes from the constructor, not from the request. A
 * null result becomes BetFairJsonError, and a WebException becomes BetFairWebException.
 */
using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.TaskBase;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace BetfairAPI.ApiNg_Proxy
{
    public class UpdateUpdateBetsTask : UpdateBetsBase
    {
        public UpdateUpdateBetsTask(BettingExchangeType Exchange, String marketId, BetfairAPI.Betfair.Sports.Exchange.BetTypeEnum betType, long selectionId, double handicap)
            : base(Exchange, marketId, betType, selectionId, handicap)
        {

        }

        public BetfairAPI.Betfair.Sports.Exchange.UpdateBetsResp Execute(BetfairAPI.Betfair.Sports.Exchange.UpdateBetsReq Request)
        {
            // These reads sit outside the try. An empty bets array or a null newPrice therefore
            // throws straight to the caller instead of producing an error response.
            UpdateBets updateBets = Request.bets[0];
            newSize = updateBets.newSize;
            newPrice = updateBets.newPrice.Value;
            oldBetId = updateBets.betId;

            try
            {
                UpdateOrdersRequest updateOrdersRequest = convertRequest(Request);
                UpdateOrdersResult updateOrdersResult = ApiNg.MakeCall<UpdateOrdersResult>(updateOrdersRequest);
                if (updateOrdersResult == null)
                    return BetFairJsonError();

                return convertResponse(updateOrdersResult);
            }
            catch (WebException webex)
            {
                return BetFairWebException(webex);
            }
        }

        /// <summary>
        /// Builds one instruction per bet, carrying only the bet id (formatted with
        /// DecompressionCulture) and the converted persistence type. The new size and price are not
        /// sent.
        /// </summary>
        private UpdateOrdersRequest convertRequest(UpdateBetsReq Request)
        {
            UpdateOrdersRequest Result = new UpdateOrdersRequest();
            UpdateOrders updateOrdersParams = new UpdateOrders();
            List<UpdateInstruction> updateInstructions = new List<UpdateInstruction>();
            updateOrdersParams.MarketId = marketId;
            foreach (UpdateBets updateBets in Request.bets)
            {
                UpdateInstruction updateInstruction = new UpdateInstruction();
                updateInstruction.BetId = updateBets.betId.ToString(BetfairAPITask.DecompressionCulture);
                updateInstruction.NewPersistenceType = IdConverter.convertPersistenceType(updateBets.newBetPersistenceType);
                updateInstructions.Add(updateInstruction);
            }
            updateOrdersParams.Instructions = updateInstructions;

            Result.Params = updateOrdersParams;
            return Result;
        }

        /// <summary>
        /// Produces one row per instruction report. If Result or InstructionReports is null,
        /// betResults is an empty array while the error fields still report API_ERROR. newBetId and
        /// sizeCancelled are fixed at 0. success is true only when the mapped result code is OK.
        /// </summary>
        private BetfairAPI.Betfair.Sports.Exchange.UpdateBetsResp convertResponse(UpdateOrdersResult updateOrdersResult)
        {
            UpdateBetsErrorEnum updateBetsErrorEnum = getUpdateBetsErrorEnum(updateOrdersResult);
            String ngErrorCode = getNgErrorCode(updateOrdersResult);

            List<BetfairAPI.Betfair.Sports.Exchange.UpdateBetsResult> betResults = new List<Betfair.Sports.Exchange.UpdateBetsResult>();
            if (updateOrdersResult.Result != null && updateOrdersResult.Result.InstructionReports != null)
            {
                foreach (var Result in updateOrdersResult.Result.InstructionReports)
                {
                    UpdateBetsResultEnum Value = getUpdateBetsResultEnum(Result.ErrorCode);
                    betResults.Add(new BetfairAPI.Betfair.Sports.Exchange.UpdateBetsResult()
                    {
                        betId = IdConverter.ToBetfairBetId(Result.Instruction.BetId),
                        newBetId = 0,
                        success = Value == UpdateBetsResultEnum.OK,
                        resultCode = Value,
                        ngResultCode = Result.ErrorCode?.ToString(),
                        sizeCancelled = 0,
                        newSize = newSize,
                        newPrice = newPrice
                    });
                }
            }

            return new BetfairAPI.Betfair.Sports.Exchange.UpdateBetsResp()
            {
                errorCode = updateBetsErrorEnum,
                ngErrorCode = ngErrorCode,
                header = ApiNgTask.ExchangeHeader(updateOrdersResult),
                betResults = betResults.ToArray()
            };
        }

        /// <summary>
        /// A missing Result and any non-SUCCESS status both yield API_ERROR, so the two cases
        /// cannot be told apart here. getNgErrorCode carries the detail instead.
        /// </summary>
        private UpdateBetsErrorEnum getUpdateBetsErrorEnum(UpdateOrdersResult updateOrdersResult)
        {
            if (updateOrdersResult.Result == null)
            {
                return UpdateBetsErrorEnum.API_ERROR;
            }

            if (updateOrdersResult.Result.Status != ExecutionReportStatus.SUCCESS)
            {
                return UpdateBetsErrorEnum.API_ERROR;
            }
            return UpdateBetsErrorEnum.OK;
        }

        /// <summary>
        /// Checked in order: with no Result and no Error it returns "API_ERROR"; with no Result but
        /// an Error it returns Error.Message; with a Result that has an ErrorCode it returns the
        /// code name, such as "INSUFFICIENT_FUNDS"; otherwise it returns null.
        /// </summary>
        private String getNgErrorCode(UpdateOrdersResult updateOrdersResult)
        {
            if (updateOrdersResult.Result == null)
            {
                if (updateOrdersResult.Error == null)
                {
                    return UpdateBetsErrorEnum.API_ERROR.ToString();
                }
                else
                {
                    return updateOrdersResult.Error.Message;
                }
            }
            if (updateOrdersResult.Result.ErrorCode.HasValue)
            {
                return updateOrdersResult.Result.ErrorCode.ToString();
            }
            return null;
        }
    }
}
