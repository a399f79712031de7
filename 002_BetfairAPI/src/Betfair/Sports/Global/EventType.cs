using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace BetfairAPI.Betfair.Sports.Global
{
    /// <remarks/>
    [XmlType(Namespace = "http://www.betfair.com/publicapi/types/global/v3/")]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "2.0.50727.3082")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [Serializable]
    public class EventType
    {
        private long idField;

        private string nameField;

        private int nextMarketIdField;

        private int exchangeIdField;

        public override string ToString()
        {
            return name + id.ToString();
        }

        /// <remarks/>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public long id
        {
            get { return this.idField; }
            set { this.idField = value; }
        }

        /// <remarks/>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string name
        {
            get { return this.nameField; }
            set { this.nameField = value; }
        }

        /// <remarks/>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int nextMarketId
        {
            get { return this.nextMarketIdField; }
            set { this.nextMarketIdField = value; }
        }

        /// <remarks/>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int exchangeId
        {
            get { return this.exchangeIdField; }
            set { this.exchangeIdField = value; }
        }
    }
}
