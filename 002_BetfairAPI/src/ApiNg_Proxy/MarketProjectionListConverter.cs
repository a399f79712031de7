/*
 * Json.NET converter that writes a market projection list as a JSON array of enum names, using
 * ToString, and reads such an array back with Enum.Parse. CanConvert accepts only the exact
 * List<MarketProjection> type.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BetfairAPI.ApiNg_Proxy
{
    /// <summary>
    /// Writes a list of market projections as an array of their names, e.g. ["EVENT","MARKET_START_TIME"],
    /// and reads such an array back.
    /// </summary>
    public class MarketProjectionListConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(List<MarketProjection>);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteStartArray();
            foreach (MarketProjection projection in (List<MarketProjection>)value)
            {
                writer.WriteValue(projection.ToString());
            }
            writer.WriteEndArray();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                // A JSON null gives a null list, not an empty one.
                return null;
            }

            var projections = new List<MarketProjection>();
            foreach (string name in serializer.Deserialize<List<string>>(reader))
            {
                // Enum.Parse here is case-sensitive and throws ArgumentException on an unknown
                // name, which fails the whole read.
                projections.Add((MarketProjection)Enum.Parse(typeof(MarketProjection), name));
            }
            return projections;
        }
    }
}
