/*
 * Sort orders for market lists, by minimum or maximum traded or available amount or by start time,
 * serialised by name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace BetfairAPI.SportsBook
{
    [JsonConverter(typeof(StringEnumConverter))]

    public enum MarketSort
    {
        MINIMUM_TRADED,
        MAXIMUM_TRADED,
        MINIMUM_AVAILABLE,
        MAXIMUM_AVAILABLE,
        FIRST_TO_START,
        LAST_TO_START
    }
}
