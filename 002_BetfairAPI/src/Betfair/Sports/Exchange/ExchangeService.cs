/*
 * Holds the data classes and enums for the exchange's older service for bets, markets, prices and
 * funds; nothing here makes a call. Every call pairs a ...Req derived from APIRequest, whose
 * header carries the session token, with a ...Resp derived from APIResponse. Each response's
 * header carries the service-wide error code, and the response class adds its own errorCode enum
 * for that call. Prices, complete prices, traded volume and the market list come back as single
 * strings rather than objects. RacingSilkV2 also holds an image, so whoever keeps one must dispose
 * it.
 */
using System;
using System.Drawing;
using BetfairAPI.Betfair.Sports.Global;

namespace BetfairAPI.Betfair.Sports.Exchange
{
    // Types of the exchange's older exchange service (bets, markets, prices, funds), with the
    // members their callers use. Market types and variants are the global service's enums.

    public class APIRequestHeader
    {
        /// <summary>
        /// The response header has a sessionToken of its own, so a token can be read from one
        /// response and set on the next request.
        /// </summary>
        public string sessionToken { get; set; }
    }

    /// <summary>
    /// Abstract, so every request type below inherits a header; some, such as GetAccountFundsReq,
    /// add nothing to it.
    /// </summary>
    public abstract class APIRequest
    {
        public APIRequestHeader header { get; set; }
    }

    /// <summary>
    /// Same members in the same order as the global service's APIErrorEnum, which is cast to it.
    /// </summary>
    public enum APIErrorEnum
    {
        /// <summary>
        /// The global enum is cast to this one by value, so inserting or reordering a member in
        /// either enum changes which name a cast value lands on. OK is 0 in both.
        /// </summary>
        OK,
        INTERNAL_ERROR,
        EXCEEDED_THROTTLE,
        USER_NOT_SUBSCRIBED_TO_PRODUCT,
    }

    public class APIResponseHeader
    {
        /// <summary>
        /// This is the service-wide outcome. It is separate from the errorCode that each response
        /// class declares for its own call.
        /// </summary>
        public APIErrorEnum errorCode { get; set; }
        public string minorErrorCode { get; set; }
        public string sessionToken { get; set; }
        public DateTime timestamp { get; set; }
        public DateTime requestTime { get; set; }
        public DateTime responseTime { get; set; }
        public TimeSpan BetFairTimeSpan { get; set; }
        public string rawResponse { get; set; }
    }

    public abstract class APIResponse
    {
        public APIResponseHeader header { get; set; }
    }

    /// <summary>
    /// Shared by Bet, MUBet and PlaceBets, so a value set when placing a bet has the same type when
    /// the bet is listed or fetched.
    /// </summary>
    public enum BetTypeEnum
    {
        B,
        L,
    }

    /// <summary>
    /// Serves both as a bet's or fill's status and as the filter in GetMUBetsReq.
    /// </summary>
    public enum BetStatusEnum
    {
        U,
        M,
        C,
        V,
        L,
        MU,
    }

    /// <summary>
    /// NONE is 0, so a bet object built without setting this field carries NONE. UpdateBets holds
    /// an old and a new value of this type.
    /// </summary>
    public enum BetPersistenceTypeEnum
    {
        NONE,
        IP,
        SP,
    }

    /// <summary>
    /// NONE is 0, so NONE is the value an unset field holds.
    /// </summary>
    public enum BetCategoryTypeEnum
    {
        NONE,
        E,
        M,
        L,
    }

    /// <summary>
    /// With one member, an unset sortOrder is DESC, the only value.
    /// </summary>
    public enum SortOrderEnum
    {
        DESC,
    }

    /// <summary>
    /// With one member, an unset orderBy is BY_PLACE_TIME.
    /// </summary>
    public enum BetsOrderByEnum
    {
        BY_PLACE_TIME,
    }

