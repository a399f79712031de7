using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace BetfairAPI.Esa.types
{
    /// <summary>
    /// A market's state and its runners, as the stream sends it. The get methods give header
    /// fields of the compressed price strings.
    /// </summary>
    [DataContract]
    public class MarketDefinition
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public enum StatusEnum
        {
            [EnumMember(Value = "INACTIVE")] INACTIVE,
            [EnumMember(Value = "OPEN")] OPEN,
            [EnumMember(Value = "SUSPENDED")] SUSPENDED,
            [EnumMember(Value = "CLOSED")] CLOSED
        }

        [DataMember(Name = "status", EmitDefaultValue = false)]
        public StatusEnum? Status { get; set; }

        [DataMember(Name = "betDelay", EmitDefaultValue = false)]
        public int? BetDelay { get; set; }

        [DataMember(Name = "bspMarket", EmitDefaultValue = false)]
        public bool? BspMarket { get; set; }

        [DataMember(Name = "bspReconciled", EmitDefaultValue = false)]
        public bool? BspReconciled { get; set; }

        [DataMember(Name = "complete", EmitDefaultValue = false)]
        public bool? Complete { get; set; }

        [DataMember(Name = "crossMatching", EmitDefaultValue = false)]
        public bool? CrossMatching { get; set; }

        [DataMember(Name = "discountAllowed", EmitDefaultValue = false)]
        public bool? DiscountAllowed { get; set; }

        [DataMember(Name = "eachWayDivisor", EmitDefaultValue = false)]
        public double? EachWayDivisor { get; set; }

        [DataMember(Name = "inPlay", EmitDefaultValue = false)]
        public bool? InPlay { get; set; }

        [DataMember(Name = "marketBaseRate", EmitDefaultValue = false)]
        public double? MarketBaseRate { get; set; }

        [DataMember(Name = "marketTime", EmitDefaultValue = false)]
        public DateTime? MarketTime { get; set; }

        [DataMember(Name = "numberOfActiveRunners", EmitDefaultValue = false)]
        public int? NumberOfActiveRunners { get; set; }

        [DataMember(Name = "numberOfWinners", EmitDefaultValue = false)]
        public int? NumberOfWinners { get; set; }

        [DataMember(Name = "openDate", EmitDefaultValue = false)]
        public DateTime? OpenDate { get; set; }

        [DataMember(Name = "persistenceEnabled", EmitDefaultValue = false)]
        public bool? PersistenceEnabled { get; set; }

        [DataMember(Name = "runners", EmitDefaultValue = false)]
        public List<RunnerDefinition> Runners { get; set; }

        [DataMember(Name = "runnersVoidable", EmitDefaultValue = false)]
        public bool? RunnersVoidable { get; set; }

        [DataMember(Name = "settledTime", EmitDefaultValue = false)]
        public DateTime? SettledTime { get; set; }

        [DataMember(Name = "suspendTime", EmitDefaultValue = false)]
        public DateTime? SuspendTime { get; set; }

        [DataMember(Name = "turnInPlayEnabled", EmitDefaultValue = false)]
        public bool? TurnInPlayEnabled { get; set; }

        /// <summary>
        /// Goes up each time the definition changes.
        /// </summary>
        [DataMember(Name = "version", EmitDefaultValue = false)]
        public long? Version { get; set; }

        /// <summary>
        /// The market status in the compressed strings' words: OPEN reads ACTIVE; a market with no
        /// status reads SUSPENDED.
        /// </summary>
        public string getMarketStatus()
        {
            switch (Status)
            {
                case StatusEnum.OPEN:
                    return "ACTIVE";
                case StatusEnum.INACTIVE:
                    return "INACTIVE";
                case StatusEnum.CLOSED:
                    return "CLOSED";
                default:
                    return "SUSPENDED";
            }
        }

        /// <summary>
        /// "Y" for a market with a starting price, else "N".
        /// </summary>
        public string getBspMarket()
        {
            return BspMarket == true ? "Y" : "N";
        }

        /// <summary>
        /// "name,HH.mm,adjustmentFactor;" for each runner with a removal date, the time in UTC as
        /// RemovedRunner reads it. The stream carries no runner names: they come from the market's
        /// catalogue (market id without its prefix), else the selection id stands.
        /// </summary>
        public string getRemovedRunners(string marketId)
        {
            StringBuilder removed = new StringBuilder();
            if (Runners != null)
            {
                foreach (RunnerDefinition runner in Runners)
                {
                    if (runner.RemovalDate.HasValue)
                    {
                        removed.Append(ApiNg_Proxy.ApiNgService.Instance.RunnerName(marketId, runner.Id.GetValueOrDefault()));
                        removed.Append(",");
                        removed.Append(runner.RemovalDate.Value.ToUniversalTime().ToString("HH'.'mm", CultureInfo.InvariantCulture));
                        removed.Append(",");
                        removed.Append(runner.getAdjustmentFactor());
                        removed.Append(";");
                    }
                }
            }
            return removed.ToString();
        }
    }
}
