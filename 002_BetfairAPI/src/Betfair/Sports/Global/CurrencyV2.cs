using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace BetfairAPI.Betfair.Sports.Global
{
    /// <remarks/>
    [XmlType(Namespace="http://www.betfair.com/publicapi/types/global/v3/")]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "2.0.50727.3082")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [Serializable]
    public class CurrencyV2 : Currency {

        private double? minimumStakeField;

        private double? minimumRangeStakeField;

        private double? minimumBSPLayLiabilityField;

        private double? minimumBetPayoutField;

        /// <remarks/>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public double? minimumStake {
            get {
                return this.minimumStakeField;
            }
            set {
                this.minimumStakeField = value;
            }
        }
        
        /// <remarks/>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public double? minimumRangeStake {
            get {
                return this.minimumRangeStakeField;
            }
            set {
                this.minimumRangeStakeField = value;
            }
        }
        
        /// <remarks/>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public double? minimumBSPLayLiability {
            get {
                return this.minimumBSPLayLiabilityField;
            }
            set {
                this.minimumBSPLayLiabilityField = value;
            }
        }
        
        /// <remarks/>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public double? minimumBetPayout {
            get {
                return this.minimumBetPayoutField;
            }
            set {
                this.minimumBetPayoutField = value;
            }
        }

        public CurrencyV2() { }
        public CurrencyV2(string currencyCode, double minimumStake, double minimumBSPLayLiability, double minimumBetPayout ) : base(currencyCode)
        {
            this.minimumStakeField = minimumStake;
            this.minimumBSPLayLiabilityField = minimumBSPLayLiability;
            this.minimumRangeStakeField = minimumStake;
            this.minimumBetPayoutField = minimumBetPayout;
        }
    }
}
