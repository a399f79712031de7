/*
 * Converts the string ids used by the newer API into the numeric ids used elsewhere in the
 * program, and maps the newer API's enums onto the older enum types. Market ids have the form
 * "prefix.number": the part after the first dot is the market number, and the part before it is
 * the exchange number. Parse failures return a default value (0, or 1 for the exchange) and never
 * throw. The class holds no state, so its methods can be called in any order.
 */
namespace BetfairAPI.ApiNg_Proxy {
    using Betfair.Sports.Exchange;
    using MarketTypeEnum = BetfairAPI.Betfair.Sports.Global.MarketTypeEnum;
    using MarketTypeVariantEnum = BetfairAPI.Betfair.Sports.Global.MarketTypeVariantEnum;
    using BetfairAPI.TaskBase;
    using System;
    using System.Collections.Generic;
    using MarketBettingType = BetfairAPI.SportsBook.MarketBettingType;

    public static class IdConverter {
        /// <summary>
        /// For "1.234" everything up to and including the first dot is removed, leaving "234",
        /// which becomes 234. Only the first dot is removed, so "1.2.3" leaves "2.3", which fails
        /// to parse and gives 0; null also gives 0.
        /// </summary>
        public static long ToBetfairMarketID(String marketID) {
            if (marketID == null) { return 0; }
            if (marketID.Contains(".")) {
                marketID = marketID.Remove(0, marketID.IndexOf(".") + 1);
            }

            long newMarketID = 0;
            long.TryParse(marketID, out newMarketID);

            return newMarketID;
        }

        /// <summary>
        /// For "2.234" everything from the first dot on is removed, leaving "2", which becomes 2.
        /// Null or a string with no dot gives 1. If the prefix does not parse, TryParse overwrites
        /// the initial 1 with 0, so "x.5" gives 0.
        /// </summary>
        public static int ToBetfairExchangeID(String marketID) {
            if (marketID == null) { return 1; }

            if (marketID.Contains(".")) {
                marketID = marketID.Remove(marketID.IndexOf("."));
            } else {
                return 1;
            }

            int newExchange = 1;
            int.TryParse(marketID, out newExchange);

            return newExchange;
        }

        public static long ToBetfairSelectionID(long SelectionId) {
            return SelectionId;
        }

        /// <summary>
        /// Null or text that does not parse gives 0.
        /// </summary>
        public static long Parse(String value) {
            long newID = 0;
            long.TryParse(value, out newID);

            return newID;
        }

        public static long ToBetfairBetId(String BetId) {
            long newBetId = 0;
            long.TryParse(BetId, out newBetId);
            return newBetId;
        }

        /// <summary>
        /// Null or an empty array gives null, not an empty list. Each id is formatted with
        /// BetfairAPITask.DecompressionCulture.
        /// </summary>
        public static List<String> ToBetfairBetIds(long[] BetIds) {
            if(BetIds == null || BetIds.Length == 0) {
                return null;
            }

            var newBetIds = new List<String>();

            foreach (long BetId in BetIds) {
                newBetIds.Add(BetId.ToString(BetfairAPITask.DecompressionCulture));
            }

            return newBetIds;
        }

        /// <summary>
        /// Null becomes 0.
        /// </summary>
        public static double HasValue(double? value) {
            if(value == null ) {
                return 0; 
            }

            return value.Value;
        }

        #region convert to v1

        /// <summary>
        /// Any order type not listed maps to E, the same as LIMIT.
        /// </summary>
        public static BetCategoryTypeEnum convertOrderType(OrderType orderType) {
            if(orderType == OrderType.LIMIT) {
                return BetCategoryTypeEnum.E;
            }

            if(orderType == OrderType.LIMIT_ON_CLOSE) {
                return BetCategoryTypeEnum.L;
            }

            if(orderType == OrderType.MARKET_ON_CLOSE) {
                return BetCategoryTypeEnum.M;
            }

            return BetCategoryTypeEnum.E;
        }

