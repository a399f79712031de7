/*
 * Wraps the list of selection-and-handicap pairs that make up a market's key line; a null list is
 * left out of the JSON.
 */
using System.Collections.Generic;
using static BetfairAPI.TaskBase.BetfairAPITask;
using Newtonsoft.Json;

namespace BetfairAPI.ApiNg_Proxy
{
    public class KeyLineDescription
    {
        [JsonProperty(PropertyName = "keyLine", NullValueHandling = NullValueHandling.Ignore)]
        public List<KeyLineSelection> KeyLine { get; set; }
    }
}
