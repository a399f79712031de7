/*
 * Converts a Betfair-style update-bets request into a Betdaq UpdateOrdersNoReceipt call and maps
 * the answer back. Execute holds Betdaq.UpdateBetsLock across the call and the mapping, so updates
 * from callers that take that lock go out one at a time. Each order carries the withdrawal
 * sequence and selection reset count of the market its existing bet belongs to, found through
 * Betdaq.Orders by bet id.
 */
using System.Collections.Generic;
using System.Linq;
using BetfairAPI.Betfair.Sports.Exchange;

namespace BetfairAPI.Betdaq.Proxy.Tasks
{
    class UpdateBetsTask : BetdaqTask
    {
        protected UpdateBetsReq request;

        public UpdateBetsTask(UpdateBetsReq request)
        {
            this.request = request;
        }

        public UpdateBetsResp Execute()
        {
            lock(Betdaq.UpdateBetsLock)
            {
                UpdateOrdersNoReceiptResponse betdaq = Betdaq.MakeWeightedCall<UpdateOrdersNoReceiptResponse>(() => Betdaq.Secure.UpdateOrdersNoReceipt(Request()));
                BetfairAPI.Betfair.Sports.Exchange.UpdateBetsResp betfair;

                //1. Get input parameter, call api:UpdateBets, Did the connect call failed? if failed, return.
                if (IsError(betdaq, out betfair))
                {
                    betfair.header = ExchangeHeader(betdaq);
                    return betfair;
                }

                //2. Process and return result.
                return Response(betdaq);
            }
        }

        protected UpdateOrdersNoReceiptRequest Request()
        {
            List<UpdateOrdersNoReceiptRequestItem> req = new List<UpdateOrdersNoReceiptRequestItem>();

            foreach (UpdateBets item in request.bets)
            {
                // Lock BetdaqProxy.Order[betID] because the same reference may be read/modified on the persistence thread at any time.

                byte withdrawalSequence;
                byte selectionResetCount;
                // OrderLock is held around both lookups because the order entry is shared with
                // another thread. The collection locks are nested inside it: OrderLock first, then
                // Withdrawals or SelectionResetCounts.
                lock (Betdaq.OrderLock)
                {
                    lock (Betdaq.Withdrawals)
                        withdrawalSequence = (byte)Betdaq.Withdrawals[IDConverter.ToBetfairMarketID(Betdaq.Orders[item.betId].MarketId)].Key;
                    lock (Betdaq.SelectionResetCounts)
                        selectionResetCount = (byte)Betdaq.SelectionResetCounts[IDConverter.ToBetfairMarketID(Betdaq.Orders[item.betId].MarketId)][IDConverter.ToBetfairMarketID(Betdaq.Orders[item.betId].SelectionId)];
                }


                // Price falls back from newPrice to oldPrice to 0, so with newPrice null and
                // oldPrice 2.5 the order keeps 2.5. DeltaStake converts the change newSize minus
                // oldSize, not the new size: a move from 10 to 15 gives 5.
                req.Add(new UpdateOrdersNoReceiptRequestItem()
                {
                    BetId = item.betId,
                    BetIdSpecified = true,
                    Price = IDConverter.ToBetdaqPrice(item.newPrice ?? item.oldPrice ?? 0),
                    DeltaStake = IDConverter.ToBetdaqStake(item.newSize - item.oldSize),

                    ExpectedSelectionResetCount = selectionResetCount,
                    ExpectedSelectionResetCountSpecified = true,
                    ExpectedWithdrawalSequenceNumber = withdrawalSequence,
                    ExpectedWithdrawalSequenceNumberSpecified = true,
                });
            }

            return new UpdateOrdersNoReceiptRequest()
            {
                Orders = req.ToArray(),
            };
        }

        /// <summary>
        /// Every returned order becomes a success under its BetId, and per-order outcomes are not
        /// examined. Orders is expected to be non-empty, which IsError checks.
        /// </summary>
        public UpdateBetsResp Response(UpdateOrdersNoReceiptResponse betdaq)
        {
            List<BetfairAPI.Betfair.Sports.Exchange.UpdateBetsResult> items = new List<BetfairAPI.Betfair.Sports.Exchange.UpdateBetsResult>();
            foreach (var pair in betdaq.Orders)
            {
                items.Add(new BetfairAPI.Betfair.Sports.Exchange.UpdateBetsResult()
                {
                    betId = pair.BetId,
                    success = true,
                });
            }
            return new BetfairAPI.Betfair.Sports.Exchange.UpdateBetsResp()
            {
                errorCode = BetfairAPI.Betfair.Sports.Exchange.UpdateBetsErrorEnum.OK,
                header = ExchangeHeader(betdaq),
                betResults = items.ToArray(),
            };
        }

        /// <summary>
        /// Two failures are possible: Code 0 with no orders gives API_ERROR with "Orders is null",
        /// and any non-zero Code gives API_ERROR with the server's description. The header is left
        /// for the caller to fill.
        /// </summary>
        public bool IsError(UpdateOrdersNoReceiptResponse betdaq, out BetfairAPI.Betfair.Sports.Exchange.UpdateBetsResp betfair)
        {
            betfair = new BetfairAPI.Betfair.Sports.Exchange.UpdateBetsResp();
            if (betdaq.ReturnStatus.Code == 0)
            {
                if (betdaq.Orders == null || betdaq.Orders.Length == 0)
                {
                    betfair.errorCode = BetfairAPI.Betfair.Sports.Exchange.UpdateBetsErrorEnum.API_ERROR;
                    betfair.minorErrorCode = "Orders is null";
                    return true;
                }
            }

            if (betdaq.ReturnStatus.Code != 0)
            {
                betfair.errorCode = BetfairAPI.Betfair.Sports.Exchange.UpdateBetsErrorEnum.API_ERROR;
                betfair.minorErrorCode = betdaq.ReturnStatus.Description;
                return true;
            }
            return false;
        }
    }
}