    /// <summary>
    /// One fill of a bet, listed in Bet.matches, with its own status, price, size, transaction id
    /// and dates.
    /// </summary>
    public class Match
    {
        public BetStatusEnum betStatus { get; set; }
        public DateTime matchedDate { get; set; }
        public double priceMatched { get; set; }
        public double profitLoss { get; set; }
        /// <summary>
        /// The date fields are not nullable, so one that is never set reads as DateTime.MinValue,
        /// not null.
        /// </summary>
        public DateTime settledDate { get; set; }
        public double sizeMatched { get; set; }
        public long transactionId { get; set; }
        public DateTime voidedDate { get; set; }
    }

    /// <summary>
    /// The full record of one bet, returned by GetBetResp. Its totals sit beside the matches array
    /// that lists each fill.
    /// </summary>
    public class Bet
    {
        public int asianLineId { get; set; }
        public double avgPrice { get; set; }
        public BetCategoryTypeEnum betCategoryType { get; set; }
        public long betId { get; set; }
        public BetPersistenceTypeEnum betPersistenceType { get; set; }
        public BetStatusEnum betStatus { get; set; }
        public BetTypeEnum betType { get; set; }
        /// <summary>
        /// Nullable, unlike price, so null is kept apart from a value of 0.
        /// </summary>
        public double? bspLiability { get; set; }
        /// <summary>
        /// Like the other dates here, an unset value reads as DateTime.MinValue.
        /// </summary>
        public DateTime cancelledDate { get; set; }
        public string fullMarketName { get; set; }
        public double handicap { get; set; }
        public DateTime lapsedDate { get; set; }
        public long marketId { get; set; }
        public string marketName { get; set; }
        public MarketTypeEnum marketType { get; set; }
        public MarketTypeVariantEnum marketTypeVariant { get; set; }
        public DateTime matchedDate { get; set; }
        public double matchedSize { get; set; }
        public Match[] matches { get; set; }
        public DateTime placedDate { get; set; }
        public double price { get; set; }
        public double profitAndLoss { get; set; }
        public double remainingSize { get; set; }
        public double requestedSize { get; set; }
        public long selectionId { get; set; }
        public string selectionName { get; set; }
        public DateTime settledDate { get; set; }
        public DateTime voidedDate { get; set; }
    }

    /// <summary>
    /// A flat row returned in GetMUBetsResp.bets. It has one size and a transactionId instead of a
    /// matches array.
    /// </summary>
    public class MUBet
    {
        public int asianLineId { get; set; }
        public BetCategoryTypeEnum betCategoryType { get; set; }
        public long betId { get; set; }
        public BetPersistenceTypeEnum betPersistenceType { get; set; }
        public BetStatusEnum betStatus { get; set; }
        public BetTypeEnum betType { get; set; }
        public double? bspLiability { get; set; }
        public double handicap { get; set; }
        public long marketId { get; set; }
        /// <summary>
        /// Nullable here, unlike Bet.matchedDate, so a row can carry no matched date at all.
        /// </summary>
        public DateTime? matchedDate { get; set; }
        public DateTime placedDate { get; set; }
        public double price { get; set; }
        public long selectionId { get; set; }
        public double size { get; set; }
        public long transactionId { get; set; }
    }

    /// <summary>
    /// One selection of a Market. selectionId is the key that bets, PlaceBets and RacingSilk also
    /// use, and sortOrder gives its place in the market's list.
    /// </summary>
    public class Runner
    {
        public int asianLineId { get; set; }
        public double handicap { get; set; }
        public string name { get; set; }
        public long selectionId { get; set; }
        public int sortOrder { get; set; }
    }

