/*
 * Generic base for vendor service tasks. A static VendorService is created once per closed generic
 * type, with decompression and a 60000 ms timeout. Request and Response re-type the base members
 * with `as`, so they give null if the base holds another type. Before a call, the header gets a
 * session for BetdaqFlag.Value, and any header code other than OK counts as an error.
 */
using BetfairAPI.Betfair.Vendor.Services;

namespace BetfairAPI.TaskBase
{
    /// <summary>
    /// BetfairAPI VendorServices Task Base
    /// </summary>
    public abstract class VendorServicesTask<T> : BetfairAPITask
    {
        #region Fields

        /// <summary>
        /// Singleton exemplar of VendorService
        /// </summary>
        protected static readonly VendorService VendorService;

        #endregion

        #region Properties
        /// <summary>
        /// VendorService API Request
        /// </summary>
        protected new APIRequest Request
        {
            get
            {
               return base.Request as APIRequest;
            }
        }

        /// <summary>
        /// VendorService API Response
        /// </summary>
        protected new APIResponse Response
        {
            get
            {
                return base.Response as APIResponse;
            }
        }

        #endregion

        #region Constructors

        static VendorServicesTask()
        {
            VendorService = new VendorService();
            VendorService.EnableDecompression = true;
            VendorService.Timeout = 60000;
        }

        protected VendorServicesTask(APIRequest request) : base(request, BetdaqFlag.Value)
        {
        }

        #endregion

        #region Methods

        #region Abstract Implementations
        // Required implementation for abstract methods.
        protected sealed override void PrepareHeader()
        {
            // A new header object is made on each call, replacing any header from an earlier
            // attempt.
            Request.header = new APIRequestHeader();
            Request.header.sessionToken = GetSession(BetdaqFlag.Value);
        }

        protected sealed override bool ResponseHeaderError()
        {
            // if header error then return error
            if (Response.header.errorCode != APIErrorEnum.OK)
            {
                // Logs the major code as text together with the minor code, then reports failure
                // to the base class.
                LogResponseHeaderError(Response.header.errorCode.ToString(), Response.header.minorErrorCode);
                return true;
            }
            return false;
        }
        #endregion

        #endregion
    }
}
