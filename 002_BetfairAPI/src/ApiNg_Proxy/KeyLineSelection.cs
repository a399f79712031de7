/*
 * Holds one key-line entry, a selection identifier with its handicap, under the JSON names
 * selectionId and handicap.
 */
namespace BetfairAPI.ApiNg_Proxy
{
    public class KeyLineSelection
    {
        [Newtonsoft.Json.JsonProperty("selectionId")]
        public long SelectionId { get; set; }

        [Newtonsoft.Json.JsonProperty("handicap")]
        public double Handicap { get; set; }
    }
}
