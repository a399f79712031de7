/*
 * JSON data types for the betting operations: market filters, market book runners with their
 * prices and orders, and the place, replace and update order calls with their execution reports.
 * It also holds the account subscription token and developer app version. Json.NET attributes fix
 * each wire name. Members marked NullValueHandling.Ignore are left out when null, and dates use
 * IsoDateTimeConverter. Each request type carries its method name and a Params object, and the
 * order-changing requests set a Timeout of 15000 in their constructors.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using TimeRange = BetfairAPI.SportsBook.TimeRange;

namespace BetfairAPI.ApiNg_Proxy
{
    //BettingAPI, continued from OperationsModel.cs ========================================

    /// <summary>
    /// Only the members marked JsonProperty are written, so the coupon fields of CouponFilter stay
    /// off the wire when a coupon filter is sent as a market filter.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class MarketFilter
    {
        /// <summary>
        /// A null list is left out, but an empty list is still written as [].
        /// </summary>
        [JsonProperty(PropertyName = "eventTypeIds", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> EventTypeIds { get; set; }

        /// <summary>
        /// GetMarketTask and GetSilksV2Task fill this with prefixed market ids.
        /// </summary>
        [JsonProperty(PropertyName = "marketIds", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> MarketIds { get; set; }

        [JsonProperty(PropertyName = "marketTypeCodes", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> MarketTypeCodes { get; set; }

        /// <summary>
        /// Null leaves the filter out, while false is sent as false.
        /// </summary>
        [JsonProperty(PropertyName = "inPlayOnly", NullValueHandling = NullValueHandling.Ignore)]
        public bool? InPlayOnly { get; set; }

        [JsonProperty(PropertyName = "turnInPlayEnabled", NullValueHandling = NullValueHandling.Ignore)]
        public bool? TurnInPlayEnabled { get; set; }

        /// <summary>
        /// TimeRange is the SportsBook type, brought in through the alias above.
        /// </summary>
        [JsonProperty(PropertyName = "marketStartTime", NullValueHandling = NullValueHandling.Ignore)]
        public TimeRange MarketStartTime { get; set; }
    }

    /// <summary>
    /// Read by GetMarketTask, which turns a missing value into 0 and a missing unit into "".
    /// </summary>
    public class MarketLineRangeInfo
    {
        [JsonProperty(PropertyName = "maxUnitValue", NullValueHandling = NullValueHandling.Ignore)]
        public double? MaxUnitValue { get; set; }

        [JsonProperty(PropertyName = "minUnitValue", NullValueHandling = NullValueHandling.Ignore)]
        public double? MinUnitValue { get; set; }

        [JsonProperty(PropertyName = "interval", NullValueHandling = NullValueHandling.Ignore)]
        public double? Interval { get; set; }

        [JsonProperty(PropertyName = "marketUnit", NullValueHandling = NullValueHandling.Ignore)]
        public string MarketUnit { get; set; }
    }

    public class MarketOnCloseOrder
    {
        /// <summary>
        /// Not nullable, so it is always written, and as 0 when never set.
        /// </summary>
        [JsonProperty(PropertyName = "liability")]
        public double Liability { get; set; }
    }

    /// <summary>
    /// A market type code with its market count; either part is left out when null.
    /// </summary>
    public class MarketTypeResult
    {
        [JsonProperty(PropertyName = "marketType", NullValueHandling = NullValueHandling.Ignore)]
        public string MarketType { get; set; }

        [JsonProperty(PropertyName = "marketCount", NullValueHandling = NullValueHandling.Ignore)]
        public int? MarketCount { get; set; }
    }

    /// <summary>
    /// One fill of an order, as listMarketBook returns it with matchProjection NO_ROLLUP.
    /// </summary>
    public class Match
    {
        [JsonProperty(PropertyName = "betId", NullValueHandling = NullValueHandling.Ignore)]
        public string BetId { get; set; }

        [JsonProperty(PropertyName = "matchId", NullValueHandling = NullValueHandling.Ignore)]
        public string MatchId { get; set; }

        /// <summary>
        /// Price and size are not nullable, so they read as 0 when missing and are always written.
        /// </summary>
        [JsonProperty(PropertyName = "price")]
        public double Price { get; set; }

        [JsonProperty(PropertyName = "size")]
        public double Size { get; set; }

        [JsonProperty(PropertyName = "matchDate", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(IsoDateTimeConverter))]
        public DateTime? MatchDate { get; set; }
    }

    /// <summary>
    /// An order as listMarketBook returns it under a runner. Like CurrentOrderSummary, the value
    /// types without NullValueHandling take their default when the response leaves them out.
    /// </summary>
    public class Order
    {
        [JsonProperty(PropertyName = "betId")]
        public string BetId { get; set; }

        [JsonProperty(PropertyName = "orderType")]
        public OrderType OrderType { get; set; }

        [JsonProperty(PropertyName = "status")]
        public OrderStatus Status { get; set; }

        [JsonProperty(PropertyName = "persistenceType")]
        public PersistenceType PersistenceType { get; set; }

        [JsonProperty(PropertyName = "side")]
        public Side Side { get; set; }

        [JsonProperty(PropertyName = "price")]
        public double Price { get; set; }

        /// <summary>
        /// Size is nullable while Price is not, so a missing size stays distinguishable from zero.
        /// </summary>
        [JsonProperty(PropertyName = "size", NullValueHandling = NullValueHandling.Ignore)]
        public double? Size { get; set; }

        [JsonProperty(PropertyName = "avgPriceMatched", NullValueHandling = NullValueHandling.Ignore)]
        public double? AvgPriceMatched { get; set; }

        /// <summary>
        /// Not nullable, so a missing value reads as 0.
        /// </summary>
        [JsonProperty(PropertyName = "bspLiability")]
        public double BspLiability { get; set; }

        [JsonProperty(PropertyName = "placedDate")]
        [JsonConverter(typeof(IsoDateTimeConverter))]
        public DateTime PlacedDate { get; set; }

        [JsonProperty(PropertyName = "sizeMatched", NullValueHandling = NullValueHandling.Ignore)]
        public double? SizeMatched { get; set; }

        [JsonProperty(PropertyName = "sizeRemaining", NullValueHandling = NullValueHandling.Ignore)]
        public double? SizeRemaining { get; set; }
    }

    /// <summary>
    /// Status is always written. ErrorCode and the instruction reports are left out when null.
    /// </summary>
    public class PlaceExecutionReport
    {
        [JsonProperty(PropertyName = "status")]
        public ExecutionReportStatus Status { get; set; }

        [JsonProperty(PropertyName = "errorCode", NullValueHandling = NullValueHandling.Ignore)]
        public ExecutionReportErrorCode? ErrorCode { get; set; }

        [JsonProperty(PropertyName = "instructionReports", NullValueHandling = NullValueHandling.Ignore)]
        public List<PlaceInstructionReport> InstructionReports { get; set; }
    }

    /// <summary>
    /// Exactly one of LimitOrder, LimitOnCloseOrder and MarketOnCloseOrder is set, matching
    /// OrderType; the others stay null and are left out. A null Handicap is left out too.
    /// </summary>
    public class PlaceInstruction
    {
        [JsonProperty(PropertyName = "orderType")]
        public OrderType OrderType { get; set; }

        /// <summary>
        /// The selection id is always written; together with Handicap it picks the runner's line.
        /// </summary>
        [JsonProperty(PropertyName = "selectionId")]
        public long SelectionId { get; set; }

        [JsonProperty(PropertyName = "handicap", NullValueHandling = NullValueHandling.Ignore)]
        public double? Handicap { get; set; }

        [JsonProperty(PropertyName = "side")]
        public Side Side { get; set; }

        [JsonProperty(PropertyName = "limitOrder", NullValueHandling = NullValueHandling.Ignore)]
        public LimitOrder LimitOrder { get; set; }

        [JsonProperty(PropertyName = "limitOnCloseOrder", NullValueHandling = NullValueHandling.Ignore)]
        public LimitOnCloseOrder LimitOnCloseOrder { get; set; }

        [JsonProperty(PropertyName = "marketOnCloseOrder", NullValueHandling = NullValueHandling.Ignore)]
        public MarketOnCloseOrder MarketOnCloseOrder { get; set; }
    }

    /// <summary>
    /// Every member is optional and is left out when null.
    /// </summary>
    public class PlaceInstructionReport
    {
        [JsonProperty(PropertyName = "errorCode", NullValueHandling = NullValueHandling.Ignore)]
        public InstructionReportErrorCode? ErrorCode { get; set; }

        [JsonProperty(PropertyName = "instruction", NullValueHandling = NullValueHandling.Ignore)]
        public PlaceInstruction Instruction { get; set; }

        [JsonProperty(PropertyName = "betId", NullValueHandling = NullValueHandling.Ignore)]
        public string BetId { get; set; }

        [JsonProperty(PropertyName = "averagePriceMatched", NullValueHandling = NullValueHandling.Ignore)]
        public double? AveragePriceMatched { get; set; }

        [JsonProperty(PropertyName = "sizeMatched", NullValueHandling = NullValueHandling.Ignore)]
        public double? SizeMatched { get; set; }
    }

    /// <summary>
    /// Both the market id and the instruction list are left out when null.
    /// </summary>
    public class PlaceOrders
    {
        [JsonProperty(PropertyName = "marketId", NullValueHandling = NullValueHandling.Ignore)]
        public string MarketId { get; set; }

        [JsonProperty(PropertyName = "instructions", NullValueHandling = NullValueHandling.Ignore)]
        public List<PlaceInstruction> Instructions { get; set; }
    }

    public class PlaceOrdersRequest : BettingApiRequest
    {
        /// <summary>
        /// A public field rather than a property, written as "method" next to Params under
        /// "params".
        /// </summary>
        [JsonProperty(PropertyName = "method")]
        public string Method = "SportsAPING/v1.0/placeOrders";

        /// <summary>
        /// Timeout is inherited from BettingApiRequest.
        /// </summary>
        public PlaceOrdersRequest()
        {
            // Same Timeout as the cancel, replace and update requests.
            Timeout = 15000;
        }

        [JsonProperty(PropertyName = "params")]
        public PlaceOrders Params { get; set; }
    }

    /// <summary>
    /// The tasks above treat a set Error or a null Result on a BetFairResult as failure.
    /// </summary>
    public class PlaceOrdersResult : BetFairResult
    {
        [JsonProperty(PropertyName = "result", NullValueHandling = NullValueHandling.Ignore)]
        public PlaceExecutionReport Result { get; set; }
    }

    /// <summary>
    /// PriceData picks what comes back per runner, e.g. [EX_BEST_OFFERS] for the best three prices
    /// each side; ExBestOffersOverrides changes the depth or rollup of those best offers.
    /// </summary>
    public class PriceProjection
    {
        /// <summary>
        /// A null list is left out, leaving the response to its default price data.
        /// </summary>
        [JsonProperty(PropertyName = "priceData", NullValueHandling = NullValueHandling.Ignore)]
        public List<PriceData> PriceData { get; set; }

        [JsonProperty(PropertyName = "exBestOffersOverrides", NullValueHandling = NullValueHandling.Ignore)]
        public ExBestOfferOverRides ExBestOffersOverrides { get; set; }

        /// <summary>True adds the virtual (cross matched) offers to the best offers.</summary>
        [JsonProperty(PropertyName = "virtualise", NullValueHandling = NullValueHandling.Ignore)]
        public bool? Virtualise { get; set; }
    }

    /// <summary>
    /// One price level. Both values are always written, and GetMarketTradedVolumeCompressedTask
    /// skips levels whose Size is zero or less.
    /// </summary>
    public class PriceSize
    {
        [JsonProperty(PropertyName = "price")]
        public double Price { get; set; }

        [JsonProperty(PropertyName = "size")]
        public double Size { get; set; }
    }

    /// <summary>
    /// Same shape as PlaceExecutionReport, with replace instruction reports.
    /// </summary>
    public class ReplaceExecutionReport
    {
        [JsonProperty(PropertyName = "status")]
        public ExecutionReportStatus Status { get; set; }

        [JsonProperty(PropertyName = "errorCode", NullValueHandling = NullValueHandling.Ignore)]
        public ExecutionReportErrorCode? ErrorCode { get; set; }

        [JsonProperty(PropertyName = "instructionReports", NullValueHandling = NullValueHandling.Ignore)]
        public List<ReplaceInstructionReport> InstructionReports { get; set; }
    }

    /// <summary>
    /// Names only the bet and its new price. Both are always written, and NewPrice as 0 when unset.
    /// </summary>
    public class ReplaceInstruction
    {
        [JsonProperty(PropertyName = "betId")]
        public string BetId { get; set; }

        [JsonProperty(PropertyName = "newPrice")]
        public double NewPrice { get; set; }
    }

    /// <summary>
    /// A replace is reported as the pair of a cancel report and a place report, either of which may
    /// be absent.
    /// </summary>
    public class ReplaceInstructionReport
    {
        [JsonProperty(PropertyName = "errorCode", NullValueHandling = NullValueHandling.Ignore)]
        public InstructionReportErrorCode? ErrorCode { get; set; }

        [JsonProperty(PropertyName = "cancelInstructionReport", NullValueHandling = NullValueHandling.Ignore)]
        public CancelInstructionReport CancelInstructionReport { get; set; }

        [JsonProperty(PropertyName = "placeInstructionReport", NullValueHandling = NullValueHandling.Ignore)]
        public PlaceInstructionReport PlaceInstructionReport { get; set; }
    }

    /// <summary>
    /// Both the market id and the instruction list are left out when null.
    /// </summary>
    public class ReplaceOrders
    {
        [JsonProperty(PropertyName = "marketId", NullValueHandling = NullValueHandling.Ignore)]
        public string MarketId { get; set; }

        [JsonProperty(PropertyName = "instructions", NullValueHandling = NullValueHandling.Ignore)]
        public List<ReplaceInstruction> Instructions { get; set; }
    }

    public class ReplaceOrdersRequest : BettingApiRequest
    {
        /// <summary>
        /// Written as "method", with Params under "params".
        /// </summary>
        [JsonProperty(PropertyName = "method")]
        public string Method = "SportsAPING/v1.0/replaceOrders";

        public ReplaceOrdersRequest()
        {
            // Same timeout as PlaceOrdersRequest.
            Timeout = 15000;
        }

        [JsonProperty(PropertyName = "params")]
        public ReplaceOrders Params { get; set; }
    }

    /// <summary>
    /// Result stays null when the call returns no execution report.
    /// </summary>
    public class ReplaceOrdersResult : BetFairResult
    {
        [JsonProperty(PropertyName = "result", NullValueHandling = NullValueHandling.Ignore)]
        public ReplaceExecutionReport Result { get; set; }
    }

    /// <summary>
    /// One runner of a MarketBook. Orders and Matches come back only when the request asks for them
    /// (orderProjection, matchProjection) and stay null otherwise.
    /// </summary>
    public class Runner
    {
        /// <summary>
        /// GetMarketTask keys runner names by SelectionId alone, not by SelectionId and Handicap
        /// together.
        /// </summary>
        [JsonProperty(PropertyName = "selectionId")]
        public long SelectionId { get; set; }

        [JsonProperty(PropertyName = "handicap")]
        public double Handicap { get; set; }

        /// <summary>ACTIVE, REMOVED, WINNER, LOSER, ...</summary>
        [JsonProperty(PropertyName = "status", NullValueHandling = NullValueHandling.Ignore)]
        public string Status { get; set; }

        [JsonProperty(PropertyName = "adjustmentFactor", NullValueHandling = NullValueHandling.Ignore)]
        public double? AdjustmentFactor { get; set; }

        [JsonProperty(PropertyName = "lastPriceTraded", NullValueHandling = NullValueHandling.Ignore)]
        public double? LastPriceTraded { get; set; }

        [JsonProperty(PropertyName = "totalMatched", NullValueHandling = NullValueHandling.Ignore)]
        public double? TotalMatched { get; set; }

        [JsonProperty(PropertyName = "removalDate", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(IsoDateTimeConverter))]
        public DateTime? RemovalDate { get; set; }

        /// <summary>
        /// Sp and Ex are filled only when the price projection asks for them, and are null
        /// otherwise.
        /// </summary>
        [JsonProperty(PropertyName = "sp", NullValueHandling = NullValueHandling.Ignore)]
        public StartingPrices Sp { get; set; }

        [JsonProperty(PropertyName = "ex", NullValueHandling = NullValueHandling.Ignore)]
        public ExchangePrices Ex { get; set; }

        [JsonProperty(PropertyName = "orders", NullValueHandling = NullValueHandling.Ignore)]
        public List<Order> Orders { get; set; }

        [JsonProperty(PropertyName = "matches", NullValueHandling = NullValueHandling.Ignore)]
        public List<Match> Matches { get; set; }
    }

    /// <summary>
    /// GetMarketTask copies SortPriority into sortOrder and appends a nonzero Handicap to
    /// RunnerName.
    /// </summary>
    public class RunnerCatalog
    {
        [JsonProperty(PropertyName = "selectionId")]
        public long SelectionId { get; set; }

        [JsonProperty(PropertyName = "runnerName")]
        public string RunnerName { get; set; }

        [JsonProperty(PropertyName = "handicap")]
        public double Handicap { get; set; }

        [JsonProperty(PropertyName = "sortPriority")]
        public int SortPriority { get; set; }

        /// <summary>Racing details by name (COLOURS_FILENAME, CLOTH_NUMBER, JOCKEY_NAME, ...), with RUNNER_METADATA.</summary>
        [JsonProperty(PropertyName = "metadata", NullValueHandling = NullValueHandling.Ignore)]
        public Dictionary<string, string> Metadata { get; set; }
    }

    /// <summary>
    /// A runner's starting price: the projected near and far prices, the money waiting for it
    /// (backers' stakes, layers' liabilities) and, once reconciled, the actual price.
    /// </summary>
    public class StartingPrices
    {
        [JsonProperty(PropertyName = "nearPrice", NullValueHandling = NullValueHandling.Ignore)]
        public double? NearPrice { get; set; }

        [JsonProperty(PropertyName = "farPrice", NullValueHandling = NullValueHandling.Ignore)]
        public double? FarPrice { get; set; }

        /// <summary>
        /// GetMarketTradedVolumeCompressedTask passes the sizes of these levels to EsaText.Total.
        /// </summary>
        [JsonProperty(PropertyName = "backStakeTaken", NullValueHandling = NullValueHandling.Ignore)]
        public List<PriceSize> BackStakeTaken { get; set; }

        [JsonProperty(PropertyName = "layLiabilityTaken", NullValueHandling = NullValueHandling.Ignore)]
        public List<PriceSize> LayLiabilityTaken { get; set; }

        /// <summary>
        /// Null until a price is set; the compress task passes it on as it is.
        /// </summary>
        [JsonProperty(PropertyName = "actualSP", NullValueHandling = NullValueHandling.Ignore)]
        public double? ActualSP { get; set; }
    }

    /// <summary>
    /// Same shape as the other execution reports, with update instruction reports.
    /// </summary>
    public class UpdateExecutionReport
    {
        [JsonProperty(PropertyName = "status")]
        public ExecutionReportStatus Status { get; set; }

        [JsonProperty(PropertyName = "errorCode", NullValueHandling = NullValueHandling.Ignore)]
        public ExecutionReportErrorCode? ErrorCode { get; set; }

        [JsonProperty(PropertyName = "instructionReports", NullValueHandling = NullValueHandling.Ignore)]
        public List<UpdateInstructionReport> InstructionReports { get; set; }
    }

    /// <summary>
    /// Changes only the persistence type of the named bet.
    /// </summary>
    public class UpdateInstruction
    {
        [JsonProperty(PropertyName = "betId")]
        public string BetId { get; set; }

        [JsonProperty(PropertyName = "newPersistenceType")]
        public PersistenceType NewPersistenceType { get; set; }
    }

    //AccountAPI, continued ================================================================

    public class SubscriptionTokenInfo
    {
        /// <summary>
        /// Every member is optional, and dates are read and written in ISO form.
        /// </summary>
        [JsonProperty(PropertyName = "subscriptionToken", NullValueHandling = NullValueHandling.Ignore)]
        public string SubscriptionToken { get; set; }

        [JsonProperty(PropertyName = "activatedDateTime", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(IsoDateTimeConverter))]
        public DateTime? ActivatedDateTime { get; set; }

        [JsonProperty(PropertyName = "expiryDateTime", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(IsoDateTimeConverter))]
        public DateTime? ExpiryDateTime { get; set; }

        [JsonProperty(PropertyName = "expiredDateTime", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(IsoDateTimeConverter))]
        public DateTime? ExpiredDateTime { get; set; }

        [JsonProperty(PropertyName = "cancellationDateTime", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(IsoDateTimeConverter))]
        public DateTime? CancellationDateTime { get; set; }

        /// <summary>
        /// Nullable, so an unknown or missing status is left out.
        /// </summary>
        [JsonProperty(PropertyName = "subscriptionStatus", NullValueHandling = NullValueHandling.Ignore)]
        public SubscriptionStatus? SubscriptionStatus { get; set; }
    }

    /// <summary>
    /// Every member is nullable and left out when unset, so a partial answer reads without defaults
    /// being invented.
    /// </summary>
    public class DeveloperAppVersion
    {
        [JsonProperty(PropertyName = "owner", NullValueHandling = NullValueHandling.Ignore)]
        public string Owner { get; set; }

        [JsonProperty(PropertyName = "versionId", NullValueHandling = NullValueHandling.Ignore)]
        public long? VersionId { get; set; }

        [JsonProperty(PropertyName = "version", NullValueHandling = NullValueHandling.Ignore)]
        public string Version { get; set; }

        [JsonProperty(PropertyName = "applicationKey", NullValueHandling = NullValueHandling.Ignore)]
        public string ApplicationKey { get; set; }

        /// <summary>
        /// DelayData is true for an app version that receives delayed market data.
        /// </summary>
        [JsonProperty(PropertyName = "delayData", NullValueHandling = NullValueHandling.Ignore)]
        public bool? DelayData { get; set; }

        [JsonProperty(PropertyName = "subscriptionRequired", NullValueHandling = NullValueHandling.Ignore)]
        public bool? SubscriptionRequired { get; set; }

        [JsonProperty(PropertyName = "ownerManaged", NullValueHandling = NullValueHandling.Ignore)]
        public bool? OwnerManaged { get; set; }

        [JsonProperty(PropertyName = "active", NullValueHandling = NullValueHandling.Ignore)]
        public bool? Active { get; set; }
    }
}
