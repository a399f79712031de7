using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BetfairAPI.Esa.types
{
    /// <summary>
    /// The change to one market in a change message. Img set means the change is a full image
    /// of the market that replaces what was held; otherwise absent fields are unchanged.
    /// </summary>
    [DataContract]
    public class MarketChange
    {
        [DataMember(Name = "id", EmitDefaultValue = false)]
        public string Id { get; set; }

        /// <summary>
        /// Sent whole whenever anything in it changes.
        /// </summary>
        [DataMember(Name = "marketDefinition", EmitDefaultValue = false)]
        public MarketDefinition MarketDefinition { get; set; }

        [DataMember(Name = "rc", EmitDefaultValue = false)]
        public List<RunnerChange> Rc { get; set; }

        [DataMember(Name = "img", EmitDefaultValue = false)]
        public bool? Img { get; set; }

        /// <summary>
        /// The market's total traded volume.
        /// </summary>
        [DataMember(Name = "tv", EmitDefaultValue = false)]
        public double? Tv { get; set; }

        /// <summary>
        /// Not in the JSON of a market change: the stream processors copy the message's publish
        /// time and clocks here.
        /// </summary>
        public long? Pt { get; set; }

        public string Clk { get; set; }

        public string InitialClk { get; set; }
    }
}
