namespace BetfairAPI.Betdaq {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.GlobalBettingExchange.com/ExternalAPI/")]
    public class SelectionTypeWithPrices {
        
        private PricesType[] forSidePricesField;
        
        private PricesType[] againstSidePricesField;
        
        private long idField;
        
        private string nameField;
        
        private short statusField;
        
        private short resetCountField;
        
        private decimal deductionFactorField;
        
        private decimal matchedSelectionForStakeField;
        
        private bool matchedSelectionForStakeFieldSpecified;
        
        private decimal selectionOpenInterestField;
        
        private bool selectionOpenInterestFieldSpecified;
        
        private decimal marketWinningsField;
        
        private bool marketWinningsFieldSpecified;
        
        private decimal marketPositiveWinningsField;
        
        private bool marketPositiveWinningsFieldSpecified;
        
        private decimal matchedSelectionAgainstStakeField;
        
        private bool matchedSelectionAgainstStakeFieldSpecified;
        
        private System.DateTime lastMatchedOccurredAtField;
        
        private bool lastMatchedOccurredAtFieldSpecified;
        
        private decimal lastMatchedPriceField;
        
        private bool lastMatchedPriceFieldSpecified;
        
        private decimal lastMatchedForSideAmountField;
        
        private bool lastMatchedForSideAmountFieldSpecified;
        
        private decimal lastMatchedAgainstSideAmountField;
        
        private bool lastMatchedAgainstSideAmountFieldSpecified;
        
        private decimal matchedForSideAmountAtSamePriceField;
        
        private bool matchedForSideAmountAtSamePriceFieldSpecified;
        
        private decimal matchedAgainstSideAmountAtSamePriceField;
        
        private bool matchedAgainstSideAmountAtSamePriceFieldSpecified;
        
        private System.DateTime firstMatchAtSamePriceOccurredAtField;
        
        private bool firstMatchAtSamePriceOccurredAtFieldSpecified;
        
        private int numberOrdersField;
        
        private bool numberOrdersFieldSpecified;
        
        private int numberPuntersField;
        
        private bool numberPuntersFieldSpecified;
        