        /// <summary>
        /// Any other persistence type, such as MARKET_ON_CLOSE, maps to SP.
        /// </summary>
        public static BetPersistenceTypeEnum convertPersistenceType(PersistenceType persistenceType) {
            if(persistenceType == PersistenceType.LAPSE) {
                return BetPersistenceTypeEnum.NONE;
            }

            if(persistenceType == PersistenceType.PERSIST) {
                return BetPersistenceTypeEnum.IP;
            }

            return BetPersistenceTypeEnum.SP;
        }

        /// <summary>
        /// Reverse mapping. NONE and IP round-trip with LAPSE and PERSIST; SP and any other value
        /// map to MARKET_ON_CLOSE.
        /// </summary>
        public static PersistenceType convertPersistenceType(BetPersistenceTypeEnum betPersistenceTypeEnum) {
            if (betPersistenceTypeEnum == BetPersistenceTypeEnum.NONE) {
                return PersistenceType.LAPSE;
            }

            if (betPersistenceTypeEnum == BetPersistenceTypeEnum.IP) {
                return PersistenceType.PERSIST;
            }

            return PersistenceType.MARKET_ON_CLOSE;
        }

        /// <summary>
        /// Every side other than BACK maps to L.
        /// </summary>
        public static BetTypeEnum convertSide(Side side) {
            return (side == Side.BACK) ? BetTypeEnum.B : BetTypeEnum.L;
        }

        /// <summary>
        /// UK gets "1." and every other exchange gets "2."; ToBetfairExchangeID reads these
        /// prefixes back as 1 and 2.
        /// </summary>
        public static String getMarketPrefix(BettingExchangeType bettingExchangeType) {
            return bettingExchangeType == BettingExchangeType.UK ? "1." : "2.";
        }

        #endregion convert to v1

        /// <summary>
        /// Both Asian handicap kinds map to A; getMarketTypeVariantEnum tells them apart. Unlisted
        /// types map to NOT_APPLICABLE.
        /// </summary>
        public static MarketTypeEnum getMarketTypeEnum(MarketBettingType marketBettingType) {
            switch (marketBettingType) {
                case MarketBettingType.ADVANCED: {
                        return MarketTypeEnum.NOT_APPLICABLE;
                    }
                case MarketBettingType.ASIAN_HANDICAP_DOUBLE_LINE: {
                        return MarketTypeEnum.A;
                    }
                case MarketBettingType.ASIAN_HANDICAP_SINGLE_LINE: {
                        return MarketTypeEnum.A;
                    }
                case MarketBettingType.LINE: {
                        return MarketTypeEnum.L;
                    }
                case MarketBettingType.ODDS: {
                        return MarketTypeEnum.O;
                    }
                case MarketBettingType.RANGE: {
                        return MarketTypeEnum.R;
                    }
            }

            return MarketTypeEnum.NOT_APPLICABLE;
        }

        public static MarketTypeVariantEnum getMarketTypeVariantEnum(MarketBettingType marketBettingType) {
            switch (marketBettingType) {
                case MarketBettingType.ASIAN_HANDICAP_DOUBLE_LINE: {
                        return MarketTypeVariantEnum.ADL;
                    }
                case MarketBettingType.ASIAN_HANDICAP_SINGLE_LINE: {
                        return MarketTypeVariantEnum.ASL;
                    }
                default: {
                        return MarketTypeVariantEnum.D;
                    }
            }
        }

        /// <summary>
        /// OPEN maps to ACTIVE, and every status not listed maps to SUSPENDED.
        /// </summary>
        public static MarketStatusEnum getMarketStatusEnum(MarketStatus status) {
            switch ( status ) {
                case MarketStatus.CLOSED: {
                        return MarketStatusEnum.CLOSED;
                    }
                case MarketStatus.INACTIVE: {
                        return MarketStatusEnum.INACTIVE;
                    }
                case MarketStatus.OPEN: {
                        return MarketStatusEnum.ACTIVE;
                    }
                default: {
                        return MarketStatusEnum.SUSPENDED;
                    }
            }
        }
    }
}
