namespace BetfairAPI.Betfair.Vendor.Services
{
    // Request and response bases of the exchange's older vendor service, with the members
    // VendorServicesTask uses.

    public class APIRequestHeader
    {
        public string sessionToken { get; set; }
    }

    public abstract class APIRequest
    {
        public APIRequestHeader header { get; set; }
    }

    public enum APIErrorEnum
    {
        OK,
    }

    public class APIResponseHeader
    {
        public APIErrorEnum errorCode { get; set; }
        public string minorErrorCode { get; set; }
    }

    public abstract class APIResponse
    {
        public APIResponseHeader header { get; set; }
    }
}
