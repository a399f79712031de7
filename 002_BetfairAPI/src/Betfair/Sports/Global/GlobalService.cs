/*
 * Holds the data classes and enums for the exchange's older login, profile, event and currency
 * service. It uses the same request and response shape as the exchange service: a request's header
 * carries the session token, and a response's header carries the service-wide error code and a
 * timestamp. MarketTypeEnum, MarketTypeVariantEnum and CouponLink are also used by the exchange
 * service's Bet and Market, so a change here reaches those types too.
 */
using System;

namespace BetfairAPI.Betfair.Sports.Global
{
    // Types of the exchange's older global service (login, profile, events, currencies), with the
    // members their callers use.

    public class APIRequestHeader
    {
        public string sessionToken { get; set; }
    }

    public abstract class APIRequest
    {
        public APIRequestHeader header { get; set; }
    }

    /// <summary>
    /// The exchange service casts this to its own APIErrorEnum by value, so the members must stay
    /// in the same order in both.
    /// </summary>
    public enum APIErrorEnum
    {
        OK,
        INTERNAL_ERROR,
        EXCEEDED_THROTTLE,
        USER_NOT_SUBSCRIBED_TO_PRODUCT,
    }

    public class APIResponseHeader
    {
        public APIErrorEnum errorCode { get; set; }
        public string minorErrorCode { get; set; }
        public string sessionToken { get; set; }
        /// <summary>
        /// Not nullable, so a response without a timestamp reads as DateTime.MinValue.
        /// </summary>
        public DateTime timestamp { get; set; }
    }

    public abstract class APIResponse
    {
        public APIResponseHeader header { get; set; }
    }

    /// <summary>
    /// O is 0, so an unset market type reads as O; used by MarketSummary here and by Bet and Market
    /// in the exchange service.
    /// </summary>
    public enum MarketTypeEnum
    {
        O,
        L,
        R,
        A,
        NOT_APPLICABLE,
    }

    /// <summary>
    /// D is 0, so an unset variant reads as D.
    /// </summary>
    public enum MarketTypeVariantEnum
    {
        D,
        ASL,
        ADL,
    }

    /// <summary>
    /// One event under a parent. menuLevel and orderIndex place it in a listing, and startTime
    /// reads as DateTime.MinValue if it is never set.
    /// </summary>
    public class BFEvent
    {
        public long eventId { get; set; }
        public string eventName { get; set; }
        public long eventTypeId { get; set; }
        public int menuLevel { get; set; }
        public int orderIndex { get; set; }
        public DateTime startTime { get; set; }
    }

    /// <summary>
    /// A light summary of one market, listed in GetEventsResp.marketItems; the exchange service's
    /// GetMarketReq fetches the full Market by marketId.
    /// </summary>
    public class MarketSummary
    {
        public int betDelay { get; set; }
        public string country { get; set; }
        public long eventParentId { get; set; }
        public long eventTypeId { get; set; }
        public int exchangeId { get; set; }
        public long marketId { get; set; }
        public string marketName { get; set; }
        public MarketTypeEnum marketType { get; set; }
        public string marketTypeNg { get; set; }
        public MarketTypeVariantEnum marketTypeVariant { get; set; }
        public int numberOfWinners { get; set; }
        public int orderIndex { get; set; }
        public DateTime startTime { get; set; }
    }

    public class CouponLink
    {
        public int couponId { get; set; }
        public string couponName { get; set; }
    }

    public enum GetEventsErrorEnum
    {
        OK,
        INVALID_EVENT_ID,
        API_ERROR,
    }

    /// <summary>
    /// All four ids are plain longs, so any that is left unset is sent as 0.
    /// </summary>
    public class GetEventsReq : APIRequest
    {
        public long eventParentId { get; set; }
        public long eventParentParentID { get; set; }
        public long eventParentParentParentID { get; set; }
        public long eventTypeID { get; set; }
    }

