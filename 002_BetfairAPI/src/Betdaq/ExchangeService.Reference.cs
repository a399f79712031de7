namespace BetfairAPI.Betdaq {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.ComponentModel;
    using System.Web.Services;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.GlobalBettingExchange.com/ExternalAPI/")]
    public partial class PlaceOrdersWithReceiptRequestItem {
        
        private long selectionIdField;
        
        private decimal stakeField;
        
        private decimal priceField;
        
        private byte polarityField;
        
        private byte expectedSelectionResetCountField;
        
        private byte expectedWithdrawalSequenceNumberField;
        
        private byte killTypeField;
        
        private decimal fillOrKillThresholdField;
        
        private bool fillOrKillThresholdFieldSpecified;
        
        private bool cancelOnInRunningField;
        
        private bool cancelOnInRunningFieldSpecified;
        
        private bool cancelIfSelectionResetField;
        
        private bool cancelIfSelectionResetFieldSpecified;
        
        private byte withdrawalRepriceOptionField;
        
        private bool withdrawalRepriceOptionFieldSpecified;
        
        private System.DateTime expiresAtField;
        
        private bool expiresAtFieldSpecified;
        
        private bool restrictOrderToBrokerField;
        
        private bool restrictOrderToBrokerFieldSpecified;
        
        private string channelTypeInfoField;
        
        private long punterReferenceNumberField;
        
        private bool punterReferenceNumberFieldSpecified;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long SelectionId {
            get {
                return this.selectionIdField;
            }
            set {
                this.selectionIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal Stake {
            get {
                return this.stakeField;
            }
            set {
                this.stakeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal Price {
            get {
                return this.priceField;
            }
            set {
                this.priceField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte Polarity {
            get {
                return this.polarityField;
            }
            set {
                this.polarityField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte ExpectedSelectionResetCount {
            get {
                return this.expectedSelectionResetCountField;
            }
            set {
                this.expectedSelectionResetCountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte ExpectedWithdrawalSequenceNumber {
            get {
                return this.expectedWithdrawalSequenceNumberField;
            }
            set {
                this.expectedWithdrawalSequenceNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte KillType {
            get {
                return this.killTypeField;
            }
            set {
                this.killTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal FillOrKillThreshold {
            get {
                return this.fillOrKillThresholdField;
            }
            set {
                this.fillOrKillThresholdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FillOrKillThresholdSpecified {
            get {
                return this.fillOrKillThresholdFieldSpecified;
            }
            set {
                this.fillOrKillThresholdFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool CancelOnInRunning {
            get {
                return this.cancelOnInRunningField;
            }
            set {
                this.cancelOnInRunningField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CancelOnInRunningSpecified {
            get {
                return this.cancelOnInRunningFieldSpecified;
            }
            set {
                this.cancelOnInRunningFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool CancelIfSelectionReset {
            get {
                return this.cancelIfSelectionResetField;
            }
            set {
                this.cancelIfSelectionResetField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CancelIfSelectionResetSpecified {
            get {
                return this.cancelIfSelectionResetFieldSpecified;
            }
            set {
                this.cancelIfSelectionResetFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte WithdrawalRepriceOption {
            get {
                return this.withdrawalRepriceOptionField;
            }
            set {
                this.withdrawalRepriceOptionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool WithdrawalRepriceOptionSpecified {
            get {
                return this.withdrawalRepriceOptionFieldSpecified;
            }
            set {
                this.withdrawalRepriceOptionFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.DateTime ExpiresAt {
            get {
                return this.expiresAtField;
            }
            set {
                this.expiresAtField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ExpiresAtSpecified {
            get {
                return this.expiresAtFieldSpecified;
            }
            set {
                this.expiresAtFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool RestrictOrderToBroker {
            get {
                return this.restrictOrderToBrokerField;
            }
            set {
                this.restrictOrderToBrokerField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RestrictOrderToBrokerSpecified {
            get {
                return this.restrictOrderToBrokerFieldSpecified;
            }
            set {
                this.restrictOrderToBrokerFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ChannelTypeInfo {
            get {
                return this.channelTypeInfoField;
            }
            set {
                this.channelTypeInfoField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long PunterReferenceNumber {
            get {
                return this.punterReferenceNumberField;
            }
            set {
                this.punterReferenceNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PunterReferenceNumberSpecified {
            get {
                return this.punterReferenceNumberFieldSpecified;
            }
            set {
                this.punterReferenceNumberFieldSpecified = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.GlobalBettingExchange.com/ExternalAPI/")]
    public partial class PlaceOrdersWithReceiptRequest {
        
        private PlaceOrdersWithReceiptRequestItem[] ordersField;

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Order", IsNullable=false)]
        public PlaceOrdersWithReceiptRequestItem[] Orders {
            get {
                return this.ordersField;
            }
            set {
                this.ordersField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.GlobalBettingExchange.com/ExternalAPI/")]
    public partial class SimpleOrderRequest {
        
        private long selectionIdField;
        
        private decimal stakeField;
        
        private decimal priceField;
        
        private byte polarityField;
        
        private byte expectedSelectionResetCountField;
        
        private byte expectedWithdrawalSequenceNumberField;
        
        private bool cancelOnInRunningField;
        
        private bool cancelIfSelectionResetField;
        
        private System.DateTime expiresAtField;
        
        private bool expiresAtFieldSpecified;
        
        private byte withdrawalRepriceOptionField;
        
        private bool withdrawalRepriceOptionFieldSpecified;
        
        private byte killTypeField;
        
        private bool killTypeFieldSpecified;
        
        private decimal fillOrKillThresholdField;
        
        private bool fillOrKillThresholdFieldSpecified;
        
        private bool restrictOrderToBrokerField;
        
        private bool restrictOrderToBrokerFieldSpecified;
        
        private string channelTypeInfoField;
        
        private long punterReferenceNumberField;
        
        private bool punterReferenceNumberFieldSpecified;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long SelectionId {
            get {
                return this.selectionIdField;
            }
            set {
                this.selectionIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal Stake {
            get {
                return this.stakeField;
            }
            set {
                this.stakeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal Price {
            get {
                return this.priceField;
            }
            set {
                this.priceField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte Polarity {
            get {
                return this.polarityField;
            }
            set {
                this.polarityField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte ExpectedSelectionResetCount {
            get {
                return this.expectedSelectionResetCountField;
            }
            set {
                this.expectedSelectionResetCountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte ExpectedWithdrawalSequenceNumber {
            get {
                return this.expectedWithdrawalSequenceNumberField;
            }
            set {
                this.expectedWithdrawalSequenceNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool CancelOnInRunning {
            get {
                return this.cancelOnInRunningField;
            }
            set {
                this.cancelOnInRunningField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool CancelIfSelectionReset {
            get {
                return this.cancelIfSelectionResetField;
            }
            set {
                this.cancelIfSelectionResetField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.DateTime ExpiresAt {
            get {
                return this.expiresAtField;
            }
            set {
                this.expiresAtField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ExpiresAtSpecified {
            get {
                return this.expiresAtFieldSpecified;
            }
            set {
                this.expiresAtFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte WithdrawalRepriceOption {
            get {
                return this.withdrawalRepriceOptionField;
            }
            set {
                this.withdrawalRepriceOptionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool WithdrawalRepriceOptionSpecified {
            get {
                return this.withdrawalRepriceOptionFieldSpecified;
            }
            set {
                this.withdrawalRepriceOptionFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte KillType {
            get {
                return this.killTypeField;
            }
            set {
                this.killTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool KillTypeSpecified {
            get {
                return this.killTypeFieldSpecified;
            }
            set {
                this.killTypeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal FillOrKillThreshold {
            get {
                return this.fillOrKillThresholdField;
            }
            set {
                this.fillOrKillThresholdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FillOrKillThresholdSpecified {
            get {
                return this.fillOrKillThresholdFieldSpecified;
            }
            set {
                this.fillOrKillThresholdFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool RestrictOrderToBroker {
            get {
                return this.restrictOrderToBrokerField;
            }
            set {
                this.restrictOrderToBrokerField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RestrictOrderToBrokerSpecified {
            get {
                return this.restrictOrderToBrokerFieldSpecified;
            }
            set {
                this.restrictOrderToBrokerFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ChannelTypeInfo {
            get {
                return this.channelTypeInfoField;
            }
            set {
                this.channelTypeInfoField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long PunterReferenceNumber {
            get {
                return this.punterReferenceNumberField;
            }
            set {
                this.punterReferenceNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PunterReferenceNumberSpecified {
            get {
                return this.punterReferenceNumberFieldSpecified;
            }
            set {
                this.punterReferenceNumberFieldSpecified = value;
            }
        }
    }
}
