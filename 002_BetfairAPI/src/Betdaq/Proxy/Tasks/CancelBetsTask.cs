/*
 * Translates a Betfair-style bet cancellation into a Betdaq CancelOrders call and maps the reply
 * back. Execute builds the Betdaq request with Request and sends it through
 * Betdaq.MakeWeightedCall. IsError then decides whether the reply is unusable, and only a reply
 * that passes reaches Response to build the success result. The request given to the constructor
 * is the only state, and Request reads it.
 */
using System.Collections.Generic;
using System.Linq;
using BetfairAPI.Betfair.Sports.Exchange;

namespace BetfairAPI.Betdaq.Proxy.Tasks
{
    class CancelBetsTask : BetdaqTask
    {
        protected CancelBetsReq request;

        public CancelBetsTask(CancelBetsReq request)
        {
            this.request = request;
        }

        public CancelBetsResp Execute()
        {
            // betdaq
            CancelOrdersResponse betdaq = Betdaq.MakeWeightedCall(() => Betdaq.Secure.CancelOrders(Request()));

            // can we use it?
            CancelBetsResp betfair;
            // IsError always creates betfair, so on error only the header still needs filling; on
            // success that instance is discarded and Response builds a fresh one.
            if (IsError(betdaq, out betfair))
            {
                // return error
                betfair.header = ExchangeHeader(betdaq);
                return betfair;
            }
            else
            {
                // return response
                return Response(betdaq);
            }
        }

        public CancelOrdersRequest Request()
        {
            // build Betdaq request
            List<long> handles = new List<long>();
            // Each Betfair betId becomes a Betdaq order handle unchanged and in input order; e.g.
            // bets 11 and 12 become OrderHandle [11, 12].
            foreach (CancelBets item in request.bets)
            {
                handles.Add(item.betId);
            }
            return new CancelOrdersRequest()
            {
                OrderHandle = handles.ToArray()
            };
        }

        public CancelBetsResp Response(CancelOrdersResponse betdaq)
        {
            // build Betfair response
            List<CancelBetsResult> results = new List<CancelBetsResult>();
            // There is one result per order Betdaq returns, so the results follow the handles in
            // the reply, not the request. Every entry is marked successful with code OK, and the
            // cancelled stake goes through IDConverter.ToBetfairStake.
            foreach (CancelOrdersResponseItem item in betdaq.Orders)
            {
                results.Add(new CancelBetsResult()
                {
                    betId = item.OrderHandle,
                    sizeCancelled = IDConverter.ToBetfairStake(item.cancelledForSideStake),
                    success = true,
                    resultCode = CancelBetsResultEnum.OK
                });
            }
            return new CancelBetsResp()
            {
                errorCode = CancelBetsErrorEnum.OK,
                header = ExchangeHeader(betdaq),
                betResults = results.ToArray()
            };
        }

        public bool IsError(CancelOrdersResponse betdaq, out CancelBetsResp betfair)
        {
            // default
            betfair = new CancelBetsResp();

            // check there is something returned
            if (betdaq.ReturnStatus.Code == 0)
            {
                // A zero status code with no orders, whether null or an empty array, is still an
                // API_ERROR, so Response never iterates a missing list.
                if (betdaq.Orders == null || betdaq.Orders.Length == 0)
                {
                    betfair.errorCode = CancelBetsErrorEnum.API_ERROR;
                    betfair.minorErrorCode = "Orders is null";
                    return true;
                }
            }

            // check for Betdaq error
            if (betdaq.ReturnStatus.Code != 0)
            {
                // errors
                switch (betdaq.ReturnStatus.Code)
                {
                    case 21:
                        betfair.errorCode = CancelBetsErrorEnum.API_ERROR;
                        break;
                    // Only code 137 gets its own error value; 21, 274, 299 and any other non-zero
                    // code all become API_ERROR, with Betdaq's description copied into
                    // minorErrorCode below.
                    case 137:
                        betfair.errorCode = CancelBetsErrorEnum.INVALID_NUMER_OF_CANCELLATIONS;
                        break;
                    case 274:
                        betfair.errorCode = CancelBetsErrorEnum.API_ERROR;
                        break;
                    case 299:
                        betfair.errorCode = CancelBetsErrorEnum.API_ERROR;
                        break;
                    default:
                        // setup Exchange error response
                        betfair.errorCode = CancelBetsErrorEnum.API_ERROR;
                        break;
                }

                // set error message
                betfair.minorErrorCode = betdaq.ReturnStatus.Description;

                // no good, so return
                return true;
            }

            // doesn't fail anywhere, so return it
            return false;
        }
    }
}
