/*
 * Enumerates bet leg kinds; because StringEnumConverter puts member names in the JSON, renaming a
 * member breaks payloads that use the old name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace BetfairAPI.SportsBook
{
    [JsonConverter(typeof(StringEnumConverter))]

    public enum LegType
    {
        SIMPLE_SELECTION,
        FORECAST,
        REVERSE_FORECAST,
        COMBINATION_FORECAST,
        TRICAST,
        COMBINATION_TRICAST,
        SCORECAST,
        WINCAST
    }
}
