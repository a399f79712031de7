/*
 * Declares the enums that Newtonsoft.Json reads from and writes to API-NG JSON payloads, plus a
 * generic parameterless delegate. Each enum uses StringEnumConverter, so JSON carries the member
 * name (for example "SUCCESS") instead of its number. Member names must match the wire text
 * exactly. Reordering members changes their numeric values but not the JSON.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace BetfairAPI.ApiNg_Proxy
{
    /// <summary>
    /// Inside this namespace, Func&lt;T&gt; resolves to this delegate rather than
    /// System.Func&lt;T&gt;, because types in the enclosing namespace win over those imported by
    /// using directives.
    /// </summary>
    public delegate T Func<T>();

    /// <summary>
    /// StringEnumConverter throws while deserializing a string that matches no member name, so any
    /// code the service sends must be listed here.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ErrorCode
    {
        TOO_MUCH_DATA,
        INVALID_INPUT_DATA,
        INVALID_SESSION_INFORMATION,
        NO_APP_KEY,
        NO_SESSION,
        UNEXPECTED_ERROR,
        INVALID_APP_KEY,
        TOO_MANY_REQUESTS,
        SERVICE_BUSY,
        TIMEOUT_ERROR,
        REQUEST_SIZE_EXCEEDS_LIMIT,
        ACCESS_DENIED,
        DUPLICATE_APP_NAME,
        APP_KEY_CREATION_FAILED,
        APP_CREATION_FAILED,
        SUBSCRIPTION_EXPIRED,
        INVALID_SUBSCRIPTION_TOKEN,
        INVALID_VENDOR_CLIENT_ID
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum EventStatus
    {
        FINISHED,
        IN_PROGRESS,
        PENDING
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum ExecutionReportErrorCode
    {
        ERROR_IN_MATCHER,
        PROCESSED_WITH_ERRORS,
        BET_ACTION_ERROR,
        INVALID_ACCOUNT_STATE,
        INVALID_WALLET_STATUS,
        INSUFFICIENT_FUNDS,
        LOSS_LIMIT_EXCEEDED,
        MARKET_SUSPENDED,
        MARKET_NOT_OPEN_FOR_BETTING,
        DUPLICATE_TRANSACTION,
        INVALID_ORDER,
        INVALID_MARKET_ID,
        PERMISSION_DENIED,
        DUPLICATE_BETIDS,
        NO_ACTION_REQUIRED,
        SERVICE_UNAVAILABLE,
        REJECTED_BY_REGULATOR,
        NO_CHASING,
        REGULATOR_IS_NOT_AVAILABLE,
        TOO_MANY_INSTRUCTIONS,
        INVALID_MARKET_VERSION
    }

    /// <summary>
    /// Overall outcome of an update call. UpdateUpdateBetsTask treats every value except SUCCESS,
    /// including PROCESSED_WITH_ERRORS and TIMEOUT, as API_ERROR.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ExecutionReportStatus
    {
        SUCCESS,
        FAILURE,
        PROCESSED_WITH_ERRORS,
        TIMEOUT
    }

    /// <summary>
    /// Per-instruction error. UpdateUpdateBetsTask turns it into a result code and also passes its
    /// member name through as ngResultCode.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum InstructionReportErrorCode
    {
        INVALID_BET_SIZE,
        INVALID_RUNNER,
        BET_TAKEN_OR_LAPSED,
        BET_IN_PROGRESS,
        RUNNER_REMOVED,
        MARKET_NOT_OPEN_FOR_BETTING,
        LOSS_LIMIT_EXCEEDED,
        MARKET_NOT_OPEN_FOR_BSP_BETTING,
        INVALID_PRICE_EDIT,
        INVALID_ODDS,
        INSUFFICIENT_FUNDS,
        INVALID_PERSISTENCE_TYPE,
        ERROR_IN_MATCHER,
        INVALID_BACK_LAY_COMBINATION,
        ERROR_IN_ORDER,
        INVALID_BID_TYPE,
        INVALID_BET_ID,
        CANCELLED_NOT_PLACED,
        RELATED_ACTION_FAILED,
        NO_ACTION_REQUIRED,
        TIME_IN_FORCE_CONFLICT,
        UNEXPECTED_PERSISTENCE_TYPE,
        INVALID_ORDER_TYPE,
        UNEXPECTED_MIN_FILL_SIZE,
        INVALID_CUSTOMER_ORDER_REF,
        INVALID_MIN_FILL_SIZE,
        BET_LAPSED_PRICE_IMPROVEMENT_TOO_LARGE,
        INVALID_PROFIT_RATIO
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum InstructionReportStatus
    {
        SUCCESS,
        FAILURE,
        TIMEOUT
    }
}
