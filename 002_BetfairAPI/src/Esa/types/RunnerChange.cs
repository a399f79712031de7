using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace BetfairAPI.Esa.types
{
    /// <summary>
    /// The change to one runner. The ladders atb, atl, spb, spl and trd are [price, size] pairs;
    /// batb, batl, bdatb and bdatl are [level, price, size]. A size of 0 removes the price or the
    /// level. The get methods give the runner's fields in the text form of the compressed price
    /// strings.
    /// </summary>
    [DataContract]
    public class RunnerChange
    {
        /// <summary>
        /// The selection id.
        /// </summary>
        [DataMember(Name = "id", EmitDefaultValue = false)]
        public long? Id { get; set; }

        [DataMember(Name = "hc", EmitDefaultValue = false)]
        public double? Hc { get; set; }

        /// <summary>
        /// Last traded price.
        /// </summary>
        [DataMember(Name = "ltp", EmitDefaultValue = false)]
        public double? Ltp { get; set; }

        /// <summary>
        /// The runner's total traded volume.
        /// </summary>
        [DataMember(Name = "tv", EmitDefaultValue = false)]
        public double? Tv { get; set; }

        /// <summary>
        /// Projected starting price, near and far.
        /// </summary>
        [DataMember(Name = "spn", EmitDefaultValue = false)]
        public double? Spn { get; set; }

        [DataMember(Name = "spf", EmitDefaultValue = false)]
        public double? Spf { get; set; }

        [DataMember(Name = "atb", EmitDefaultValue = false)]
        public List<List<double?>> Atb { get; set; }

        [DataMember(Name = "atl", EmitDefaultValue = false)]
        public List<List<double?>> Atl { get; set; }

        /// <summary>
        /// Starting-price back stake and lay liability taken, by price.
        /// </summary>
        [DataMember(Name = "spb", EmitDefaultValue = false)]
        public List<List<double?>> Spb { get; set; }

        [DataMember(Name = "spl", EmitDefaultValue = false)]
        public List<List<double?>> Spl { get; set; }

        /// <summary>
        /// Traded ladder.
        /// </summary>
        [DataMember(Name = "trd", EmitDefaultValue = false)]
        public List<List<double?>> Trd { get; set; }

        [DataMember(Name = "batb", EmitDefaultValue = false)]
        public List<List<double?>> Batb { get; set; }

        [DataMember(Name = "batl", EmitDefaultValue = false)]
        public List<List<double?>> Batl { get; set; }

        [DataMember(Name = "bdatb", EmitDefaultValue = false)]
        public List<List<double?>> Bdatb { get; set; }

        [DataMember(Name = "bdatl", EmitDefaultValue = false)]
        public List<List<double?>> Bdatl { get; set; }

        public string getTotalMatched()
        {
            return EsaText.Number(Tv);
        }

        public string getLastTradedPrice()
        {
            return EsaText.Number(Ltp);
        }

        public string getHandicap()
        {
            return EsaText.Number(Hc);
        }

        public string getFarSpPrice()
        {
            return EsaText.Number(Spf);
        }

        public string getNearSpPrice()
        {
            return EsaText.Number(Spn);
        }

        /// <summary>
        /// The actual starting price comes from the runner's definition, as bsp.
        /// </summary>
        public string getActualSpPrice(double? bsp, string noPrice)
        {
            return EsaText.ActualSp(bsp, noPrice);
        }

        public string getBspBackMatched()
        {
            return EsaText.Total(Spb == null ? null : Spb.Select(p => p[1].GetValueOrDefault()));
        }

        public string getBspLayMatched()
        {
            return EsaText.Total(Spl == null ? null : Spl.Select(p => p[1].GetValueOrDefault()));
        }
    }
}
