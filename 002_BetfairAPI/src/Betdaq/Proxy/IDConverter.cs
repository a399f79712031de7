/*
 * Translates IDs and amounts between the Betdaq and Betfair models: event ID 1 and 0 swap, market
 * and selection IDs pass through unchanged, and prices and stakes are cast between decimal and
 * double.
 */
namespace BetfairAPI.Betdaq.Proxy {
    public static class IDConverter {
        public static long ToBetfairEventID(long betdaqEventClassifierID) {
            // Only Betdaq classifier 1 becomes Betfair 0; a Betdaq 0 also stays 0 here, so it
            // comes back as 1 through ToBetdaqEventID.
            return betdaqEventClassifierID == 1 ? 0 : betdaqEventClassifierID;
        }

        public static long ToBetdaqEventID(long betfairEventID) {
            return betfairEventID == 0 ? 1 : betfairEventID;
        }

        public static long ToBetfairMarketID(long betdaqMarketID) {
            return betdaqMarketID;
        }

        public static long ToBetdaqMarketID(long betfairMarketID) {
            return betfairMarketID;
        }

        public static long ToBefairSelectionID(long betdaqSelectionID) {
            return betdaqSelectionID;
        }

        public static double ToBetfairPrice(decimal price) {
            return (double)price;
        }

        public static double ToBetfairStake(decimal stake) {
            return (double)stake;
        }

        /// <summary>
        /// The decimal cast throws OverflowException for NaN, infinity or values beyond decimal's
        /// range.
        /// </summary>
        public static decimal ToBetdaqPrice(double price) {
            return (decimal)price;
        }

        public static decimal ToBetdaqStake(double stake) {
            return (decimal)stake;
        }
    }
}