        [System.Xml.Serialization.XmlElementAttribute("ForSidePrices")]
        public PricesType[] ForSidePrices {
            get {
                return this.forSidePricesField;
            }
            set {
                this.forSidePricesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("AgainstSidePrices")]
        public PricesType[] AgainstSidePrices {
            get {
                return this.againstSidePricesField;
            }
            set {
                this.againstSidePricesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public short Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public short ResetCount {
            get {
                return this.resetCountField;
            }
            set {
                this.resetCountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal DeductionFactor {
            get {
                return this.deductionFactorField;
            }
            set {
                this.deductionFactorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal MatchedSelectionForStake {
            get {
                return this.matchedSelectionForStakeField;
            }
            set {
                this.matchedSelectionForStakeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MatchedSelectionForStakeSpecified {
            get {
                return this.matchedSelectionForStakeFieldSpecified;
            }
            set {
                this.matchedSelectionForStakeFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal SelectionOpenInterest {
            get {
                return this.selectionOpenInterestField;
            }
            set {
                this.selectionOpenInterestField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SelectionOpenInterestSpecified {
            get {
                return this.selectionOpenInterestFieldSpecified;
            }
            set {
                this.selectionOpenInterestFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal MarketWinnings {
            get {
                return this.marketWinningsField;
            }
            set {
                this.marketWinningsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MarketWinningsSpecified {
            get {
                return this.marketWinningsFieldSpecified;
            }
            set {
                this.marketWinningsFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal MarketPositiveWinnings {
            get {
                return this.marketPositiveWinningsField;
            }
            set {
                this.marketPositiveWinningsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MarketPositiveWinningsSpecified {
            get {
                return this.marketPositiveWinningsFieldSpecified;
            }
            set {
                this.marketPositiveWinningsFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal MatchedSelectionAgainstStake {
            get {
                return this.matchedSelectionAgainstStakeField;
            }
            set {
                this.matchedSelectionAgainstStakeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MatchedSelectionAgainstStakeSpecified {
            get {
                return this.matchedSelectionAgainstStakeFieldSpecified;
            }
            set {
                this.matchedSelectionAgainstStakeFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.DateTime LastMatchedOccurredAt {
            get {
                return this.lastMatchedOccurredAtField;
            }
            set {
                this.lastMatchedOccurredAtField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LastMatchedOccurredAtSpecified {
            get {
                return this.lastMatchedOccurredAtFieldSpecified;
            }
            set {
                this.lastMatchedOccurredAtFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal LastMatchedPrice {
            get {
                return this.lastMatchedPriceField;
            }
            set {
                this.lastMatchedPriceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LastMatchedPriceSpecified {
            get {
                return this.lastMatchedPriceFieldSpecified;
            }
            set {
                this.lastMatchedPriceFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal LastMatchedForSideAmount {
            get {
                return this.lastMatchedForSideAmountField;
            }
            set {
                this.lastMatchedForSideAmountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LastMatchedForSideAmountSpecified {
            get {
                return this.lastMatchedForSideAmountFieldSpecified;
            }
            set {
                this.lastMatchedForSideAmountFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal LastMatchedAgainstSideAmount {
            get {
                return this.lastMatchedAgainstSideAmountField;
            }
            set {
                this.lastMatchedAgainstSideAmountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LastMatchedAgainstSideAmountSpecified {
            get {
                return this.lastMatchedAgainstSideAmountFieldSpecified;
            }
            set {
                this.lastMatchedAgainstSideAmountFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal MatchedForSideAmountAtSamePrice {
            get {
                return this.matchedForSideAmountAtSamePriceField;
            }
            set {
                this.matchedForSideAmountAtSamePriceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MatchedForSideAmountAtSamePriceSpecified {
            get {
                return this.matchedForSideAmountAtSamePriceFieldSpecified;
            }
            set {
                this.matchedForSideAmountAtSamePriceFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal MatchedAgainstSideAmountAtSamePrice {
            get {
                return this.matchedAgainstSideAmountAtSamePriceField;
            }
            set {
                this.matchedAgainstSideAmountAtSamePriceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MatchedAgainstSideAmountAtSamePriceSpecified {
            get {
                return this.matchedAgainstSideAmountAtSamePriceFieldSpecified;
            }
            set {
                this.matchedAgainstSideAmountAtSamePriceFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.DateTime FirstMatchAtSamePriceOccurredAt {
            get {
                return this.firstMatchAtSamePriceOccurredAtField;
            }
            set {
                this.firstMatchAtSamePriceOccurredAtField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FirstMatchAtSamePriceOccurredAtSpecified {
            get {
                return this.firstMatchAtSamePriceOccurredAtFieldSpecified;
            }
            set {
                this.firstMatchAtSamePriceOccurredAtFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int NumberOrders {
            get {
                return this.numberOrdersField;
            }
            set {
                this.numberOrdersField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool NumberOrdersSpecified {
            get {
                return this.numberOrdersFieldSpecified;
            }
            set {
                this.numberOrdersFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int NumberPunters {
            get {
                return this.numberPuntersField;
            }
            set {
                this.numberPuntersField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool NumberPuntersSpecified {
            get {
                return this.numberPuntersFieldSpecified;
            }
            set {
                this.numberPuntersFieldSpecified = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.GlobalBettingExchange.com/ExternalAPI/")]
    public class MarketTypeWithPrices {
        
        private SelectionTypeWithPrices[] selectionsField;
        
        private long idField;
        
        private string nameField;
        
        private short typeField;
        
        private bool isPlayMarketField;
        
        private short statusField;
        
        private short numberOfWinningSelectionsField;
        
        private System.DateTime startTimeField;
        
        private short withdrawalSequenceNumberField;
        
        private short displayOrderField;
        
        private bool isEnabledForMultiplesField;
        
        private bool isInRunningAllowedField;
        
        private bool isManagedWhenInRunningField;
        
        private bool isCurrentlyInRunningField;
        
        private int inRunningDelaySecondsField;
        
        private int returnCodeField;
        
        private bool returnCodeFieldSpecified;
        
        private decimal totalMatchedAmountField;
        
        private bool totalMatchedAmountFieldSpecified;
        
        private decimal placePayoutField;
        
        private bool placePayoutFieldSpecified;
        
        private decimal matchedMarketForStakeField;
        
        private bool matchedMarketForStakeFieldSpecified;
        
        private decimal matchedMarketAgainstStakeField;
        
        private bool matchedMarketAgainstStakeFieldSpecified;
        
        private int homeTeamScoreField;
        
        private bool homeTeamScoreFieldSpecified;
        
        private int awayTeamScoreField;
        
        private bool awayTeamScoreFieldSpecified;
        
        private short scoreTypeField;
        
        private bool scoreTypeFieldSpecified;
        
        [System.Xml.Serialization.XmlElementAttribute("Selections")]
        public SelectionTypeWithPrices[] Selections {
            get {
                return this.selectionsField;
            }
            set {
                this.selectionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public short Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool IsPlayMarket {
            get {
                return this.isPlayMarketField;
            }
            set {
                this.isPlayMarketField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public short Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public short NumberOfWinningSelections {
            get {
                return this.numberOfWinningSelectionsField;
            }
            set {
                this.numberOfWinningSelectionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.DateTime StartTime {
            get {
                return this.startTimeField;
            }
            set {
                this.startTimeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public short WithdrawalSequenceNumber {
            get {
                return this.withdrawalSequenceNumberField;
            }
            set {
                this.withdrawalSequenceNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public short DisplayOrder {
            get {
                return this.displayOrderField;
            }
            set {
                this.displayOrderField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool IsEnabledForMultiples {
            get {
                return this.isEnabledForMultiplesField;
            }
            set {
                this.isEnabledForMultiplesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool IsInRunningAllowed {
            get {
                return this.isInRunningAllowedField;
            }
            set {
                this.isInRunningAllowedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool IsManagedWhenInRunning {
            get {
                return this.isManagedWhenInRunningField;
            }
            set {
                this.isManagedWhenInRunningField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool IsCurrentlyInRunning {
            get {
                return this.isCurrentlyInRunningField;
            }
            set {
                this.isCurrentlyInRunningField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int InRunningDelaySeconds {
            get {
                return this.inRunningDelaySecondsField;
            }
            set {
                this.inRunningDelaySecondsField = value;
            }
        }
        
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
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal TotalMatchedAmount {
            get {
                return this.totalMatchedAmountField;
            }
            set {
                this.totalMatchedAmountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TotalMatchedAmountSpecified {
            get {
                return this.totalMatchedAmountFieldSpecified;
            }
            set {
                this.totalMatchedAmountFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal PlacePayout {
            get {
                return this.placePayoutField;
            }
            set {
                this.placePayoutField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PlacePayoutSpecified {
            get {
                return this.placePayoutFieldSpecified;
            }
            set {
                this.placePayoutFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal MatchedMarketForStake {
            get {
                return this.matchedMarketForStakeField;
            }
            set {
                this.matchedMarketForStakeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MatchedMarketForStakeSpecified {
            get {
                return this.matchedMarketForStakeFieldSpecified;
            }
            set {
                this.matchedMarketForStakeFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal MatchedMarketAgainstStake {
            get {
                return this.matchedMarketAgainstStakeField;
            }
            set {
                this.matchedMarketAgainstStakeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MatchedMarketAgainstStakeSpecified {
            get {
                return this.matchedMarketAgainstStakeFieldSpecified;
            }
            set {
                this.matchedMarketAgainstStakeFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int HomeTeamScore {
            get {
                return this.homeTeamScoreField;
            }
            set {
                this.homeTeamScoreField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool HomeTeamScoreSpecified {
            get {
                return this.homeTeamScoreFieldSpecified;
            }
            set {
                this.homeTeamScoreFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int AwayTeamScore {
            get {
                return this.awayTeamScoreField;
            }
            set {
                this.awayTeamScoreField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AwayTeamScoreSpecified {
            get {
                return this.awayTeamScoreFieldSpecified;
            }
            set {
                this.awayTeamScoreFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public short ScoreType {
            get {
                return this.scoreTypeField;
            }
            set {
                this.scoreTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ScoreTypeSpecified {
            get {
                return this.scoreTypeFieldSpecified;
            }
            set {
                this.scoreTypeFieldSpecified = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.GlobalBettingExchange.com/ExternalAPI/")]
    public class ListMarketWithdrawalHistoryResponseItem {
        
        private long selectionIdField;
        
        private System.DateTime withdrawalTimeField;
        
        private short sequenceNumberField;
        
        private decimal reductionFactorField;
        
        private decimal compoundReductionFactorField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long SelectionId {
            get {
                return this.selectionIdField;
            }
            set {
                this.selectionIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.DateTime WithdrawalTime {
            get {
                return this.withdrawalTimeField;
            }
            set {
                this.withdrawalTimeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public short SequenceNumber {
            get {
                return this.sequenceNumberField;
            }
            set {
                this.sequenceNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal ReductionFactor {
            get {
                return this.reductionFactorField;
            }
            set {
                this.reductionFactorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal CompoundReductionFactor {
            get {
                return this.compoundReductionFactorField;
            }
            set {
                this.compoundReductionFactorField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.GlobalBettingExchange.com/ExternalAPI/")]
    public class SelectionType {
        
        private long idField;
        
        private string nameField;
        
        private short statusField;
        
        private short resetCountField;
        
        private decimal deductionFactorField;
        
        private int displayOrderField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public short Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public short ResetCount {
            get {
                return this.resetCountField;
            }
            set {
                this.resetCountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal DeductionFactor {
            get {
                return this.deductionFactorField;
            }
            set {
                this.deductionFactorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int DisplayOrder {
            get {
                return this.displayOrderField;
            }
            set {
                this.displayOrderField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.GlobalBettingExchange.com/ExternalAPI/")]
    public class MarketType {
        
        private SelectionType[] selectionsField;
        
        private long idField;
        
        private string nameField;
        
        private short typeField;
        
        private bool isPlayMarketField;
        
        private short statusField;
        
        private short numberOfWinningSelectionsField;
        
        private System.DateTime startTimeField;
        
        private short withdrawalSequenceNumberField;
        
        private short displayOrderField;
        
        private bool isEnabledForMultiplesField;
        
        private bool isInRunningAllowedField;
        
        private string raceGradeField;
        
        private bool isManagedWhenInRunningField;
        
        private bool isCurrentlyInRunningField;
        
        private int inRunningDelaySecondsField;
        
        private long eventClassifierIdField;
        
        private bool eventClassifierIdFieldSpecified;
        
        private decimal placePayoutField;
        
        private bool placePayoutFieldSpecified;
        
        [System.Xml.Serialization.XmlElementAttribute("Selections")]
        public SelectionType[] Selections {
            get {
                return this.selectionsField;
            }
            set {
                this.selectionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public short Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool IsPlayMarket {
            get {
                return this.isPlayMarketField;
            }
            set {
                this.isPlayMarketField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public short Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public short NumberOfWinningSelections {
            get {
                return this.numberOfWinningSelectionsField;
            }
            set {
                this.numberOfWinningSelectionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.DateTime StartTime {
            get {
                return this.startTimeField;
            }
            set {
                this.startTimeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public short WithdrawalSequenceNumber {
            get {
                return this.withdrawalSequenceNumberField;
            }
            set {
                this.withdrawalSequenceNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public short DisplayOrder {
            get {
                return this.displayOrderField;
            }
            set {
                this.displayOrderField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool IsEnabledForMultiples {
            get {
                return this.isEnabledForMultiplesField;
            }
            set {
                this.isEnabledForMultiplesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool IsInRunningAllowed {
            get {
                return this.isInRunningAllowedField;
            }
            set {
                this.isInRunningAllowedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string RaceGrade {
            get {
                return this.raceGradeField;
            }
            set {
                this.raceGradeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool IsManagedWhenInRunning {
            get {
                return this.isManagedWhenInRunningField;
            }
            set {
                this.isManagedWhenInRunningField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool IsCurrentlyInRunning {
            get {
                return this.isCurrentlyInRunningField;
            }
            set {
                this.isCurrentlyInRunningField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int InRunningDelaySeconds {
            get {
                return this.inRunningDelaySecondsField;
            }
            set {
                this.inRunningDelaySecondsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long EventClassifierId {
            get {
                return this.eventClassifierIdField;
            }
            set {
                this.eventClassifierIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EventClassifierIdSpecified {
            get {
                return this.eventClassifierIdFieldSpecified;
            }
            set {
                this.eventClassifierIdFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal PlacePayout {
            get {
                return this.placePayoutField;
            }
            set {
                this.placePayoutField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PlacePayoutSpecified {
            get {
                return this.placePayoutFieldSpecified;
            }
            set {
                this.placePayoutFieldSpecified = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.GlobalBettingExchange.com/ExternalAPI/")]
    public class EventClassifierType {
        
        private EventClassifierType[] eventClassifiersField;
        
        private MarketType[] marketsField;
        
        private long idField;
        
        private string nameField;
        
        private short displayOrderField;
        
        private bool isEnabledForMultiplesField;
        
        private long parentIdField;
        
        private bool parentIdFieldSpecified;
        
        [System.Xml.Serialization.XmlElementAttribute("EventClassifiers")]
        public EventClassifierType[] EventClassifiers {
            get {
                return this.eventClassifiersField;
            }
            set {
                this.eventClassifiersField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Markets")]
        public MarketType[] Markets {
            get {
                return this.marketsField;
            }
            set {
                this.marketsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public short DisplayOrder {
            get {
                return this.displayOrderField;
            }
            set {
                this.displayOrderField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool IsEnabledForMultiples {
            get {
                return this.isEnabledForMultiplesField;
            }
            set {
                this.isEnabledForMultiplesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long ParentId {
            get {
                return this.parentIdField;
            }
            set {
                this.parentIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ParentIdSpecified {
            get {
                return this.parentIdFieldSpecified;
            }
            set {
                this.parentIdFieldSpecified = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.GlobalBettingExchange.com/ExternalAPI/")]
    public class CommissionInformationType {
        
        private decimal grossSettlementAmountField;
        
        private decimal orderCommissionField;
        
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
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.GlobalBettingExchange.com/ExternalAPI/")]
    public class MatchedOrderInformationType {
        
        private decimal matchedStakeField;
        
        private bool matchedStakeFieldSpecified;
        
        private decimal matchedAgainstStakeField;
        
        private bool matchedAgainstStakeFieldSpecified;
        
        private decimal priceMatchedField;
        
        private bool priceMatchedFieldSpecified;
        
        private long matchedOrderIDField;
        
        private bool matchedOrderIDFieldSpecified;
        
        private bool wasMakeField;
        
        private bool wasMakeFieldSpecified;
        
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
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal PriceMatched {
            get {
                return this.priceMatchedField;
            }
            set {
                this.priceMatchedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PriceMatchedSpecified {
            get {
                return this.priceMatchedFieldSpecified;
            }
            set {
                this.priceMatchedFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long MatchedOrderID {
            get {
                return this.matchedOrderIDField;
            }
            set {
                this.matchedOrderIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MatchedOrderIDSpecified {
            get {
                return this.matchedOrderIDFieldSpecified;
            }
            set {
                this.matchedOrderIDFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool WasMake {
            get {
                return this.wasMakeField;
            }
            set {
                this.wasMakeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool WasMakeSpecified {
            get {
                return this.wasMakeFieldSpecified;
            }
            set {
                this.wasMakeFieldSpecified = value;
            }
        }
    }
}
