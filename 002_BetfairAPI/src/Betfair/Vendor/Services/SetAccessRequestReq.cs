using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace BetfairAPI.Betfair.Vendor.Services
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.betfair.com/adminapi/types/v2/")]
    public class SetAccessRequestReq : APIRequest
    {

        private string accessRequestTokenField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessRequestToken
        {
            get
            {
                return this.accessRequestTokenField;
            }
            set
            {
                this.accessRequestTokenField = value;
            }
        }
    }

}