    /// <summary>
    /// The market detail returned by GetMarketResp, with its runners inline. The type and variant
    /// enums come from the global service.
    /// </summary>
    public class Market
    {
        public bool bspMarket { get; set; }
        public string countryISO3 { get; set; }
        public CouponLink[] couponLinks { get; set; }
        public bool dataDelayed { get; set; }
        public bool discountAllowed { get; set; }
        /// <summary>
        /// An array of nullable ids, so each entry needs a null check before use.
        /// </summary>
        public long?[] eventHierarchy { get; set; }
        public long eventTypeId { get; set; }
        /// <summary>
        /// interval, maxUnitValue and minUnitValue are nullable, so a market can leave any of them
        /// out.
        /// </summary>
        public double? interval { get; set; }
        public long lastRefresh { get; set; }
        public int licenceId { get; set; }
        public float marketBaseRate { get; set; }
        public string marketDescription { get; set; }
        public bool marketDescriptionHasDate { get; set; }
        public DateTime marketDisplayTime { get; set; }
        public long marketId { get; set; }
        public MarketStatusEnum marketStatus { get; set; }
        public DateTime marketSuspendTime { get; set; }
        public DateTime marketTime { get; set; }
        public MarketTypeEnum marketType { get; set; }
        public string marketTypeNg { get; set; }
        public MarketTypeVariantEnum marketTypeVariant { get; set; }
        public double? maxUnitValue { get; set; }
        public string menuPath { get; set; }
        public double? minUnitValue { get; set; }
        public string name { get; set; }
        public int numberOfWinners { get; set; }
        public long parentEventId { get; set; }
        public Runner[] runners { get; set; }
        public bool runnersMayBeAdded { get; set; }
        public string timezone { get; set; }
        public bool turnInPlayEnabled { get; set; }
        public string unit { get; set; }
    }

    /// <summary>
    /// Display details for one runner, matched to it by selectionId. They arrive in
    /// MarketDisplayDetailV2.racingSilks.
    /// </summary>
    public class RacingSilk
    {
        public string ageWeight { get; set; }
        public int daysSince { get; set; }
        public string form { get; set; }
        public int iconHeight { get; set; }
        public int IconIndex { get; set; }
        public int iconWidth { get; set; }
        public int jockeyClaim { get; set; }
        public int saddleCloth { get; set; }
        public long selectionId { get; set; }
        public string silksText { get; set; }
        public string silksURL { get; set; }
        public int stallDraw { get; set; }
        public string trainerName { get; set; }
        public string wearing { get; set; }
    }

    /// <summary>
    /// Adds the jockey, the image loaded for the silk and the saddle cloth letter taken from the
    /// runner's name.
    /// </summary>
    public class RacingSilkV2 : RacingSilk, IDisposable
    {
        public string jockeyName { get; set; }
        public string saddleClothAlpha { get; set; }
        /// <summary>
        /// Joined onto saddleCloth by SaddleClothDisplay; with the empty default, a cloth of 7
        /// shows as "7".
        /// </summary>
        public string SaddleClothSuffix { get; set; } = "";
        /// <summary>
        /// Owned by this object and released by Dispose. Assigning a new image does not dispose the
        /// one it replaces.
        /// </summary>
        public Image SilkImage { get; set; }

        /// <summary>
        /// The last part of silksURL, under which the image is kept in the silks folder.
        /// </summary>
        public string FileName
        {
            // LastIndexOf gives -1 when there is no '/', so +1 starts Substring at 0 and the whole
            // string comes back. For example, "a/b/42.jpg" gives "42.jpg", and a URL that ends in
            // '/' gives "".
            get { return silksURL == null ? "" : silksURL.Substring(silksURL.LastIndexOf('/') + 1); }
        }

        /// <summary>
        /// Saddle cloth number and letter, e.g. "3A"; empty when there is no number.
        /// </summary>
        public string SaddleClothDisplay
        {
            // A saddleCloth of 0 counts as no number. Otherwise the int is joined to the suffix as
            // text, so 12 with "B" gives "12B".
            get { return saddleCloth == 0 ? "" : saddleCloth + SaddleClothSuffix; }
        }

        /// <summary>
        /// SilkImage is not set to null, so later reads still return the disposed image. Calling
        /// Dispose again calls Image.Dispose again.
        /// </summary>
        public void Dispose()
        {
            if (SilkImage != null)
                SilkImage.Dispose();
        }
    }

    public enum MarketDisplayErrorEnum
    {
        OK,
        NO_RESULT,
    }

