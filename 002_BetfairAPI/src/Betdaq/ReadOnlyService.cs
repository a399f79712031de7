/*
 * Calls the second exchange's read-only SOAP endpoint through SoapHttpClientProtocol. The
 * constructor sets Url from application settings, and a caller fills ExternalApiHeaderValue, which
 * is sent as a SOAP header on both calls. Each method passes its one request object to Invoke
 * under the operation name. Invoke sends it as a wrapped, literal document in ExternalApi.Ns and
 * returns the deserialized result as the first item of an object array.
 */
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;

namespace BetfairAPI.Betdaq {
    /// <summary>
    /// The second exchange's read-only SOAP service, as a generated proxy has it, with the calls the tasks make.
    /// </summary>
    [System.ComponentModel.DesignerCategory("code")]
    [WebServiceBinding(Name = "ReadOnlyService", Namespace = ExternalApi.Ns)]
    [System.Xml.Serialization.XmlInclude(typeof(BaseResponse))]
    public class ReadOnlyService : SoapHttpClientProtocol {
        public ReadOnlyService() {
            // The endpoint comes from settings, so it can change without a rebuild; assigning Url
            // later overrides it for this instance only.
            this.Url = Properties.Settings.Default.BetfairAPI_Betdaq_Secure_ReadOnlyService;
        }

        /// <summary>
        /// Read when each call is serialized, so whatever it holds at that moment goes out with the
        /// request; one value serves every call on this instance.
        /// </summary>
        public ExternalApiHeader ExternalApiHeaderValue { get; set; }

        [SoapHeader("ExternalApiHeaderValue")]
        [SoapDocumentMethod(ExternalApi.Ns + "GetEventSubTreeNoSelections", RequestNamespace = ExternalApi.Ns, ResponseNamespace = ExternalApi.Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElement("GetEventSubTreeNoSelectionsResult")]
        public GetEventSubTreeNoSelectionsResponse GetEventSubTreeNoSelections(GetEventSubTreeNoSelectionsRequest getEventSubTreeNoSelectionsRequest) {
            // Invoke looks up this method by name to read its SoapDocumentMethod attribute; the
            // array holds the single wrapped parameter.
            object[] results = this.Invoke("GetEventSubTreeNoSelections", new object[] { getEventSubTreeNoSelectionsRequest });
            // The XmlElement name above picks the response element; the cast throws if another
            // type comes back.
            return (GetEventSubTreeNoSelectionsResponse)results[0];
        }

        [SoapHeader("ExternalApiHeaderValue")]
        [SoapDocumentMethod(ExternalApi.Ns + "ListSelectionTrades", RequestNamespace = ExternalApi.Ns, ResponseNamespace = ExternalApi.Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElement("ListSelectionTradesResult")]
        public ListSelectionTradesResponse ListSelectionTrades(ListSelectionTradesRequest listSelectionTradesRequest) {
            // Same pattern as above: one wrapped parameter in, the first result item out.
            object[] results = this.Invoke("ListSelectionTrades", new object[] { listSelectionTradesRequest });
            return (ListSelectionTradesResponse)results[0];
        }
    }
}
