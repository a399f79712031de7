/*
 * Holds the shared state and helpers for tasks that change existing exchange bets. The constructor
 * fixes the market and runner, subclasses fill in the new size, price and old bet id on each call,
 * and the helpers turn instruction error codes, null JSON replies and web failures into
 * UpdateBetsResp values.
 */
using BetfairAPI.Betfair.Sports.Exchange;
using System;
using System.Net;

namespace BetfairAPI.ApiNg_Proxy
{
    public abstract class UpdateBetsBase : ApiNgTask
    {

        protected BettingExchangeType exchange;

        protected BetTypeEnum betType;

        protected string marketId;

        protected long selectionId;

        protected double handicap;

        protected double newSize;

        protected double newPrice;

        protected long oldBetId;

        public UpdateBetsBase(BettingExchangeType Exchange, string marketId, BetTypeEnum betType, long selectionId, double handicap) 
        {
            this.exchange = Exchange;
            // Every "UK" in the id becomes "1.", so "UK123" is sent as "1.123".
            this.marketId = marketId.Replace("UK", "1.");
            this.betType = betType;
            this.selectionId = selectionId;
            this.handicap = handicap;
        }

        /// <summary>
        /// Any error code at all, whatever its value, maps to UNKNOWN_ERROR; only a missing code
        /// counts as OK.
        /// </summary>
        protected UpdateBetsResultEnum getUpdateBetsResultEnum(InstructionReportErrorCode? errorCode)
        {
            if (errorCode == null)
                return UpdateBetsResultEnum.OK;

            return UpdateBetsResultEnum.UNKNOWN_ERROR;
        }

        protected UpdateBetsResp BetFairJsonError()
        {
            return new UpdateBetsResp()
            {
                errorCode = UpdateBetsErrorEnum.API_ERROR,
                ngErrorCode = "INVALID_JSON_RESPONSE",
                header = GetExchangeError()
            };
        }

        protected UpdateBetsResp BetFairWebException(WebException we)
        {
            return new UpdateBetsResp()
            {
                errorCode = UpdateBetsErrorEnum.API_ERROR,
                ngErrorCode = we.Status.ToString(),
                header = GetExchangeError()
            };
        }

    }
}