    /// <summary>
    /// One entry for each market in GetSilksV2Resp. errorCode is held per market, so one market can
    /// report NO_RESULT while another returns silks.
    /// </summary>
    public class MarketDisplayDetailV2
    {
        public MarketDisplayErrorEnum errorCode { get; set; }
        public long marketId { get; set; }
        public RacingSilkV2[] racingSilks { get; set; }
    }

    /// <summary>
    /// One bet to place, sent as an element of PlaceBetsReq.bets. size and bspLiability are
    /// nullable, so either can be left out.
    /// </summary>
    public class PlaceBets
    {
        public int asianLineId { get; set; }
        public BetCategoryTypeEnum betCategoryType { get; set; }
        public BetPersistenceTypeEnum betPersistenceType { get; set; }
        public BetTypeEnum betType { get; set; }
        public double? bspLiability { get; set; }
        public double handicap { get; set; }
        public long marketId { get; set; }
        public double price { get; set; }
        public long selectionId { get; set; }
        public double? size { get; set; }
    }

    public enum PlaceBetsResultEnum
    {
        OK,
        EXPOSURE_OR_AVAILABLE_BALANCE_EXCEEDED,
    }

    /// <summary>
    /// The result for one placed bet in PlaceBetsResp.betResults. success and resultCode report
    /// that bet alone, apart from the response's own errorCode.
    /// </summary>
    public class PlaceBetsResult
    {
        public double averagePriceMatched { get; set; }
        public long betId { get; set; }
        public string ngResultCode { get; set; }
        public PlaceBetsResultEnum resultCode { get; set; }
        public double sizeMatched { get; set; }
        public bool success { get; set; }
    }

    /// <summary>
    /// Carries the old and the new price, size and persistence together, so a request states the
    /// change and not only the target.
    /// </summary>
    public class UpdateBets
    {
        public long betId { get; set; }
        public BetPersistenceTypeEnum newBetPersistenceType { get; set; }
        public double? newPrice { get; set; }
        public double newSize { get; set; }
        public BetPersistenceTypeEnum oldBetPersistenceType { get; set; }
        public double? oldPrice { get; set; }
        public double oldSize { get; set; }
    }

    public enum UpdateBetsResultEnum
    {
        OK,
        EXCEEDED_EXPOSURE_OR_AVAILABLE_TO_BET_BALANCE,
        UNKNOWN_ERROR,
    }

    public class UpdateBetsResult
    {
        public long betId { get; set; }
        /// <summary>
        /// Nullable, so a result can carry no new id; betId always names the bet the request
        /// referred to.
        /// </summary>
        public long? newBetId { get; set; }
        public double? newPrice { get; set; }
        public double? newSize { get; set; }
        public string ngResultCode { get; set; }
        public UpdateBetsResultEnum resultCode { get; set; }
        /// <summary>
        /// Nullable, so null is kept apart from a cancelled size of 0.
        /// </summary>
        public double? sizeCancelled { get; set; }
        public bool success { get; set; }
    }

    /// <summary>
    /// Only the id is needed; CancelBetsReq.bets holds one of these for each bet to cancel.
    /// </summary>
    public class CancelBets
    {
        public long betId { get; set; }
    }

    public enum CancelBetsResultEnum
    {
        OK,
    }

    /// <summary>
    /// Reports, per bet, the size cancelled and the size already matched.
    /// </summary>
    public class CancelBetsResult
    {
        public long betId { get; set; }
        public CancelBetsResultEnum resultCode { get; set; }
        public double sizeCancelled { get; set; }
        public double sizeMatched { get; set; }
        public bool success { get; set; }
    }

    public enum GetAccountFundsErrorEnum
    {
        OK,
        API_ERROR,
    }

    public class GetAccountFundsReq : APIRequest
    {
    }

