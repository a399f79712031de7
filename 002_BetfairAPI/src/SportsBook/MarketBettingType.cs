/*
 * Enumerates market betting styles such as odds, line, range and Asian handicap lines; Json.NET
 * carries them as member names.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace BetfairAPI.SportsBook
{
    [JsonConverter(typeof(StringEnumConverter))]

    public enum MarketBettingType
    {
        ODDS,
        LINE,
        RANGE,
        ASIAN_HANDICAP_DOUBLE_LINE,
        ASIAN_HANDICAP_SINGLE_LINE,
        FIXED_ODDS,
        ADVANCED
    }
}
