/*
 * Defines the JSON shapes exchanged with the remote account and betting operations, serialized and
 * deserialized through Newtonsoft.Json. Each request class inherits from AccountsApiRequest or
 * BettingApiRequest and adds a fixed "method" string naming the remote operation, plus a "params"
 * object holding that call's arguments. Each reply class inherits from BetFairResult and adds a
 * "result" property typed to that call's payload, such as AccountFunds, AccountDetails or
 * CancelExecutionReport. Properties marked NullValueHandling.Ignore are left out when null on
 * write and skipped when null on read. Event and EventResult implement comparison so lists can be
 * sorted by country code, then by open date.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using BetfairAPI;

namespace BetfairAPI.ApiNg_Proxy
{
	//AccountAPI ===========================================================================

	/// <summary>
	/// Get Vendor Client Id
	/// </summary>
	public class VendorClientIdResult : BetFairResult
	{
		/// <summary>
		/// A JSON null for "result" is skipped on read, so Result keeps its default of null rather
		/// than being assigned.
		/// </summary>
		[JsonProperty(PropertyName = "result", NullValueHandling = NullValueHandling.Ignore)]
		public string Result { get; set; }
	}

	/// <summary>
	/// The reply carries one string in "result", read the same way as VendorClientIdResult.
	/// </summary>
	public class GetApplicationSubscriptionTokenResult : BetFairResult
	{
		[JsonProperty(PropertyName = "result", NullValueHandling = NullValueHandling.Ignore)]
		public string Result { get; set; }
	}

	/// <summary>
	/// Method is a public field, not a property, and Json.NET writes public fields, so every
	/// serialized request carries this exact "method" value. Changing the string changes which
	/// remote operation is called.
	/// </summary>
	public class AccountFundsRequest : AccountsApiRequest
	{
		[JsonProperty(PropertyName = "method")]
		public string Method = "AccountAPING/v1.0/getAccountFunds";
		[JsonProperty(PropertyName = "params")]
		public AccountFundsParam Params { get; set; }
	}

	/// <summary>
	/// When Wallet is null the property is omitted, so the request goes out with an empty "params"
	/// object.
	/// </summary>
	public class AccountFundsParam
	{
		[JsonProperty(PropertyName = "wallet", NullValueHandling = NullValueHandling.Ignore)]
		public Wallet Wallet { get; set; }
	}

	/// <summary>
	/// Every field is nullable, so a field missing from the reply stays null instead of reading as
	/// 0. Callers must check HasValue before doing arithmetic on a balance.
	/// </summary>
	public class AccountFunds
	{
		[JsonProperty(PropertyName = "availableToBetBalance", NullValueHandling = NullValueHandling.Ignore)]
		public double? AvailableToBetBalance { get; set; }

		[JsonProperty(PropertyName = "exposure", NullValueHandling = NullValueHandling.Ignore)]
		public double? Exposure { get; set; }

		[JsonProperty(PropertyName = "retainedCommission", NullValueHandling = NullValueHandling.Ignore)]
		public double? RetainedCommission { get; set; }

		[JsonProperty(PropertyName = "exposureLimit", NullValueHandling = NullValueHandling.Ignore)]
		public double? ExposureLimit { get; set; }

		[JsonProperty(PropertyName = "discountRate", NullValueHandling = NullValueHandling.Ignore)]
		public double? DiscountRate { get; set; }

		[JsonProperty(PropertyName = "pointsBalance", NullValueHandling = NullValueHandling.Ignore)]
		public double? PointsBalance { get; set; }
	}

	/// <summary>
	/// Built the same way as AccountFundsRequest, with ListCurrencyRates as the params type.
	/// </summary>
	public class ListCurrencyRatesRequest : AccountsApiRequest
	{
		[JsonProperty(PropertyName = "method")]
		public string Method = "AccountAPING/v1.0/listCurrencyRates";
		[JsonProperty(PropertyName = "params")]
		public ListCurrencyRates Params { get; set; }
	}
	public class ListCurrencyRates
	{
		/// <summary>
		/// A null FromCurrency is left out, so the request then sends an empty params object.
		/// </summary>
		[JsonProperty(PropertyName = "fromCurrency", NullValueHandling = NullValueHandling.Ignore)]
		public string FromCurrency { get; set; }

	}

	public class AccountDetailsRequest : AccountsApiRequest
	{
		[JsonProperty(PropertyName = "method")]
		public string Method = "AccountAPING/v1.0/getAccountDetails";
		[JsonProperty(PropertyName = "params")]
		public EmptyParam Params { get { return new EmptyParam(); } set { } }
	}

	public class ListApplicationSubscriptionTokensRequest : AccountsApiRequest
	{
		[JsonProperty(PropertyName = "method")]
		public string Method = "AccountAPING/v1.0/listApplicationSubscriptionTokens";
		/// <summary>
		/// Params is a SubscriptionStatus value sent as the whole "params" value. It is nullable
		/// elsewhere in this document, so it is a value type.
		/// </summary>
		[JsonProperty(PropertyName = "params")]
		public SubscriptionStatus Params { get; set; }
	}

	public class ListApplicationSubscriptionTokensResult : BetFairResult
	{
		[JsonProperty(PropertyName = "result", NullValueHandling = NullValueHandling.Ignore)]
		public List<ApplicationSubscription> Result { get; set; }
	}

	public class ListAccountSubscriptionTokensRequest : AccountsApiRequest
	{
		[JsonProperty(PropertyName = "method")]
		public string Method = "AccountAPING/v1.0/listAccountSubscriptionTokens";
		/// <summary>
		/// As in AccountDetailsRequest, this call always sends an EmptyParam and cannot be given
		/// arguments.
		/// </summary>
		[JsonProperty(PropertyName = "params")]
		public EmptyParam Params { get { return new EmptyParam(); } set { } }
	}

	public class ListAccountSubscriptionTokensResult : BetFairResult
	{
		[JsonProperty(PropertyName = "result", NullValueHandling = NullValueHandling.Ignore)]
		public List<AccountSubscription> Result { get; set; }
	}


	/// <summary>
	/// All fields are optional. PointsBalance is read as int? here, while AccountFunds reads a
	/// field of the same JSON name as double?.
	/// </summary>
	public class AccountDetails
	{
		[JsonProperty(PropertyName = "currencyCode", NullValueHandling = NullValueHandling.Ignore)]
		public string CurrencyCode { get; set; }

		[JsonProperty(PropertyName = "firstName", NullValueHandling = NullValueHandling.Ignore)]
		public string FirstName { get; set; }

		[JsonProperty(PropertyName = "lastName", NullValueHandling = NullValueHandling.Ignore)]
		public string LastName { get; set; }

		[JsonProperty(PropertyName = "localeCode", NullValueHandling = NullValueHandling.Ignore)]
		public string LocaleCode { get; set; }

		[JsonProperty(PropertyName = "region", NullValueHandling = NullValueHandling.Ignore)]
		public string Region { get; set; }

		[JsonProperty(PropertyName = "timezone", NullValueHandling = NullValueHandling.Ignore)]
		public string Timezone { get; set; }

		[JsonProperty(PropertyName = "discountRate", NullValueHandling = NullValueHandling.Ignore)]
		public double? DiscountRate { get; set; }

		[JsonProperty(PropertyName = "pointsBalance", NullValueHandling = NullValueHandling.Ignore)]
		public int? PointsBalance { get; set; }

		[JsonProperty(PropertyName = "countryCode", NullValueHandling = NullValueHandling.Ignore)]
		public string CountryCode { get; set; }
	}

	public class AccountDetailsResult : BetFairResult
	{
		[JsonProperty(PropertyName = "result", NullValueHandling = NullValueHandling.Ignore)]
		public AccountDetails Result { get; set; }
	}

	public class ListCurrencyRatesResult : BetFairResult
	{
		[JsonProperty(PropertyName = "result", NullValueHandling = NullValueHandling.Ignore)]
		public List<CurrencyRate> Result { get; set; }
	}
	public class CurrencyRate
	{
		[JsonProperty(PropertyName = "currencyCode", NullValueHandling = NullValueHandling.Ignore)]
		public string CurrencyCode { get; set; }

		/// <summary>
		/// Rate is a non-nullable double, so the Ignore setting only matters on read. A JSON null
		/// is skipped and leaves Rate at 0, and on write the value is always emitted.
		/// </summary>
		[JsonProperty(PropertyName = "rate", NullValueHandling = NullValueHandling.Ignore)]
		public double Rate { get; set; }
	}
	public class AccountFundsResult : BetFairResult
	{
		[JsonProperty(PropertyName = "result", NullValueHandling = NullValueHandling.Ignore)]
		public AccountFunds Result { get; set; }
	}

	/// <summary>
	/// Groups the subscription tokens that belong to one application name and version id.
	/// </summary>
	public class AccountSubscription
	{
		[JsonProperty(PropertyName = "subscriptionTokens", NullValueHandling = NullValueHandling.Ignore)]
		public List<SubscriptionTokenInfo> SubscriptionTokens { get; set; }

		[JsonProperty(PropertyName = "applicationName", NullValueHandling = NullValueHandling.Ignore)]
		public string ApplicationName { get; set; }

		[JsonProperty(PropertyName = "applicationVersionId", NullValueHandling = NullValueHandling.Ignore)]
		public string ApplicationVersionId { get; set; }
	}

	public class ApplicationSubscription
	{
		/// <summary>
		/// SubscriptionToken has no NullValueHandling setting, so a null token is written as an
		/// explicit JSON null rather than omitted.
		/// </summary>
		[JsonProperty(PropertyName = "subscriptionToken")]
		public string SubscriptionToken { get; set; }

		/// <summary>
		/// IsoDateTimeConverter reads and writes ISO 8601 date strings. Because the property is
		/// nullable, a missing or null date stays null instead of becoming DateTime.MinValue. The
		/// same pattern applies to the other date fields below.
		/// </summary>
		[JsonProperty(PropertyName = "expiryDateTime", NullValueHandling = NullValueHandling.Ignore)]
		[JsonConverter(typeof(IsoDateTimeConverter))]
		public DateTime? ExpiryDateTime { get; set; }

		[JsonProperty(PropertyName = "expiredDateTime", NullValueHandling = NullValueHandling.Ignore)]
		[JsonConverter(typeof(IsoDateTimeConverter))]
		public DateTime? ExpiredDateTime { get; set; }

		[JsonProperty(PropertyName = "createdDateTime", NullValueHandling = NullValueHandling.Ignore)]
		[JsonConverter(typeof(IsoDateTimeConverter))]
		public DateTime? CreatedDateTime { get; set; }

		[JsonProperty(PropertyName = "activationDateTime", NullValueHandling = NullValueHandling.Ignore)]
		[JsonConverter(typeof(IsoDateTimeConverter))]
		public DateTime? ActivationDateTime { get; set; }

		[JsonProperty(PropertyName = "cancellationDateTime", NullValueHandling = NullValueHandling.Ignore)]
		[JsonConverter(typeof(IsoDateTimeConverter))]
		public DateTime? CancellationDateTime { get; set; }

		[JsonProperty(PropertyName = "subscriptionStatus", NullValueHandling = NullValueHandling.Ignore)]
		public SubscriptionStatus? SubscriptionStatus { get; set; }

		[JsonProperty(PropertyName = "clientReference", NullValueHandling = NullValueHandling.Ignore)]
		public string ClientReference { get; set; }

		[JsonProperty(PropertyName = "vendorClientId", NullValueHandling = NullValueHandling.Ignore)]
		public string VendorClientId { get; set; }
	}

	//BettingAPI ===========================================================================

	public class CancelExecutionReport
	{
		/// <summary>
		/// Reply to a cancel request: an overall status, an optional error code and one report per
		/// instruction.
		/// </summary>
		[JsonProperty(PropertyName = "customerRef", NullValueHandling = NullValueHandling.Ignore)]
		public string CustomerRef { get; set; }

		/// <summary>
		/// Status is a non-nullable enum with no Ignore setting, so it is always written. If
		/// "status" is absent on read, it keeps the enum's zero value.
		/// </summary>
		[JsonProperty(PropertyName = "status")]
		public ExecutionReportStatus Status { get; set; }

		[JsonProperty(PropertyName = "errorCode", NullValueHandling = NullValueHandling.Ignore)]
		public ExecutionReportErrorCode? ErrorCode { get; set; }

		[JsonProperty(PropertyName = "marketId", NullValueHandling = NullValueHandling.Ignore)]
		public string MarketId { get; set; }

		[JsonProperty(PropertyName = "instructionReports", NullValueHandling = NullValueHandling.Ignore)]
		public List<CancelInstructionReport> InstructionReports { get; set; }
	}

	public class CancelInstruction
	{
		[JsonProperty(PropertyName = "betId")]
		public string BetId { get; set; }

		/// <summary>
		/// A null SizeReduction is left out of the instruction, so only "betId" is sent.
		/// </summary>
		[JsonProperty(PropertyName = "sizeReduction", NullValueHandling = NullValueHandling.Ignore)]
		public double? SizeReduction { get; set; }
	}

	public class CancelInstructionReport
	{
		[JsonProperty(PropertyName = "status")]
		public InstructionReportStatus Status { get; set; }

		[JsonProperty(PropertyName = "errorCode", NullValueHandling = NullValueHandling.Ignore)]
		public InstructionReportErrorCode? ErrorCode { get; set; }

		[JsonProperty(PropertyName = "instruction", NullValueHandling = NullValueHandling.Ignore)]
		public CancelInstruction Instruction { get; set; }

		/// <summary>
		/// SizeCancelled and CancelledDate are nullable, so a failed instruction can carry only
		/// Status and ErrorCode.
		/// </summary>
		[JsonProperty(PropertyName = "sizeCancelled", NullValueHandling = NullValueHandling.Ignore)]
		public double? SizeCancelled { get; set; }

		[JsonProperty(PropertyName = "cancelledDate", NullValueHandling = NullValueHandling.Ignore)]
		[JsonConverter(typeof(IsoDateTimeConverter))]
		public DateTime? CancelledDate { get; set; }
	}

	/// <summary>
	/// MarketId, Instructions and CustomerRef are each omitted when null. A CancelOrders with
	/// nothing set serializes as an empty object.
	/// </summary>
	public class CancelOrders
	{
		[JsonProperty(PropertyName = "marketId", NullValueHandling = NullValueHandling.Ignore)]
		public string MarketId { get; set; }

		[JsonProperty(PropertyName = "instructions", NullValueHandling = NullValueHandling.Ignore)]
		public List<CancelInstruction> Instructions { get; set; }

		[JsonProperty(PropertyName = "customerRef", NullValueHandling = NullValueHandling.Ignore)]
		public string CustomerRef { get; set; }
	}

	public class CancelOrdersRequest : BettingApiRequest
	{
		[JsonProperty(PropertyName = "method")]
		public string Method = "SportsAPING/v1.0/cancelOrders";
		/// <summary>
		/// The constructor sets the Timeout inherited from BettingApiRequest to 15000 for every
		/// cancel request. This replaces whatever value the base class would otherwise leave there.
		/// </summary>
		public CancelOrdersRequest()
		{
			Timeout = 15000;
		}

		[JsonProperty(PropertyName = "params")]
		public CancelOrders Params { get; set; }
	}

	public class CancelOrdersResult : BetFairResult
	{
		[JsonProperty(PropertyName = "result", NullValueHandling = NullValueHandling.Ignore)]
		public CancelExecutionReport Result { get; set; }
	}

	/// <summary>
	/// Id and Name are both optional strings and are omitted when null.
	/// </summary>
	public class Competition
	{
		[JsonProperty(PropertyName = "id", NullValueHandling = NullValueHandling.Ignore)]
		public string Id { get; set; }

		[JsonProperty(PropertyName = "name", NullValueHandling = NullValueHandling.Ignore)]
		public string Name { get; set; }
	}

	/// <summary>
	/// MarketCount is nullable, so a missing count reads as null rather than 0.
	/// </summary>
	public class CompetitionResult
	{
		[JsonProperty(PropertyName = "competition", NullValueHandling = NullValueHandling.Ignore)]
		public Competition Competition { get; set; }

		[JsonProperty(PropertyName = "marketCount", NullValueHandling = NullValueHandling.Ignore)]
		public int? MarketCount { get; set; }

		[JsonProperty(PropertyName = "competitionRegion", NullValueHandling = NullValueHandling.Ignore)]
		public string CompetitionRegion { get; set; }
	}

	public class CountryCodeResult
	{
		[JsonProperty(PropertyName = "countryCode", NullValueHandling = NullValueHandling.Ignore)]
		public string CountryCode { get; set; }

		[JsonProperty(PropertyName = "marketCount", NullValueHandling = NullValueHandling.Ignore)]
		public int? MarketCount { get; set; }
	}


	/// <summary>
	/// The nullable size and price fields become null when absent. The non-nullable fields, such as
	/// SelectionId, Handicap, BspLiability, the enums, PlacedDate and MatchedDate, fall back to
	/// their type defaults if absent; for example, a missing "matchedDate" reads as
	/// DateTime.MinValue. On write, all of these non-nullable fields are always emitted.
	/// </summary>
	public class CurrentOrderSummary
	{
		[JsonProperty(PropertyName = "betId")]
		public string BetId { get; set; }

		[JsonProperty(PropertyName = "marketId")]
		public string MarketId { get; set; }

		[JsonProperty(PropertyName = "selectionId")]
		public long SelectionId { get; set; }

		[JsonProperty(PropertyName = "handicap")]
		public double Handicap { get; set; }

		[JsonProperty(PropertyName = "priceSize")]
		public PriceSize PriceSize { get; set; }

		[JsonProperty(PropertyName = "bspLiability")]
		public double BspLiability { get; set; }

		[JsonProperty(PropertyName = "side")]
		public Side Side { get; set; }

		[JsonProperty(PropertyName = "status")]
		public OrderStatus Status { get; set; }

		[JsonProperty(PropertyName = "persistenceType")]
		public PersistenceType PersistenceType { get; set; }

		[JsonProperty(PropertyName = "orderType")]
		public OrderType OrderType { get; set; }

		[JsonProperty(PropertyName = "placedDate")]
		[JsonConverter(typeof(IsoDateTimeConverter))]
		public DateTime PlacedDate { get; set; }

		[JsonProperty(PropertyName = "matchedDate")]
		[JsonConverter(typeof(IsoDateTimeConverter))]
		public DateTime MatchedDate { get; set; }

		[JsonProperty(PropertyName = "averagePriceMatched", NullValueHandling = NullValueHandling.Ignore)]
		public double? AveragePriceMatched { get; set; }

		[JsonProperty(PropertyName = "sizeMatched", NullValueHandling = NullValueHandling.Ignore)]
		public double? SizeMatched { get; set; }

		[JsonProperty(PropertyName = "sizeRemaining", NullValueHandling = NullValueHandling.Ignore)]
		public double? SizeRemaining { get; set; }

		[JsonProperty(PropertyName = "sizeLapsed", NullValueHandling = NullValueHandling.Ignore)]
		public double? SizeLapsed { get; set; }

		[JsonProperty(PropertyName = "sizeCancelled", NullValueHandling = NullValueHandling.Ignore)]
		public double? SizeCancelled { get; set; }

		[JsonProperty(PropertyName = "sizeVoided", NullValueHandling = NullValueHandling.Ignore)]
		public double? SizeVoided { get; set; }

		[JsonProperty(PropertyName = "regulatorAuthCode", NullValueHandling = NullValueHandling.Ignore)]
		public string RegulatorAuthCode { get; set; }

		[JsonProperty(PropertyName = "regulatorCode", NullValueHandling = NullValueHandling.Ignore)]
		public string RegulatorCode { get; set; }
	}

	public class CurrentOrderSummaryReport
	{
		/// <summary>
		/// CurrentOrders has no Ignore setting, so a null list is written as JSON null.
		/// </summary>
		[JsonProperty(PropertyName = "currentOrders")]
		public List<CurrentOrderSummary> CurrentOrders { get; set; }

		/// <summary>
		/// MoreAvailable is read as a plain bool and becomes false if the flag is missing.
		/// </summary>
		[JsonProperty(PropertyName = "moreAvailable")]
		public bool MoreAvailable { get; set; }
	}

	/// <summary>
	/// Groups an application's name and id with its list of DeveloperAppVersion entries. All three
	/// are written even when null.
	/// </summary>
	public class DeveloperApp
	{
		[JsonProperty(PropertyName = "appName")]
		public string AppName { get; set; }

		[JsonProperty(PropertyName = "appId")]
		public string AppId { get; set; }

		[JsonProperty(PropertyName = "appVersions")]
		public List<DeveloperAppVersion> AppVersions { get; set; }
	}

	/// <summary>
	/// Sorting Event objects uses CompareTo below: first by country code, then by open date.
	/// </summary>
	public class Event : IComparable<Event>
	{
		[JsonProperty(PropertyName = "id", NullValueHandling = NullValueHandling.Ignore)]
		public string Id { get; set; }

		[JsonProperty(PropertyName = "name", NullValueHandling = NullValueHandling.Ignore)]
		public string Name { get; set; }

		[JsonProperty(PropertyName = "countryCode", NullValueHandling = NullValueHandling.Ignore)]
		public string CountryCode { get; set; }

		[JsonProperty(PropertyName = "timezone", NullValueHandling = NullValueHandling.Ignore)]
		public string Timezone { get; set; }

		[JsonProperty(PropertyName = "venue", NullValueHandling = NullValueHandling.Ignore)]
		public string Venue { get; set; }

		[JsonProperty(PropertyName = "openDate", NullValueHandling = NullValueHandling.Ignore)]
		[JsonConverter(typeof(IsoDateTimeConverter))]
		public DateTime? OpenDate { get; set; }

		/// <summary>
		/// Events with a null CountryCode sort before any event that has one. Two events with null
		/// codes compare equal even when their OpenDate values differ. The other event must not be
		/// null, because its CountryCode is read at once.
		/// </summary>
		public int CompareTo(Event other)
		{
			if (this.CountryCode == null && other.CountryCode == null)
				return 0;
			else if (this.CountryCode == null)
				return -1;
			else if (other.CountryCode == null)
				return 1;

			// string.CompareTo uses the current culture. For example, "GB" against "IE" gives a
			// negative result, so the GB event sorts first.
			int retval = this.CountryCode.CompareTo(other.CountryCode);
			if (retval == 0)
				retval = Nullable.Compare(this.OpenDate, other.OpenDate);
			return retval;
		}
	}

	public class EventResult : IComparable<EventResult>
	{
		[JsonProperty(PropertyName = "event", NullValueHandling = NullValueHandling.Ignore)]
		public Event Event { get; set; }

		[JsonProperty(PropertyName = "marketCount", NullValueHandling = NullValueHandling.Ignore)]
		public int? MarketCount { get; set; }
		/// <summary>
		/// Delegates to Event.CompareTo, so both this.Event and other.Event must be non-null. The
		/// sort order is the same as for the wrapped events, and MarketCount is ignored.
		/// </summary>
		public int CompareTo(EventResult other)
		{
			return (this.Event.CompareTo(other.Event));
		}
	}

	public class EventType
	{
		/// <summary>
		/// Id is read as int? here, while Event and Competition read their "id" as a string.
		/// </summary>
		[JsonProperty(PropertyName = "id", NullValueHandling = NullValueHandling.Ignore)]
		public int? Id { get; set; }

		[JsonProperty(PropertyName = "name", NullValueHandling = NullValueHandling.Ignore)]
		public string Name { get; set; }

		/// <summary>
		/// Returns Name, so a list or control that shows an EventType displays its name. A null
		/// Name yields null.
		/// </summary>
		public override string ToString()
		{
			return Name;
		}
	}

	/// <summary>
	/// Pairs an EventType with the number of markets it has. A missing count reads as null.
	/// </summary>
	public class EventTypeResult
	{
		[JsonProperty(PropertyName = "eventType", NullValueHandling = NullValueHandling.Ignore)]
		public EventType EventType { get; set; }

		[JsonProperty(PropertyName = "marketCount", NullValueHandling = NullValueHandling.Ignore)]
		public int? MarketCount { get; set; }
	}

	/// <summary>
	/// Each override is optional and is left out when null, so only the settings a caller assigns
	/// are sent.
	/// </summary>
	public class ExBestOfferOverRides
	{
		[JsonProperty(PropertyName = "bestPricesDepth", NullValueHandling = NullValueHandling.Ignore)]
		public int? BestPricesDepth { get; set; }

		[JsonProperty(PropertyName = "rollupModel", NullValueHandling = NullValueHandling.Ignore)]
		public RollupModel? RollupModel { get; set; }

		[JsonProperty(PropertyName = "rollupLimit", NullValueHandling = NullValueHandling.Ignore)]
		public int? RollupLimit { get; set; }
	}

	/// <summary>
	/// Each ladder is a list of PriceSize entries. A null list is left out on write and stays null
	/// on read, so callers must null-check before reading a side that was not returned.
	/// </summary>
	public class ExchangePrices
	{
		[JsonProperty(PropertyName = "availableToBack", NullValueHandling = NullValueHandling.Ignore)]
		public List<PriceSize> AvailableToBack { get; set; }

		[JsonProperty(PropertyName = "availableToLay", NullValueHandling = NullValueHandling.Ignore)]
		public List<PriceSize> AvailableToLay { get; set; }

		[JsonProperty(PropertyName = "tradedVolume", NullValueHandling = NullValueHandling.Ignore)]
		public List<PriceSize> TradedVolume { get; set; }
	}

	public class LimitOnCloseOrder
	{
		/// <summary>
		/// Liability and Price are non-nullable with no Ignore setting, so both are always sent. An
		/// unset value goes out as 0.
		/// </summary>
		[JsonProperty(PropertyName = "liability")]
		public double Liability { get; set; }

		[JsonProperty(PropertyName = "price")]
		public double Price { get; set; }
	}

	public class LimitOrder
	{
		/// <summary>
		/// Size, Price and PersistenceType are always written. An unset PersistenceType goes out as
		/// the enum's zero value, not omitted.
		/// </summary>
		[JsonProperty(PropertyName = "size")]
		public double Size { get; set; }

		[JsonProperty(PropertyName = "price")]
		public double Price { get; set; }

		[JsonProperty(PropertyName = "persistenceType")]
		public PersistenceType PersistenceType { get; set; }
	}
}