    /// <summary>
    /// Here errorCode is this call's own result, kept apart from header.errorCode.
    /// </summary>
    public class GetAccountFundsResp : APIResponse
    {
        public double availBalance { get; set; }
        public double balance { get; set; }
        public double commissionRetain { get; set; }
        public GetAccountFundsErrorEnum errorCode { get; set; }
        public double exposure { get; set; }
        public string minorErrorCode { get; set; }
        public double nextDiscount { get; set; }
        public string ngErrorCode { get; set; }
    }

    public enum GetAllMarketsErrorEnum
    {
        OK,
    }

    /// <summary>
    /// Every filter is nullable: eventTypeIds is an array of nullable ids, and fromDate and toDate
    /// can each be left out.
    /// </summary>
    public class GetAllMarketsReq : APIRequest
    {
        public long?[] eventTypeIds { get; set; }
        public DateTime? fromDate { get; set; }
        public string locale { get; set; }
        public DateTime? toDate { get; set; }
    }

    public class GetAllMarketsResp : APIResponse
    {
        public GetAllMarketsErrorEnum errorCode { get; set; }
        /// <summary>
        /// Every matching market arrives packed into this one string, not as Market objects.
        /// </summary>
        public string marketData { get; set; }
    }

    public enum GetBetErrorEnum
    {
        OK,
        NO_RESULTS,
    }

    public class GetBetReq : APIRequest
    {
        public long betId { get; set; }
    }

    public class GetBetResp : APIResponse
    {
        public Bet bet { get; set; }
        public GetBetErrorEnum errorCode { get; set; }
    }

    public enum GetMUBetsErrorEnum
    {
        OK,
        API_ERROR,
        NO_RESULTS,
    }

    /// <summary>
    /// startRecord and recordCount page through results, and totalRecordCount in the response gives
    /// the full count to page against. matchedSince is nullable, so it can be left out.
    /// </summary>
    public class GetMUBetsReq : APIRequest
    {
        public BetStatusEnum betStatus { get; set; }
        public long marketId { get; set; }
        public DateTime? matchedSince { get; set; }
        public BetsOrderByEnum orderBy { get; set; }
        public int recordCount { get; set; }
        public SortOrderEnum sortOrder { get; set; }
        public int startRecord { get; set; }
    }

    public class GetMUBetsResp : APIResponse
    {
        public int BetCount { get; set; }
        /// <summary>
        /// MUBet rows for the requested market and status, one page at a time.
        /// </summary>
        public MUBet[] bets { get; set; }
        public GetMUBetsErrorEnum errorCode { get; set; }
        public string minorErrorCode { get; set; }
        public string ngErrorCode { get; set; }
        public int totalRecordCount { get; set; }
    }

    public enum GetMarketErrorEnum
    {
        OK,
        API_ERROR,
        INVALID_MARKET,
    }

    public class GetMarketReq : APIRequest
    {
        public long marketId { get; set; }
    }

    public class GetMarketResp : APIResponse
    {
        public GetMarketErrorEnum errorCode { get; set; }
        public Market market { get; set; }
        public string minorErrorCode { get; set; }
        public string ngErrorCode { get; set; }
    }

    public enum GetMarketPricesErrorEnum
    {
        OK,
        API_ERROR,
        INVALID_MARKET,
    }

    /// <summary>
    /// Prices are asked for in the currency named by currencyCode; the answer comes back as the
    /// marketPrices string.
    /// </summary>
    public class GetMarketPricesCompressedReq : APIRequest
    {
        public string currencyCode { get; set; }
        public long EventID { get; set; }
        public long marketId { get; set; }
    }

    public class GetMarketPricesCompressedResp : APIResponse
    {
        public bool crossMatching { get; set; }
        public GetMarketPricesErrorEnum errorCode { get; set; }
        /// <summary>
        /// The whole price ladder is packed into this one string.
        /// </summary>
        public string marketPrices { get; set; }
        public string minorErrorCode { get; set; }
    }

    public enum GetCompleteMarketPricesErrorEnum
    {
        OK,
        API_ERROR,
        EVENT_CLOSED,
        EVENT_INACTIVE,
        EVENT_SUSPENDED,
    }