    /// <summary>
    /// Returns both the child events and the market summaries under the parent, along with the
    /// parent's id.
    /// </summary>
    public class GetEventsResp : APIResponse
    {
        public CouponLink[] couponLinks { get; set; }
        public GetEventsErrorEnum errorCode { get; set; }
        public BFEvent[] eventItems { get; set; }
        public long eventParentId { get; set; }
        public MarketSummary[] marketItems { get; set; }
        public string minorErrorCode { get; set; }
    }

    public class GetEventTypesReq : APIRequest
    {
        public bool FlushCache { get; set; }
    }

    public class GetEventTypesResp : APIResponse
    {
        /// <summary>
        /// Reuses GetEventsErrorEnum, so both calls report failure with the same names.
        /// </summary>
        public GetEventsErrorEnum errorCode { get; set; }
        public EventType[] eventTypeItems { get; set; }
        public string minorErrorCode { get; set; }
    }

    public enum LoginErrorEnum
    {
        OK,
        API_ERROR,
    }

    public class LoginReq : APIRequest
    {
        public string password { get; set; }
        public string username { get; set; }
    }

    public class LoginResp : APIResponse
    {
        public string currency { get; set; }
        public LoginErrorEnum errorCode { get; set; }
        /// <summary>
        /// A string, not a DateTime, so callers that need a date must parse it.
        /// </summary>
        public string lastLoginDate { get; set; }
        public string minorErrorCode { get; set; }
        public string ngErrorCode { get; set; }
    }

    public enum ViewProfileErrorEnum
    {
        OK,
        API_ERROR,
    }

    public enum TitleEnum
    {
        Dr,
    }

    public enum GamcareLimitFreqEnum
    {
        DAILY,
    }

    public class ViewProfileReq : APIRequest
    {
    }

    public class ViewProfileResp : APIResponse
    {
        public string address1 { get; set; }
        public string countryOfResidence { get; set; }
        public string countryOfResidence2 { get; set; }
        public string currency { get; set; }
        public string emailAddress { get; set; }
        public ViewProfileErrorEnum errorCode { get; set; }
        public string firstName { get; set; }
        public string forumName { get; set; }
        public GamcareLimitFreqEnum gamcareFrequency { get; set; }
        /// <summary>
        /// The two limit fields are nullable, so null is kept apart from a limit of 0. Their
        /// frequencies are plain enums that default to DAILY, the only member.
        /// </summary>
        public int? gamcareLimit { get; set; }
        public GamcareLimitFreqEnum gamcareLossLimitFrequency { get; set; }
        public int? gamcareLossLimit { get; set; }
        public string minorErrorCode { get; set; }
        public string postCode { get; set; }
        public double rate { get; set; }
        public string surname { get; set; }
        public string timeZone { get; set; }
        public TitleEnum title { get; set; }
        public string townCity { get; set; }
        public string userName { get; set; }
    }

    public class Currency
    {
        public string currencyCode { get; set; }
        public double rateGBP { get; set; }

        public Currency() { }
        /// <summary>
        /// Sets only the code, so rateGBP stays 0 until it is assigned.
        /// </summary>
        public Currency(string currencyCode)
        {
            this.currencyCode = currencyCode;
        }
    }

    public class GetCurrenciesV2Req : APIRequest
    {
    }

    public class GetCurrenciesV2Resp : APIResponse
    {
        public CurrencyV2[] currencyItems { get; set; }
    }

    // Field types of the account requests in Management.cs; no member is read.
    public enum AccountTypeEnum { }
    /// <summary>
    /// With no named members, each of these holds 0 unless another number is cast into it, and
    /// ToString prints that number.
    /// </summary>
    public enum GenderEnum { }
    public enum SecurityQuestion1Enum { }
    public enum SecurityQuestion2Enum { }
    public enum RegionEnum { }
    public enum PaymentCardStatusEnum { }
}
