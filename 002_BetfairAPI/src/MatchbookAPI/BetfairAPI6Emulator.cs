using BetfairAPI.Betfair.Sports.Global;
using System;
using System.Globalization;

namespace MatchbookAPI
{
    /// <summary>
    /// Base for the classes that reproduce the older version 6 interface. It holds the shared
    /// response-header helpers.
    /// </summary>
    abstract public class BetfairAPI6Emulator
    {
        /// <summary>
        /// A fixed culture, so formatting and parsing with it do not depend on the machine's
        /// regional settings.
        /// </summary>
        public static readonly CultureInfo DecompressionCulture = new CultureInfo("en-US");


        /// <summary>
        /// Overload for the Global service types. It has to stay field-for-field in step with the
        /// Exchange overload below. It echoes the caller's session token, so a null request header
        /// throws.
        /// </summary>
        public static BetfairAPI.Betfair.Sports.Global.APIResponseHeader DefaultBetfairAPI6ResponseHeader(BetfairAPI.Betfair.Sports.Global.APIRequestHeader APIRequestHeader)
        {
            return new BetfairAPI.Betfair.Sports.Global.APIResponseHeader
            {
                errorCode = BetfairAPI.Betfair.Sports.Global.APIErrorEnum.OK,         // Error code containing details of the request outcome.  See section 3 for possible enum values
                minorErrorCode = "",   // Minor error code providing information on any error message received.
                sessionToken = APIRequestHeader.sessionToken,     // This value is populated when login request returns SUCCESS
                timestamp = DateTime.Now.ToUniversalTime(), // UTC time (yyyy-mm-ddThh:mm:ssZ) at which response to request generated
            };
        }


       /// <summary>
       /// The same header as above, built for the Exchange namespace's distinct but identically
       /// shaped types.
       /// </summary>
       public static BetfairAPI.Betfair.Sports.Exchange.APIResponseHeader DefaultBetfairAPI6ResponseHeader(BetfairAPI.Betfair.Sports.Exchange.APIRequestHeader APIRequestHeader)
        {
            return new BetfairAPI.Betfair.Sports.Exchange.APIResponseHeader
            {
                errorCode = BetfairAPI.Betfair.Sports.Exchange.APIErrorEnum.OK,         // Error code containing details of the request outcome.  See section 3 for possible enum values
                minorErrorCode = "",   // Minor error code providing information on any error message received.
                sessionToken = APIRequestHeader.sessionToken,     // This value is populated when login request returns SUCCESS
                timestamp = DateTime.Now.ToUniversalTime(), // UTC time (yyyy-mm-ddThh:mm:ssZ) at which response to request generated
            };
        }
   }
}
