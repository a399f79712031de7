/*
 * Moves bets on one market to a new price through the replaceOrders call, whose reports pair a
 * cancel half with a place half. Execute stores the first requested bet's new size, price and id
 * in the inherited fields, builds the request, sends it with ApiNg.MakeCall and maps the reply. A
 * null reply or a WebException becomes an error response. convertResponse turns each instruction
 * report into the old id, new id, size cancelled, and the new size and price of the placed order.
 */
using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.TaskBase;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace BetfairAPI.ApiNg_Proxy
{
    public class UpdateReplaceBetsTask : UpdateBetsBase
    {

        public UpdateReplaceBetsTask(BettingExchangeType Exchange, string marketId, BetTypeEnum betType, long selectionId, double handicap)
            : base(Exchange, marketId, betType, selectionId, handicap)
        {
        }

        public UpdateBetsResp Execute(UpdateBetsReq Request)
        {
            // At least one bet is required; an empty array throws here, outside the try.
            UpdateBets updateBet = Request.bets[0];
            newSize = updateBet.newSize;
            // newPrice must be set before convertRequest runs, since every instruction takes its
            // price from this field.
            newPrice = (double)updateBet.newPrice;
            oldBetId = updateBet.betId;
            try
            {
                ReplaceOrdersRequest replaceOrdersRequest = convertRequest(Request);

                ReplaceOrdersResult replaceOrdersResult = ApiNg.MakeCall<ReplaceOrdersResult>(replaceOrdersRequest);

                if (replaceOrdersResult == null)
                    return BetFairJsonError();

                return convertResponse(replaceOrdersResult);
            }
            catch (WebException we)
            {
                return BetFairWebException(we);
            }
        }

        private ReplaceOrdersRequest convertRequest(UpdateBetsReq Request)
        {
            ReplaceOrdersRequest replaceOrdersRequest = new ReplaceOrdersRequest();
            ReplaceOrders replaceOrders = new ReplaceOrders();
            List<ReplaceInstruction> replaceInstructions = new List<ReplaceInstruction>();

            replaceOrders.MarketId = marketId;
            foreach (UpdateBets updateBet in Request.bets)
            {
                ReplaceInstruction replaceInstruction = new ReplaceInstruction();
                replaceInstruction.BetId = updateBet.betId.ToString(BetfairAPITask.DecompressionCulture);
                // Every instruction gets the first bet's price stored by Execute, not each bet's
                // own newPrice; only a price is sent, no size.
                replaceInstruction.NewPrice = newPrice;
                replaceInstructions.Add(replaceInstruction);
            }
            replaceOrders.Instructions = replaceInstructions;

            replaceOrdersRequest.Params = replaceOrders;
            return replaceOrdersRequest;
        }

        private UpdateBetsResp convertResponse(ReplaceOrdersResult replaceOrdersResult)
        {
            UpdateBetsErrorEnum updateBetsErrorEnum = getUpdateBetsErrorEnum(replaceOrdersResult);
            string ngErrorCode = getNgErrorCode(replaceOrdersResult);

            List<UpdateBetsResult> updateBetsResultList = new List<UpdateBetsResult>();

            // No Result means the loop is skipped, leaving betResults empty.
            if (replaceOrdersResult.Result != null)
            foreach (ReplaceInstructionReport replaceInstructionReport in replaceOrdersResult.Result.InstructionReports)
            {
                UpdateBetsResultEnum updateBetsResultEnum = getUpdateBetsResultEnum(replaceInstructionReport.ErrorCode);

                // The old id comes from the cancel half of the report. When the place half is
                // missing, the new id, size and price are all 0, and a null cancelled size also
                // becomes 0.
                updateBetsResultList.Add(
                    new UpdateBetsResult()
                    {
                        betId = IdConverter.ToBetfairBetId(replaceInstructionReport.CancelInstructionReport.Instruction.BetId),
                        newBetId = replaceInstructionReport.PlaceInstructionReport == null ? 0 : IdConverter.ToBetfairBetId(replaceInstructionReport.PlaceInstructionReport.BetId),
                        success = updateBetsResultEnum == UpdateBetsResultEnum.OK,
                        resultCode = updateBetsResultEnum,
                        ngResultCode = replaceInstructionReport.ErrorCode == null ? null : replaceInstructionReport.ErrorCode.ToString(),
                        sizeCancelled = replaceInstructionReport.CancelInstructionReport.SizeCancelled ?? 0,
                        newSize = replaceInstructionReport.PlaceInstructionReport == null ? 0 : getNewSize(replaceInstructionReport.PlaceInstructionReport),
                        newPrice = replaceInstructionReport.PlaceInstructionReport == null ? 0 : getNewPrice(replaceInstructionReport.PlaceInstructionReport),
                    });
            }

            return new UpdateBetsResp()
            {
                errorCode = updateBetsErrorEnum,
                ngErrorCode = ngErrorCode,
                header = ExchangeHeader(replaceOrdersResult),
                betResults = updateBetsResultList.ToArray()
            };
        }

        /// <summary>
        /// The size reported depends on the kind of order placed: a limit order gives its stake,
        /// the two on-close kinds give their liability, and an instruction with none of them gives
        /// 0. The checks run in that order, so the first non-null kind wins.
        /// </summary>
        private double getNewSize(PlaceInstructionReport placeInstructionReport)
        {
            if (placeInstructionReport.Instruction.LimitOrder != null)
                return placeInstructionReport.Instruction.LimitOrder.Size;

            if (placeInstructionReport.Instruction.LimitOnCloseOrder != null)
                return placeInstructionReport.Instruction.LimitOnCloseOrder.Liability;

            if (placeInstructionReport.Instruction.MarketOnCloseOrder != null)
                return placeInstructionReport.Instruction.MarketOnCloseOrder.Liability;

            return 0;
        }

        /// <summary>
        /// Market-on-close orders carry no price here, so they fall through to 0, like an
        /// instruction with no order set.
        /// </summary>
        private double getNewPrice(PlaceInstructionReport placeInstructionReport)
        {
            if (placeInstructionReport.Instruction.LimitOrder != null)
                return placeInstructionReport.Instruction.LimitOrder.Price;

            if (placeInstructionReport.Instruction.LimitOnCloseOrder != null)
                return placeInstructionReport.Instruction.LimitOnCloseOrder.Price;

            return 0;
        }

        private UpdateBetsErrorEnum getUpdateBetsErrorEnum(ReplaceOrdersResult replaceOrdersResult)
        {
            if (replaceOrdersResult.Result == null)
                return UpdateBetsErrorEnum.API_ERROR;

            // Only SUCCESS maps to OK; any other status becomes API_ERROR.
            switch (replaceOrdersResult.Result.Status)
            {
                case ExecutionReportStatus.SUCCESS:
                    return UpdateBetsErrorEnum.OK;
                default:
                    return UpdateBetsErrorEnum.API_ERROR;
            }
        }

        private string getNgErrorCode(ReplaceOrdersResult replaceOrdersResult)
        {
            // A missing Result yields the error's message, or the text API_ERROR when there is no
            // error either; a present Result yields its error code as text, or null when it has
            // none.
            if (replaceOrdersResult.Result == null)
            {
                if (replaceOrdersResult.Error == null)
                    return "API_ERROR";

                return replaceOrdersResult.Error.Message;
            }

            if (replaceOrdersResult.Result.ErrorCode == null)
                return null;

            return replaceOrdersResult.Result.ErrorCode.ToString();
        }

    }
}
