using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using TimeRange = BetfairAPI.SportsBook.TimeRange;

namespace BetfairAPI.ApiNg_Proxy
{
    using TaskBase;

    /// <summary>
    /// Every member is nullable and left out of the JSON when null, so the exchange applies its own
    /// defaults. This type has no locale member. For paging, fromRecord 2000 with recordCount 1000
    /// asks for records 2000 to 2999 of the full result set.
    /// </summary>
    public class ListCurrentOrders
    {
        //Optionally restricts the results to the specified bet IDs. 
        [JsonProperty(PropertyName = "betIds", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> BetIds { get; set; }

        //Optionally restricts the results to the specified market IDs. 
        [JsonProperty(PropertyName = "marketIds", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> MarketIds { get; set; }

        //Optionally restricts the results to the display string of the supplied enumeration. Defaults to EXECUTABLE_ORDERS if unspecified.  
        [JsonProperty(PropertyName = "orderProjection", NullValueHandling = NullValueHandling.Ignore)]
        public OrderProjection? OrderProjection { get; set; }

        //Optionally restricts the results to the specified placed date range. Dates are given in milliseconds since the epoch(Unix epoch date). 
        [JsonProperty(PropertyName = "placedDateRange", NullValueHandling = NullValueHandling.Ignore)]
        public TimeRange PlacedDateRange { get; set; }

        /// <summary>
        /// Left out of the JSON when null, like the other filters, so leave it null to send no
        /// dateRange.
        /// </summary>
        [JsonProperty(PropertyName = "dateRange", NullValueHandling = NullValueHandling.Ignore)]
        public TimeRange DateRange { get; set; }

        //Optionally specifies how the results are ordered. If no value is passed in, it defaults to BY_BET. Deprecated. Recommend use of sortDir if specifying any sort other than BY_BET. 
        //If no value is passed in, it defaults to BY_BET. 
        [JsonProperty(PropertyName = "orderBy", NullValueHandling = NullValueHandling.Ignore)]
        public OrderBy? OrderBy { get; set; }

        //Optionally specifies sort order. If no value is passed in, it defaults to EARLIEST_TO_LATEST. If orderBy is set to BY_BET, then sortDir is ignored, and only sort order allowed is EARLIEST_TO_LATEST. 
        [JsonProperty(PropertyName = "sortDir", NullValueHandling = NullValueHandling.Ignore)]
        public SortDir? SortDir { get; set; }

        //Tells the exchange the record from which to return results (0 indexed). If this parameter is null, it defaults to 0. If enough results are available, then recordCount records are returned, starting at record number fromRecord in the full result set. 
        [JsonProperty(PropertyName = "fromRecord", NullValueHandling = NullValueHandling.Ignore)]
        public int? FromRecord { get; set; }

        //Specifies how many records to return. If this parameter is null, it defaults to 1000 records. The maximum allowed value is 1000. 
        [JsonProperty(PropertyName = "recordCount", NullValueHandling = NullValueHandling.Ignore)]
        public int? RecordCount { get; set; }
    }
}