    public class GetCompleteMarketPricesCompressedReq : APIRequest
    {
        public long marketId { get; set; }
    }

    public class GetCompleteMarketPricesCompressedResp : APIResponse
    {
        /// <summary>
        /// The complete prices are packed into this one string, and currencyCode reports which
        /// currency they use.
        /// </summary>
        public string completeMarketPrices { get; set; }
        public bool crossMatching { get; set; }
        public string currencyCode { get; set; }
        public GetCompleteMarketPricesErrorEnum errorCode { get; set; }
        public string minorErrorCode { get; set; }
    }

    public enum GetMarketTradedVolumeCompressedErrorEnum
    {
        OK,
        API_ERROR,
    }

    public class GetMarketTradedVolumeCompressedReq : APIRequest
    {
        public string currencyCode { get; set; }
        public long marketId { get; set; }
    }

    public class GetMarketTradedVolumeCompressedResp : APIResponse
    {
        public string currencyCode { get; set; }
        public GetMarketTradedVolumeCompressedErrorEnum errorCode { get; set; }
        /// <summary>
        /// The traded volume is packed into this one string, in the currency returned beside it.
        /// </summary>
        public string tradedVolume { get; set; }
    }

    public enum GetSilksErrorEnum
    {
        OK,
    }

    public class GetSilksV2Req : APIRequest
    {
        /// <summary>
        /// Nullable ids; each market asked for gets its own MarketDisplayDetailV2 in the response.
        /// </summary>
        public long?[] markets { get; set; }
    }

    public class GetSilksV2Resp : APIResponse
    {
        public GetSilksErrorEnum errorCode { get; set; }
        public MarketDisplayDetailV2[] marketDisplayDetails { get; set; }
    }

    public enum PlaceBetsErrorEnum
    {
        OK,
        API_ERROR,
        EVENT_CLOSED,
        EVENT_INACTIVE,
        EVENT_SUSPENDED,
    }

    public class PlaceBetsReq : APIRequest
    {
        /// <summary>
        /// Several bets can go in one call, and each gets its own entry in betResults.
        /// </summary>
        public PlaceBets[] bets { get; set; }
    }

    public class PlaceBetsResp : APIResponse
    {
        public PlaceBetsResult[] betResults { get; set; }
        public PlaceBetsErrorEnum errorCode { get; set; }
        public string minorErrorCode { get; set; }
        public string ngErrorCode { get; set; }
    }

    public enum UpdateBetsErrorEnum
    {
        OK,
        API_ERROR,
        MARKET_STATUS_INVALID,
    }

    public class UpdateBetsReq : APIRequest
    {
        /// <summary>
        /// Each element names a bet by betId and gives its old and new terms.
        /// </summary>
        public UpdateBets[] bets { get; set; }
    }

    public class UpdateBetsResp : APIResponse
    {
        public UpdateBetsResult[] betResults { get; set; }
        public UpdateBetsErrorEnum errorCode { get; set; }
        public string minorErrorCode { get; set; }
        public string ngErrorCode { get; set; }
    }

    public enum CancelBetsErrorEnum
    {
        OK,
        API_ERROR,
        INVALID_NUMER_OF_CANCELLATIONS,
    }

    public class CancelBetsReq : APIRequest
    {
        /// <summary>
        /// Each element names one bet by id; the response reports per bet in betResults.
        /// </summary>
        public CancelBets[] bets { get; set; }
    }

    public class CancelBetsResp : APIResponse
    {
        public CancelBetsResult[] betResults { get; set; }
        public CancelBetsErrorEnum errorCode { get; set; }
        public string minorErrorCode { get; set; }
    }

    /// <summary>
    /// The scores service's answer carried in this service's response shape.
    /// </summary>
    public class ListScoresResp : APIResponse
    {
        /// <summary>
        /// Typed from the ApiNg_Proxy namespace, so this class depends on it; nothing else in this
        /// file does.
        /// </summary>
        public BetfairAPI.ApiNg_Proxy.ListScoresResult retval { get; set; }
    }
}
