/*
 * Cancels or shrinks bets on one market through the cancelOrders call. Execute copies the first
 * requested bet's new size, price and id into the inherited fields, builds one cancel instruction
 * per bet and sends them with ApiNg.MakeCall. A null reply becomes an invalid-JSON error, a
 * WebException becomes an error carrying its status, and any other reply is mapped by
 * convertResponse.
 */
using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.TaskBase;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace BetfairAPI.ApiNg_Proxy
{
    public class UpdateCancelBetsTask : UpdateBetsBase
    {

        public UpdateCancelBetsTask(BettingExchangeType Exchange, string marketId, BetTypeEnum betType, long selectionId, double handicap)
            : base(Exchange, marketId, betType, selectionId, handicap)
        {
        }
        public UpdateBetsResp Execute(UpdateBetsReq Request)
        {
            // Request.bets needs at least one entry; because it is read here, before the try, an
            // empty array throws to the caller instead of becoming an error response.
            UpdateBets updateBet = Request.bets[0];
            newSize = updateBet.newSize;
            newPrice = (double)updateBet.newPrice;
            oldBetId = updateBet.betId;
            try
            {
                CancelOrdersRequest cancelOrdersRequest = convertRequest(Request);

                CancelOrdersResult cancelOrdersResult = ApiNg.MakeCall<CancelOrdersResult>(cancelOrdersRequest);

                if (cancelOrdersResult == null)
                    return BetFairJsonError();

                return convertResponse(cancelOrdersResult);
            }
            catch (WebException we)
            {
                return BetFairWebException(we);
            }
        }

        private CancelOrdersRequest convertRequest(UpdateBetsReq Request)
        {
            CancelOrdersRequest cancelOrdersRequest = new CancelOrdersRequest();
            CancelOrders cancelOrders = new CancelOrders();
            List<CancelInstruction> cancelInstructions = new List<CancelInstruction>();

            // All instructions share the one market id set in the constructor.
            cancelOrders.MarketId = marketId;
            foreach(UpdateBets updateBet in Request.bets)
            {
                CancelInstruction cancelInstruction = new CancelInstruction();
                cancelInstruction.BetId = updateBet.betId.ToString(BetfairAPITask.DecompressionCulture);
                // The cancel request carries the amount to remove, not the amount left: oldSize 20
                // and newSize 12.5 give a reduction of 7.5. Rounding to two places strips binary
                // noise, such as 3.0999999999999996 from 5.1 - 2.0, which becomes 3.1.
                cancelInstruction.SizeReduction = Math.Round(updateBet.oldSize - updateBet.newSize, 2);
                cancelInstructions.Add(cancelInstruction);
            }
            cancelOrders.Instructions = cancelInstructions;

            cancelOrdersRequest.Params = cancelOrders;
            return cancelOrdersRequest;
        }

        private UpdateBetsResp convertResponse(CancelOrdersResult cancelOrdersResult)
        {
            UpdateBetsErrorEnum updateBetsErrorEnum = getUpdateBetsErrorEnum(cancelOrdersResult);
            string ngErrorCode = getNgErrorCode(cancelOrdersResult);

            List<UpdateBetsResult> updateBetsResultList = new List<UpdateBetsResult>();

            // With no Result the loop is skipped, so betResults is an empty array while the error
            // fields come from the helpers below.
            if (cancelOrdersResult.Result != null)
            foreach (CancelInstructionReport cancelInstructionReport in cancelOrdersResult.Result.InstructionReports)
            {
                UpdateBetsResultEnum updateBetsResultEnum = getUpdateBetsResultEnum(cancelInstructionReport.ErrorCode);

                // Cancelling leaves no new bet, so newBetId is 0; newSize and newPrice echo the
                // first request bet's values saved by Execute, the same for every report.
                updateBetsResultList.Add(
                    new UpdateBetsResult()
                    {
                        betId = IdConverter.ToBetfairBetId(cancelInstructionReport.Instruction.BetId),
                        newBetId = 0,
                        success = updateBetsResultEnum == UpdateBetsResultEnum.OK,
                        resultCode = updateBetsResultEnum,
                        ngResultCode = cancelInstructionReport.ErrorCode == null ? null : cancelInstructionReport.ErrorCode.ToString(),
                        sizeCancelled = cancelInstructionReport.SizeCancelled,
                        newSize = newSize,

                        newPrice = newPrice,
                    });
            }

            return new UpdateBetsResp()
            {
                errorCode = updateBetsErrorEnum,
                ngErrorCode = ngErrorCode,
                header = ExchangeHeader(cancelOrdersResult),
                betResults = updateBetsResultList.ToArray()
            };
        }

        private UpdateBetsErrorEnum getUpdateBetsErrorEnum(CancelOrdersResult cancelOrdersResult)
        {
            if (cancelOrdersResult.Result == null)
                return UpdateBetsErrorEnum.API_ERROR;

            // Only SUCCESS counts as OK; every other status is reported as API_ERROR.
            switch (cancelOrdersResult.Result.Status)
            {
                case ExecutionReportStatus.SUCCESS:
                    return UpdateBetsErrorEnum.OK;

                default:
                    return UpdateBetsErrorEnum.API_ERROR;
            }
        }

        private string getNgErrorCode(CancelOrdersResult cancelOrdersResult)
        {
            // Without a Result, the error's message is used, or the text API_ERROR if that is
            // missing too; with a Result, its error code is returned as text, or null when it has
            // none.
            if (cancelOrdersResult.Result == null)
            {
                if (cancelOrdersResult.Error == null)
                    return "API_ERROR";

                return cancelOrdersResult.Error.Message;
            }

            if (cancelOrdersResult.Result.ErrorCode == null)
                return null;

            return cancelOrdersResult.Result.ErrorCode.ToString();
        }

    }
}
