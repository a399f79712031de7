using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace BetfairAPI.Esa.types
{
    /// <summary>
    /// One runner of a market definition.
    /// </summary>
    [DataContract]
    public class RunnerDefinition
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public enum StatusEnum
        {
            [EnumMember(Value = "ACTIVE")] ACTIVE,
            [EnumMember(Value = "WINNER")] WINNER,
            [EnumMember(Value = "LOSER")] LOSER,
            [EnumMember(Value = "REMOVED")] REMOVED,
            [EnumMember(Value = "REMOVED_VACANT")] REMOVEDVACANT,
            [EnumMember(Value = "HIDDEN")] HIDDEN,
            [EnumMember(Value = "PLACED")] PLACED
        }

        /// <summary>
        /// The selection id.
        /// </summary>
        [DataMember(Name = "id", EmitDefaultValue = false)]
        public long? Id { get; set; }

        [DataMember(Name = "hc", EmitDefaultValue = false)]
        public double? Hc { get; set; }

        [DataMember(Name = "sortPriority", EmitDefaultValue = false)]
        public int? SortPriority { get; set; }

        [DataMember(Name = "status", EmitDefaultValue = false)]
        public StatusEnum? Status { get; set; }

        /// <summary>
        /// The actual starting price, once the market is reconciled.
        /// </summary>
        [DataMember(Name = "bsp", EmitDefaultValue = false)]
        public double? Bsp { get; set; }

        [DataMember(Name = "adjustmentFactor", EmitDefaultValue = false)]
        public double? AdjustmentFactor { get; set; }

        [DataMember(Name = "removalDate", EmitDefaultValue = false)]
        public DateTime? RemovalDate { get; set; }

        /// <summary>
        /// The adjustment (reduction) factor, a percentage; "" while there is none.
        /// </summary>
        public string getAdjustmentFactor()
        {
            return EsaText.Number(AdjustmentFactor);
        }
    }
}
