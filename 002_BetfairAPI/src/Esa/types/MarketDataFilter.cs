using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace BetfairAPI.Esa.types
{
    /// <summary>
    /// The price fields a market subscription asks for, and how many levels the best-offer
    /// ladders hold.
    /// </summary>
    [DataContract]
    public class MarketDataFilter
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public enum FieldsEnum
        {
            /// <summary>Full ladders to back and lay: atb, atl.</summary>
            [EnumMember(Value = "EX_ALL_OFFERS")] EXALLOFFERS,
            /// <summary>Best levels to back and lay: batb, batl.</summary>
            [EnumMember(Value = "EX_BEST_OFFERS")] EXBESTOFFERS,
            /// <summary>Best levels as the site shows them, virtual prices included: bdatb, bdatl.</summary>
            [EnumMember(Value = "EX_BEST_OFFERS_DISP")] EXBESTOFFERSDISP,
            [EnumMember(Value = "EX_MARKET_DEF")] EXMARKETDEF,
            [EnumMember(Value = "EX_LTP")] EXLTP,
            /// <summary>Traded volume of the market and of each runner: tv.</summary>
            [EnumMember(Value = "EX_TRADED_VOL")] EXTRADEDVOL,
            /// <summary>Traded ladder: trd.</summary>
            [EnumMember(Value = "EX_TRADED")] EXTRADED,
            /// <summary>Starting-price ladders: spb, spl.</summary>
            [EnumMember(Value = "SP_TRADED")] SPTRADED,
            /// <summary>Projected starting prices: spn, spf.</summary>
            [EnumMember(Value = "SP_PROJECTED")] SPPROJECTED
        }

        [DataMember(Name = "fields", EmitDefaultValue = false)]
        public List<FieldsEnum> Fields { get; set; }

        [DataMember(Name = "ladderLevels", EmitDefaultValue = false)]
        public int? LadderLevels { get; set; }
    }
}
