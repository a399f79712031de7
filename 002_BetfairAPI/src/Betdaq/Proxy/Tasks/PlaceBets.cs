/*
 * Converts Betfair-style place-bet requests into Betdaq PlaceOrdersWithReceipt calls and converts
 * the answers back. PlaceBetsTask builds one order per bet from per-market state held on Betdaq,
 * makes a weighted call on the Secure service, and maps the result through IsError and Response.
 * MultiPlaceBetsTask is used through its single Instance. It can hold requests that arrive between
 * BeginMulti and EndMulti and send them as one call, then split the returned orders back among the
 * callers in the order they queued. Each queued caller blocks on its own ManualResetEvent until
 * that batch has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BetfairAPI.Betdaq.Proxy.Tasks
{
    public class PlaceBetsTask : BetdaqTask
    {
        protected Betfair.Sports.Exchange.PlaceBetsReq request;

        public PlaceBetsTask(Betfair.Sports.Exchange.PlaceBetsReq request)
        {
            this.request = request;
        }

        protected PlaceBetsTask()
            : base()
        {
        }
        public BetfairAPI.Betfair.Sports.Exchange.PlaceBetsResp Execute()
        {
            PlaceOrdersWithReceiptResponse betdaq = Betdaq.MakeWeightedCall<PlaceOrdersWithReceiptResponse>(() => Betdaq.Secure.PlaceOrdersWithReceipt(Request(request)));

            return Execute(betdaq);
        }

        /// <summary>
        /// MultiPlaceBetsTask calls this with its slice of a batched response, so the mapping works
        /// the same whoever made the call.
        /// </summary>
        public BetfairAPI.Betfair.Sports.Exchange.PlaceBetsResp Execute(PlaceOrdersWithReceiptResponse betdaq)
        {
            BetfairAPI.Betfair.Sports.Exchange.PlaceBetsResp betfair;
            //1. Get input parameter, call api:PlaceBets, Did the connect call failed? if failed, return.
            if (IsError(betdaq, out betfair))
            {
                // On error the header is still filled from the Betdaq response, next to the error
                // code that IsError set.
                betfair.header = ExchangeHeader(betdaq);
                return betfair;
            }

            //2. Process and return result.
            return Response(betdaq);
        }

        /// <summary>
        /// For each bet, reads three pieces of per-market state, each under the lock of its own
        /// collection. The withdrawal sequence and selection reset count go on the order as the
        /// expected values. In the default unchecked context the (byte) casts keep only the low 8
        /// bits, so 300 would become 44.
        /// </summary>
        protected PlaceOrdersWithReceiptRequest Request(Betfair.Sports.Exchange.PlaceBetsReq request)
        {
            List<PlaceOrdersWithReceiptRequestItem> items = new List<PlaceOrdersWithReceiptRequestItem>();
            foreach (Betfair.Sports.Exchange.PlaceBets bet in request.bets)
            {
                byte withdrawalSequence;
                byte selectionResetCount;

                bool inRunning;
                lock (Betdaq.Withdrawals)
                    withdrawalSequence = (byte)Betdaq.Withdrawals[bet.marketId].Key;
                lock (Betdaq.SelectionResetCounts)
                    selectionResetCount = (byte)Betdaq.SelectionResetCounts[bet.marketId][bet.selectionId];
                lock (Betdaq.InRunningMarkets)
                    inRunning = Betdaq.InRunningMarkets[bet.marketId];

                // Polarity is 1 for a back bet (B) and 2 for anything else. Once the market is in
                // running, CancelOnInRunning is false; before that, both it and
                // CancelIfSelectionReset are true unless the bet persists in play (IP). Every
                // order uses PunterReferenceNumber 1 and a fill-and-kill threshold of 0.
                items.Add(new PlaceOrdersWithReceiptRequestItem()
                {
                    Price = IDConverter.ToBetdaqPrice(bet.price),
                    Stake = IDConverter.ToBetdaqStake(bet.size.Value),
                    Polarity = (bet.betType == Betfair.Sports.Exchange.BetTypeEnum.B ? (byte)1 : (byte)2),
                    SelectionId = bet.selectionId,
                    CancelOnInRunning = inRunning ? false : (bet.betPersistenceType != Betfair.Sports.Exchange.BetPersistenceTypeEnum.IP),
                    CancelOnInRunningSpecified = true,
                    CancelIfSelectionReset = (bet.betPersistenceType != Betfair.Sports.Exchange.BetPersistenceTypeEnum.IP),
                    CancelIfSelectionResetSpecified = true,
                    WithdrawalRepriceOption = 2,
                    WithdrawalRepriceOptionSpecified = true,
                    KillType = 4,//FillAndKill
                    FillOrKillThreshold = 0m,
                    FillOrKillThresholdSpecified = true,
                    ExpectedSelectionResetCount = selectionResetCount,
                    ExpectedWithdrawalSequenceNumber = withdrawalSequence,
                    PunterReferenceNumber = 1,
                });
            }
            return new PlaceOrdersWithReceiptRequest()
            {
                Orders = items.ToArray()
            };
        }
        /// <summary>
        /// Marks every returned order as an OK success, using its OrderHandle as betId and
        /// converting the matched stake and price back to Betfair units. Per-order status is not
        /// examined, and Orders is expected to be non-null, which IsError checks.
        /// </summary>
        public BetfairAPI.Betfair.Sports.Exchange.PlaceBetsResp Response(PlaceOrdersWithReceiptResponse betdaq)
        {
            List<Betfair.Sports.Exchange.PlaceBetsResult> items = new List<Betfair.Sports.Exchange.PlaceBetsResult>();
            foreach (PlaceOrdersWithReceiptResponseItem pair in betdaq.Orders)
            {
                items.Add(new BetfairAPI.Betfair.Sports.Exchange.PlaceBetsResult()
                {
                    betId = pair.OrderHandle,
                    success = true,
                    resultCode = BetfairAPI.Betfair.Sports.Exchange.PlaceBetsResultEnum.OK,
                    sizeMatched = IDConverter.ToBetfairStake(pair.MatchedStake),
                    averagePriceMatched = IDConverter.ToBetfairPrice(pair.MatchedPrice),
                });
            }
            return new BetfairAPI.Betfair.Sports.Exchange.PlaceBetsResp()
            {
                errorCode = BetfairAPI.Betfair.Sports.Exchange.PlaceBetsErrorEnum.OK,
                header = ExchangeHeader(betdaq),
                betResults = items.ToArray(),
            };
        }
        /// <summary>
        /// Two failures are possible: Code 0 with no orders gives API_ERROR with "Orders is null",
        /// and any non-zero Code gives API_ERROR with the server's description. The header is left
        /// for the caller to fill.
        /// </summary>
        public bool IsError(PlaceOrdersWithReceiptResponse betdaq, out BetfairAPI.Betfair.Sports.Exchange.PlaceBetsResp betfair)
        {
            betfair = new BetfairAPI.Betfair.Sports.Exchange.PlaceBetsResp();
            if (betdaq.ReturnStatus.Code == 0)
            {
                if (betdaq.Orders == null || betdaq.Orders.Length == 0)
                {
                    betfair.errorCode = BetfairAPI.Betfair.Sports.Exchange.PlaceBetsErrorEnum.API_ERROR;
                    betfair.minorErrorCode = "Orders is null";
                    return true;
                }
            }

            if (betdaq.ReturnStatus.Code != 0)
            {
                betfair.errorCode = BetfairAPI.Betfair.Sports.Exchange.PlaceBetsErrorEnum.API_ERROR;
                betfair.minorErrorCode = betdaq.ReturnStatus.Description;
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// The multi flag and the requests list are both guarded by the lock on requests.
    /// </summary>
    public class MultiPlaceBetsTask : PlaceBetsTask
    {
        public static readonly MultiPlaceBetsTask Instance = new MultiPlaceBetsTask();


        bool multi;
        List<RequestHelper> requests = new List<RequestHelper>();

        public void BeginMulti()
        {
            lock (requests)
            {
                multi = true;
            }
        }
        /// <summary>
        /// Snapshots and empties the queue under the lock, then runs the batch outside it, so Queue
        /// callers are not held up by the network call. If the batch throws, the exception reaches
        /// the caller of EndMulti, and the queued functions are still released.
        /// </summary>
        public void EndMulti()
        {
            RequestHelper[] arr;
            lock (requests)
            {
                multi = false;
                if (requests.Count == 0)
                    return;
                arr = requests.ToArray();
                requests.Clear();
            }

            Execute(arr);
        }
        /// <summary>
        /// Returns work to run later rather than a result. Outside multi mode the function places
        /// the bet alone when invoked. In multi mode it waits for the next EndMulti, so invoking it
        /// on the same thread before EndMulti blocks that thread indefinitely.
        /// </summary>
        public Func<BetfairAPI.Betfair.Sports.Exchange.PlaceBetsResp> Queue(BetfairAPI.Betfair.Sports.Exchange.PlaceBetsReq request)
        {
            bool shouldQueue;
            lock (requests)
            {
                shouldQueue = multi;
            }
            if (!shouldQueue)
                return () => ExecuteNonMulti(request);


            RequestHelper req = new RequestHelper()
            {
                Request = request,
                ManualResetEvent = new System.Threading.ManualResetEvent(false),
            };

            // multi is checked again under the lock because EndMulti may have run since the first
            // check, and adding the request then would leave it waiting for a later EndMulti.
            lock (requests)
            {
                if (!multi)
                    return () => ExecuteNonMulti(request);
                requests.Add(req);
            }
            return () =>
            {
                // WaitOne has no timeout, so this returns only after Execute(RequestHelper[]) has
                // finished with this helper. Response stays null if the batch failed.
                req.ManualResetEvent.WaitOne();
                if (req.Response == null)
                    throw new InvalidOperationException("The batched request failed before a response was received.");
                return new PlaceBetsTask(req.Request).Execute(req.Response);
            };
        }

        /// <summary>
        /// Pairs one caller's request with its slice of the batched response and with the event
        /// that signals the slice is ready.
        /// </summary>
        private class RequestHelper
        {
            public System.Threading.ManualResetEvent ManualResetEvent
            {
                get;
                set;
            }
            public Betfair.Sports.Exchange.PlaceBetsReq Request
            {
                get;
                set;
            }
            public PlaceOrdersWithReceiptResponse Response
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Runs a batch of one on the calling thread, so an exception from Execute reaches this
        /// caller directly.
        /// </summary>
        private BetfairAPI.Betfair.Sports.Exchange.PlaceBetsResp ExecuteNonMulti(
            BetfairAPI.Betfair.Sports.Exchange.PlaceBetsReq request)
        {
            RequestHelper req = new RequestHelper()
            {
                Request = request,
                ManualResetEvent = new System.Threading.ManualResetEvent(false),
            };
            Execute(new[]{ req });
            return new PlaceBetsTask(req.Request).Execute(req.Response);
        }

        /// <summary>
        /// Concatenates the bets of all helpers in array order, so the returned orders can be split
        /// back by position.
        /// </summary>
        private void Execute(RequestHelper[] requests)
        {
            List<BetfairAPI.Betfair.Sports.Exchange.PlaceBets> _bets = new List<BetfairAPI.Betfair.Sports.Exchange.PlaceBets>();

            foreach (RequestHelper helper in requests)
            {
                _bets.AddRange(helper.Request.bets);
            }

            try
            {
                PlaceOrdersWithReceiptRequest request = Request(new Betfair.Sports.Exchange.PlaceBetsReq()
                {
                     bets = _bets.ToArray()
                });
                PlaceOrdersWithReceiptResponse betdaq = Betdaq.MakeWeightedCall<PlaceOrdersWithReceiptResponse>(() => Betdaq.Secure.PlaceOrdersWithReceipt(request));
                int i = 0;
                foreach (RequestHelper helper in requests)
                {
                    // Each helper shares the batch's ReturnStatus and Timestamp. Example: helpers
                    // with 2 and 3 bets and 5 returned orders get orders 0-1 and 2-4; if only 3
                    // orders come back, the second helper gets only order 2.
                    helper.Response = new PlaceOrdersWithReceiptResponse();
                    helper.Response.ReturnStatus = betdaq.ReturnStatus;
                    helper.Response.Timestamp = betdaq.Timestamp;
                    // Returned orders are handed out in sequence, as many per helper as it has bets. A
                    // helper beyond the end of Orders gets none, and with Code 0 IsError then reports "Orders is null".
                    if (betdaq.Orders != null && i < betdaq.Orders.Length)
                    {
                        helper.Response.Orders = betdaq.Orders.Skip(i).Take(helper.Request.bets.Length).ToArray();
                        i += helper.Request.bets.Length;
                    }
                    helper.ManualResetEvent.Set();
                }
            }
            finally
            {
                // Setting an already set event has no effect, so this matters only when Request or
                // the call throws. In that case the waiters wake with a null Response.
                foreach (RequestHelper helper in requests)
                    helper.ManualResetEvent.Set();
            }
        }

    }

}
