namespace BetfairAPI.Betdaq {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.ComponentModel;
    using System.Web.Services;
    

    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.GlobalBettingExchange.com/ExternalAPI/")]
    public class AuditLogItem {
        
        private MatchedOrderInformationType matchedOrderInformationField;

        public MatchedOrderInformationType MatchedOrderInformation {
            get {
                return this.matchedOrderInformationField;
            }
            set {
                this.matchedOrderInformationField = value;
            }
        }

        private CommissionInformationType commissionInformationField;

        public CommissionInformationType CommissionInformation {
            get {
                return this.commissionInformationField;
            }
            set {
                this.commissionInformationField = value;
            }
        }
        
        private System.DateTime timeField;

        private bool timeFieldSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.DateTime Time {
            get {
                return this.timeField;
            }
            set {
                this.timeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TimeSpecified {
            get {
                return this.timeFieldSpecified;
            }
            set {
                this.timeFieldSpecified = value;
            }
        }
        
        private byte orderActionTypeField;

        private bool orderActionTypeFieldSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte OrderActionType {
            get {
                return this.orderActionTypeField;
            }
            set {
                this.orderActionTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OrderActionTypeSpecified {
            get {
                return this.orderActionTypeFieldSpecified;
            }
            set {
                this.orderActionTypeFieldSpecified = value;
            }
        }
        
        private decimal requestedStakeField;

        private bool requestedStakeFieldSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal RequestedStake {
            get {
                return this.requestedStakeField;
            }
            set {
                this.requestedStakeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RequestedStakeSpecified {
            get {
                return this.requestedStakeFieldSpecified;
            }
            set {
                this.requestedStakeFieldSpecified = value;
            }
        }
        
        private decimal totalStakeField;

        private bool totalStakeFieldSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal TotalStake {
            get {
                return this.totalStakeField;
            }
            set {
                this.totalStakeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TotalStakeSpecified {
            get {
                return this.totalStakeFieldSpecified;
            }
            set {
                this.totalStakeFieldSpecified = value;
            }
        }
        
        private decimal totalAgainstStakeField;

        private bool totalAgainstStakeFieldSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal TotalAgainstStake {
            get {
                return this.totalAgainstStakeField;
            }
            set {
                this.totalAgainstStakeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TotalAgainstStakeSpecified {
            get {
                return this.totalAgainstStakeFieldSpecified;
            }
            set {
                this.totalAgainstStakeFieldSpecified = value;
            }
        }
        
        private decimal requestedPriceField;

        private bool requestedPriceFieldSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal RequestedPrice {
            get {
                return this.requestedPriceField;
            }
            set {
                this.requestedPriceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RequestedPriceSpecified {
            get {
                return this.requestedPriceFieldSpecified;
            }
            set {
                this.requestedPriceFieldSpecified = value;
            }
        }
        
        private decimal averagePriceField;

        private bool averagePriceFieldSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal AveragePrice {
            get {
                return this.averagePriceField;
            }
            set {
                this.averagePriceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AveragePriceSpecified {
            get {
                return this.averagePriceFieldSpecified;
            }
            set {
                this.averagePriceFieldSpecified = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.GlobalBettingExchange.com/ExternalAPI/")]
    public class OrderSettlementInformationType {
        
        private decimal grossSettlementAmountField;

        private bool grossSettlementAmountFieldSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal GrossSettlementAmount {
            get {
                return this.grossSettlementAmountField;
            }
            set {
                this.grossSettlementAmountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool GrossSettlementAmountSpecified {
            get {
                return this.grossSettlementAmountFieldSpecified;
            }
            set {
                this.grossSettlementAmountFieldSpecified = value;
            }
        }
        
        private decimal orderCommissionField;

        private bool orderCommissionFieldSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal OrderCommission {
            get {
                return this.orderCommissionField;
            }
            set {
                this.orderCommissionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OrderCommissionSpecified {
            get {
                return this.orderCommissionFieldSpecified;
            }
            set {
                this.orderCommissionFieldSpecified = value;
            }
        }
        
        private decimal marketCommissionField;

        private bool marketCommissionFieldSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal MarketCommission {
            get {
                return this.marketCommissionField;
            }
            set {
                this.marketCommissionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MarketCommissionSpecified {
            get {
                return this.marketCommissionFieldSpecified;
            }
            set {
                this.marketCommissionFieldSpecified = value;
            }
        }
        
        private System.DateTime marketSettledDateField;

        private bool marketSettledDateFieldSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.DateTime MarketSettledDate {
            get {
                return this.marketSettledDateField;
            }
            set {
                this.marketSettledDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MarketSettledDateSpecified {
            get {
                return this.marketSettledDateFieldSpecified;
            }
            set {
                this.marketSettledDateFieldSpecified = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.GlobalBettingExchange.com/ExternalAPI/")]
    public class ListAccountPostingsByIdResponseItem {
        
        private System.DateTime postedAtField;

        private bool postedAtFieldSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.DateTime PostedAt {
            get {
                return this.postedAtField;
            }
            set {
                this.postedAtField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PostedAtSpecified {
            get {
                return this.postedAtFieldSpecified;
            }
            set {
                this.postedAtFieldSpecified = value;
            }
        }
        
        private string descriptionField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        private decimal amountField;

        private bool amountFieldSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal Amount {
            get {
                return this.amountField;
            }
            set {
                this.amountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AmountSpecified {
            get {
                return this.amountFieldSpecified;
            }
            set {
                this.amountFieldSpecified = value;
            }
        }
        
        private decimal resultingBalanceField;

        private bool resultingBalanceFieldSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal ResultingBalance {
            get {
                return this.resultingBalanceField;
            }
            set {
                this.resultingBalanceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ResultingBalanceSpecified {
            get {
                return this.resultingBalanceFieldSpecified;
            }
            set {
                this.resultingBalanceFieldSpecified = value;
            }
        }
        
        private byte postingCategoryField;

        private bool postingCategoryFieldSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte PostingCategory {
            get {
                return this.postingCategoryField;
            }
            set {
                this.postingCategoryField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PostingCategorySpecified {
            get {
                return this.postingCategoryFieldSpecified;
            }
            set {
                this.postingCategoryFieldSpecified = value;
            }
        }
        
        private long orderIdField;

        private bool orderIdFieldSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long OrderId {
            get {
                return this.orderIdField;
            }
            set {
                this.orderIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OrderIdSpecified {
            get {
                return this.orderIdFieldSpecified;
            }
            set {
                this.orderIdFieldSpecified = value;
            }
        }
        
        private long marketIdField;

        private bool marketIdFieldSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long MarketId {
            get {
                return this.marketIdField;
            }
            set {
                this.marketIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MarketIdSpecified {
            get {
                return this.marketIdFieldSpecified;
            }
            set {
                this.marketIdFieldSpecified = value;
            }
        }
        
        private long transactionIdField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long TransactionId {
            get {
                return this.transactionIdField;
            }
            set {
                this.transactionIdField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.GlobalBettingExchange.com/ExternalAPI/")]
    public class ListAccountPostingsResponseItem {
        
        private System.DateTime postedAtField;

        private bool postedAtFieldSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.DateTime PostedAt {
            get {
                return this.postedAtField;
            }
            set {
                this.postedAtField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PostedAtSpecified {
            get {
                return this.postedAtFieldSpecified;
            }
            set {
                this.postedAtFieldSpecified = value;
            }
        }
        
        private string descriptionField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        private decimal amountField;

        private bool amountFieldSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal Amount {
            get {
                return this.amountField;
            }
            set {
                this.amountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AmountSpecified {
            get {
                return this.amountFieldSpecified;
            }
            set {
                this.amountFieldSpecified = value;
            }
        }
        
        private decimal resultingBalanceField;

        private bool resultingBalanceFieldSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal ResultingBalance {
            get {
                return this.resultingBalanceField;
            }
            set {
                this.resultingBalanceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ResultingBalanceSpecified {
            get {
                return this.resultingBalanceFieldSpecified;
            }
            set {
                this.resultingBalanceFieldSpecified = value;
            }
        }
        
        private byte postingCategoryField;

        private bool postingCategoryFieldSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte PostingCategory {
            get {
                return this.postingCategoryField;
            }
            set {
                this.postingCategoryField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PostingCategorySpecified {
            get {
                return this.postingCategoryFieldSpecified;
            }
            set {
                this.postingCategoryFieldSpecified = value;
            }
        }
        
        private long orderIdField;

        private bool orderIdFieldSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long OrderId {
            get {
                return this.orderIdField;
            }
            set {
                this.orderIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OrderIdSpecified {
            get {
                return this.orderIdFieldSpecified;
            }
            set {
                this.orderIdFieldSpecified = value;
            }
        }
        
        private long marketIdField;

        private bool marketIdFieldSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long MarketId {
            get {
                return this.marketIdField;
            }
            set {
                this.marketIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MarketIdSpecified {
            get {
                return this.marketIdFieldSpecified;
            }
            set {
                this.marketIdFieldSpecified = value;
            }
        }
        
        private long transactionIdField;

        private bool transactionIdFieldSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long TransactionId {
            get {
                return this.transactionIdField;
            }
            set {
                this.transactionIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TransactionIdSpecified {
            get {
                return this.transactionIdFieldSpecified;
            }
            set {
                this.transactionIdFieldSpecified = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.GlobalBettingExchange.com/ExternalAPI/")]
    public class UpdateOrdersNoReceiptResponseItem {
        
        private long betIdField;

        private bool betIdFieldSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long BetId {
            get {
                return this.betIdField;
            }
            set {
                this.betIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BetIdSpecified {
            get {
                return this.betIdFieldSpecified;
            }
            set {
                this.betIdFieldSpecified = value;
            }
        }
        
        private int returnCodeField;

        private bool returnCodeFieldSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int ReturnCode {
            get {
                return this.returnCodeField;
            }
            set {
                this.returnCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ReturnCodeSpecified {
            get {
                return this.returnCodeFieldSpecified;
            }
            set {
                this.returnCodeFieldSpecified = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.GlobalBettingExchange.com/ExternalAPI/")]
    public class CancelAllOrdersResponseItem {
        
        private long orderHandleField;

        private bool orderHandleFieldSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long OrderHandle {
            get {
                return this.orderHandleField;
            }
            set {
                this.orderHandleField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OrderHandleSpecified {
            get {
                return this.orderHandleFieldSpecified;
            }
            set {
                this.orderHandleFieldSpecified = value;
            }
        }
        
        private decimal cancelledForSideStakeField;

        private bool cancelledForSideStakeFieldSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal cancelledForSideStake {
            get {
                return this.cancelledForSideStakeField;
            }
            set {
                this.cancelledForSideStakeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool cancelledForSideStakeSpecified {
            get {
                return this.cancelledForSideStakeFieldSpecified;
            }
            set {
                this.cancelledForSideStakeFieldSpecified = value;
            }
        }
        
        private long punterReferenceNumberField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long PunterReferenceNumber {
            get {
                return this.punterReferenceNumberField;
            }
            set {
                this.punterReferenceNumberField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.GlobalBettingExchange.com/ExternalAPI/")]
    public class CancelOrdersResponseItem {

        private long orderHandleField;

        private bool orderHandleFieldSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long OrderHandle {
            get {
                return this.orderHandleField;
            }
            set {
                this.orderHandleField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OrderHandleSpecified {
            get {
                return this.orderHandleFieldSpecified;
            }
            set {
                this.orderHandleFieldSpecified = value;
            }
        }

        private decimal cancelledForSideStakeField;

        private bool cancelledForSideStakeFieldSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal cancelledForSideStake {
            get {
                return this.cancelledForSideStakeField;
            }
            set {
                this.cancelledForSideStakeField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool cancelledForSideStakeSpecified {
            get {
                return this.cancelledForSideStakeFieldSpecified;
            }
            set {
                this.cancelledForSideStakeFieldSpecified = value;
            }
        }

        private long punterReferenceNumberField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long PunterReferenceNumber {
            get {
                return this.punterReferenceNumberField;
            }
            set {
                this.punterReferenceNumberField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.GlobalBettingExchange.com/ExternalAPI/")]
    public class PlaceOrdersWithReceiptResponseItem {
        
        private byte statusField;

        private bool statusFieldSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StatusSpecified {
            get {
                return this.statusFieldSpecified;
            }
            set {
                this.statusFieldSpecified = value;
            }
        }
        
        private decimal matchedAgainstStakeField;

        private bool matchedAgainstStakeFieldSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal MatchedAgainstStake {
            get {
                return this.matchedAgainstStakeField;
            }
            set {
                this.matchedAgainstStakeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MatchedAgainstStakeSpecified {
            get {
                return this.matchedAgainstStakeFieldSpecified;
            }
            set {
                this.matchedAgainstStakeFieldSpecified = value;
            }
        }
        
        private decimal matchedStakeField;

        private bool matchedStakeFieldSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal MatchedStake {
            get {
                return this.matchedStakeField;
            }
            set {
                this.matchedStakeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MatchedStakeSpecified {
            get {
                return this.matchedStakeFieldSpecified;
            }
            set {
                this.matchedStakeFieldSpecified = value;
            }
        }
        
        private decimal matchedPriceField;

        private bool matchedPriceFieldSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal MatchedPrice {
            get {
                return this.matchedPriceField;
            }
            set {
                this.matchedPriceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MatchedPriceSpecified {
            get {
                return this.matchedPriceFieldSpecified;
            }
            set {
                this.matchedPriceFieldSpecified = value;
            }
        }
        
        private decimal unmatchedStakeField;

        private bool unmatchedStakeFieldSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal UnmatchedStake {
            get {
                return this.unmatchedStakeField;
            }
            set {
                this.unmatchedStakeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool UnmatchedStakeSpecified {
            get {
                return this.unmatchedStakeFieldSpecified;
            }
            set {
                this.unmatchedStakeFieldSpecified = value;
            }
        }
        
        private byte polarityField;

        private bool polarityFieldSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte Polarity {
            get {
                return this.polarityField;
            }
            set {
                this.polarityField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PolaritySpecified {
            get {
                return this.polarityFieldSpecified;
            }
            set {
                this.polarityFieldSpecified = value;
            }
        }
        
        private System.DateTime issuedAtField;

        private bool issuedAtFieldSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.DateTime IssuedAt {
            get {
                return this.issuedAtField;
            }
            set {
                this.issuedAtField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IssuedAtSpecified {
            get {
                return this.issuedAtFieldSpecified;
            }
            set {
                this.issuedAtFieldSpecified = value;
            }
        }
        
        private long sequenceNumberField;

        private bool sequenceNumberFieldSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long SequenceNumber {
            get {
                return this.sequenceNumberField;
            }
            set {
                this.sequenceNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SequenceNumberSpecified {
            get {
                return this.sequenceNumberFieldSpecified;
            }
            set {
                this.sequenceNumberFieldSpecified = value;
            }
        }
        
        private long selectionIdField;

        private bool selectionIdFieldSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long SelectionId {
            get {
                return this.selectionIdField;
            }
            set {
                this.selectionIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SelectionIdSpecified {
            get {
                return this.selectionIdFieldSpecified;
            }
            set {
                this.selectionIdFieldSpecified = value;
            }
        }
        
        private long punterReferenceNumberField;

        private bool punterReferenceNumberFieldSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long PunterReferenceNumber {
            get {
                return this.punterReferenceNumberField;
            }
            set {
                this.punterReferenceNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PunterReferenceNumberSpecified {
            get {
                return this.punterReferenceNumberFieldSpecified;
            }
            set {
                this.punterReferenceNumberFieldSpecified = value;
            }
        }
        
        private long orderHandleField;

        private bool orderHandleFieldSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long OrderHandle {
            get {
                return this.orderHandleField;
            }
            set {
                this.orderHandleField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OrderHandleSpecified {
            get {
                return this.orderHandleFieldSpecified;
            }
            set {
                this.orderHandleFieldSpecified = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.GlobalBettingExchange.com/ExternalAPI/")]
    public class PlaceOrdersNoReceiptResponseItem {
        
        private long orderHandleField;

        private bool orderHandleFieldSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long OrderHandle {
            get {
                return this.orderHandleField;
            }
            set {
                this.orderHandleField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OrderHandleSpecified {
            get {
                return this.orderHandleFieldSpecified;
            }
            set {
                this.orderHandleFieldSpecified = value;
            }
        }
        
        private int returnCodeField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int ReturnCode {
            get {
                return this.returnCodeField;
            }
            set {
                this.returnCodeField = value;
            }
        }
        
        private long punterReferenceNumberField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long PunterReferenceNumber {
            get {
                return this.punterReferenceNumberField;
            }
            set {
                this.punterReferenceNumberField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.GlobalBettingExchange.com/ExternalAPI/")]
    public class OrderCommissionInformationType {
        
        private decimal grossSettlementAmountField;

        private decimal orderCommissionField;

        private bool orderCommissionFieldSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal GrossSettlementAmount {
            get {
                return this.grossSettlementAmountField;
            }
            set {
                this.grossSettlementAmountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal OrderCommission {
            get {
                return this.orderCommissionField;
            }
            set {
                this.orderCommissionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OrderCommissionSpecified {
            get {
                return this.orderCommissionFieldSpecified;
            }
            set {
                this.orderCommissionFieldSpecified = value;
            }
        }
    }
}
