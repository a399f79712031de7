/*
 * Enumerates deduction price kinds; StringEnumConverter makes Json.NET write and read them by
 * member name, not number.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace BetfairAPI.SportsBook
{
    [JsonConverter(typeof(StringEnumConverter))]

    public enum DeductionPriceType
    {
        LIVE_PRICE,
        STARTING_PRICE
    }
}
