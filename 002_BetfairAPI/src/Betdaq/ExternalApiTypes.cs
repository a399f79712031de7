/*
 * Maps the request and reply messages of a SOAP exchange service onto XmlSerializer types,
 * together with the delegates and event args of its asynchronous call pattern. Every type shares
 * the XML namespace in ExternalApi.Ns, and every reply derives from BaseResponse, so a caller
 * reads ReturnStatus the same way after any call. Optional scalar attributes rely on the
 * serializer's ...Specified companion flags, which must be true before the value is written. An
 * asynchronous call delivers its outcome as an object array; the matching CompletedEventArgs first
 * rethrows any error or cancellation, then casts the array's first element to the reply type.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace BetfairAPI.Betdaq {
    // Request and reply types of the second exchange's SOAP services (SecureService, ReadOnlyService), written as
    // plain data classes with the members the tasks read and set. XML names follow the services' wire format:
    // values are attributes, lists are repeated elements.

    internal static class ExternalApi {
        /// <summary>
        /// Every XmlType and XmlRoot here points at this one constant, so element and attribute
        /// names only match the service's messages while it equals the service's namespace;
        /// changing it makes every reply read back with its members unset.
        /// </summary>
        internal const string Ns = "http://www.GlobalBettingExchange.com/ExternalAPI/";
    }

    /// <summary>
    /// Sent with every secure call.
    /// </summary>
    [XmlType(Namespace = ExternalApi.Ns)]
    [XmlRoot(Namespace = ExternalApi.Ns, IsNullable = false)]
    public class ExternalApiHeader : System.Web.Services.Protocols.SoapHeader {
        /// <summary>
        /// Sent as an attribute of the SOAP header unless a caller overwrites it before the call;
        /// the value is passed through as given.
        /// </summary>
        [XmlAttribute] public string version = "2";
        [XmlAttribute] public string languageCode = "en";
        /// <summary>
        /// Null until set. XmlSerializer writes no attribute for a null string, so a header sent
        /// before username and password are filled in carries neither.
        /// </summary>
        [XmlAttribute] public string username;
        [XmlAttribute] public string password;
    }

    /// <summary>
    /// Code 0 is success; any other code comes with a description.
    /// </summary>
    [XmlType(Namespace = ExternalApi.Ns)]
    public class ReturnStatus {
        /// <summary>
        /// Read from the reply's ReturnStatus element; a reply whose status element is absent
        /// leaves ReturnStatus null, so callers must test for null before reading Code.
        /// </summary>
        [XmlAttribute] public int Code { get; set; }
        [XmlAttribute] public string Description { get; set; }
    }

    [XmlType(Namespace = ExternalApi.Ns)]
    public class BaseResponse {
        /// <summary>
        /// Has no XmlAttribute, so the status travels as a child element, while Timestamp beside it
        /// is an attribute of the reply element itself.
        /// </summary>
        public ReturnStatus ReturnStatus { get; set; }
        /// <summary>
        /// Parsed by XmlSerializer in the xs:dateTime form; a missing attribute leaves DateTime's
        /// default value.
        /// </summary>
        [XmlAttribute] public DateTime Timestamp { get; set; }
    }

    /// <summary>
    /// An order as the bootstrap and changed-since lists report it.
    /// </summary>
    [XmlType(Namespace = ExternalApi.Ns)]
    public class Order {
        /// <summary>
        /// Only the two ids are mapped; any other attribute the service sends on an order is
        /// skipped by the serializer without error.
        /// </summary>
        [XmlAttribute] public long MarketId { get; set; }
        [XmlAttribute] public long SelectionId { get; set; }
    }

    /// <summary>
    /// Has no members, so any content the service sends under this type is dropped on reading.
    /// </summary>
    [XmlType(Namespace = ExternalApi.Ns)]
    public class PricesType {
    }

    [XmlType(Namespace = ExternalApi.Ns)]
    public class PlaceOrdersWithReceiptResponse : BaseResponse {
        /// <summary>
        /// Orders is a wrapped list: one Orders element holding an Order child per item. IsNullable
        /// false means null array slots are skipped instead of written as nil elements. An absent
        /// Orders element leaves the array null, not empty.
        /// </summary>
        [XmlArrayItem("Order", IsNullable = false)]
        public PlaceOrdersWithReceiptResponseItem[] Orders { get; set; }
    }

    [XmlType(Namespace = ExternalApi.Ns)]
    public class CancelOrdersRequest {
        /// <summary>
        /// Unlike Orders above, XmlElement on an array gives no wrapper: each handle becomes its
        /// own OrderHandle element directly inside the request, and a null or empty array writes
        /// none.
        /// </summary>
        [XmlElement("OrderHandle")]
        public long[] OrderHandle { get; set; }
    }

    [XmlType(Namespace = ExternalApi.Ns)]
    public class CancelOrdersResponse : BaseResponse {
        [XmlArrayItem("Order", IsNullable = false)]
        public CancelOrdersResponseItem[] Orders { get; set; }
    }

    /// <summary>
    /// Carries no members, so the request element is sent empty; the balances come back as
    /// attributes of the reply.
    /// </summary>
    [XmlType(Namespace = ExternalApi.Ns)]
    public class GetAccountBalancesRequest {
    }

    [XmlType(Namespace = ExternalApi.Ns)]
    public class GetAccountBalancesResponse : BaseResponse {
        /// <summary>
        /// Balance, Exposure and AvailableFunds are decimal attributes, so amounts are read without
        /// binary floating-point rounding; a missing one reads as 0.
        /// </summary>
        [XmlAttribute] public decimal Balance { get; set; }
        [XmlAttribute] public decimal Exposure { get; set; }
        [XmlAttribute] public decimal AvailableFunds { get; set; }
    }

    [XmlType(Namespace = ExternalApi.Ns)]
    public class UpdateOrdersNoReceiptRequestItem {
        /// <summary>
        /// BetId is written only when BetIdSpecified is true, and that flag starts false. Setting
        /// BetId = 5 alone sends no BetId attribute at all, so both members must be set together.
        /// </summary>
        [XmlAttribute] public long BetId { get; set; }
        [XmlIgnore] public bool BetIdSpecified { get; set; }
        /// <summary>
        /// Price and DeltaStake have no Specified partner and are always written, so an unset one
        /// goes out as 0 rather than being left out.
        /// </summary>
        [XmlAttribute] public decimal Price { get; set; }
        [XmlAttribute] public decimal DeltaStake { get; set; }
        /// <summary>
        /// Byte attributes, so each holds 0 to 255, and each is sent only when its Specified flag
        /// is true.
        /// </summary>
        [XmlAttribute] public byte ExpectedSelectionResetCount { get; set; }
        [XmlIgnore] public bool ExpectedSelectionResetCountSpecified { get; set; }
        [XmlAttribute] public byte ExpectedWithdrawalSequenceNumber { get; set; }
        [XmlIgnore] public bool ExpectedWithdrawalSequenceNumberSpecified { get; set; }
    }

    [XmlType(Namespace = ExternalApi.Ns)]
    public class UpdateOrdersNoReceiptRequest {
        /// <summary>
        /// Wrapped like the reply's Orders list: items go out as Order elements inside one Orders
        /// element, and a null array writes no Orders element.
        /// </summary>
        [XmlArrayItem("Order", IsNullable = false)]
        public UpdateOrdersNoReceiptRequestItem[] Orders { get; set; }
    }

    [XmlType(Namespace = ExternalApi.Ns)]
    public class UpdateOrdersNoReceiptResponse : BaseResponse {
        /// <summary>
        /// An absent Orders element in the reply leaves this array null, so callers must test it
        /// before iterating.
        /// </summary>
        [XmlArrayItem("Order", IsNullable = false)]
        public UpdateOrdersNoReceiptResponseItem[] Orders { get; set; }
    }

    [XmlType(Namespace = ExternalApi.Ns)]
    public class GetEventSubTreeNoSelectionsRequest {
        /// <summary>
        /// Unwrapped list: each id is written as its own EventClassifierIds element, in array
        /// order.
        /// </summary>
        [XmlElement("EventClassifierIds")]
        public long[] EventClassifierIds { get; set; }
        /// <summary>
        /// Both flags are booleans whose false value is a real choice, so the Specified partner
        /// decides whether the attribute is sent at all; with it false the service gets no value
        /// for that option.
        /// </summary>
        [XmlAttribute] public bool WantDirectDescendentsOnly { get; set; }
        [XmlIgnore] public bool WantDirectDescendentsOnlySpecified { get; set; }
        [XmlAttribute] public bool WantPlayMarkets { get; set; }
        [XmlIgnore] public bool WantPlayMarketsSpecified { get; set; }
    }

    [XmlType(Namespace = ExternalApi.Ns)]
    public class GetEventSubTreeNoSelectionsResponse : BaseResponse {
        /// <summary>
        /// Each EventClassifiers element in the reply becomes one array entry in document order;
        /// none gives a null array.
        /// </summary>
        [XmlElement("EventClassifiers")]
        public EventClassifierType[] EventClassifiers { get; set; }
    }

    [XmlType(Namespace = ExternalApi.Ns)]
    public class SelectionTradesRequestItem {
        /// <summary>
        /// The lower-case member names are the wire names themselves; renaming a member without an
        /// XmlAttribute name argument changes the attribute name sent.
        /// </summary>
        [XmlAttribute] public long selectionId { get; set; }
        [XmlAttribute] public long fromTradeId { get; set; }
        /// <summary>
        /// fromTradeId is written only when this flag is true; with it false the request carries
        /// only the selection id.
        /// </summary>
        [XmlIgnore] public bool fromTradeIdSpecified { get; set; }
    }

    [XmlType(Namespace = ExternalApi.Ns)]
    public class ListSelectionTradesRequest {
        /// <summary>
        /// Unwrapped: one selectionRequests element per item, so several selections can go in one
        /// call.
        /// </summary>
        [XmlElement("selectionRequests")]
        public SelectionTradesRequestItem[] selectionRequests { get; set; }
    }

    [XmlType(Namespace = ExternalApi.Ns)]
    public class TradeItemType {
        /// <summary>
        /// Price and backers' stake of one trade, read as decimal attributes; a trade with either
        /// missing reads 0 for it.
        /// </summary>
        [XmlAttribute] public decimal price { get; set; }
        [XmlAttribute] public decimal backersStake { get; set; }
    }

    [XmlType(Namespace = ExternalApi.Ns)]
    public class ListSelectionTradesResponseItem {
        /// <summary>
        /// TradeItems are repeated elements directly inside the item, while selectionId and
        /// maxTradeIdReturned sit on it as attributes.
        /// </summary>
        [XmlElement("TradeItems")]
        public TradeItemType[] TradeItems { get; set; }
        [XmlAttribute] public long selectionId { get; set; }
        [XmlAttribute] public long maxTradeIdReturned { get; set; }
    }

    [XmlType(Namespace = ExternalApi.Ns)]
    public class ListSelectionTradesResponse : BaseResponse {
        /// <summary>
        /// One SelectionTrades entry per selection in the reply, in the order the service lists
        /// them; none leaves the array null.
        /// </summary>
        [XmlElement("SelectionTrades")]
        public ListSelectionTradesResponseItem[] SelectionTrades { get; set; }
    }

    // Operations of the secure service whose requests and replies the program does not read: their
    // request carries nothing set here and their reply only the common status.
    [XmlType(Namespace = ExternalApi.Ns)] public class ListBootstrapOrdersRequest { }
    /// <summary>
    /// Each reply stub still inherits ReturnStatus and Timestamp, so a caller can tell success from
    /// failure even though nothing else is mapped.
    /// </summary>
    [XmlType(Namespace = ExternalApi.Ns)] public class ListBootstrapOrdersResponse : BaseResponse { }
    [XmlType(Namespace = ExternalApi.Ns)] public class ListOrdersChangedSinceRequest { }
    [XmlType(Namespace = ExternalApi.Ns)] public class ListOrdersChangedSinceResponse : BaseResponse { }
    [XmlType(Namespace = ExternalApi.Ns)] public class PlaceOrdersNoReceiptRequest { }
    [XmlType(Namespace = ExternalApi.Ns)] public class PlaceOrdersNoReceiptResponse : BaseResponse { }
    [XmlType(Namespace = ExternalApi.Ns)] public class CancelAllOrdersRequest { }
    [XmlType(Namespace = ExternalApi.Ns)] public class CancelAllOrdersResponse : BaseResponse { }
    [XmlType(Namespace = ExternalApi.Ns)] public class CancelAllOrdersOnMarketRequest { }
    [XmlType(Namespace = ExternalApi.Ns)] public class CancelAllOrdersOnMarketResponse : BaseResponse { }
    [XmlType(Namespace = ExternalApi.Ns)] public class ListAccountPostingsRequest { }
    [XmlType(Namespace = ExternalApi.Ns)] public class ListAccountPostingsResponse : BaseResponse { }
    [XmlType(Namespace = ExternalApi.Ns)] public class ListAccountPostingsByIdRequest { }
    [XmlType(Namespace = ExternalApi.Ns)] public class ListAccountPostingsByIdResponse : BaseResponse { }
    [XmlType(Namespace = ExternalApi.Ns)] public class GetOrderDetailsRequest { }
    [XmlType(Namespace = ExternalApi.Ns)] public class GetOrderDetailsResponse : BaseResponse { }
    [XmlType(Namespace = ExternalApi.Ns)] public class ChangePasswordRequest { }
    [XmlType(Namespace = ExternalApi.Ns)] public class ChangePasswordResponse : BaseResponse { }
    [XmlType(Namespace = ExternalApi.Ns)] public class SuspendFromTradingRequest { }
    /// <summary>
    /// The pairing is one request class and one reply class per operation; a proxy method sends the
    /// first and casts the reply to the second, so both names must stay as they are.
    /// </summary>
    [XmlType(Namespace = ExternalApi.Ns)] public class SuspendFromTradingResponse : BaseResponse { }
    [XmlType(Namespace = ExternalApi.Ns)] public class UnsuspendFromTradingRequest { }
    [XmlType(Namespace = ExternalApi.Ns)] public class UnsuspendFromTradingResponse : BaseResponse { }
    [XmlType(Namespace = ExternalApi.Ns)] public class SuspendOrdersRequest { }
    [XmlType(Namespace = ExternalApi.Ns)] public class SuspendOrdersResponse : BaseResponse { }
    [XmlType(Namespace = ExternalApi.Ns)] public class SuspendAllOrdersOnMarketRequest { }
    [XmlType(Namespace = ExternalApi.Ns)] public class SuspendAllOrdersOnMarketResponse : BaseResponse { }
    [XmlType(Namespace = ExternalApi.Ns)] public class UnsuspendOrdersRequest { }
    [XmlType(Namespace = ExternalApi.Ns)] public class UnsuspendOrdersResponse : BaseResponse { }
    [XmlType(Namespace = ExternalApi.Ns)] public class SuspendAllOrdersRequest { }
    [XmlType(Namespace = ExternalApi.Ns)] public class SuspendAllOrdersResponse : BaseResponse { }
    [XmlType(Namespace = ExternalApi.Ns)] public class ListBlacklistInformationRequest { }
    [XmlType(Namespace = ExternalApi.Ns)] public class ListBlacklistInformationResponse : BaseResponse { }
    [XmlType(Namespace = ExternalApi.Ns)] public class RegisterHeartbeatRequest { }
    [XmlType(Namespace = ExternalApi.Ns)] public class RegisterHeartbeatResponse : BaseResponse { }
    [XmlType(Namespace = ExternalApi.Ns)] public class ChangeHeartbeatRegistrationRequest { }
    [XmlType(Namespace = ExternalApi.Ns)] public class ChangeHeartbeatRegistrationResponse : BaseResponse { }
    [XmlType(Namespace = ExternalApi.Ns)] public class DeregisterHeartbeatRequest { }
    [XmlType(Namespace = ExternalApi.Ns)] public class DeregisterHeartbeatResponse : BaseResponse { }
    [XmlType(Namespace = ExternalApi.Ns)] public class PulseRequest { }
    /// <summary>
    /// Pulse has the same shape as the others: an empty request and a reply with only the common
    /// status.
    /// </summary>
    [XmlType(Namespace = ExternalApi.Ns)] public class PulseResponse : BaseResponse { }

    // Completion events of the secure service's ...Async methods, as a generated proxy has them.
    public delegate void ListBootstrapOrdersCompletedEventHandler(object sender, ListBootstrapOrdersCompletedEventArgs e);
    /// <summary>
    /// Each delegate takes the proxy as sender and the operation's own event args, so a handler
    /// reads a typed Result without casting.
    /// </summary>
    public delegate void ListOrdersChangedSinceCompletedEventHandler(object sender, ListOrdersChangedSinceCompletedEventArgs e);
    public delegate void PlaceOrdersNoReceiptCompletedEventHandler(object sender, PlaceOrdersNoReceiptCompletedEventArgs e);
    public delegate void PlaceOrdersWithReceiptCompletedEventHandler(object sender, PlaceOrdersWithReceiptCompletedEventArgs e);
    public delegate void CancelOrdersCompletedEventHandler(object sender, CancelOrdersCompletedEventArgs e);
    public delegate void CancelAllOrdersCompletedEventHandler(object sender, CancelAllOrdersCompletedEventArgs e);
    public delegate void CancelAllOrdersOnMarketCompletedEventHandler(object sender, CancelAllOrdersOnMarketCompletedEventArgs e);
    public delegate void GetAccountBalancesCompletedEventHandler(object sender, GetAccountBalancesCompletedEventArgs e);
    public delegate void ListAccountPostingsCompletedEventHandler(object sender, ListAccountPostingsCompletedEventArgs e);
    public delegate void ListAccountPostingsByIdCompletedEventHandler(object sender, ListAccountPostingsByIdCompletedEventArgs e);
    public delegate void UpdateOrdersNoReceiptCompletedEventHandler(object sender, UpdateOrdersNoReceiptCompletedEventArgs e);
    public delegate void GetOrderDetailsCompletedEventHandler(object sender, GetOrderDetailsCompletedEventArgs e);
    public delegate void ChangePasswordCompletedEventHandler(object sender, ChangePasswordCompletedEventArgs e);
    public delegate void SuspendFromTradingCompletedEventHandler(object sender, SuspendFromTradingCompletedEventArgs e);
    public delegate void UnsuspendFromTradingCompletedEventHandler(object sender, UnsuspendFromTradingCompletedEventArgs e);
    public delegate void SuspendOrdersCompletedEventHandler(object sender, SuspendOrdersCompletedEventArgs e);
    public delegate void SuspendAllOrdersOnMarketCompletedEventHandler(object sender, SuspendAllOrdersOnMarketCompletedEventArgs e);
    public delegate void UnsuspendOrdersCompletedEventHandler(object sender, UnsuspendOrdersCompletedEventArgs e);
    public delegate void SuspendAllOrdersCompletedEventHandler(object sender, SuspendAllOrdersCompletedEventArgs e);
    public delegate void ListBlacklistInformationCompletedEventHandler(object sender, ListBlacklistInformationCompletedEventArgs e);
    public delegate void RegisterHeartbeatCompletedEventHandler(object sender, RegisterHeartbeatCompletedEventArgs e);
    public delegate void ChangeHeartbeatRegistrationCompletedEventHandler(object sender, ChangeHeartbeatRegistrationCompletedEventArgs e);
    public delegate void DeregisterHeartbeatCompletedEventHandler(object sender, DeregisterHeartbeatCompletedEventArgs e);
    public delegate void PulseCompletedEventHandler(object sender, PulseCompletedEventArgs e);

    public class ListBootstrapOrdersCompletedEventArgs : AsyncCompletedEventArgs {
        /// <summary>
        /// Holds what the call returned; the proxy fills slot 0 with the reply object.
        /// </summary>
        private readonly object[] results;
        /// <summary>
        /// Internal, so only code in this assembly builds these args; exception and cancelled go to
        /// AsyncCompletedEventArgs, which Result checks first.
        /// </summary>
        internal ListBootstrapOrdersCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// RaiseExceptionIfNecessary throws an InvalidOperationException when the call was
        /// cancelled and a TargetInvocationException wrapping Error when it failed, so Result is
        /// only returned for a finished call.
        /// </summary>
        public ListBootstrapOrdersResponse Result { get { RaiseExceptionIfNecessary(); return (ListBootstrapOrdersResponse)results[0]; } }
    }
    public class ListOrdersChangedSinceCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal ListOrdersChangedSinceCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public ListOrdersChangedSinceResponse Result { get { RaiseExceptionIfNecessary(); return (ListOrdersChangedSinceResponse)results[0]; } }
    }
    public class PlaceOrdersNoReceiptCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal PlaceOrdersNoReceiptCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public PlaceOrdersNoReceiptResponse Result { get { RaiseExceptionIfNecessary(); return (PlaceOrdersNoReceiptResponse)results[0]; } }
    }
    public class PlaceOrdersWithReceiptCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal PlaceOrdersWithReceiptCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// The reply gives the placed orders in Orders, so a handler reads them here after the
        /// error and cancellation checks.
        /// </summary>
        public PlaceOrdersWithReceiptResponse Result { get { RaiseExceptionIfNecessary(); return (PlaceOrdersWithReceiptResponse)results[0]; } }
    }
    public class CancelOrdersCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal CancelOrdersCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// The cast in each Result getter fails with InvalidCastException if slot 0 holds a
        /// different reply type, so every args class must be paired with its own operation's reply.
        /// </summary>
        public CancelOrdersResponse Result { get { RaiseExceptionIfNecessary(); return (CancelOrdersResponse)results[0]; } }
    }
    public class CancelAllOrdersCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal CancelAllOrdersCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public CancelAllOrdersResponse Result { get { RaiseExceptionIfNecessary(); return (CancelAllOrdersResponse)results[0]; } }
    }
    public class CancelAllOrdersOnMarketCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal CancelAllOrdersOnMarketCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public CancelAllOrdersOnMarketResponse Result { get { RaiseExceptionIfNecessary(); return (CancelAllOrdersOnMarketResponse)results[0]; } }
    }
    public class GetAccountBalancesCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal GetAccountBalancesCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// Gives the balances reply, whose amounts are attributes on the reply element.
        /// </summary>
        public GetAccountBalancesResponse Result { get { RaiseExceptionIfNecessary(); return (GetAccountBalancesResponse)results[0]; } }
    }
    public class ListAccountPostingsCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal ListAccountPostingsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public ListAccountPostingsResponse Result { get { RaiseExceptionIfNecessary(); return (ListAccountPostingsResponse)results[0]; } }
    }
    public class ListAccountPostingsByIdCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal ListAccountPostingsByIdCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public ListAccountPostingsByIdResponse Result { get { RaiseExceptionIfNecessary(); return (ListAccountPostingsByIdResponse)results[0]; } }
    }
    public class UpdateOrdersNoReceiptCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal UpdateOrdersNoReceiptCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// A handler should check Cancelled or Error before touching Result, since reading it on a
        /// failed call throws instead of returning null.
        /// </summary>
        public UpdateOrdersNoReceiptResponse Result { get { RaiseExceptionIfNecessary(); return (UpdateOrdersNoReceiptResponse)results[0]; } }
    }
    public class GetOrderDetailsCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal GetOrderDetailsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public GetOrderDetailsResponse Result { get { RaiseExceptionIfNecessary(); return (GetOrderDetailsResponse)results[0]; } }
    }
    public class ChangePasswordCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal ChangePasswordCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public ChangePasswordResponse Result { get { RaiseExceptionIfNecessary(); return (ChangePasswordResponse)results[0]; } }
    }
    public class SuspendFromTradingCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal SuspendFromTradingCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public SuspendFromTradingResponse Result { get { RaiseExceptionIfNecessary(); return (SuspendFromTradingResponse)results[0]; } }
    }
    public class UnsuspendFromTradingCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal UnsuspendFromTradingCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public UnsuspendFromTradingResponse Result { get { RaiseExceptionIfNecessary(); return (UnsuspendFromTradingResponse)results[0]; } }
    }
    public class SuspendOrdersCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal SuspendOrdersCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// Holds only ReturnStatus and Timestamp, since the reply type maps nothing else.
        /// </summary>
        public SuspendOrdersResponse Result { get { RaiseExceptionIfNecessary(); return (SuspendOrdersResponse)results[0]; } }
    }
    public class SuspendAllOrdersOnMarketCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal SuspendAllOrdersOnMarketCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public SuspendAllOrdersOnMarketResponse Result { get { RaiseExceptionIfNecessary(); return (SuspendAllOrdersOnMarketResponse)results[0]; } }
    }
    public class UnsuspendOrdersCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal UnsuspendOrdersCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public UnsuspendOrdersResponse Result { get { RaiseExceptionIfNecessary(); return (UnsuspendOrdersResponse)results[0]; } }
    }
    public class SuspendAllOrdersCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal SuspendAllOrdersCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public SuspendAllOrdersResponse Result { get { RaiseExceptionIfNecessary(); return (SuspendAllOrdersResponse)results[0]; } }
    }
    public class ListBlacklistInformationCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal ListBlacklistInformationCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public ListBlacklistInformationResponse Result { get { RaiseExceptionIfNecessary(); return (ListBlacklistInformationResponse)results[0]; } }
    }
    public class RegisterHeartbeatCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal RegisterHeartbeatCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// Returned like the others after the same error and cancellation checks; the reply carries
        /// only the common status.
        /// </summary>
        public RegisterHeartbeatResponse Result { get { RaiseExceptionIfNecessary(); return (RegisterHeartbeatResponse)results[0]; } }
    }
    public class ChangeHeartbeatRegistrationCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal ChangeHeartbeatRegistrationCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public ChangeHeartbeatRegistrationResponse Result { get { RaiseExceptionIfNecessary(); return (ChangeHeartbeatRegistrationResponse)results[0]; } }
    }
    public class DeregisterHeartbeatCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal DeregisterHeartbeatCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public DeregisterHeartbeatResponse Result { get { RaiseExceptionIfNecessary(); return (DeregisterHeartbeatResponse)results[0]; } }
    }
    public class PulseCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal PulseCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// Same pattern as every args class above: status checks first, then a cast of the first
        /// result slot to PulseResponse.
        /// </summary>
        public PulseResponse Result { get { RaiseExceptionIfNecessary(); return (PulseResponse)results[0]; } }
    }
}
