namespace BetfairAPI.Betfair.Vendor.Services
{
    /// <summary>
    /// The exchange's older vendor (admin) SOAP service, as a generated proxy has it; the program calls none of
    /// its operations yet.
    /// </summary>
    [System.ComponentModel.DesignerCategory("code")]
    [System.Web.Services.WebServiceBinding(Name = "VendorService", Namespace = "http://www.betfair.com/adminapi/v2/VendorService/")]
    public class VendorService : System.Web.Services.Protocols.SoapHttpClientProtocol
    {
        public VendorService()
        {
            this.Url = Properties.Settings.Default.BetfairAPI_Betfair_Vendor_Services_VendorService;
        }
    }
}
