/*
 * Base for tasks that run calls through BetdaqService and turn Betdaq response status into
 * Betfair-style headers. GlobalHeader builds the global header from a response, or from null when
 * nothing was called. ExchangeHeader then copies that result into the exchange namespace's header
 * type.
 */
using System;
using BetfairAPI.Betfair.Sports.Global;
using BetfairAPI.Betdaq.DataModels;

namespace BetfairAPI.Betdaq.Proxy.Tasks {
    abstract public class BetdaqTask {
        /// <summary>
        /// Virtual so a subclass can supply a different service; by default every task shares the
        /// singleton instance.
        /// </summary>
        public virtual BetdaqService Betdaq { get { return BetdaqService.Instance; } }

        public static APIResponseHeader GlobalHeader(BaseResponse response) {
            APIResponseHeader header = new APIResponseHeader();
            header.errorCode = APIErrorEnum.OK;
            header.timestamp = DateTime.UtcNow;
            // The session token is a fixed literal, not taken from the Betdaq response.
            header.sessionToken = "123";
            

            if (response != null && response.ReturnStatus != null) {
                // Only the listed codes change the header; any other code, including 0, leaves it
                // OK.
                switch (response.ReturnStatus.Code) {
                    case 1:
                    case 2:
                    case 137:
                    case 307:
                    case 308:
                    case 310:
                        header.errorCode = APIErrorEnum.INTERNAL_ERROR;
                        break;
                    case 406:
                        header.errorCode = APIErrorEnum.EXCEEDED_THROTTLE;
                        break;
                    case 533:
                        header.errorCode = APIErrorEnum.USER_NOT_SUBSCRIBED_TO_PRODUCT;
                        break;
                }

                // The Betdaq description is copied only when a code was mapped to an error.
                if (header.errorCode != APIErrorEnum.OK) {
                    header.minorErrorCode = response.ReturnStatus.Description;
                }
            }

            if (response != null) {
                // With a null response, as for the AUS funds path, the timestamp stays at the
                // current UTC time.
                header.timestamp = response.Timestamp.ToUniversalTime();
            }

            return header;
        }

        public static BetfairAPI.Betfair.Sports.Exchange.APIResponseHeader ExchangeHeader(BaseResponse response) {
            APIResponseHeader header = GlobalHeader(response);

            return new BetfairAPI.Betfair.Sports.Exchange.APIResponseHeader() {
                errorCode = (BetfairAPI.Betfair.Sports.Exchange.APIErrorEnum)header.errorCode,
                minorErrorCode = header.minorErrorCode,
                sessionToken = header.sessionToken,
                timestamp = header.timestamp
            };
        }
    }
}
