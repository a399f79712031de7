using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace BetfairAPI.ApiNg_Proxy
{
    /// <summary>
    /// The API-NG enums that ApiNgErrorAndStatusEnums.cs does not hold. Each is read and written as its member
    /// name, so the names must match the service's strings exactly. MarketBettingType and MarketSort
    /// live in BetfairAPI.SportsBook.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum MarketProjection
    {
        COMPETITION,
        EVENT,
        EVENT_TYPE,
        MARKET_START_TIME,
        MARKET_DESCRIPTION,
        RUNNER_DESCRIPTION,
        RUNNER_METADATA
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum MarketStatus
    {
        INACTIVE,
        OPEN,
        SUSPENDED,
        CLOSED
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum PriceData
    {
        SP_AVAILABLE,
        SP_TRADED,
        EX_BEST_OFFERS,
        EX_ALL_OFFERS,
        EX_TRADED
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum OrderProjection
    {
        ALL,
        EXECUTABLE,
        EXECUTION_COMPLETE
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum MatchProjection
    {
        NO_ROLLUP,
        ROLLED_UP_BY_PRICE,
        ROLLED_UP_BY_AVG_PRICE
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum OrderBy
    {
        BY_BET,
        BY_MARKET,
        BY_MATCH_TIME,
        BY_PLACE_TIME,
        BY_SETTLED_TIME,
        BY_VOID_TIME
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum SortDir
    {
        EARLIEST_TO_LATEST,
        LATEST_TO_EARLIEST
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum OrderStatus
    {
        PENDING,
        EXECUTION_COMPLETE,
        EXECUTABLE,
        EXPIRED
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum Side
    {
        BACK,
        LAY
    }

    /// <summary>
    /// LAPSE first, so a non-nullable member left unset goes out as LAPSE. KEEP is not one of the
    /// exchange's persistence types; updatebets.cs maps any old-API persistence other than NONE or
    /// IP to it.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum PersistenceType
    {
        LAPSE,
        PERSIST,
        MARKET_ON_CLOSE,
        KEEP
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum OrderType
    {
        LIMIT,
        LIMIT_ON_CLOSE,
        MARKET_ON_CLOSE
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum Wallet
    {
        UK,
        AUSTRALIAN
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum SubscriptionStatus
    {
        ALL,
        ACTIVATED,
        UNACTIVATED,
        CANCELLED,
        EXPIRED
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum RollupModel
    {
        STAKE,
        PAYOUT,
        MANAGED_LIABILITY,
        NONE
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum PriceLadderType
    {
        CLASSIC,
        FINEST,
        LINE_RANGE
    }

    /// <summary>
    /// Per-event answer code of the scores service (listScores).
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ResponseCode
    {
        SUCCESS,
        NO_NEW_UPDATES,
        NO_LIVE_DATA_AVAILABLE,
        SERVICE_UNAVAILABLE,
        UNEXPECTED_ERROR,
        LIVE_DATA_TEMPORARILY_UNAVAILABLE
    }
}
